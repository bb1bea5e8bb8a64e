/*
 * Describes the 0x8812 chip, which carries both WiFi and Bluetooth e-fuses: 512 bytes physical and
 * logical for WiFi, and 1024 each for BT. The WiFi side labels grid cells from DUT.SpecWiFi and
 * hands read-only marking to the grid. DefineSpecBT fills DUT.SpecBT with the BT MAC, thermal and
 * DAC fields. Whether BT is actually enabled is read from ConfigChip.ini at run time, while
 * hasBTFunc always returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MPTool
{
    class RTL8812A : SingleFunctionIC, IBluetooth
    {
        private string[] linkSpeeds = { "Current Tx PHY Rate", "Current Rx PHY Rate", "Maximum Rx PHY Rate" };
        private string[] rfStatus = { "Radio Off", "Power Down" };

        public RTL8812A(IC_INTERFACE i, EfuseGridView _efuseTable) 
            : base(0x8812, i, _efuseTable)
        {
        }

        public RTL8812A(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(p, i, _efuseTable)
        {
            this.ID = 0x8812;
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

        public override void AddCellToolTip()
        {
            EfuseItem item;
            // Only WiFi spec items get tips here; entries in DUT.SpecBT are not walked.
            foreach (KeyValuePair<string, EfuseItem> kp in DUT.SpecWiFi)
            {
                item = kp.Value;
                et.AddCellToolTipRange(
                    item.Offset,
                    item.Offset + item.Size - 1,
                    item.ToolTip);
            }

            this.addTxPowerCellTips();
            return;
        }

        public override void MarkReadOnly()
        {
            // Only PCIE and USB get driver-based marking; SDIO or any other bus marks nothing.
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

        public override bool BTFuncEnabled()
        {
            // The INI path is relative to the current working directory. BT counts as enabled only
            // when the Bluetooth key under BT reads exactly 1, so 0, 2 or any other value turns it
            // off.
            int bluetooth = IniReader.GetValueFromINI(".\\ConfigChip.ini", "BT", "Bluetooth");
            if (bluetooth != 1) return false;
            else return true;
        }

        public void DefineSpecBT(MainForm m, Specification s)
        {
            // Offsets are in the BT e-fuse map: the MAC at 0x3c spans 0x3c–0x41, the DAC current
            // sits at 0x161 and the thermal value at 0x181, all inside the 1024-byte BT size.
            DUT.SpecBT = s;
            s.Add("MAC_BT", new EfuseItem(m.textBox_MAC_BT,  0x3c,  6, "BT MAC Address"));
            s.Add("Thermal_BT", new EfuseItem(m.textBox_Thermal_BT, 0x181, 1, "BT Thermal Meter"));
            s.Add("DAC_BT", new EfuseItem(m.textBox_DAC_BT, 0x161, 1, "BT TxDAC Current"));
        }
    }
} /* MPTool */
