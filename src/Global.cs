/*
 * Holds process-wide settings in static fields behind plain get/set properties: the detected chip
 * ID, the default RF path and a one-byte alignment flag. Any code can change them at any time,
 * with no locking or validation.
 */
using System.Windows.Forms;

namespace MPTool
{
    public static class Global
    {
        //check interface
        private static uint _chipID=0;
        /// <summary>
        /// Stays 0 until some caller stores a chip ID.
        /// </summary>
        public static uint ChipID
        {
            get { return _chipID; }
            set { _chipID = value; }
        }


        public enum RFPATH_SETTING
        {
            /// <summary>
            /// 以蓝牙作为主的通路，WLG为BT
            /// </summary>
            RFPATH_2G_BTG,
            RFPATH_2G_WLG, //2G_WL miniCard
            RFPATH_5G_WLA, //5G miniCard
            RFPATH_BLUETOOTH, //BT, WLG
        }
        /// <summary>
        /// Defaults to the 2.4G path with Bluetooth as the main route until a caller changes it.
        /// </summary>
        private static RFPATH_SETTING _defaultRFPathSetting = RFPATH_SETTING.RFPATH_2G_BTG;
        public static RFPATH_SETTING DefaultRFPathSetting
        {
            get { return _defaultRFPathSetting; }
            set { _defaultRFPathSetting = value; }
        }

        private static bool _bOneByteAligned = false;
        public static bool bOneByteAligned
        {
            get { return _bOneByteAligned; }
            set { _bOneByteAligned = value; }
        }
       

    } /* Global */
} /* MPTool */
