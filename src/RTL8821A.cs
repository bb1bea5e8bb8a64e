/*
 * Describes the 0x8821 chip as a multi-function IC with both WiFi and Bluetooth e-fuses: 512 bytes
 * physical and logical for WiFi, and 1024 each for BT. Beyond the sizes, it sets a 55-byte product
 * string, a single RF path and the BT field map, which DefineSpecBT stores in DUT.SpecBT.
 * Read-only marking is handed to the grid for PCIE and USB only.
 */
using System;
using System.Windows.Forms;

namespace MPTool
{
    class RTL8821A : MultiFunctionIC
    {
        private string[] linkSpeeds = { "Current Tx PHY Rate", "Current Rx PHY Rate", "Maximum Rx PHY Rate" };
        private string[] rfStatus = { "Radio Off", "Power Down" };

        public RTL8821A(IC_INTERFACE i, EfuseGridView _efuseTable) 
            : base(0x8821, i, _efuseTable)
        {
        }

        public RTL8821A(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(p, i, _efuseTable)
        {
            // This overload sets ID after the base call instead of passing it in.
            this.ID = 0x8821;
        }

        /// <summary>Is there a BT function on the IC</summary>
        public override bool hasBTFunc
        {
            get
            {
                return true;
            }
        }

        public override uint PhysicalEfuseSizeWiFi
        {
            get
            {
                return 512;
            }
        }

        public override uint LogicalEfuseSizeWiFi
        {
            get
            {
                return 512;
            }
        }

        public override uint PhysicalEfuseSizeBT
        {
            get
            {
                return 1024;
            }
        }

        public override uint LogicalEfuseSizeBT
        {
            get
            {
                return 1024;
            }
        }

        public override uint ProductStringSize
        {
            get
            {
                return 55;
            }
        }
        protected override string[] paths
        {
            get
            {
                // Returns a new one-element array on each read.
                string[] _paths ={ "Path A" };
                return _paths;
            }
        }

        /// <summary>
        /// Uses the same BT offsets as the RTL8812A profile: the MAC spans 0x3c–0x41 (bytes 60–65),
        /// the DAC current sits at 0x161 and the thermal value at 0x181. Here the method is an
        /// override.
        /// </summary>
        public override void DefineSpecBT(MainForm m, Specification s)
        {
            DUT.SpecBT = s;
            s.Add("MAC_BT", new EfuseItem(m.textBox_MAC_BT, 0x3c, 6, "BT MAC Address"));
            s.Add("Thermal_BT", new EfuseItem(m.textBox_Thermal_BT, 0x181, 1, "BT Thermal Meter"));
            s.Add("DAC_BT", new EfuseItem(m.textBox_DAC_BT, 0x161, 1, "BT TxDAC Current"));
        }

        /// <summary>
        /// For 8821A IC, some efuse offsets are marked DriverRead Only
        /// </summary>
        public override void MarkReadOnly()
        {
            // SDIO and any other bus value mark nothing here.
            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    et.MarkReadOnlyByDriver(this);
                    break;

                case IC_INTERFACE.USB:
                    et.MarkReadOnlyByDriver(this);
                    break;
            }
            return;
        }
    } /* RTL8821A */
} /* MPTool */
