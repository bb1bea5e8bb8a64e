/*
 * Saves and loads map text files through the main window, and drives the Tx power dialog against a
 * prepared chip file. The dialog reads and writes the same grid the main window shows. Absolute
 * values fill one up-down per channel group, and a difference is a signed half of a shared byte.
 * Saving puts a value in its cell, or a difference into its half of a byte while the other half is
 * kept.
 */
using System.Drawing;
using System.IO;
using MPTool;
using Xunit;

namespace MPTool.Tests
{
    public class MapFileTests
    {
        [Theory]
        [InlineData("8812", "8129 ")]                                     // two-byte chip: each pair swapped
        [InlineData("8822B", "29 81 ")]
        public void ASavedMapLoadsBackIntoTheSameAddresses(string chip, string head)
        {
            byte[] file = Bench.Blank();
            file[0x00] = 0x29; file[0x01] = 0x81; file[0xD8] = 0x4C;
            Bench.Folder(chip, 0, file);
            // The full path is taken before the second Bench.Folder changes the working folder, so
            // the load still finds the saved file.
            string map = Path.GetFullPath("saved.map");
            MainForm m = Bench.Start();
            try { m.SaveMap(map); }
            finally { m.Close(); }
            // On the two-byte chip the text holds each pair swapped and joined, as the grid shows
            // it, yet it loads back to the same addresses.
            Assert.StartsWith(head, File.ReadAllText(map));

            Bench.Folder(chip, 0, Bench.Blank());
            m = Bench.Start();
            try
            {
                m.LoadMap(map);
                Assert.Equal("29", Bench.Cell(m, 0x00));
                Assert.Equal("81", Bench.Cell(m, 0x01));
                Assert.Equal("4C", Bench.Cell(m, 0xD8));
                // Only the three bytes that differ from the blank file are listed.
                Assert.Equal(3, m.efuseGridView.ValuesUpdated.Count);
            }
            finally { m.Close(); }
        }

        [Fact]
        public void ALoadedMapShowsInTheFields()
        {
            Bench.Folder("8822B", 0, Bench.Blank());
            // The map has seventeen rows: 0xBC, 0xBD and 0xBF are 00 in row 0xB, and the MAC fills
            // 0x107 to 0x10C in row 0x10.
            string line = "FF FF FF FF FF FF FF FF FF FF FF FF FF FF FF FF\r\n";
            File.WriteAllText("hand.map", string.Concat(System.Linq.Enumerable.Repeat(line, 11))
                + "FF FF FF FF FF FF FF FF FF FF FF FF 00 00 FF 00\r\n"                  // no amplifiers
                + string.Concat(System.Linq.Enumerable.Repeat(line, 4))
                + "FF FF FF FF FF FF FF 00 E0 4C 12 34 56 FF FF FF\r\n");
            MainForm m = Bench.Start();
            try
            {
                m.LoadMap("hand.map");
                Assert.Equal("00E04C123456", m.textBox_MAC.Text);
                // This chip has no pair swap, so column 8 of row 0x10 is 0x108, and a loaded byte
                // turns green as after Update.
                Assert.Equal(Color.Green, m.efuseGridView[0x8, 0x10].Style.BackColor);
                Assert.False(m.checkBox_ExPA_2G.Checked);
                Assert.False(m.checkBox_ExLNA_2G.Checked);
            }
            finally { m.Close(); }
        }
    }

    public class TxPowerTests
    {
        static TxPowerDialog Open(MainForm m)
        {
            TxPowerDialog t = new TxPowerDialog(m, m.ic);
            t.Show();
            return t;
        }

