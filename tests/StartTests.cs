/*
 * Opens the main window on prepared chip files and checks what it shows at start, then calls the
 * Specification indexer and the INI reader directly. The chip ID in ConfigChip.ini picks the chip
 * class, the grid size and layout, and which boxes and tabs show. When the folder lacks the named
 * chip's file and the BT section sets Solo, the window carries on with chip 8761 over UART on its
 * BT tab.
 */
using System.Drawing;
using System.Windows.Forms;
using MPTool;
using Xunit;

namespace MPTool.Tests
{
    public class StartTests
    {
        [Fact]
        public void TwoByteChipOpensOnItsMap()
        {
            byte[] file = Bench.Blank();
            file[0x00] = 0x29; file[0x01] = 0x81;                        // ID 8129
            new byte[] { 0x00, 0xE0, 0x4C, 0x88, 0x12, 0x01 }.CopyTo(file, 0xD7);
            file[0xD0] = 0xDA; file[0xD1] = 0x0B;                        // VID 0BDA
            file[0xD2] = 0x12; file[0xD3] = 0x88;                        // PID 8812
            file[0xB8] = 0x20;                                           // channel plan
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            try
            {
                // Columns 0 and 1 swap on this chip, so column 0's header reads 1 and its first
                // cell shows byte 0x01, which is 81. The ID reads 8129, higher address first.
                Assert.IsType<RTL8812A>(m.ic);
                Assert.Equal(32, m.efuseGridView.RowCount);
                Assert.Equal("1", m.efuseGridView.Columns[0].HeaderText);
                Assert.Equal("81", m.efuseGridView[0, 0].Value);
                Assert.Equal("8129", m.textBox_ID.Text);
                Assert.Equal("00E04C881201", m.textBox_MAC.Text);
                // DA 0B at 0xD0 reads 0BDA the same way.
                Assert.Equal("0BDA", m.textBox_VID.Text);
                Assert.Equal("8812", m.textBox_PID.Text);
                Assert.Equal("20", m.comboBox_ChannelPlan.Text);
                Assert.False(m.textBox_SubVID.Visible);
                Assert.Equal(2, m.tabControl_EfuseProperties.TabCount);
                // Loading the file lists no updates.
                Assert.Empty(m.efuseGridView.ValuesUpdated);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void OneByteAlignedChipOpensWithItsDescriptorsAndDriverMask()
        {
            byte[] file = Bench.Blank();
            new byte[] { 0x00, 0xE0, 0x4C, 0x88, 0x22, 0xB0 }.CopyTo(file, 0x107);
            new byte[] { 0x06, 0x03, 0x41, 0x43, 0x4D, 0x45, 0x04, 0x03, 0x57, 0x4C, 0x00 }.CopyTo(file, 0x10D);
            file[0xCA] = 0x05;                                           // RFE type
            file[Bench.Mask + 0x10] = 0xEF;                              // row 0x100: word 0 (bit 4) read-only
            Bench.Folder("8822B", 0, file);
            MainForm m = Bench.Start();
            try
            {
                Assert.IsType<RTL8822B>(m.ic);
                Assert.Equal(48, m.efuseGridView.RowCount);
                Assert.Equal("0", m.efuseGridView.Columns[0].HeaderText);
                Assert.Equal("00E04C8822B0", m.textBox_MAC.Text);
                Assert.Equal("ACME", m.textBox_ManufactureString.Text);
                Assert.Equal("WL", m.textBox_ProductString.Text);
                Assert.Equal("05", m.comboBox_RFEType.Text);
                Assert.Equal("MAC Address", m.efuseGridView[0x7, 0x10].ToolTipText);
                // A cleared bit 4 in row 0x10's mask byte makes columns 0 and 1 of that row
                // read-only. Column 2 stays editable, as does row 0x0F, whose mask byte is FF.
                Assert.True(m.efuseGridView[0, 0x10].ReadOnly);
                Assert.True(m.efuseGridView[1, 0x10].ReadOnly);
                Assert.False(m.efuseGridView[2, 0x10].ReadOnly);
                Assert.False(m.efuseGridView[0, 0x0F].ReadOnly);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void FailedOpenWithSoloCarriesOnWithTheBTSoloChip()
        {
            byte[] solo = Bench.Blank();
            new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 }.CopyTo(solo, Bench.BT + 0x3C);
            // No file is written for chip 1234, and with Solo=1 the window carries on with the
            // 8761 file written next.
            Bench.Folder("1234", 0, null, "Solo=1\nBaudRate=115200\nPortNum=1");
            System.IO.File.WriteAllBytes("8761.efuse", solo);
            MainForm m = Bench.Start();
            try
            {
                Assert.IsType<RTL8761>(m.ic);
                Assert.Equal(IC_INTERFACE.UART, m.ic.IcInterface);
                Assert.Equal(1, m.tabControl_EfuseProperties.SelectedIndex);
                Assert.Equal(64, m.efuseGridView.RowCount);
                Assert.Equal("112233445566", m.textBox_MAC_BT.Text);
                // Choosing tab 0 is undone, and tab 1 stays selected.
                m.tabControl_EfuseProperties.SelectedIndex = 0;                // it has no WiFi map
                Assert.Equal(1, m.tabControl_EfuseProperties.SelectedIndex);
                m.textBox_DAC_BT.Text = "0C";
                m.button_Update.PerformClick();
                m.button_Write.PerformClick();
                // BT + 353 is offset 0x161 of the BT map.
                Assert.Equal(0x0C, Bench.Efuse("8761")[Bench.BT + 353]);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void SpecificationGivesNullForANameNotDefined()
        {
            Specification s = new Specification();
            s.Add("MAC", new EfuseItem(new TextBox(), 0xD7, 6, "MAC Address"));
            Assert.Equal(0xD7, s["MAC"].Offset);
            // A name never added gives null rather than the exception the base dictionary would
            // throw.
            Assert.Null(s["BT VID"]);
        }

        [Fact]
        public void IniReaderReadsHexThroughTheStandIn()
        {
            Bench.Folder("8822B", 2, null, " Solo = 1\nBaudRate=115200\nBTChipId=0000000008761\n[Other]\nPortNum=7");
            // The section name matches regardless of case, so [Chip] is found as chip, and the
            // value parses as hex, so 8822B gives 0x8822B.
            Assert.Equal(0x8822B, IniReader.GetValueFromINI(".\\ConfigChip.ini", "chip", "ChipID"));
            // Spaces around the key and the value are ignored.
            Assert.Equal(1, IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "Solo"));
            Assert.Equal("115200", IniReader.GetStringFromINI(".\\ConfigChip.ini", "BT", "BaudRate"));
            // Leading zeros drop out of the hex value.
            Assert.Equal(0x8761, IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "BTChipId"));
            // PortNum sits under [Other], so looking it up in BT gives -1.
            Assert.Equal(-1, IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "PortNum"));
            // A missing file gives null.
            Assert.Null(IniReader.GetStringFromINI(".\\Missing.ini", "BT", "Solo"));
        }
    }
}
