/*
 * Base of the chip classes. It owns the device handle and talks to the chip through the vendor's
 * DUT DLL (off Windows, stubs/dut.c stands in for it), and moves values between the main window's
 * fields and the EfuseGridView by the chip's Specification: SpecWiFi for the WiFi tab, SpecBT for
 * the BT tab. It also lays out the Tx power index area of the WiFi map for TxPowerDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MPTool
{
    public abstract class DUT
    {
        /// <summary>The half of a byte a power difference sits in, as TxPowerList reads it: LOWER
        /// is the first hex digit of the byte, UPPER the second.</summary>
        public enum BYTE { UPPER, LOWER }

        public uint ID { get; set; }
        public IC_INTERFACE IcInterface { get; set; }
        public IntPtr handle;
        protected EfuseGridView et;

        public static Specification SpecWiFi;
        public static Specification SpecBT;

        #region DUT DLL
        [DllImport("DUT")]
        static extern IntPtr OpenDUT(uint chipId, int icInterface);

        [DllImport("DUT")]
        static extern bool CloseDUT(IntPtr handle);

        [DllImport("DUT")]
        static extern bool ReadEfuseMap(IntPtr handle, bool bt, byte[] map, uint length);

        [DllImport("DUT")]
        static extern bool WriteEfuseByte(IntPtr handle, bool bt, uint address, byte value);

        /// <summary>The driver's write mask of one 16-byte row of the WiFi map.</summary>
        [DllImport("DUT")]
        public static extern int GetMaskByIndex(IntPtr handle, uint index);

        [DllImport("DUT")]
        protected static extern bool OpenBTSoloDUT();

        [DllImport("DUT")]
        protected static extern bool OpenBTSoloDUT_UART(uint port, uint baud);

        [DllImport("DUT")]
        protected static extern bool CloseBTSoloDUT();
        #endregion

        protected DUT()
        {
        }

        /// <summary>Opens the chip; throws DutException when it can't.</summary>
        protected DUT(uint chipId, IC_INTERFACE i, EfuseGridView efuseTable)
            : this(OpenDUT(chipId, (int)i), i, efuseTable)
        {
            ID = chipId;
            if (handle == IntPtr.Zero)
                throw new DutException();
        }

        protected DUT(IntPtr p, IC_INTERFACE i, EfuseGridView efuseTable)
        {
            handle = p;
            IcInterface = i;
            et = efuseTable;
        }

        #region Chip properties
        public virtual uint PhysicalEfuseSizeWiFi { get { return 512; } }
        public virtual uint LogicalEfuseSizeWiFi { get { return 512; } }
        public virtual uint PhysicalEfuseSizeBT { get { return 1024; } }
        public virtual uint LogicalEfuseSizeBT { get { return 1024; } }
        public virtual uint ProductStringSize { get { return 58; } }
        public virtual bool hasBTFunc { get { return false; } }

        public virtual bool BTFuncEnabled()
        {
            return hasBTFunc;
        }

        protected virtual string[] bands { get { return new string[] { "2.4G", "5G" }; } }
        protected virtual string[] paths { get { return new string[] { "Path A", "Path B" }; } }
        protected virtual string baseRate { get { return "BW40-1S"; } }

        /// <summary>CCK, OFDM, BW20 and BW40 for each stream count up to the number of paths, and
        /// BW80 where the chip has 5G.</summary>
        protected virtual string[] rates
        {
            get
            {
                List<string> r = new List<string>();
                foreach (string kind in new string[] { "CCK-{0}T", "OFDM-{0}T", "BW20-{0}S", "BW40-{0}S", "BW80-{0}S" })
                {
                    if (kind.StartsWith("BW80") && !bands.Contains("5G"))
                        continue;
                    for (int n = 1; n <= paths.Length; n++)
                        r.Add(n == 1 && kind.StartsWith("BW40") ? baseRate : string.Format(kind, n));
                }
                return r.ToArray();
            }
        }
        #endregion

        #region Device
        /// <summary>Reads the WiFi or BT map from the chip into the grid.</summary>
        public void ReadEfuse(bool bt)
        {
            byte[] map = new byte[bt ? LogicalEfuseSizeBT : LogicalEfuseSizeWiFi];
            ReadEfuseMap(handle, bt, map, (uint)map.Length);
            for (int addr = 0; addr < map.Length; addr++)
                et.SetEfuseTableByte(addr, map[addr].ToString("X2"));
        }

        /// <summary>Programs every byte the grid recorded as changed, then records them as
        /// written.</summary>
        public void WriteEfuse(bool bt)
        {
            foreach (EfuseGridView.CellData c in et.ValuesUpdated)
                WriteEfuseByte(handle, bt, (uint)c.offset, Convert.ToByte(et.GetEfuseTableByte(c.offset), 16));
            et.ValuesChanged.AddRange(et.ValuesUpdated);
            et.ValuesUpdated.Clear();
        }

        public void Close()
        {
            destroySelf();
        }

        protected virtual void destroySelf()
        {
            CloseDUT(handle);
        }
        #endregion

        #region Main window
        public abstract void DefineSpec(MainForm m, Specification s);
        public abstract void FillMainForm(MainForm m);
        public abstract void MarkReadOnly();

        public virtual void AddCellToolTip()
        {
            foreach (KeyValuePair<string, EfuseItem> kp in SpecWiFi)
                et.AddCellToolTipRange(kp.Value.Offset, kp.Value.Offset + kp.Value.Size - 1, kp.Value.ToolTip);
            addTxPowerCellTips();
        }

        /// <summary>Writes the fields of the selected tab into the grid. A hidden control writes
        /// nothing.</summary>
        public virtual void DumpUserInputToEfuseGridView(MainForm m)
        {
            foreach (EfuseItem item in shownSpec(m).Values)
                if (item.Control is TextBox)
                    dumpTextBox(m, item);
            if (m.tabControl_EfuseProperties.SelectedIndex == 1)
                return;

            dumpChannelPlan(m);
            dumpRFETypes(m);
            // The bits SingleFunctionIC.fillMainFormOthers reads: for the PA, the 2.4G paths in
            // the first hex digit and the 5G paths in the second.
            int lna = paths.Length == 1 ? 0x08 : paths.Length == 2 ? 0x88 : 0xFF;
            int pa = paths.Length == 1 ? 0x11 : paths.Length == 2 ? 0x33 : 0xFF;
            dumpBits(m.checkBox_ExPA_2G, SpecWiFi["ExPA"], pa & 0xF0);
            dumpBits(m.checkBox_ExPA_5G, SpecWiFi["ExPA"], pa & 0x0F);
            dumpBits(m.checkBox_ExLNA_2G, SpecWiFi["ExLNA_2G"], lna);
            dumpBits(m.checkBox_ExLNA_5G, SpecWiFi["ExLNA_5G"], lna);
        }

        Specification shownSpec(MainForm m)
        {
            return m.tabControl_EfuseProperties.SelectedIndex == 1 ? SpecBT : SpecWiFi;
        }

        void dumpBits(CheckBox c, EfuseItem item, int bits)
        {
            if (!c.Visible)
                return;
            int v = Convert.ToInt32(et.GetEfuseTableByte(item.Offset), 16) & ~bits;
            et.SetEfuseTableByte(item.Offset, (c.Checked ? v | bits : v).ToString("X2"));
        }

        /// <summary>Fills every text box of the selected tab's spec.</summary>
        protected void fillMainFormTextBox(MainForm m)
        {
            foreach (EfuseItem item in shownSpec(m).Values)
                if (item.Control is TextBox)
                    fillTextBox(m, item);
        }

        /// <summary>Shows an item's bytes in its text box as hex. The product string item fills
        /// the three USB descriptor boxes, unless the descriptors are blank.</summary>
        protected void fillTextBox(MainForm m, EfuseItem item)
        {
            if (item.Control != m.textBox_ProductString)
                item.Control.Text = et.GetEfuseTableRange(item.Offset, item.Size);
            else if (et.GetEfuseTableByte(item.Offset) != "FF")
            {
                int end = item.Offset + (int)ProductStringSize - 1;
                m.textBox_ManufactureString.Text = et.GetManufactureString(item.Offset, end);
                m.textBox_ProductString.Text = et.GetProductString(item.Offset, end);
                m.textBox_SerialNumber.Text = et.GetSerialNumberString(item.Offset, end);
            }
        }

        /// <summary>Writes an item's hex text into the grid: nothing for a name the chip does not
        /// define, a hidden field, or empty descriptors.</summary>
        protected void dumpTextBox(MainForm m, EfuseItem item)
        {
            if (item == null || !item.Control.Visible)
                return;
            if (item.Control != m.textBox_ProductString)
                et.SetEfuseTableRange(item.Offset, item.Control.Text, item.Size);
            else if (m.textBox_ManufactureString.Text + m.textBox_ProductString.Text != "")
                et.SetManufactureProductString(item.Offset, item.Offset + (int)ProductStringSize - 1,
                    m.textBox_ManufactureString.Text, m.textBox_ProductString.Text,
                    m.textBox_SerialNumber.Visible ? m.textBox_SerialNumber.Text : "");
        }

        protected void fillChannelPlan(MainForm m)
        {
            fillComboBox(m.comboBox_ChannelPlan, SpecWiFi["ChannelPlan"]);
        }

        protected void dumpChannelPlan(MainForm m)
        {
            dumpComboBox(m.comboBox_ChannelPlan, SpecWiFi["ChannelPlan"]);
        }

        protected void fillRFETypes(MainForm m)
        {
            fillComboBox(m.comboBox_RFEType, SpecWiFi["RFEType"]);
        }

        protected void dumpRFETypes(MainForm m)
        {
            dumpComboBox(m.comboBox_RFEType, SpecWiFi["RFEType"]);
        }

        /// <summary>Lists every byte value and selects the map's byte.</summary>
        void fillComboBox(ComboBox c, EfuseItem item)
        {
            c.Items.Clear();
            for (int b = 0; b <= 0xFF; b++)
                c.Items.Add(new MainForm.ComboItem(b.ToString("X2"), b));
            c.SelectedIndex = Convert.ToInt32(et.GetEfuseTableByte(item.Offset), 16);
        }

        void dumpComboBox(ComboBox c, EfuseItem item)
        {
            if (c.Visible && c.SelectedItem != null)
                et.SetEfuseTableByte(item.Offset, ((int)((MainForm.ComboItem)c.SelectedItem).Value).ToString("X2"));
        }
        #endregion

        #region Tx power
        public void InitTxPowerTable(TxPowerDialog dialog)
        {
            bindComboBox(dialog.bandComboBox, dialog.bandComboItems, bands);
            bindComboBox(dialog.rfPathComboBox, dialog.rfPathComboItems, paths);
            bindComboBox(dialog.rateComboBox, dialog.rateComboItems, rates);
            dialog.PowerList = new TxPowerDialog.TxPowerList(dialog, et);
            dialog.PowerList.AddRange(txPowerEntries());
        }

        public void DisplayTxPowerTable(TxPowerDialog dialog, string band, string path, string rate)
        {
            dialog.bandComboBox.SelectedIndex = dialog.bandComboItems.FindIndex(i => i.DisplayText == band);
            dialog.rfPathComboBox.SelectedIndex = dialog.rfPathComboItems.FindIndex(i => i.DisplayText == path);
            dialog.rateComboBox.SelectedIndex = dialog.rateComboItems.FindIndex(i => i.DisplayText == rate);
            dialog.PowerList.Show(band, path, rate);
        }

        /// <summary>Writes the dialog's values for the combination on its combo boxes into the
        /// grid, and marks what changed.</summary>
        public void WriteTxPower(TxPowerDialog dialog)
        {
            dialog.PowerList.Write(((MainForm.ComboItem)dialog.bandComboBox.SelectedItem).DisplayText,
                ((MainForm.ComboItem)dialog.rfPathComboBox.SelectedItem).DisplayText,
                ((MainForm.ComboItem)dialog.rateComboBox.SelectedItem).DisplayText);
            et.MarkCell(EfuseGridView.CellState.Updated);
        }

        static void bindComboBox(ComboBox c, List<MainForm.ComboItem> items, string[] names)
        {
            foreach (string name in names)
                items.Add(new MainForm.ComboItem(name, name));
            c.DataSource = items;
            c.DisplayMember = "DisplayText";
        }

        protected void addTxPowerCellTips()
        {
            Dictionary<int, string> tips = new Dictionary<int, string>();
            foreach (TxPowerDialog.Power e in txPowerEntries())
            {
                for (int i = 0; i < Math.Max(e.ChannelGroupNumber, 1); i++)
                {
                    string tip = e.ChannelGroupNumber == 0
                        ? string.Format("{0} - {1} ({2} half)", e.Rate, e.DiffBase, e.UpperOrLower == BYTE.LOWER ? "high" : "low")
                        : string.Format("{0} channel group {1}", e.Rate, i + 1);
                    string before;
                    tips[e.Offset + i] = tips.TryGetValue(e.Offset + i, out before)
                        ? before + ", " + tip : e.Path + " " + e.Band + ": " + tip;
                }
            }
            foreach (KeyValuePair<int, string> kp in tips)
                et.AddCellToolTipRange(kp.Key, kp.Key, kp.Value);
        }

        /// <summary>A Power entry for each band, path and rate the chip has, by the layout in the
        /// WiFi map: a 42-byte block per path from 0x10, its 5G part 18 bytes in.</summary>
        List<TxPowerDialog.Power> txPowerEntries()
        {
            List<TxPowerDialog.Power> list = new List<TxPowerDialog.Power>();
            string[] r = rates;
            foreach (string path in paths)
                foreach (string band in bands)
                    foreach (string rate in r)
                    {
                        TxPowerDialog.Power e = txPowerEntry(band, path, rate, 0x10 + 0x2A * (path[path.Length - 1] - 'A'));
                        if (e != null)
                            list.Add(e);
                    }
            return list;
        }

        TxPowerDialog.Power txPowerEntry(string band, string path, string rate, int block)
        {
            bool g5 = band == "5G";
            int at = block + (g5 ? 18 : 0);
            if (rate == baseRate)
                return new TxPowerDialog.Power(band, path, rate, g5 ? 14 : 5, "Absolute", at + (g5 ? 0 : 6));
            if (rate == "CCK-1T")
                return g5 ? null : new TxPowerDialog.Power(band, path, rate, 6, "Absolute", at);

            string kind = rate.Substring(0, rate.IndexOf('-'));
            int n = rate[rate.Length - 2] - '0';
            int s = n - 2;
            string from = n == 1 ? baseRate : kind + "-1" + rate[rate.Length - 1];
            // "high" is the first hex digit of the byte, which TxPowerList reads for LOWER.
            const BYTE high = BYTE.LOWER, low = BYTE.UPPER;
            Func<int, BYTE, TxPowerDialog.Power> diff = (offset, half) =>
                new TxPowerDialog.Power(band, path, rate, 0, from, at + offset, half);
            switch (g5 ? "5G " + kind : kind)
            {
                case "BW20": return n == 1 ? diff(11, high) : diff(12 + 2 * s, low);
                case "OFDM": return n == 1 ? diff(11, low) : diff(13 + 2 * s, high);
                case "BW40": return diff(12 + 2 * s, high);
                case "CCK": return diff(13 + 2 * s, low);
                case "5G BW20": return n == 1 ? diff(14, high) : diff(15 + s, low);
                case "5G OFDM": return n == 1 ? diff(14, low) : diff(n == 4 ? 19 : 18, n == 2 ? high : low);
                case "5G BW40": return diff(15 + s, high);
                case "5G BW80": return diff(20 + n - 1, high);
            }
            return null;
        }
        #endregion
    }
}
