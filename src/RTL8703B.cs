/*
 * Defines MultiFunctionIC, which also implements IBluetooth and keeps two specifications:
 * DUT.SpecWiFi from DefineSpec and DUT.SpecBT from DefineSpecBT. RTL8703B narrows it to ID 0x8703B
 * with its own sizes and Bluetooth offsets. FillMainForm moves efuse bytes into form controls and
 * DumpUserInputToEfuseGridView moves them back, each picking the Wi-Fi or Bluetooth set by the
 * selected tab of tabControl_EfuseProperties. Both look entries up by key, so the specifications
 * must be defined first. External PA and LNA checkboxes map to bit fields whose masks depend on
 * paths.Length.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;

namespace MPTool
{
    class MultiFunctionIC : DUT, IBluetooth
    {
        public MultiFunctionIC(uint ic, IC_INTERFACE i, EfuseGridView _efuseTable) : base(ic, i, _efuseTable)
        {

        }

        public MultiFunctionIC(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable) : base(p, i, _efuseTable)
        {
        }

        /// <summary>
        /// Publishes s as DUT.SpecWiFi and fills it like SingleFunctionIC.DefineSpec, except on
        /// USB. There, PID, VID, MAC and a 55-byte ProductString sit from 0x100 upward and the
        /// serial number box is hidden. On PCIE the Bluetooth VID and PID boxes stay visible.
        /// </summary>
        public override void DefineSpec(MainForm m, Specification s)
        {
            DUT.SpecWiFi = s;
            s.Add("ID", new EfuseItem(m.textBox_ID, 0x000, sizeof(ushort), "ID", null));
            s.Add("CID", new EfuseItem(m.textBox_CID, 0x0C5, 1, "Customer ID", null));
            s.Add("LED", new EfuseItem(m.textBox_LED, 0x0C2, 1, "LED Function", null));
            s.Add("ChannelPlan", new EfuseItem(m.comboBox_ChannelPlan, 0x0B8, 1, "Channel Plan", null));
            s.Add("XtalK", new EfuseItem(m.textBox_XtalK, 0x0B9, 1, "Crystal Calibration", null));
            s.Add("Thermal", new EfuseItem(m.textBox_Thermal, 0x0BA, 1, "Thermal Meter", null));
            s.Add("ExPA", new EfuseItem(m.checkBox_ExPA_5G, 0x0BC, 1, "External PA", null));
            s.Add("ExLNA_2G", new EfuseItem(m.checkBox_ExLNA_2G, 0x0BD, 1, "External LNA 2.4G", null));
            s.Add("ExLNA_5G", new EfuseItem(m.checkBox_ExLNA_5G, 0x0BF, 1, "External LNA 5G", null));
            s.Add("RFEType", new EfuseItem(m.comboBox_RFEType, 0x0CA, 1, "RFE Type", null));

            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0x0D6, sizeof(ushort), "Vendor ID", null));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0x0D8, sizeof(ushort), "Product ID", null));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x0D0, 6, "MAC Address", null));
                    s.Add("Subsystem VID", new EfuseItem(m.textBox_SubVID, 0x0DA, sizeof(ushort), "Subsystem VID", null));
                    s.Add("Subsystem PID", new EfuseItem(m.textBox_SubPID, 0x0DC, sizeof(ushort), "Subsystem PID", null));
                    m.textBox_ManufactureString.Visible = false;
                    m.textBox_ProductString.Visible = false;
                    m.textBox_SerialNumber.Visible = false;
                    break;

                case IC_INTERFACE.USB:
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0x100, sizeof(ushort), "Vendor ID", null));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0x102, sizeof(ushort), "Product ID", null));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x107, 6, "MAC Address", null));
                    // The 55 bytes run from 0x10D to 0x143, matching RTL8703B.ProductStringSize.
                    s.Add("ProductString", new EfuseItem(m.textBox_ProductString, 0x10D, 55, "Product String", null));
                    m.textBox_SerialNumber.Visible = false;
                    m.textBox_SubPID.Visible = false;
                    m.textBox_SubVID.Visible = false;
                    m.label_SubVID.Visible = false;
                    m.label_SubPID.Visible = false;

                    m.textBox_PID_BT.Visible = false;
                    m.textBox_VID_BT.Visible = false;
                    m.label_BT_PID.Visible = false;
                    m.label_BT_VID.Visible = false;
                    break;
                case IC_INTERFACE.SDIO:
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0x0DA, sizeof(ushort), "Vendor ID", null));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0x0DC, sizeof(ushort), "Product ID", null));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x11A, 6, "MAC Address", null));
                    m.textBox_ManufactureString.Visible = false;
                    m.textBox_ProductString.Visible = false;
                    m.textBox_SerialNumber.Visible = false;
                    m.textBox_SubPID.Visible = false;
                    m.textBox_SubVID.Visible = false;
                    m.label_SubVID.Visible = false;
                    m.label_SubPID.Visible = false;

                    m.textBox_PID_BT.Visible = false;
                    m.textBox_VID_BT.Visible = false;
                    m.label_BT_PID.Visible = false;
                    m.label_BT_VID.Visible = false;
                    break;
            }

            // These two entries are added for every interface after the switch. On USB, 0x100 and
            // 0x102 are also the offsets of the PID and VID entries above, so both pairs of
            // entries cover the same bytes.
            s.Add("BT VID", new EfuseItem(m.textBox_VID_BT, 0x100, sizeof(ushort), "Bluetooth VID", null));
            s.Add("BT PID", new EfuseItem(m.textBox_PID_BT, 0x102, sizeof(ushort), "Bluetooth PID", null));

            // With a single band the 5G checkboxes are hidden. The ExLNA_5G block of
            // DumpUserInputToEfuseGridView runs only while its checkbox is visible, so that byte
            // is then left as it was.
            if (bands.Length == 1)
            {
                m.checkBox_ExLNA_5G.Visible = false;
                m.checkBox_ExPA_5G.Visible = false;
            }
        }
        /// <summary>
        /// Writes form input into efuse bytes for the selected tab. Index 1 writes the three
        /// Bluetooth boxes from DUT.SpecBT. Any other index writes the Wi-Fi text boxes, the
        /// amplifier bits, the channel plan and the RFE type. Listing the default label first does
        /// not change matching: case 1 is still chosen for index 1.
        /// </summary>
        public override void DumpUserInputToEfuseGridView(MainForm m)
        {
            switch (m.tabControl_EfuseProperties.SelectedIndex)
            {
                default:
                    dumpTextBox(m, DUT.SpecWiFi["ID"]);
                    dumpTextBox(m, DUT.SpecWiFi["XtalK"]);
                    dumpTextBox(m, DUT.SpecWiFi["Thermal"]);
                    dumpTextBox(m, DUT.SpecWiFi["LED"]);
                    dumpTextBox(m, DUT.SpecWiFi["CID"]);
                    dumpTextBox(m, DUT.SpecWiFi["PID"]);
                    dumpTextBox(m, DUT.SpecWiFi["VID"]);
                    dumpTextBox(m, DUT.SpecWiFi["MAC"]);
                    dumpTextBox(m, DUT.SpecWiFi["Subsystem VID"]);
                    dumpTextBox(m, DUT.SpecWiFi["Subsystem PID"]);
                    dumpTextBox(m, DUT.SpecWiFi["BT VID"]);
                    dumpTextBox(m, DUT.SpecWiFi["BT PID"]);
                    if (IcInterface == IC_INTERFACE.USB) dumpTextBox(m, DUT.SpecWiFi["ProductString"]);
                {
                    // Masks for the ExPA byte: 2G uses the high nibble and 5G the low nibble, with
                    // one bit each for a single path and two bits each otherwise. With one path,
                    // paBits is 0x11, _2g is 0x10 and _5g is 0x01; otherwise they are 0x33, 0x30
                    // and 0x03.
                    int paBits = paths.Length == 1 ? 0x11 : 0x33;
                    int _2g = paths.Length == 1 ? 0x10 : 0x30;
                    int _5g = paths.Length == 1 ? 0x01 : 0x03;
                    int noAmp = 0x00;

                    // ExLNA uses bit 3 (0x08) for one path and bits 3 and 7 (0x88) otherwise. The
                    // 2G and 5G masks are equal because each applies to its own byte.
                    int lnaBits2g = paths.Length == 1 ? 1 << 3 : 1 << 3 | 1 << 7;
                    int lnaBits5g = paths.Length == 1 ? 1 << 3 : 1 << 3 | 1 << 7;
                    int noLNA = 0x0;
                    // The ExPA byte is changed only if one of its two checkboxes is visible. Both
                    // Checked states are read even when only one box is shown.
                    if (m.checkBox_ExPA_5G.Visible || m.checkBox_ExPA_2G.Visible)
                    {
                        if (m.checkBox_ExPA_2G.Checked == true && m.checkBox_ExPA_5G.Checked == true)
                        {
                            // Read-modify-write: the byte is parsed as hex, paBits are cleared,
                            // the chosen bits are ORed in, and the result is stored as two
                            // uppercase hex digits. Bits outside paBits keep their value. With one
                            // path, byte FF and only 2G checked gives FF & ~11 = EE, then EE | 10
                            // = FE; with neither box checked and two paths, FF becomes CC.
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset), 16) & (~paBits)) | paBits).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset, s);
                        }
                        else if (m.checkBox_ExPA_2G.Checked == true && m.checkBox_ExPA_5G.Checked == false)
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset), 16) & (~paBits)) | _2g).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset, s);
                        }
                        else if (m.checkBox_ExPA_2G.Checked == false && m.checkBox_ExPA_5G.Checked == true)
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset), 16) & (~paBits)) | _5g).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset, s);
                        }
                        else
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset), 16) & (~paBits)) | noAmp).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset, s);
                        }
                    }
                    // Same read-modify-write on the ExLNA_2G byte. With two paths, unchecking
                    // turns FF into 77 and checking turns 00 into 88.
                    if (m.checkBox_ExLNA_2G.Visible)
                    {
                        if (m.checkBox_ExLNA_2G.Checked == true)
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExLNA_2G"].Offset), 16) & (~lnaBits2g)) | lnaBits2g).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExLNA_2G"].Offset, s);
                        }
                        else
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExLNA_2G"].Offset), 16) & (~lnaBits2g)) | noLNA).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExLNA_2G"].Offset, s);
                        }
                    }

                    if (m.checkBox_ExLNA_5G.Visible)
                    {
                        if (m.checkBox_ExLNA_5G.Checked == true)
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExLNA_5G"].Offset), 16) & (~lnaBits5g)) | lnaBits5g).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExLNA_5G"].Offset, s);
                        }
                        else
                        {
                            string s = ((Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExLNA_5G"].Offset), 16) & (~lnaBits5g)) | noLNA).ToString("X2");
                            et.SetEfuseTableByte(DUT.SpecWiFi["ExLNA_5G"].Offset, s);
                        }
                    }

                    dumpChannelPlan(m);
                    dumpRFETypes(m);

                    break;
                }
                // Bluetooth tab: only these three DUT.SpecBT entries are written, so DefineSpecBT
                // must have run.
                case 1:
                    dumpTextBox(m, DUT.SpecBT["MAC_BT"]);
                    dumpTextBox(m, DUT.SpecBT["DAC_BT"]);
                    dumpTextBox(m, DUT.SpecBT["Thermal_BT"]);
                    break;
            }

        }

        /// <summary>
        /// Marks no cells read-only; RTL8703B overrides this.
        /// </summary>
        public override void MarkReadOnly()
        {

        }

        /// <summary>
        /// Publishes s as DUT.SpecBT. Offsets 385 and 353 are decimal, that is 0x181 and 0x161,
        /// while the MAC offset is written in hex.
        /// </summary>
        public virtual void DefineSpecBT(MainForm m, Specification s)
        {
            DUT.SpecBT = s;
            s.Add("MAC_BT", new EfuseItem(m.textBox_MAC_BT, 0x03C, 6, "BT MAC Address", null));
            s.Add("Thermal_BT", new EfuseItem(m.textBox_Thermal_BT, 385, 1, "BT Thermal Meter", null));
            s.Add("DAC_BT", new EfuseItem(m.textBox_DAC_BT, 353, 1, "BT TxDAC Current", null));
        }
        /// <summary>
        /// Reverse of the amplifier part of the dump. The first hex digit of the ExPA byte string
        /// gives pa2g (the high nibble) and the second gives pa5g (the low nibble). Substring(1, 1)
        /// throws ArgumentOutOfRangeException on a string shorter than two characters. For one
        /// path, byte 10 gives pa2g 1 and pa5g 0, so only 2G PA is checked, matching the 0x10 the
        /// dump writes. Path counts other than 1 or 2 leave the checkboxes unchanged.
        /// </summary>
        protected virtual void fillMainFormOthers(MainForm m)
        {
            fillChannelPlan(m);
            fillRFETypes(m);
            int lna2g = Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExLNA_2G"].Offset), 16);
            int pa2g = Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset).Substring(0, 1), 16);
            int lna5g = Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExLNA_5G"].Offset), 16);
            int pa5g = Convert.ToInt32(et.GetEfuseTableByte(DUT.SpecWiFi["ExPA"].Offset).Substring(1, 1), 16);
            if (paths.Length == 1)
            {
                m.checkBox_ExLNA_2G.Checked = (lna2g & (1 << 3)) != 0;
                m.checkBox_ExLNA_5G.Checked = (lna5g & (1 << 3)) != 0;
                m.checkBox_ExPA_2G.Checked = (pa2g & (1 << 0)) != 0;

                m.checkBox_ExPA_5G.Checked = (pa5g & (1 << 0)) != 0;
            }
            else if (paths.Length == 2)
            {
                m.checkBox_ExLNA_2G.Checked = (lna2g & (1 << 3 | 1 << 7)) != 0;
                m.checkBox_ExLNA_5G.Checked = (lna5g & (1 << 3 | 1 << 7)) != 0;
                m.checkBox_ExPA_2G.Checked = (pa2g & (1 << 0 | 1 << 1)) != 0;
                m.checkBox_ExPA_5G.Checked = (pa5g & (1 << 0 | 1 << 1)) != 0;
            }
        }

        /// <summary>
        /// Tab index 1 fills the Bluetooth boxes from DUT.SpecBT. Any other index fills the Wi-Fi
        /// text boxes, then the channel plan, RFE type and amplifier checkboxes, mirroring the
        /// dump.
        /// </summary>
        public override void FillMainForm(MainForm m)
        {
            switch (m.tabControl_EfuseProperties.SelectedIndex)
            {
                default:
                    fillMainFormTextBox(m);
                    fillMainFormOthers(m);
                    break;
                case 1:
                    fillTextBox(m, DUT.SpecBT["MAC_BT"]);
                    fillTextBox(m, DUT.SpecBT["DAC_BT"]);
                    fillTextBox(m, DUT.SpecBT["Thermal_BT"]);
                    break;

            }
        }
    }

    /// <summary>
    /// Fixes ID 0x8703B, the single band "2.4G", Bluetooth support, and the Wi-Fi and Bluetooth
    /// efuse sizes. Both constructors set the shared Global.bOneByteAligned to true, and the IntPtr
    /// one assigns ID itself because its base constructor takes none.
    /// </summary>
    class RTL8703B : MultiFunctionIC
    {
        private string[] linkSpeeds = { "Current Tx PHY Rate", "Current Rx PHY Rate", "Maximum Rx PHY Rate" };
        private string[] rfStatus = { "Radio Off", "Power Down" };
        public RTL8703B(IC_INTERFACE i, EfuseGridView _efuseTable) : base(0x8703B, i, _efuseTable)
        {
            Global.bOneByteAligned = true;
        }

        public RTL8703B(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable) : base(p, i, _efuseTable)
        {
            ID = 0x8703B;
            Global.bOneByteAligned = true;
        }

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
                return 256;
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
                return 128;
            }
        }

        public override uint LogicalEfuseSizeBT
        {
            get
            {
                return 1024;
            }
        }
        /// <summary>
        /// Matches the 55-byte ProductString entry that MultiFunctionIC.DefineSpec adds for USB.
        /// </summary>
        public override uint ProductStringSize
        {
            get
            {
                return 55;
            }
        }

        protected override string[] bands
        {
            get
            {
                string[] b = { "2.4G" };
                return b;
            }
        }

        /// <summary>
        /// Replaces the base Bluetooth layout without calling it: MAC_BT moves to 0x044 and
        /// Thermal_BT to 393 (0x189) instead of 0x03C and 385. DAC_BT stays at 353 (0x161).
        /// </summary>
        public override void DefineSpecBT(MainForm m, Specification s)
        {
            DUT.SpecBT = s;
            s.Add("MAC_BT", new EfuseItem(m.textBox_MAC_BT, 0x044, 6, "BT MAC Address", null));
            s.Add("Thermal_BT", new EfuseItem(m.textBox_Thermal_BT, 393, 1, "BT Thermal Meter", null));
            s.Add("DAC_BT", new EfuseItem(m.textBox_DAC_BT, 353, 1, "BT TxDAC Current", null));
        }

        /// <summary>
        /// Tooltips cover only the Wi-Fi specification, each over Offset to Offset + Size - 1;
        /// Bluetooth entries get none here.
        /// </summary>
        public override void AddCellToolTip()
        {
            foreach (KeyValuePair<string, EfuseItem> i in DUT.SpecWiFi)
            {
                EfuseItem v = i.Value;
                et.AddCellToolTipRange(v.Offset, v.Offset + v.Size - 1, v.ToolTip);
            }
            addTxPowerCellTips();
        }

        /// <summary>
        /// Unlike the base class, which marks nothing, PCIE and USB call MarkReadOnlyByDriver. SDIO
        /// and any other interface mark nothing.
        /// </summary>
        public override void MarkReadOnly()
        {

            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    et.MarkReadOnlyByDriver(this);
                    break;
                case IC_INTERFACE.USB:
                    et.MarkReadOnlyByDriver(this);
                    break;
            }

        }


    }
}
