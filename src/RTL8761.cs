/*
 * Describes a BT-only device to the efuse editor. The constructor reads port and baud settings
 * from ConfigChip.ini, opens the device over UART or USB at once, and reports a failed open in a
 * message box. DefineSpec leaves the Wi-Fi spec empty, and DefineSpecBT fills DUT.SpecBT with
 * three fields. FillMainForm reads those fields from DUT.SpecBT by key when the BT tab is
 * selected, so DefineSpecBT must run before that tab is filled. destroySelf closes the device that
 * the constructor opened.
 */
using System;
using System.Windows.Forms;

namespace MPTool
{
    class RTL8761: DUT, IBluetooth
    {
        uint chipID_BT;     // Driver setting per device
        uint chipVer_BT;    // Driver setting per device
        uint baudRate;      // Driver setting per device
        uint portNum;       // Driver setting per device

        string[] linkSpeeds = "Current Tx PHY Rate,Current Rx PHY Rate,Maximum Rx PHY Rate".Split(',');
        string[] rfStatus = "Radio Off,Power Down".Split(',');

        /// <summary>
        /// EFUSE physical map and logical map
        /// </summary>
        /// <param name="i">Interface selector</param>
        /// <param name="_efuseTable">Efuse table</param>
        public RTL8761(uint i, EfuseGridView _efuseTable)
        {
            // Only 0 selects UART; any other value, such as 1 or 2, selects USB.
            IcInterface = i == 0 ? IC_INTERFACE.UART : IC_INTERFACE.USB;
            ID = 0x8761;
            et = _efuseTable;
            // The handle starts as zero, and none of the open calls below assign it here.
            handle = IntPtr.Zero;

            // The relative path resolves against the process working directory, not the
            // executable's folder.
            chipID_BT = (uint)IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "BTChipId");
            chipVer_BT = (uint)IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "BTChipVer");
            // Convert.ToUInt32 throws FormatException on non-numeric text and OverflowException on
            // negative or too-large values, so a bad INI entry aborts construction. A null string
            // gives 0.
            baudRate = Convert.ToUInt32(IniReader.GetStringFromINI(".\\ConfigChip.ini", "BT", "BaudRate"));
            portNum = Convert.ToUInt32(IniReader.GetStringFromINI(".\\ConfigChip.ini", "BT", "PortNum"));

            bool bStatus = false;
            // Only the UART open uses portNum and baudRate; the USB open takes no arguments.
            if (IcInterface == IC_INTERFACE.UART)
            {
                bStatus = OpenBTSoloDUT_UART(portNum, baudRate);
            }
            else
            {
                bStatus = OpenBTSoloDUT();
            }

