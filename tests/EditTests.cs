/*
 * Drives the main window through edits of a chip file and checks the grid, the update list and the
 * bytes written back. Each test calls Bench.Folder before Bench.Start, because the window reads
 * ConfigChip.ini and the chip file from the working folder as it opens. Each test closes the
 * window in finally. Update copies box values into the grid and paints changed cells green, and a
 * typed cell turns red. Write puts the listed bytes in the file and turns them salmon.
 */
using System.Drawing;
using MPTool;
using Xunit;

namespace MPTool.Tests
{
    public class EditTests
    {
        [Fact]
        public void UpdateShowsAnEditedFieldInTheGridGreen()
        {
            Bench.Folder("8812", 0, Bench.Blank());
            MainForm m = Bench.Start();
            try
            {
                m.textBox_MAC.Text = "00E04C123456";
                m.button_Update.PerformClick();
                // The MAC starts at 0xD7, so E0 lands at 0xD8 and 56 at 0xD7 + 5 = 0xDC. All six
                // bytes differ from the blank FF, so six are listed.
                Assert.Equal("E0", Bench.Cell(m, 0xD8));
                Assert.Equal("56", Bench.Cell(m, 0xDC));
                Assert.Equal(6, m.efuseGridView.ValuesUpdated.Count);
                // The indexer takes the column first, and this chip shows each byte pair swapped,
                // so column 9 of row 0xD is address 0xD8.
                Assert.Equal(Color.Green, m.efuseGridView[0x9, 0xD].Style.BackColor);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void ATypedCellIsRecordedAndMarkedModified()
        {
            Bench.Folder("8812", 0, Bench.Blank());
            MainForm m = Bench.Start();
            try
            {
                // Because of the same pair swap, column 3 of row 2 is address 0x22, not 0x23.
                m.efuseGridView.CurrentCell = m.efuseGridView[3, 2];
                m.efuseGridView.BeginEdit(false);
                m.efuseGridView.EditingControl.Text = "5a";
                m.efuseGridView.EndEdit();
                Assert.Equal("5A", Bench.Cell(m, 0x22));
                Assert.Equal(0x22, Assert.Single(m.efuseGridView.ValuesUpdated).offset);
                Assert.Equal(Color.Red, m.efuseGridView[3, 2].Style.BackColor);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void WriteProgramsTheChangedBytesButNotReadOnlyOnes()
        {
            byte[] file = Bench.Blank();
            // The mask holds one byte per 16-byte row, at Mask plus the row number.
            file[Bench.Mask + 0xD] = 0x7F;                                  // word 3 of row 0xD0 (0xD6, 0xD7) read-only
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            try
            {
                m.textBox_MAC.Text = "00E04C123456";
                m.button_Update.PerformClick();
                m.button_Write.PerformClick();
                Assert.Equal(Color.Salmon, m.efuseGridView[0x9, 0xD].Style.BackColor);
                byte[] efuse = Bench.Efuse("8812");
                // The read-only word holds the MAC's first byte, so its 00 is not written and Read
                // shows FF there. From 0xD8 onward the bytes are written and turn salmon.
                Assert.Equal(0xFF, efuse[0xD7]);
                Assert.Equal(new byte[] { 0xE0, 0x4C, 0x12, 0x34, 0x56 }, new[] { efuse[0xD8], efuse[0xD9], efuse[0xDA], efuse[0xDB], efuse[0xDC] });
                m.button_Read.PerformClick();
                Assert.Equal("FFE04C123456", m.textBox_MAC.Text);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void TheBTTabReadsAndWritesTheBTMap()
        {
            byte[] file = Bench.Blank();
            new byte[] { 0x00, 0xE0, 0x4C, 0xB7, 0x00, 0x01 }.CopyTo(file, Bench.BT + 0x3C);
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            try
            {
                // The BT tab reloads the grid from the BT map, 64 rows against 32 for WiFi, and
                // fills the BT boxes from it, here the MAC at BT + 0x3C.
                m.tabControl_EfuseProperties.SelectedIndex = 1;
                Assert.Equal(64, m.efuseGridView.RowCount);
                Assert.Equal("00E04CB70001", m.textBox_MAC_BT.Text);
                m.textBox_Thermal_BT.Text = "1F";
                m.button_Update.PerformClick();
                m.button_Write.PerformClick();
                // The thermal byte goes to offset 0x181 of the BT map only.
                Assert.Equal(0x1F, Bench.Efuse("8812")[Bench.BT + 0x181]);
                Assert.Equal(0xFF, Bench.Efuse("8812")[0x181]);
                m.tabControl_EfuseProperties.SelectedIndex = 0;
                Assert.Equal(32, m.efuseGridView.RowCount);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void AHiddenFieldWritesNothing()
        {
            byte[] file = Bench.Blank();
            file[0x100] = 0xDA; file[0x101] = 0x0B;
            Bench.Folder("8822B", 0, file);
            MainForm m = Bench.Start();
            try
            {
                // On this chip a value typed in the BT VID box changes nothing. The bytes 0x100
                // and 0x101 still read 0BDA, higher address first, and no update is listed.
                m.textBox_VID_BT.Text = "1234";
                m.button_Update.PerformClick();
                Assert.Equal("0BDA", m.efuseGridView.GetEfuseTableRange(0x100, 2));
                Assert.Empty(m.efuseGridView.ValuesUpdated);
            }
            finally { m.Close(); }
        }

        /// <summary>
        /// With two paths, the 2.4G PA box sets 0x30 in 0xBC and the 5G LNA box sets 0x88 in 0xBF.
        /// With one path they set only 0x10 and 0x08, and on 8703B 0xBF stays 00.
        /// </summary>
        [Theory]
        [InlineData("8812", "30", "88")]                                   // two paths
        [InlineData("8821", "10", "08")]                                   // one path
        [InlineData("8703B", "30", "00")]                                  // 2.4G only: the 5G boxes hidden
        public void AmplifierCheckBoxesSetTheirPathsBits(string chip, string pa, string lna5g)
        {
            byte[] file = Bench.Blank();
            file[0xBC] = file[0xBD] = file[0xBF] = 0x00;
            Bench.Folder(chip, 0, file);
            MainForm m = Bench.Start();
            try
            {
                m.checkBox_ExPA_2G.Checked = true;
                m.checkBox_ExLNA_5G.Checked = true;
                m.button_Update.PerformClick();
                Assert.Equal(pa, Bench.Cell(m, 0xBC));
                Assert.Equal("00", Bench.Cell(m, 0xBD));
                Assert.Equal(lna5g, Bench.Cell(m, 0xBF));
            }
            finally { m.Close(); }
        }

        /// <summary>
        /// A descriptor opens with a length byte that counts its two header bytes, so 04 03 and two
        /// characters give AB. A length of 0x40 or 0x50 runs past the range ending at 0xDD + 57,
        /// and the text is cut there rather than refused.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0x04, 0x03, 0x41, 0x42, 0x40, 0x03, 0x57, 0x4C }, "AB", "WL")]   // product past the range
        [InlineData(new byte[] { 0x50, 0x03, 0x41, 0x42 }, "AB", "")]                            // manufacturer past it
        public void ADescriptorLongerThanItsRangeIsCutToIt(byte[] descriptors, string manufacture, string product)
        {
            byte[] file = Bench.Blank();
            descriptors.CopyTo(file, 0xDD);
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            try
            {
                Assert.StartsWith(manufacture, m.textBox_ManufactureString.Text);
                Assert.StartsWith(product, m.textBox_ProductString.Text);
                Assert.Equal("", m.textBox_SerialNumber.Text);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void DescriptorsLongerThanTheirRangeWriteNothingPastIt()
        {
            Bench.Folder("8812", 0, Bench.Blank());
            MainForm m = Bench.Start();
            try
            {
                // The strings need 42 + 22 = 64 bytes, so writing stops after 0xDD + 57: that byte
                // is written and the next stays FF.
                m.textBox_ManufactureString.Text = new string('M', 40);
                m.textBox_ProductString.Text = new string('P', 20);
                m.button_Update.PerformClick();
                Assert.Equal("50", Bench.Cell(m, 0xDD + 57));
                Assert.Equal("FF", Bench.Cell(m, 0xDD + 58));
            }
            finally { m.Close(); }
        }

        [Fact]
        public void UsbDescriptorsRoundTrip()
        {
            byte[] file = Bench.Blank();
            new byte[] { 0x06, 0x03, 0x41, 0x43, 0x4D, 0x45, 0x04, 0x03, 0x57, 0x4C, 0x04, 0x03, 0x30, 0x31 }.CopyTo(file, 0xDD);
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            try
            {
                Assert.Equal("01", m.textBox_SerialNumber.Text);
                Assert.Equal("ACME", m.efuseGridView.GetManufactureString(0xDD, 0xDD + 57));
                Assert.Equal("WL", m.efuseGridView.GetProductString(0xDD, 0xDD + 57));
                // Update with the boxes as loaded lists nothing, so the descriptors encode back to
                // the bytes they came from.
                m.button_Update.PerformClick();
                Assert.Empty(m.efuseGridView.ValuesUpdated);
                m.textBox_ProductString.Text = "WLAN-AC";
                m.button_Update.PerformClick();
                m.button_Write.PerformClick();
            }
            finally { m.Close(); }
            // No new Folder is made, so the window reopens on the file that Write just changed.
            m = Bench.Start();
            try
            {
                Assert.Equal("ACME", m.textBox_ManufactureString.Text);
                Assert.Equal("WLAN-AC", m.textBox_ProductString.Text);
                Assert.Equal("01", m.textBox_SerialNumber.Text);
            }
            finally { m.Close(); }
        }
    }
}
