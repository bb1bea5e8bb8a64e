/*
 * Event data holding a drive string and two flags, which the constructor sets to empty and false.
 */
namespace Dolinay
{
    public class DriveDetectorEventArgs : System.EventArgs
    {
        public bool Cancel;
        public string Drive;
        public bool HookQueryRemove;

        public DriveDetectorEventArgs()
        {
            Cancel = false;
            Drive = "";
            HookQueryRemove = false;
        }
    }
}
