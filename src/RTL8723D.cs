/*
 * Describes one chip type that has both a Wi-Fi side and a BT side to the efuse editor. It gives
 * fixed map sizes, a single 2.4G band, and named fields that tie form controls to byte ranges in
 * the map. DefineSpec and DefineSpecBT publish the Specification they are given through the static
 * DUT.SpecWiFi and DUT.SpecBT, then fill it, so other code reads that same object. AddCellToolTip
 * walks SpecWiFi, so it can only label cells after DefineSpec has filled that spec. MarkReadOnly
 * hands cell locking to the efuse grid for PCIE and USB, and both constructors switch on a global
 * one-byte-aligned flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MPTool
{
    class RTL8723D : MultiFunctionIC
    {
        /// <summary>
        /// Each Split builds a new array per instance: three link-speed labels from two commas and
        /// two RF status labels from one comma.
        /// </summary>
        string[] linkSpeeds = "Current Tx PHY Rate,Current Rx PHY Rate,Maximum Rx PHY Rate".Split(',');
        string[] rfStatus = "Radio Off,Power Down".Split(',');

        //constructors
        /// <summary>
        /// EFUSE physical map and logical map
        /// </summary>
        /// <param name="p">PNP device path</param>
        /// <param name="i">EfuseInterface: USB=0,SDIO=1,PCIE=2</param>
        /// <param name="_efuseTable">Efuse table</param>
        public RTL8723D(IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(0x8723D, i, _efuseTable) 
        {
            // The flag is static, so setting it here affects the whole process. Both constructors
            // set it, so either construction path leaves it true, and nothing in this class sets
            // it back.
            Global.bOneByteAligned = true; //20151013, This is a temporary solution for current DLL issue
        }

        /// <summary>
        /// The base constructor runs first with the device path, and ID is assigned only after it
        /// returns, so any code the base constructor runs sees the ID it had before.
        /// </summary>
        public RTL8723D(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(p, i, _efuseTable) 
        {
            ID = 0x8723D;
            Global.bOneByteAligned = true; //20151013, This is a temporary solution for current DLL issue
        }

        //public functions
        public override bool hasBTFunc
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates physical size of an efuse map, in bytes
        /// </summary>
        public override uint PhysicalEfuseSizeWiFi
        {
            // Physical and logical Wi-Fi sizes are both 512 here, so the logical map fills the
            // whole physical range.
            get { return 512; }
        }

        /// <summary>
        /// Indicates logical size of an efuse map, in bytes.
        /// Logical size must equal or less than physical size.
        /// </summary>
        public override uint LogicalEfuseSizeWiFi
        {
            get { return 512; }
        }

        /// <summary>
        /// The BT map reports 1024 bytes for both physical and logical size.
        /// </summary>
        public override uint PhysicalEfuseSizeBT
        {
            get { return 1024; }
        }

        public override uint LogicalEfuseSizeBT
        {
            get { return 1024; }
        }

        public override uint ProductStringSize
        {
            // This equals the Size given to the USB ProductString item in DefineSpec (55 bytes at
            // 269, covering 269..323), so the two should change together.
            get { return  55; }
        }

        protected override string[] bands
        {
            get
            {
                // Splitting a string with no comma gives a one-element array, so callers see
                // exactly one band, and each get returns a fresh array.
                string[] str = "2.4G".Split(',');
                return str;
            }
        }

        public override void DefineSpecBT(MainForm m, Specification s)
        {
            // The static is assigned before any Add, so it refers to the same object that the
            // lines below fill.
            DUT.SpecBT = s;

            // The six MAC bytes cover 0x44..0x49. Thermal_BT (393) and DAC_BT (353) are single
            // bytes given in decimal rather than hex.
            s.Add("MAC_BT", new EfuseItem(m.textBox_MAC_BT, 0x44, 6, "BT MAC Address"));
            s.Add("Thermal_BT", new EfuseItem(m.textBox_Thermal_BT, 393, 1, "BT Thermal Meter"));//Efuse[393]
            s.Add("DAC_BT", new EfuseItem(m.textBox_DAC_BT, 353, 1, "BT TxDAC Current"));
        }

        public override void AddCellToolTip()
        {
            //Get item pair from specification
            EfuseItem ei;

            // Only Wi-Fi entries are labelled here; items that DefineSpecBT puts in SpecBT get no
            // tooltip from this loop.
            foreach (KeyValuePair<string, EfuseItem> pair in SpecWiFi)
            {
                ei = pair.Value;
                // The end index is inclusive. For example, a MAC at 0xD0 with Size 6 labels
                // 0xD0..0xD5, and a Size of 0 would pass an end one below the start.
                et.AddCellToolTipRange(ei.Offset, ei.Offset + ei.Size - 1, ei.ToolTip);
            }

            //Set tool tips for all data tables
            addTxPowerCellTips();
        }

        public override void MarkReadOnly()
        {
            // SDIO and any other interface match no case, so no cells are locked for them.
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
        /// Fills the Wi-Fi spec in three stages: fields shared by all interfaces, then fields
        /// chosen by IcInterface, then hiding of the amplifier controls, which happens whatever the
        /// interface.
        /// </summary>
        public override void DefineSpec(MainForm m, Specification s)
        {
            //public, can be accessed without using iterator
            DUT.SpecWiFi = s;

            //Head of Efuse map
            s.Add("ID", new EfuseItem(m.textBox_ID, 0, 2, "ID"));
            // CID and LED are single bytes at 0xC5 and 0xC2.
            s.Add("CID", new EfuseItem(m.textBox_CID, 0xC5, 1, "Customer ID"));
            s.Add("LED", new EfuseItem(m.textBox_LED, 0xC2, 1, "LED Function"));
            //Predefined data
            s.Add("ChannelPlan", new EfuseItem(m.comboBox_ChannelPlan, 0xB8, 1, "Channel Plan"));
            // ChannelPlan, XtalK and Thermal occupy the three adjacent bytes 0xB8, 0xB9 and 0xBA.
            s.Add("XtalK", new EfuseItem(m.textBox_XtalK, 0xB9, 1, "Crystal Calibration"));
            s.Add("Thermal", new EfuseItem(m.textBox_Thermal, 0xBA, 1, "Thermal Meter"));
            //5G PA and LNA
            s.Add("ExPA", new EfuseItem(m.checkBox_ExPA_5G, 0xBC, 1, "External PA"));
            // These bytes stay in the spec even though the lines after the switch hide their
            // checkboxes.
            s.Add("ExLNA_2G", new EfuseItem(m.checkBox_ExLNA_2G, 0xBD, 1, "External LNA 2.4G"));
            s.Add("ExLNA_5G", new EfuseItem(m.checkBox_ExLNA_5G, 0xBF, 1, "External LNA 5G"));
            s.Add("RFEType", new EfuseItem(m.comboBox_RFEType, 0xCA, 1, "RFE Type"));
            //Specific by interface: USB, SDIO, PCIE
            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    // The PCIE fields pack into 0xD0..0xDD: MAC at 0xD0..0xD5, IDs at 0xD6..0xD9
                    // and subsystem IDs at 0xDA..0xDD. BT IDs sit apart at 0x100..0x103.
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0xD6, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0xD8, 2, "Product ID"));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0xD0, 6, "MAC Address"));
                    s.Add("Subsystem VID", new EfuseItem(m.textBox_SubVID, 0xDA, 2, "Subsystem VID"));
                    s.Add("Subsystem PID", new EfuseItem(m.textBox_SubPID, 0xDC, 2, "Subsystem PID"));
                    s.Add("BT VID", new EfuseItem(m.textBox_VID_BT, 0x100, 2, "Bluetooth VID"));
                    s.Add("BT PID", new EfuseItem(m.textBox_PID_BT, 0x102, 2, "Bluetooth PID"));
                    // No string items are bound for PCIE, so their text boxes are hidden.
                    m.textBox_ManufactureString.Visible = false;
                    m.textBox_ProductString.Visible = false;
                    m.textBox_SerialNumber.Visible = false;

                    break;
                case IC_INTERFACE.USB:
                    // The USB layout runs as IDs at 0x100..0x103, then MAC at 0x107..0x10C, then
                    // the product string starting at 269 (0x10D), right after the MAC.
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0x100, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0x102, 2, "Product ID"));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x107, 6, "MAC Address"));
                    s.Add("ProductString", new EfuseItem(m.textBox_ProductString, 269, 55, "Product String"));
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
                    // SDIO binds only IDs at 0xDA..0xDD and MAC at 0x11A..0x11F. Every string,
                    // subsystem and BT ID control is hidden.
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0xDA, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0xDC, 2, "Product ID"));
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
            // This runs for every interface, so the amplifier controls are never shown even though
            // the ExPA and ExLNA items remain in the spec.
            m.checkBox_ExLNA_5G.Visible = false;
            m.checkBox_ExPA_5G.Visible = false;
            m.checkBox_ExLNA_2G.Visible = false;
            m.checkBox_ExPA_2G.Visible = false;
            m.groupBox_Amplifier.Visible = false;
            m.label_ExternalLNA.Visible = false;
            m.label_ExternalPA.Visible = false;
        }
    }
}
