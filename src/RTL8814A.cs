/*
 * Describes a Wi-Fi-only chip type with four RF paths to the efuse editor. It gives map sizes, the
 * path and rate labels for Tx power tables, and named fields that bind form controls to byte
 * ranges of a 512-byte logical map. DefineSpec publishes its Specification as DUT.SpecWiFi and
 * fills it, and AddCellToolTip walks that same spec, so it labels cells only after DefineSpec has
 * run. MarkReadOnly leaves cell locking to the efuse grid for PCIE and USB.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MPTool
{
    class RTL8814A : SingleFunctionIC
    {
        string[] linkSpeeds = "Current Tx PHY Rate,Current Rx PHY Rate,Maximum Rx PHY Rate".Split(',');
        string[] rfStatus = "Radio Off,Power Down".Split(',');

        //constructors
        /// <summary>
        /// EFUSE physical map and logical map
        /// </summary>
        /// <param name="p">PNP device path</param>
        /// <param name="i">EfuseInterface: USB=0,SDIO=1,PCIE=2</param>
        /// <param name="_efuseTable">Efuse table</param>
        public RTL8814A(IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(0x8814, i, _efuseTable)
        { }

        /// <summary>
        /// The base constructor runs first with the device path, and ID is set only after it
        /// returns.
        /// </summary>
        public RTL8814A(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(p, i, _efuseTable) 
        {
            ID = 0x8814;
        }

        //public functions
        /// <summary>
        /// Indicates physical size of an efuse map, in bytes
        /// </summary>
        public override uint PhysicalEfuseSizeWiFi
        {
            get { return 1024; } // 8814 OTP real size is 512, but DUT DLL need length 1024.
        }

        /// <summary>
        /// Indicates logical size of an efuse map, in bytes.
        /// Logical size must equal or less than physical size.
        /// </summary>
        public override uint LogicalEfuseSizeWiFi
        {
            // Every field in DefineSpec ends at or below 0x11F (287, the SDIO MAC's last byte), so
            // all of them fit inside this 512-byte logical map.
            get { return 512; }
        }

        public override uint ProductStringSize
        {
            // This equals the Size of the USB ProductString item in DefineSpec (57 bytes at 222,
            // covering 222..278), so the two should change together.
            get { return 57; }
        }

        protected override string[] paths
        {
            get
            {
                // There are four path labels, one more comma-separated entry per path.
                string[] str = "Path A,Path B,Path C,Path D".Split(',');
                return str;
            }
        }

        /// <summary>
        /// There are twenty entries: one- to four-stream groups for CCK, OFDM, BW20, BW40 and BW80.
        /// baseRate fills index 12, the first slot of the BW40 group.
        /// </summary>
        protected override string[] rates
        {
            get
            {
                //OFDM-2T = CCK_2T, HT MCS 8-15
                string[] str = new string[] { "CCK-1T", "CCK-2T", "CCK-3T", "CCK-4T", "OFDM-1T", "OFDM-2T", "OFDM-3T", "OFDM-4T",
                    "BW20-1S", "BW20-2S", "BW20-3S", "BW20-4S", baseRate, "BW40-2S", "BW40-3S", "BW40-4S",
                    "BW80-1S", "BW80-2S", "BW80-3S", "BW80-4S" };
                return str;
            }
        }

        public override void AddCellToolTip()
        {
            //Get item pair from specification
            EfuseItem ei;

            // Only SpecWiFi entries are labelled.
            foreach (KeyValuePair<string, EfuseItem> pair in SpecWiFi)
            {
                ei = pair.Value;
                // The end is inclusive, so the USB product string at 222 with Size 57 labels cells
                // 222..278.
                et.AddCellToolTipRange(ei.Offset, ei.Offset + ei.Size - 1, ei.ToolTip);
            }

            //Set tool tips for all data tables
            addTxPowerCellTips();
        }

        public override void MarkReadOnly()
        {
            // SDIO and any other interface match no case, so no cells are locked.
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

        /// <summary>
        /// Fills the Wi-Fi spec with the fields shared by all interfaces, then the fields for the
        /// current IcInterface, then hides the amplifier and RFE controls whatever the interface.
        /// </summary>
        public override void DefineSpec(MainForm m, Specification s)
        {
            //public, can be accessed without using iterator
            DUT.SpecWiFi = s;

            //Common items shared by all interface: WiFi, BT, MP Info
            s.Add("ID", new EfuseItem(m.textBox_ID, 0, 2, "ID"));
            // CID and LED are single bytes at 0xC5 and 0xC2.
            s.Add("CID", new EfuseItem(m.textBox_CID, 0xC5, 1, "Customer ID"));
            s.Add("LED", new EfuseItem(m.textBox_LED, 0xC2, 1, "LED Function"));
            s.Add("ChannelPlan", new EfuseItem(m.comboBox_ChannelPlan, 0xB8, 1, "Channel Plan"));
            // ChannelPlan, XtalK and Thermal are three adjacent bytes starting at 0xB8.
            s.Add("XtalK", new EfuseItem(m.textBox_XtalK, 0xB9, 1, "Crystal Calibration"));
            s.Add("Thermal", new EfuseItem(m.textBox_Thermal, 0xBA, 1, "Thermal Meter"));
            //5G PA and LNA
            s.Add("ExPA", new EfuseItem(m.checkBox_ExPA_5G, 0xBC, 1, "External PA"));
            s.Add("ExLNA_2G", new EfuseItem(m.checkBox_ExLNA_2G, 0xBD, 1, "External LNA 2.4G"));
            s.Add("ExLNA_5G", new EfuseItem(m.checkBox_ExLNA_5G, 0xBF, 1, "External LNA 5G"));
            // RFEType stays in the spec even though the end of this method hides its combo box and
            // label.
            s.Add("RFEType", new EfuseItem(m.comboBox_RFEType, 0xCA, 1, "RFE Type"));

            //Specific by interface: USB, SDIO, PCIE
            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    // The PCIE fields pack into 0xD0..0xDD: MAC at 0xD0..0xD5, IDs at 0xD6..0xD9
                    // and subsystem IDs at 0xDA..0xDD.
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0xD6, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0xD8, 2, "Product ID"));  
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0xD0, 6, "MAC Address"));
                    s.Add("Subsystem VID", new EfuseItem(m.textBox_SubVID, 0xDA, 2, "Subsystem VID"));
                    s.Add("Subsystem PID", new EfuseItem(m.textBox_SubPID, 0xDC, 2, "Subsystem PID"));
                    m.textBox_ManufactureString.Visible = false;
                    m.textBox_ProductString.Visible = false;
                    m.textBox_SerialNumber.Visible = false;

                    break;
                case IC_INTERFACE.USB:
                    // The USB offsets are in decimal: VID at 208..209 and PID at 210..211, with
                    // MAC at 0xD8..0xDD (216..221). The product string begins at 222, right after
                    // the MAC.
                    s.Add("PID", new EfuseItem(m.textBox_PID, 210, 2, "Product ID"));
                    s.Add("VID", new EfuseItem(m.textBox_VID, 208, 2, "Vendor ID")); 
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0xD8, 6, "MAC Address"));
                    s.Add("ProductString", new EfuseItem(m.textBox_ProductString, 222, 57, "Product String"));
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
                    // SDIO binds only IDs at 0xDA..0xDD and MAC at 0x11A..0x11F, so every string,
                    // subsystem and BT ID control is hidden.
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0xDA, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0xDC, 2,"Product ID")); 
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x11A, 6, "MAC Address"));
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
            // This runs for every interface, so the amplifier, RFE type and their labels are never
            // shown.
            m.checkBox_ExLNA_5G.Visible = false;
            m.checkBox_ExPA_5G.Visible = false;
            m.checkBox_ExLNA_2G.Visible = false;
            m.checkBox_ExPA_2G.Visible = false;
            m.groupBox_Amplifier.Visible = false;
            m.label_ExternalLNA.Visible = false;
            m.label_ExternalPA.Visible = false;
            m.comboBox_RFEType.Visible = false;
            m.label_RFEType.Visible = false;
        }
    }
}
