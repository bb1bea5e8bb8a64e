/*
 * Describes one single-band chip to the programming tool: a fixed chip identifier, 256 bytes of
 * physical and 512 bytes of logical WiFi memory, and a single 2.4G band. DefineSpec must run
 * first. It stores the specification in DUT.SpecWiFi and fills it with entries that link controls
 * to memory offsets. AddCellToolTip later reads those entries to label grid cells. Controls the
 * chip lacks are hidden, and read-only marking is handed to the grid only over USB.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MPTool
{
    internal class RTL8710B : SingleFunctionIC
        {
            private string[] linkSpeeds = new string[]
            {
                "Current Tx PHY Rate",
                "Current Rx PHY Rate",
                "Maximum Rx PHY Rate"
            };

            private string[] rfStatus = new string[]
            {
                "Radio Off",
                "Power Down"
            };

            /// <summary>
            /// Passes the fixed chip identifier straight to the base constructor, so it is already
            /// set while the base constructor runs.
            /// </summary>
            public RTL8710B(IC_INTERFACE i, EfuseGridView _efuseTable)
                : base(0x8710B, i, _efuseTable)
            {
                Global.bOneByteAligned = true;
            }

            /// <summary>
            /// Takes a native handle p. ID is assigned only after the base constructor has
            /// finished, so the base constructor runs without it.
            /// </summary>
            public RTL8710B(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable)
                : base(p, i, _efuseTable)
            {
                ID = 0x8710B;
                Global.bOneByteAligned = true;
            }

            public override uint PhysicalEfuseSizeWiFi => 256u;

            public override uint LogicalEfuseSizeWiFi
            {
                get
                {
                    return 512u;
                }
            }

        protected override string[] bands => new string[1] { "2.4G" };

        /// <summary>
        /// Each entry's tooltip covers an inclusive byte range: MAC at offset 215 with size 6 spans
        /// cells 215 to 220. It reads DUT.SpecWiFi, so DefineSpec must have run first.
        /// </summary>
        public override void AddCellToolTip()
        {
            foreach (KeyValuePair<string, EfuseItem> item in DUT.SpecWiFi)
            {
                EfuseItem value = item.Value;
                et.AddCellToolTipRange(value.Offset, value.Offset + value.Size - 1, value.ToolTip);
            }

            addTxPowerCellTips();
        }

        /// <summary>
        /// Only the USB interface asks the grid to mark read-only cells; any other interface marks
        /// nothing here.
        /// </summary>
        public override void MarkReadOnly()
            {
                switch (IcInterface)
                {
                case IC_INTERFACE.USB:
                    et.MarkReadOnlyByDriver(this);
                    break;
                }
            }

            public override void DefineSpec(MainForm m, Specification s)
            {
                // Assigned before any entries are added, so DUT.SpecWiFi refers to the
                // specification that the lines below fill.
                DUT.SpecWiFi = s;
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
                // USB-only fields: VID uses bytes 208–209, PID 210–211, MAC 215–220 and the
                // 58-byte product string 221–278.
                if (IcInterface == IC_INTERFACE.USB)
                {
                    s.Add("PID", new EfuseItem(m.textBox_PID, 210, 2, "Product ID"));
                    s.Add("VID", new EfuseItem(m.textBox_VID, 208, 2, "Vendor ID"));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 215, 6, "MAC Address"));
                    s.Add("ProductString", new EfuseItem(m.textBox_ProductString, 221, 58, "Product String"));
                    // Secondary and Bluetooth ID controls are hidden only in the USB branch; other
                    // interfaces leave their visibility as it was.
                    m.textBox_SubPID.Visible = false;
                    m.textBox_SubVID.Visible = false;
                    m.label_SubVID.Visible = false;
                    m.label_SubPID.Visible = false;
                    m.textBox_PID_BT.Visible = false;
                    m.textBox_VID_BT.Visible = false;
                    m.label_BT_PID.Visible = false;
                    m.label_BT_VID.Visible = false;
                }
                // Amplifier controls and their group box are hidden for every interface, although
                // their entries are still registered above.
                m.checkBox_ExLNA_5G.Visible = false;
                m.checkBox_ExPA_5G.Visible = false;
                m.checkBox_ExLNA_2G.Visible = false;
                m.checkBox_ExPA_2G.Visible = false;
                m.label_ExternalLNA.Visible = false;
                m.label_ExternalPA.Visible = false;
                m.groupBox_Amplifier.Visible = false;
                // bands always holds one entry here, so this branch always runs.
                if (bands.Length == 1)
                {
                    m.checkBox_ExLNA_5G.Visible = false;
                    m.checkBox_ExPA_5G.Visible = false;
                }
            }
        }
}
