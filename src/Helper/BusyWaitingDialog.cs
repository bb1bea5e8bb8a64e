/*
 * Shows a "Please Wait..." window with a marquee progress bar on its own thread while the caller
 * keeps working. The constructor creates an unsignalled event and starts that thread. Close or
 * Dispose sets the event, and the dialog thread then closes the form and disposes the event.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace MPTool.Helper
{
    class BusyWaitingDialog : IDisposable
    {
        private AutoResetEvent eventStarted;

        public BusyWaitingDialog()
        {
            eventStarted = new AutoResetEvent(false);
            Show();
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        public void Show()
        {
            // Loading in progress dialog 
            Thread waitThread = new Thread(new ThreadStart(delegate()
            {
                // your progress form
                Form frmWait = new Form()
                {
                    Name = "WaitForm",
                    Text = "Please Wait...",
                    ControlBox = false,
                    FormBorderStyle = FormBorderStyle.FixedDialog,
                    StartPosition = FormStartPosition.CenterScreen,
                    Width = 240,
                    Height = 20,
                    Enabled = true
                };

                // marquee progress bar
                ProgressBar progressBar = new ProgressBar();
                progressBar.Style = ProgressBarStyle.Marquee;
                progressBar.Parent = frmWait;
                progressBar.Dock = DockStyle.Fill;
                progressBar.Enabled = true;

                frmWait.Cursor = Cursors.AppStarting;
                frmWait.Show();

                // This thread runs no message loop of its own, so it waits at most 10 ms per pass
                // and calls DoEvents to keep the form painted and the marquee moving.
                while (!eventStarted.WaitOne(10, true))
                {
                    Application.DoEvents();
                }
                frmWait.Close();
                frmWait.Cursor = Cursors.Arrow;
                // The dialog thread disposes the event once it has seen the signal.
                eventStarted.Dispose();
            })); // end of secondary thread

            waitThread.Start();
        }

        public void Close()
        {
            // Only sets the signal, so the form may stay visible briefly after this returns.
            eventStarted.Set();
        }

    } // end of class

}
