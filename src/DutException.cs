/*
 * Reports a failed device open: unless ConfigChip.ini marks the tool as BT solo, it shows a
 * warning box and asks the application to exit.
 */
using System.Windows.Forms;
using System;

namespace MPTool
{
    public class DutException : Exception
    {
        public void OpenDUTFailed()
        {
            // Solo mode is on only when the Solo key under BT equals 1; in that case the method
            // returns silently and the caller carries on.
            bool is_BT_SOLO = (IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "Solo") == 1);
            if (!is_BT_SOLO)
            {
                MessageBox.Show("Fail to open DUT! Application will be terminated", "Important Note",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                // Application.Exit closes the message loops and returns, so code after this call
                // still runs until control gets back to the loop.
                Application.Exit();
            }
        }
    }
}
