/*
 * Test bench: a working folder of its own with ConfigChip.ini and the DUT stand-in's file for the
 * chip (WiFi map, BT map, write mask), and the main window started there as MPTool.exe starts it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MPTool;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MPTool.Tests
{
    static class Bench
    {
        public const int WiFi = 0, BT = 1024, Mask = 2048;

        /// <summary>A blank chip file (every byte FF) for the bytes to be set on.</summary>
        public static byte[] Blank()
        {
            byte[] file = new byte[2112];
            for (int i = 0; i < file.Length; i++)
                file[i] = 0xFF;
            return file;
        }

        /// <summary>Goes to a new working folder holding ConfigChip.ini and, when given, the chip's file.</summary>
        public static void Folder(string chip, int icInterface, byte[] file = null, string bt = "Solo=0\nBluetooth=1")
        {
            string dir = Path.Combine(Path.GetTempPath(), "mptool-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            File.WriteAllText("ConfigChip.ini", "[Chip]\nChipID=" + chip + "\nInterface=" + icInterface + "\n[BT]\n" + bt + "\n");
            if (file != null)
                File.WriteAllBytes(chip + ".efuse", file);
        }

        public static MainForm Start()
        {
            Global.bOneByteAligned = false;
            MainForm m = new MainForm();
            m.Show();
            Application.DoEvents();
            return m;
        }

        public static byte[] Efuse(string chip)
        {
            return File.ReadAllBytes(chip + ".efuse");
        }

        public static string Cell(MainForm m, int addr)
        {
            return m.efuseGridView.GetEfuseTableByte(addr);
        }
    }
}
