/*
 * Shows the eFuse map as a 16-column grid of two-digit hex strings, where address = row * 16 +
 * column, so bytes can be viewed, edited and marked. Every accessor maps an address to a cell the
 * same way: when Global.bOneByteAligned is false, columns are swapped in pairs (0 with 1, 2 with
 * 3, and so on), so each 16-bit word shows its high byte first. SetEfuseTableByte is the single
 * write path; it skips read-only cells and records real changes in ValuesUpdated, which MarkCell
 * later colors. Protection has to be marked before values are written for it to take effect. The
 * descriptor helpers pack and unpack length-prefixed ASCII strings through these same byte
 * accessors.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MPTool
{
    public class EfuseGridView : DataGridView
    {
        /// <summary>
        /// Each state maps to one color scheme in MarkCell, and ReadOnly and Empty also set or
        /// clear the cell's ReadOnly flag.
        /// </summary>
        public enum CellState { Modified, Updated, Empty, Written, ReadOnly };

        /// <summary>
        /// x holds the grid column and y the row, and MarkCell reads them back as (y, x).
        /// </summary>
        public class CellData
        {
            public int x;
            public int y;
            public int value;
            public int offset;
            public CellData(int _x, int _y, int _v, int _o)
            {
                x = _x;
                y = _y;
                value = _v;
                offset = _o;
            }
        };

        //Fields
        public List<CellData> ValuesChanged = new List<CellData>(0);
        /// <summary>
        /// ValuesUpdated gains an entry in SetEfuseTableByte whenever a write differs from the
        /// cell's current text. Both lists are emptied only by ClearValuesRecord.
        /// </summary>
        public List<CellData> ValuesUpdated = new List<CellData>(0);

        #region Efuse Macros
        public void ClearValuesRecord()
        {
            ValuesChanged.Clear();
            ValuesUpdated.Clear();
        }

        /// <summary>
        /// Add ToolTips to cells
        /// </summary>
        /// <param name="start">start address</param>
        /// <param name="end">end address</param>
        /// <param name="tips">string</param>
        public void AddCellToolTipRange(int start, int end, string tips)
        {
            // The range includes end. Row and column are recomputed for each address with the same
            // pair swap as every other accessor, so each tip lands on the cell that shows that
            // byte.
            int row = start / 16;
            int col = start % 16;
            int size = (end - start + 1);

            //make two bytes aligned
            for (int i = start; i < start + size; i++)
            {
                row = i / 16;
                col = i % 16;

                if (!Global.bOneByteAligned)
                    col = col % 2 == 0 ? col + 1 : col - 1;
                Rows[row].Cells[col].ToolTipText = tips;
            }
        }

        /// <summary>
        /// Make a range read only.
        /// </summary>
        /// <param name="start">start address</param>
        /// <param name="end">end address</param>
        public void MarkReadOnlyRange(int start, int end)
        {
            // The range includes end. Once a cell is marked, SetEfuseTableByte ignores writes to
            // it until MarkCell(Empty) clears the flag.
            int row = start / 16;
            int col = start % 16;
            int size = (end - start + 1);

            //make two bytes aligned
            for (int i = start; i < start + size; i++)
            {
                row = i / 16;
                col = i % 16;

                if (!Global.bOneByteAligned)
                    col = col % 2 == 0 ? col + 1 : col - 1;
                MarkCell(CellState.ReadOnly, row, col);
            }
        }

        private int getEfuseMaskByte(IntPtr handle, uint offset)
        {
            int val = DUT.GetMaskByIndex(handle, offset);
            // Any value above 255 becomes 0, which the caller reads as all bits clear, so every
            // word in that row becomes read-only.
            if (val > 255) val = 0;
            return val;
        }

        public void MarkReadOnlyByDriver(DUT ic)
        {
            int i;
            int addr_offset;
            // Reads one mask byte per 16-byte row. If reading throws, the message is shown and
            // rows not yet read keep mask 0, so they all end up read-only.
            int mask_rows = (int)(ic.LogicalEfuseSizeWiFi / 16);
            int[] masks = new int[mask_rows];

            uint efuse_len = ic.LogicalEfuseSizeWiFi;

            try
            {
                for (i = 0; i < mask_rows; i++)
                {
                    masks[i] = getEfuseMaskByte(ic.handle, (uint)i);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("..Exception: \" " + e.Message + " \"", "WPG", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            for (addr_offset = 0; addr_offset < efuse_len; addr_offset++)
            {
                int row = addr_offset / 16;
                // Each row holds eight 16-bit words, so col here is the word index 0 to 7, not a
                // grid column.
                int col = (addr_offset % 16) / 2;
                // Words 0 to 3 are tested against mask bits 4 to 7, and words 4 to 7 against bits
                // 0 to 3. Example: address 0x23 is row 2, word 1, tested with 16 << 1 = 0x20; a
                // clear bit makes both bytes of that word read-only.
                int result = 0;

                //Check each bit of mask.
                if (col < 4)
                    result = masks[row] & (16 << col);
                else
                    result = masks[row] & (1 << (col - 4));

                row = addr_offset / 16;
                col = addr_offset % 16;
                if (!Global.bOneByteAligned)
                    col = col % 2 == 0 ? col + 1 : col - 1;

                if (result == 0)
                {
                    MarkCell(CellState.ReadOnly, row, col);
                }
            }
        }



        /// <summary>
        /// Get one byte in eFuse table by address.
        /// </summary>
        public string GetEfuseTableByte(int addr)
        {
            int row = addr / 16;
            int col = addr % 16;
            // With two-byte ordering, address 0 is shown in column 1 and address 1 in column 0.
            if (!Global.bOneByteAligned)
                col = col % 2 == 0 ? col + 1 : col - 1;

            return Rows[row].Cells[col].Value.ToString();
        }

        /// <summary>
        /// Get eFuse table data of the specified size from the specified address.
        /// </summary>
        /// <param name="addr">The address on eFuse</param>
        /// <param name="size">One, two or six bytes</param>
        /// <returns>1, 2 or 6 bytes data</returns>
        public string GetEfuseTableRange(int addr, int size)
        {
            // Size 2 returns the higher address first, so 34 at addr and 12 at addr + 1 give
            // "1234". Size 6 keeps address order. Any other size throws IOException.
            switch (size)
            {
                case 1:
                    return GetEfuseTableByte(addr);
                case 2:
                    return GetEfuseTableByte(addr + 1) + GetEfuseTableByte(addr);
                case 6:
                    return GetEfuseTableByte(addr) + GetEfuseTableByte(addr + 1) + GetEfuseTableByte(addr + 2) + GetEfuseTableByte(addr + 3) + GetEfuseTableByte(addr + 4) + GetEfuseTableByte(addr + 5);
            }
            throw new System.IO.IOException();
        }

        /// <summary>
        /// Writes descriptors back to back from start. Each is a length byte (ASCII byte count +
        /// 2), then 03, then the ASCII bytes, so "AB" becomes 04 03 41 42. The serial descriptor is
        /// left out when serial is empty, but the product descriptor is always written.
        /// </summary>
        public string SetManufactureProductString(int start, int end, string manufacture, string product, string serial)
        {
            // e.g manufacture      = "Test Company";
            // e.g product          = "Consumer xxxx";
            // e.g serial           = "123456"

            Byte[] data_m = Encoding.ASCII.GetBytes(manufacture);
            manufacture = ByteString.BytesToString(data_m);
            int m_len = manufacture.Length / 2 + 2;

            Byte[] data_p = Encoding.ASCII.GetBytes(product);
            product = ByteString.BytesToString(data_p);
            int p_len = product.Length / 2 + 2;

            Byte[] data_s = Encoding.ASCII.GetBytes(serial);
            serial = ByteString.BytesToString(data_s);
            int s_len = serial.Length / 2 + 2;


            string data = m_len.ToString("X2") + "03" + manufacture + p_len.ToString("X2") + "03" + product;
            data += serial.Length != 0 ? s_len.ToString("X2") + "03" + serial : "";

            // Every byte goes through SetEfuseTableByte, so read-only cells inside the range keep
            // their old value. Descriptors longer than the range are cut at end.
            for (int i = 0; i < data.Length && start + i / 2 <= end; i += 2)
            {
                string hex = data.Substring(i, 2);
                SetEfuseTableByte(start + i / 2, hex);
            }
            //pad
            for (int i = start + data.Length / 2; i <= end; i++)
            {
                // Fills from just after the last descriptor through end with FF. When product or
                // serial is empty, the first fill byte is 00 instead, which GetSerialNumberString
                // treats as an empty length.
                if ((product.Length == 0 || serial.Length == 0) && (i == start + data.Length / 2))
                {
                    SetEfuseTableByte(i, "00");
                }
                else
                {
                    SetEfuseTableByte(i, "FF");
                }
            }

            // The result is always "0".
            return "0";
        }

        /// <summary>
        /// A descriptor's length byte, cut to the bytes read: 0 when none were read.
        /// </summary>
        private static int descriptorLength(byte[] dataBytes)
        {
            return dataBytes.Length == 0 || dataBytes[0] > dataBytes.Length ? dataBytes.Length : dataBytes[0];
        }

        public string GetManufactureString(int start, int end)
        {
            string data = "";

            for (int i = start; i <= end; i++)
            {
                data = data + GetEfuseTableByte(i);
            }
            int discarded;
            byte[] dataBytes = ByteString.StringToBytes(data, out discarded);

            // The first byte is the descriptor length, counting its two header bytes, and the
            // m_len - 2 bytes after the header are the text. Example: 04 03 41 42 copies 41 42
            // into payload. A length past the bytes read is cut to them.
            int m_len = descriptorLength(dataBytes);

            byte[] payload = new byte[Math.Max(m_len - 2, 0)];
            for (int i = 0; i < m_len - 2; i++)
            {
                payload[i] = dataBytes[i + 2];
            }
            return Encoding.ASCII.GetString(payload);
        }

        public string GetProductString(int start, int end)
        {
            //first byte indicates the length
            int length = Convert.ToInt32(GetEfuseTableByte(start), 16);

            // Skips the manufacturer descriptor by its own length byte, so a length of 04 at start
            // puts the product descriptor at start + 4.
            start += length;

            string data = "";
            for (int i = start; i <= end; i++)
            {
                data = data + GetEfuseTableByte(i);
            }
            int discarded;
            byte[] dataBytes = ByteString.StringToBytes(data, out discarded);

            int p_len = descriptorLength(dataBytes);

            byte[] payload = new byte[Math.Max(p_len - 2, 0)];
            for (int i = 0; i < p_len - 2; i++)
            {
                payload[i] = dataBytes[i + 2];
            }
            return Encoding.ASCII.GetString(payload);
        }


        public string GetSerialNumberString(int start, int end)
        {
            //first byte indicates the length
            int length = Convert.ToInt32(GetEfuseTableByte(start), 16);
            // The product length byte is read at start + length, so both earlier descriptors are
            // skipped before the serial is read.
            int length2 = Convert.ToInt32(GetEfuseTableByte(start + length), 16);

            start = start + length + length2;

            string data = "";
            for (int i = start; i <= end; i++)
            {
                data = data + GetEfuseTableByte(i);
            }
            int discarded;
            byte[] dataBytes = ByteString.StringToBytes(data, out discarded);

            // The length is limited to the bytes actually read. A length of 2 or less, such as the
            // 00 fill byte, returns an empty string.
            int s_len = descriptorLength(dataBytes);

            if (s_len <= 2)
                return "";

            byte[] payload = new byte[s_len - 2];
            for (int i = 0; i < s_len - 2; i++)
            {
                payload[i] = dataBytes[i + 2];
            }
            return Encoding.ASCII.GetString(payload);
        }

        public void SetEfuseTableByte(int addr, string data)
        {
            int row = addr / 16;
            int col = addr % 16;

            if (!Global.bOneByteAligned)
                col = col % 2 == 0 ? col + 1 : col - 1;

            DataGridViewCell cell = Rows[row].Cells[col];
            // Read-only cells are left untouched, and nothing is recorded for them.
            if (!cell.ReadOnly)
            {
                if (data == "FF")//we never write FF into an e-fuse byte
                {
                    Rows[row].Cells[col].Value = "FF";
                }

                // An FF write has already set the cell to FF, so this comparison matches and FF
                // writes are never recorded. CellData receives the parsed byte as value and the
                // address as offset.
                if (String.Compare(data, cell.Value.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    ValuesUpdated.Add(new CellData(col, row, Convert.ToInt32(data, 16), addr));
                }

                Rows[row].Cells[col].Value = data;
            }
        }

        /// <summary>
        /// Set data into eFuse table in the specified size from the specified address on eFuse.
        /// </summary>
        /// <param name="addr">The physical address on eFuse</param>
        /// <param name="data">The data to fill in eFuse table</param>
        /// <param name="size">One, two or six bytes</param>
        public void SetEfuseTableRange(int addr, string data, int size)
        {
            // Reverses GetEfuseTableRange. Size 2 takes "1234" and writes 34 to addr and 12 to
            // addr + 1. Size 6 writes six pairs in address order, and other sizes throw
            // IOException.
            switch (size)
            {
                case 1:
                    SetEfuseTableByte(addr, data);
                    break;
                case 2:
                    SetEfuseTableByte(addr, data.Substring(2, 2));
                    SetEfuseTableByte(addr + 1, data.Substring(0, 2));
                    break;
                case 6:
                    for (int i = 0; i < size; i++)
                    {
                        SetEfuseTableByte(addr + i, data.Substring(i * 2, 2));
                    }
                    break;
                default:
                    throw new System.IO.IOException();
            }
        }
        #endregion

        /// <summary>
        /// Only Written and Updated use the default -1 coordinates, which make them act on every
        /// recorded cell. The other states index the grid directly and need real coordinates.
        /// </summary>
        public void MarkCell(CellState state, int row = -1, int col = -1)
        {
            switch (state)
            {
                case CellState.Modified:
                    Rows[row].Cells[col].Style.BackColor = Color.Red;
                    Rows[row].Cells[col].Style.ForeColor = Color.White;
                    break;
                case CellState.Written:
                    if (row == -1 && col == -1)
                    {
                        foreach (CellData newVal in ValuesChanged)
                        {
                            MarkCell(CellState.Written, newVal.y, newVal.x);
                        }
                    }
                    else
                    {
                        Rows[row].Cells[col].Style.BackColor = Color.Salmon;
                        Rows[row].Cells[col].Style.ForeColor = Color.Empty;
                    }
                    break;
                case CellState.Updated:
                    if (row == -1 && col == -1)
                    {
                        // Updated first resets every ValuesChanged cell to Empty, which also
                        // clears ReadOnly, then colors each ValuesUpdated cell green.
                        foreach (CellData newVal in ValuesChanged)
                        {
                            MarkCell(CellState.Empty, newVal.y, newVal.x); //update color
                        }
                        foreach (CellData newVal in ValuesUpdated)
                        {
                            MarkCell(CellState.Updated, newVal.y, newVal.x);
                        }
                    }
                    else
                    {
                        Rows[row].Cells[col].Style.BackColor = Color.Green;
                        Rows[row].Cells[col].Style.ForeColor = Color.White;
                    }
                    break;
                case CellState.ReadOnly:
                    Rows[row].Cells[col].ReadOnly = true;
                    Rows[row].Cells[col].Style.BackColor = Color.Black;
                    Rows[row].Cells[col].Style.ForeColor = Color.White;
                    break;
                case CellState.Empty:
                    Rows[row].Cells[col].ReadOnly = false;
                    Rows[row].Cells[col].Style.BackColor = Color.Empty;
                    Rows[row].Cells[col].Style.ForeColor = Color.Empty;
                    break;
            }
        }
    }
}
