/*
 * Describes the 0x8188 chip for the programming tool: WiFi e-fuse sizes of 256 physical and 512
 * logical bytes, a single 2.4G band, and the WiFi field map. DefineSpec stores the given
 * Specification in DUT.SpecWiFi and fills it with named EfuseItem entries. Each entry pairs a
 * MainForm control with an offset, a byte count and tooltip text. DefineSpec also hides the form
 * controls that do not apply to the bus in IcInterface. AddCellToolTip then walks DUT.SpecWiFi to
 * label grid cells, so it only shows tips for items DefineSpec has already added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace MPTool
{
    class RTL8188E : SingleFunctionIC
    {
        private string[] linkSpeeds = { "Current Tx PHY Rate", "Current Rx PHY Rate", "Maximum Rx PHY Rate" };
        private string[] rfStatus = { "Radio Off", "Power Down" };

        /// <summary>
        /// Passes the chip ID through the base constructor; the IntPtr overload below sets ID after
        /// the base call instead.
        /// </summary>
        public RTL8188E(IC_INTERFACE i, EfuseGridView _efuseTable) 
            : base(0x8188, i, _efuseTable)
        {
        }

        public RTL8188E(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable)
            : base(p, i, _efuseTable)
        {
            this.ID = 0x8188;
        }

        /// <summary>
        /// The physical WiFi e-fuse is half the logical size here, 256 against 512, while the other
        /// profiles use 512 for both.
        /// </summary>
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

        /// <summary>WiFi frequency band</summary>
        /// <remarks>
        ///  把这个定义作为一个温度计的功能，中间层，表示层都不关心IC到底支持多少band。
        /// </remarks>
        protected override string[] bands
        {
            get 
            {
                // Returns a new one-element array on each read; DefineSpec treats a length of 1 as
                // single-band and hides the 5G controls.
                string[] _bands = { "2.4G" };
                return _bands;
            }
        }

        public override void AddCellToolTip()
        {
            EfuseItem item;
            foreach (KeyValuePair<string, EfuseItem> kp in DUT.SpecWiFi)
			{
                item = kp.Value;
                // The end index is inclusive, so an item at offset 208 with size 6 labels cells
                // 208 through 213.
                et.AddCellToolTipRange(
                    item.Offset,
                    item.Offset+ item.Size-1,
                    item.ToolTip);
			}

            // Tx power cells get their tips from a separate helper, not from the spec entries
            // walked above.
            this.addTxPowerCellTips();
            return;
        }

        public override void MarkReadOnly()
        {
            // Each listed bus gets the same driver-based marking; any other IcInterface value
            // marks nothing.
            switch (IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    et.MarkReadOnlyByDriver(this);
                    break;

                case IC_INTERFACE.USB:
                    et.MarkReadOnlyByDriver(this);
                    break;

                case IC_INTERFACE.SDIO:
                    et.MarkReadOnlyByDriver(this);
                    break;
            }
            return;
        }

        public override void DefineSpec(MainForm m, Specification s)
        {
            //Key:EfuseItem.Name, Value:EfuseItem
            DUT.SpecWiFi = s;
            // Common fields have fixed offsets on every bus: the ID takes bytes 0 and 1, and the
            // single-byte calibration and option fields sit between 184 and 202.
            s.Add("ID", new EfuseItem(m.textBox_ID, 0, 2, "ID"));
            s.Add("CID", new EfuseItem(m.textBox_CID, 197, 1, "Customer ID"));
            s.Add("LED", new EfuseItem(m.textBox_LED, 194, 1, "LED Function"));
            s.Add("ChannelPlan", new EfuseItem(m.comboBox_ChannelPlan, 184, 1, "Channel Plan"));
            s.Add("XtalK", new EfuseItem(m.textBox_XtalK, 185, 1, "Crystal Calibration"));
            s.Add("Thermal", new EfuseItem(m.textBox_Thermal, 186, 1, "Thermal Meter"));
            s.Add("ExPA", new EfuseItem(m.checkBox_ExPA_5G, 188, 1, "External PA"));
            s.Add("ExLNA_2G", new EfuseItem(m.checkBox_ExLNA_2G, 189, 1, "External LNA 2.4G"));
            s.Add("ExLNA_5G", new EfuseItem(m.checkBox_ExLNA_5G, 191, 1, "External LNA 5G"));
            s.Add("RFEType", new EfuseItem(m.comboBox_RFEType, 202, 1, "RFE Type"));
            
            // Bus-specific IDs and MAC position: on USB, VID is 208–209, PID is 210–211, MAC is
            // 215–220 and the product string is 221–278. On PCIE the MAC comes first at 208–213,
            // and the IDs and subsystem IDs follow from 214 to 221. SDIO puts the MAC at 282–287,
            // beyond the 256-byte physical size but inside the 512-byte logical map.
            switch (this.IcInterface)
            {
                case IC_INTERFACE.PCIE:
                    s.Add("PID", new EfuseItem(m.textBox_VID, 214, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 216, 2, "Product ID"));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 208, 6, "MAC Address"));
                    s.Add("Subsystem VID", new EfuseItem(m.textBox_SubVID, 218, 2, "Subsystem VID"));
                    s.Add("Subsystem PID", new EfuseItem(m.textBox_SubPID, 220, 2, "Subsystem PID"));

                    //初始化时隐藏USB特有的项
                    m.textBox_ManufactureString.Visible = false;
                    // The USB string and BT ID controls have no PCIE entries here, so they are
                    // hidden.
                    m.textBox_ProductString.Visible = false;
                    m.textBox_SerialNumber.Visible = false;
                    m.textBox_PID_BT.Visible = false;
                    m.textBox_VID_BT.Visible = false;
                    m.label_BT_PID.Visible = false;
                    m.label_BT_VID.Visible = false;
                    break;

                case IC_INTERFACE.USB:
                    s.Add("PID", new EfuseItem(m.textBox_PID, 210, 2, "Product ID"));
                    s.Add("VID", new EfuseItem(m.textBox_VID, 208, 2, "Vendor ID"));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 215, 6, "MAC Address"));
                    s.Add("ProductString", new EfuseItem(m.textBox_ProductString, 221, 58, "Product String"));
                    //初始化时隐藏PCIE特有的项
                    m.textBox_SubPID.Visible = false;
                    // The PCIE subsystem ID and BT ID controls have no USB entries, so they are
                    // hidden.
                    m.textBox_SubVID.Visible = false;
                    m.label_SubVID.Visible = false;
                    m.label_SubPID.Visible = false;
                    m.textBox_PID_BT.Visible = false;
                    m.textBox_VID_BT.Visible = false;
                    m.label_BT_PID.Visible = false;
                    m.label_BT_VID.Visible = false;
                    break;
                case IC_INTERFACE.SDIO:
                    s.Add("PID", new EfuseItem(m.textBox_VID, 218, 2, "Vendor ID"));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 220, 2, "Product ID"));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 282, 6, "MAC Address"));
                    // SDIO keeps only the ID, MAC and common fields, so every USB, PCIE and BT ID
                    // control is hidden.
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

 
            // The external amplifier group is hidden on every bus, although the ExPA, ExLNA_2G and
            // ExLNA_5G entries added above stay in the spec and still get tooltips.
            m.checkBox_ExLNA_5G.Visible = false;
            m.checkBox_ExPA_5G.Visible = false;
            m.checkBox_ExLNA_2G.Visible = false;
            m.checkBox_ExPA_2G.Visible = false;
            m.label_ExternalLNA.Visible = false;
            m.label_ExternalPA.Visible = false;
            m.groupBox_Amplifier.Visible = false;
            
            //单频段的IC隐藏5G选项
            if (this.bands.Length == 1)
            {
                // For this class bands has one entry, so this branch runs on every call.
                m.checkBox_ExLNA_5G.Visible = false;
                m.checkBox_ExPA_5G.Visible = false;
            }

        }
    } /* RTL8188E */
} /* MPTool */