        [Fact]
        public void TheDialogShowsAbsoluteValuesAndADifference()
        {
            byte[] file = Bench.Blank();
            for (int i = 0; i < 6; i++) file[0x10 + i] = (byte)(0x20 + i);   // Path A 2.4G CCK-1T
            for (int i = 0; i < 5; i++) file[0x16 + i] = (byte)(0x30 + i);   // Path A 2.4G BW40-1S
            file[0x1B] = 0xE2;                                               // BW20-1S -2, OFDM-1T +2
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            TxPowerDialog t = Open(m);
            try
            {
                // With the pair swap, column 1 of row 1 is 0x10, the first CCK-1T byte, and column
                // 0xA is 0x1B, the shared difference byte.
                Assert.Equal("Path A 2.4G: CCK-1T channel group 1", m.efuseGridView[1, 1].ToolTipText);
                Assert.Equal("Path A 2.4G: OFDM-1T - BW40-1S (low half), BW20-1S - BW40-1S (high half)", m.efuseGridView[0xA, 1].ToolTipText);
                Assert.Equal("CCK-1T", t.rateComboBox.Text);
                Assert.Equal(0x20, t.powerUpDown1.Value);
                Assert.Equal(0x25, t.powerUpDown6.Value);
                m.ic.DisplayTxPowerTable(t, "2.4G", "Path A", "BW40-1S");
                // BW40-1S has five groups, so the fifth shows 0x34 and the sixth up-down is
                // disabled.
                Assert.Equal(0x34, t.powerUpDown5.Value);
                Assert.False(t.powerUpDown6.Enabled);
                m.ic.DisplayTxPowerTable(t, "2.4G", "Path A", "BW20-1S");
                // In 0xE2, the high half E reads as -2 in four-bit two's complement and the low
                // half 2 as +2. The BW20-1S groups show BW40-1S plus the difference, 0x30 - 2 =
                // 0x2E.
                Assert.Equal(-2, t.powerDiffUpDown.Value);
                Assert.Equal(0x2E, t.powerUpDown1.Value);
                m.ic.DisplayTxPowerTable(t, "2.4G", "Path A", "OFDM-1T");
                Assert.Equal(2, t.powerDiffUpDown.Value);
                m.efuseGridView.SetEfuseTableByte(0x16, "01");
                m.ic.DisplayTxPowerTable(t, "2.4G", "Path A", "BW20-1S");         // 0x01 - 2 stops at 0
                Assert.Equal(0, t.powerUpDown1.Value);
            }
            finally { t.Close(); m.Close(); }
        }

        [Fact]
        public void SaveWritesTheRightCellAndHalfByte()
        {
            byte[] file = Bench.Blank();
            file[0x1B] = 0xE2;
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            TxPowerDialog t = Open(m);
            try
            {
                m.ic.DisplayTxPowerTable(t, "5G", "Path B", "BW40-1S");           // Path B 5G at 0x3A + 18
                t.powerUpDown3.Value = 0x28;
                t.txPowerSaveButton.PerformClick();
                // Group 3 of the block at 0x4C is 0x4E, while 0x4D keeps FF. The saved cell,
                // column 0xF of row 4 on this swapped chip, turns green.
                Assert.Equal("28", Bench.Cell(m, 0x4E));
                Assert.Equal("FF", Bench.Cell(m, 0x4D));
                Assert.Equal(Color.Green, m.efuseGridView[0xF, 0x4].Style.BackColor);
                m.ic.DisplayTxPowerTable(t, "2.4G", "Path A", "OFDM-1T");
                t.powerDiffUpDown.Value = -3;
                t.txPowerSaveButton.PerformClick();
                // -3 becomes the low half D while the high half E stays, giving ED.
                Assert.Equal("ED", Bench.Cell(m, 0x1B));
                m.ic.DisplayTxPowerTable(t, "5G", "Path A", "BW80-1S");           // high half of 0x10 + 18 + 20
                t.powerDiffUpDown.Value = 5;
                t.txPowerSaveButton.PerformClick();
                // 5 goes into the high half of 0x36, and the blank low half F stays, giving 5F.
                Assert.Equal("5F", Bench.Cell(m, 0x36));
            }
            finally { t.Close(); m.Close(); }
        }

        [Fact]
        public void AFourPathChipReachesPathD()
        {
            // The path blocks used here are 42 bytes apart: Path A at 0x10, Path B at 0x3A, and
            // Path D at 0x10 + 3 × 42 = 0x8E.
            byte[] file = Bench.Blank();
            file[0x8E] = 0x2A;
            file[0x8E + 18 + 13] = 0x3C;                                      // Path D 5G BW40-1S group 14
            Bench.Folder("8814", 0, file);
            MainForm m = Bench.Start();
            TxPowerDialog t = Open(m);
            try
            {
                m.ic.DisplayTxPowerTable(t, "2.4G", "Path D", "CCK-1T");
                Assert.Equal(0x2A, t.powerUpDown1.Value);
                m.ic.DisplayTxPowerTable(t, "5G", "Path D", "BW40-1S");
                Assert.Equal(0x3C, t.powerUpDown14.Value);
            }
            finally { t.Close(); m.Close(); }
        }
    }
}
