/*
 * Base for devices with only a Wi-Fi specification. DefineSpec builds DUT.SpecWiFi with efuse
 * offsets that depend on IcInterface and hides unused form controls. FillMainForm later reads
 * efuse bytes back into the form through that specification, so DefineSpec must run before it.
 * FillMainForm fills the text boxes first, then the channel plan, RFE type and amplifier
 * checkboxes.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;


namespace MPTool
{
    /// <summary>
    /// Derives from DUT without IBluetooth. DefineSpec hides the Bluetooth VID and PID boxes for
    /// PCIE, USB and SDIO alike.
    /// </summary>
    class SingleFunctionIC : DUT
    {
        public SingleFunctionIC(uint ic, IC_INTERFACE i, EfuseGridView _efuseTable) : base(ic, i, _efuseTable)
        {
        }

        public SingleFunctionIC(IntPtr p, IC_INTERFACE i, EfuseGridView _efuseTable) : base(p, i, _efuseTable)
        {

        }

        /// <summary>
        /// Publishes s as DUT.SpecWiFi before adding entries. The common entries use the same
        /// offsets for every interface, while PID, VID and MAC move with the interface. Only USB
        /// adds ProductString (58 bytes, 0x0DD to 0x116), and only PCIE adds Subsystem VID and PID.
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
            // An interface other than PCIE, USB or SDIO gets no PID, VID or MAC entries and hides
            // nothing.
            switch (IcInterface) {
                case IC_INTERFACE.PCIE:
                    s.Add("PID", new EfuseItem(m.textBox_VID, 0x0D6, sizeof(ushort), "Vendor ID", null));
                    s.Add("VID", new EfuseItem(m.textBox_PID, 0x0D8, sizeof(ushort), "Product ID", null));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x0D0, 6, "MAC Address", null));
                    s.Add("Subsystem VID", new EfuseItem(m.textBox_SubVID, 0x0DA, sizeof(ushort), "Subsystem VID", null));
                    s.Add("Subsystem PID", new EfuseItem(m.textBox_SubPID, 0x0DC, sizeof(ushort), "Subsystem PID", null));
                    m.textBox_ManufactureString.Visible = false;
                    m.textBox_ProductString.Visible = false;
                    m.textBox_SerialNumber.Visible = false;

                    m.textBox_PID_BT.Visible = false;
                    m.textBox_VID_BT.Visible = false;
                    m.label_BT_PID.Visible = false;
                    m.label_BT_VID.Visible = false;
                    break;
                case IC_INTERFACE.USB:
                    s.Add("PID", new EfuseItem(m.textBox_PID, 0x0D2, sizeof(ushort), "Product ID", null));
                    s.Add("VID", new EfuseItem(m.textBox_VID, 0x0D0, sizeof(ushort), "Vendor ID", null));
                    s.Add("MAC", new EfuseItem(m.textBox_MAC, 0x0D7, 6, "MAC Address", null));
                    s.Add("ProductString", new EfuseItem(m.textBox_ProductString, 0x0DD, 58, "Product String", null));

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

            // With one band the 5G amplifier checkboxes are hidden, though the ExPA and ExLNA_5G
            // entries remain in the specification.
            if (bands.Length == 1)
            {
                m.checkBox_ExLNA_5G.Visible = false;
                m.checkBox_ExPA_5G.Visible = false;
            }
        }

        /// <summary>
        /// Turns the ExLNA and ExPA bytes into checkbox states. pa2g and pa5g are the first and
        /// second hex digits of the ExPA byte; byte 21, for example, gives pa2g 2 and pa5g 1. With
        /// one path only bit 0 of a nibble, or bit 3 of an LNA byte, counts, so that example checks
        /// only 5G PA. With two paths bits 0 and 1, or bits 3 and 7, count, and both PA boxes are
        /// checked.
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
            else if (paths.Length == 4)
            {
                // Four paths count any nonzero value, and the rule depends on byte 0x0CA, the RFE
                // type offset. If that byte is not FF, every nonzero field is checked; if it is
                // FF, a field equal to FF also reads as unchecked. An ExLNA_2G byte of FF checks
                // its box with RFE byte 01 but not with FF. Path counts other than 1, 2 or 4
                // change nothing.
                if (Convert.ToInt32(et.GetEfuseTableByte(0x0CA), 16) != 0xFF)
                {
                    m.checkBox_ExLNA_2G.Checked = lna2g != 0;
                    m.checkBox_ExLNA_5G.Checked = lna5g != 0;
                    m.checkBox_ExPA_2G.Checked = pa2g != 0;
                    m.checkBox_ExPA_5G.Checked = pa5g != 0;
                }
                else
                {
                    m.checkBox_ExLNA_2G.Checked = lna2g != 0 && lna2g != 0xFF;
                    m.checkBox_ExLNA_5G.Checked = lna5g != 0 && lna5g != 0xFF;
                    m.checkBox_ExPA_2G.Checked = pa2g != 0 && pa2g != 0xFF;
                    m.checkBox_ExPA_5G.Checked = pa5g != 0 && pa5g != 0xFF;
                }
            }
        }

        /// <summary>
        /// Text boxes are filled before the channel plan, RFE type and amplifier checkboxes, with
        /// no split by tab as in MultiFunctionIC.
        /// </summary>
        public override void FillMainForm(MainForm m)
        {
            fillMainFormTextBox(m);
            fillMainFormOthers(m);
        }

        /// <summary>
        /// Marks no cells; RTL8188F overrides this.
        /// </summary>
        public override void MarkReadOnly()
        {

        }
    }
}
