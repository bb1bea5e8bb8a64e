using System;
using System.Windows.Forms;

namespace MPTool
{
    static class Program
    {
        /// <summary>Starts the main window, which opens the chip that ConfigChip.ini names.</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