            // A failed open only shows a message, and the constructor still returns normally, so
            // callers get an instance whether or not the device opened.
            if (bStatus == false)
            {
                MessageBox.Show("Open BT Solo failed", "BT", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        protected override void destroySelf()
        {
            // This pairs with the open call in the constructor.
            CloseBTSoloDUT();
        }

        ~RTL8761()
        {
        }

        public override bool hasBTFunc
        {
            get { return true; }
        }

        //public properties
        /// <summary>
        /// Indicates physical size of an efuse map, in bytes
        /// </summary>
        public override uint PhysicalEfuseSizeBT
        {
            // The BT map reports 1024 bytes for both physical and logical size.
            get { return 1024; }
        }

        /// <summary>
        /// Indicates logical size of an efuse map, in bytes.
        /// Logical size must equal or less than physical size.
        /// </summary>
        public override uint LogicalEfuseSizeBT
        {
            get { return 1024; }
        }

        protected override string[] bands
        {
            get
            {
                string[] str = "2.4G".Split(',');
                return str;
            }
        }

        protected override string[] paths
        {
            get
            {
                string[] str = "Path A,Path B".Split(',');
                return str;
            }
        }

        /// <summary>
        /// baseRate sits at index 4 of six entries, between BW20-2S and BW40-2S.
        /// </summary>
        protected override string[] rates
        {
            get
            {
                //OFDM-2T = CCK_2T, HT MCS 8-15
                string[] str = new string[] { "CCK-1T", "OFDM-1T", "BW20-1S", "BW20-2S", baseRate, "BW40-2S" };
                return str;
            }
        }

        //public functions
        public override void DefineSpec(MainForm m, Specification s)
        {

        }

        /// <summary>
        /// This is not an override. It assigns the static DUT.SpecBT before adding, so
        /// FillMainForm's lookups by key find these three entries.
        /// </summary>
        public void DefineSpecBT(MainForm m, Specification s)
        {
            DUT.SpecBT = s;

            s.Add("MAC_BT", new EfuseItem(m.textBox_MAC_BT, 0x3C, 6, "BT MAC Address"));// MAC at [0x3C~0x41]
            // Thermal_BT and DAC_BT are single bytes at decimal offsets 385 and 353.
            s.Add("Thermal_BT", new EfuseItem(m.textBox_Thermal_BT, 385, 1, "BT Thermal Meter"));
            s.Add("DAC_BT", new EfuseItem(m.textBox_DAC_BT, 353, 1, "BT TxDAC Current"));
        }

        /// <summary>
        /// Each range includes both ends. For example, 0x62..0xB7 locks 98..183, which is 86 cells.
        /// </summary>
        public override void MarkReadOnly()
        {
            // UART matches no case, so with UART nothing is locked.
            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    et.MarkReadOnlyRange(0x1E, 0x21); //[30,33]
                    et.MarkReadOnlyRange(0x32, 0x33); //[50,51]
                    et.MarkReadOnlyRange(0x38, 0x39); //DAC_BT [56,57]
                    et.MarkReadOnlyRange(0x4A, 0x4B); //Thermal_BT [74,75]
                    et.MarkReadOnlyRange(0x5C, 0x5D); //[92,93]
                    et.MarkReadOnlyRange(0x62, 0xB7); //USB [98,183]
                    et.MarkReadOnlyRange(0xCC, 0xCF); //[204,207]
                    et.MarkReadOnlyRange(0xF6, 0xFB); //USB [246,251]
                    et.MarkReadOnlyRange(0x0100, 0x012F);//USB [256,303]

                    // The tail lock runs from here through the last logical Wi-Fi byte, with the
                    // unsigned size cast to int for the grid call.
                    et.MarkReadOnlyRange(0x0154, (int)LogicalEfuseSizeWiFi - 1);
                    break;
                case IC_INTERFACE.USB:
                    et.MarkReadOnlyRange(0x1E, 0x21); //[30,33]
                    et.MarkReadOnlyRange(0x32, 0x33); //[50,51]
                    et.MarkReadOnlyRange(0x38, 0x39); //DAC_BT [56,57]
                    et.MarkReadOnlyRange(0x4A, 0x4B); //Thermal_BT [74,75]
                    et.MarkReadOnlyRange(0x5C, 0x5D); //[92,93]
                    et.MarkReadOnlyRange(0x62, 0xB7); //[98,183]
                    et.MarkReadOnlyRange(0xCC, 0xCF); //[204,207]
                    et.MarkReadOnlyRange(0x011E, 0x012F);//USB [286,303]
                    et.MarkReadOnlyRange(0x015C, 0x0167);//BT Watt [348, 359]
                    // The USB tail starts later than the PCIE tail, at 0x18C instead of 0x154.
                    et.MarkReadOnlyRange(0x018C, (int)LogicalEfuseSizeWiFi - 1);
                    break;
            }
        }

        /// <summary>
        /// This is a virtual hook run after the text boxes are filled; the default adds only the
        /// channel plan.
        /// </summary>
        virtual protected void fillMainFormOthers(MainForm m)
        {
            fillChannelPlan(m);
        }

        public override void FillMainForm(MainForm m)
        {
            // Tab index 1 fills the three BT boxes, and every other index fills the Wi-Fi side.
            if (m.tabControl_EfuseProperties.SelectedIndex == 1) // BT parameters
            {
                fillTextBox(m, DUT.SpecBT["MAC_BT"]);
                fillTextBox(m, DUT.SpecBT["DAC_BT"]);
                fillTextBox(m, DUT.SpecBT["Thermal_BT"]);
            }
            else
            {
                // The text boxes are filled before the hook.
                fillMainFormTextBox(m);
                fillMainFormOthers(m);
            }
        }

        public override bool BTFuncEnabled()
        {
            return true;
        }
    }
}
