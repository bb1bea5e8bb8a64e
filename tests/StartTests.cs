using System.Drawing;
using System.Text;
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
            byte[] mac = { 0x00, 0xE0, 0x4C, 0x88, 0x12, 0x01 };
            mac.CopyTo(file, 0xD7);
            file[0xD0] = 0xDA; file[0xD1] = 0x0B;                        // VID 0BDA
            file[0xD2] = 0x12; file[0xD3] = 0x88;                        // PID 8812
            file[0xB8] = 0x20;                                           // channel plan
            Bench.Folder("8812", 0, file);
            MainForm m = Bench.Start();
            try
            {
                Assert.IsType<RTL8812A>(m.ic);
                Assert.Equal(32, m.efuseGridView.RowCount);
                Assert.Equal("1", m.efuseGridView.Columns[0].HeaderText);
                Assert.Equal("8129", m.textBox_ID.Text);
                Assert.Equal("00E04C881201", m.textBox_MAC.Text);
                Assert.Equal("0BDA", m.textBox_VID.Text);
                Assert.Equal("8812", m.textBox_PID.Text);
                Assert.Equal("20", m.comboBox_ChannelPlan.Text);
                Assert.False(m.textBox_SubVID.Visible);
                Assert.Empty(m.efuseGridView.ValuesUpdated);
            }
            finally { m.Close(); }
        }
    }
}
