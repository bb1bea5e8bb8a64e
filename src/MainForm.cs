/*
 * The main window: opens the chip that ConfigChip.ini names, shows its WiFi or BT e-fuse map in
 * the EfuseGridView and the chip's fields beside it, and reads, updates, writes, loads and saves
 * the map.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using MPTool.Helper;

namespace MPTool
{
    public class MainForm : Form
    {
        /// <summary>
        /// A relative path, so the INI is looked up in the process's working directory. Its Chip
        /// section gives ChipID and Interface, and its BT section's Solo key decides the RTL8761
        /// fallback.
        /// </summary>
        const string ConfigFile = ".\\ConfigChip.ini";

        /// <summary>An entry of a combo box: the text shown and the value behind it.</summary>
        public class ComboItem
        {
            public string DisplayText { get; set; }
            public object Value { get; set; }

            public ComboItem(string displayText, object value)
            {
                DisplayText = displayText;
                Value = value;
            }

            /// <summary>
            /// DUT.fillComboBox adds ComboItems without setting DisplayMember, so this override is
            /// what makes those combo boxes show the hex text.
            /// </summary>
            public override string ToString()
            {
                return DisplayText;
            }
        }

        /// <summary>
        /// Stays null when the chip can't be opened and the BT Solo fallback is off.
        /// </summary>
        public DUT ic;
        /// <summary>The chip defines BT alone (RTL8761): its BT map is its only map.</summary>
        bool btOnly;
        /// <summary>
        /// The cell's text when editing began, restored at the end of the edit.
        /// </summary>
        string cellBeforeEdit;

        public EfuseGridView efuseGridView;
        public TabControl tabControl_EfuseProperties;
        public TabPage tabPage_WiFi, tabPage_BT;
        public Button button_Read, button_Update, button_Write, button_LoadMap, button_SaveMap, button_TxPower;
        public TextBox textBox_ID, textBox_CID, textBox_LED, textBox_XtalK, textBox_Thermal, textBox_MAC;
        public TextBox textBox_VID, textBox_PID, textBox_SubVID, textBox_SubPID, textBox_VID_BT, textBox_PID_BT;
        public TextBox textBox_ManufactureString, textBox_ProductString, textBox_SerialNumber;
        public TextBox textBox_MAC_BT, textBox_DAC_BT, textBox_Thermal_BT;
        public ComboBox comboBox_ChannelPlan, comboBox_RFEType;
        public Label label_RFEType, label_SubVID, label_SubPID, label_BT_VID, label_BT_PID, label_ExternalPA, label_ExternalLNA;
        public GroupBox groupBox_Amplifier;
        public CheckBox checkBox_ExPA_2G, checkBox_ExPA_5G, checkBox_ExLNA_2G, checkBox_ExLNA_5G;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>Opens the chip, defines its fields and reads its map.</summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Global.ChipID = (uint)IniReader.GetValueFromINI(ConfigFile, "Chip", "ChipID");
            IC_INTERFACE i = (IC_INTERFACE)IniReader.GetValueFromINI(ConfigFile, "Chip", "Interface");
            // openChip throws DutException both for an unknown ID and when OpenDUT returns a zero
            // handle, so this one catch covers both.
            try
            {
                ic = openChip(Global.ChipID, i);
            }
            catch (DutException ex)
            {
                ex.OpenDUTFailed();
                // Unless Solo is 1, loading stops here: no chip, no spec, no map read.
                if (IniReader.GetValueFromINI(ConfigFile, "BT", "Solo") != 1)
                    return;
                // RTL8761 takes the interface as its number, as in openChip.
                ic = new RTL8761((uint)i, efuseGridView);
            }
            // The enum prints by name, e.g. "MPTool - RTL8822B (USB)".
            Text = "MPTool - " + ic.GetType().Name + " (" + ic.IcInterface + ")";

            // SpecWiFi is static and is filled by the chip's DefineSpec; a chip that defines no
            // WiFi items leaves it empty, which is how btOnly is detected.
            DUT.SpecWiFi = new Specification();
            ic.DefineSpec(this, DUT.SpecWiFi);
            btOnly = DUT.SpecWiFi.Count == 0;
            IBluetooth bt = ic as IBluetooth;
            // The BT tab stays only for a chip that implements IBluetooth and has BT enabled;
            // hasBTFunc is checked first, so BTFuncEnabled is only asked when it is true.
            if (bt != null && ic.hasBTFunc && ic.BTFuncEnabled())
                bt.DefineSpecBT(this, new Specification());
            else
                tabControl_EfuseProperties.TabPages.Remove(tabPage_BT);
            if (btOnly)
            {
                tabControl_EfuseProperties.SelectedIndex = 1;
                // A BT-only chip has no WiFi map, so selecting tab 0 is cancelled.
                tabControl_EfuseProperties.Selecting += (s, a) => a.Cancel = a.TabPageIndex == 0;
            }

            // The handler is attached after SelectedIndex was set above, so that change does not
            // trigger a second read.
            readEfuse();
            // Each tab switch rereads the chip and rebuilds the grid, so edits not yet written are
            // dropped.
            tabControl_EfuseProperties.SelectedIndexChanged += (s, a) => readEfuse();
        }

        private DUT openChip(uint id, IC_INTERFACE i)
        {
            // The chip IDs are the hex part numbers, e.g. 0x8822B for RTL8822B.
            switch (id)
            {
                case 0x8188: return new RTL8188E(i, efuseGridView);
                case 0x8188F: return new RTL8188F(i, efuseGridView);
                case 0x8703B: return new RTL8703B(i, efuseGridView);
                case 0x8710B: return new RTL8710B(i, efuseGridView);
                case 0x8723D: return new RTL8723D(i, efuseGridView);
                case 0x8761: return new RTL8761((uint)i, efuseGridView);
                case 0x8812: return new RTL8812A(i, efuseGridView);
                case 0x8814: return new RTL8814A(i, efuseGridView);
                case 0x8821: return new RTL8821A(i, efuseGridView);
                case 0x8821C: return new RTL8821C(i, efuseGridView);
                case 0x8822B: return new RTL8822B(i, efuseGridView);
            }
            throw new DutException();
        }

        bool btShown
        {
            get { return tabControl_EfuseProperties.SelectedIndex == 1; }
        }

        /// <summary>Reads the map of the selected tab from the chip into the grid and fills the
        /// fields.</summary>
        private void readEfuse()
        {
            // With the default 512-byte WiFi map this gives 32 rows.
            layoutGrid(btShown ? ic.LogicalEfuseSizeBT : ic.LogicalEfuseSizeWiFi);
            using (new BusyWaitingDialog())
                ic.ReadEfuse(btShown);
            // ReadEfuse fills the grid through SetEfuseTableByte, which records bytes; clearing
            // the record keeps freshly read bytes from being programmed again on Write.
            efuseGridView.ClearValuesRecord();
            // The read-only marks and tooltips follow SpecWiFi and the WiFi Tx power layout, so
            // they are skipped when a combo chip shows its BT map.
            if (!btShown || btOnly)
            {
                ic.MarkReadOnly();
                ic.AddCellToolTip();
            }
            // Runs last because the chip fills the fields from the grid's bytes.
            ic.FillMainForm(this);
        }

        /// <summary>16 columns, each headed by the byte it shows, and a row of FF per 16 bytes.</summary>
        private void layoutGrid(uint size)
        {
            efuseGridView.Rows.Clear();
            efuseGridView.Columns.Clear();
            for (int c = 0; c < 16; c++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                // Without one-byte alignment each pair of columns is swapped: column 0 is headed
                // 1, column 1 is headed 0, and so on.
                column.HeaderText = (Global.bOneByteAligned ? c : c ^ 1).ToString("X");
                column.Width = 28;
                column.MaxInputLength = 2;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                efuseGridView.Columns.Add(column);
            }
            // Integer division, so a size that isn't a multiple of 16 loses its tail; row 2's
            // header reads "020".
            for (int r = 0; r < size / 16; r++)
            {
                object[] row = new object[16];
                for (int c = 0; c < 16; c++)
                    row[c] = "FF";
                efuseGridView.Rows[efuseGridView.Rows.Add(row)].HeaderCell.Value = (r * 16).ToString("X3");
            }
        }

        private void button_Read_Click(object sender, EventArgs e)
        {
            readEfuse();
        }

        private void button_Update_Click(object sender, EventArgs e)
        {
            ic.DumpUserInputToEfuseGridView(this);
            // Colors whatever DumpUserInputToEfuseGridView recorded as updated.
            markCells(EfuseGridView.CellState.Updated);
        }

        private void button_Write_Click(object sender, EventArgs e)
        {
            // WriteEfuse programs the recorded bytes and moves them from ValuesUpdated to
            // ValuesChanged before the cells are colored Written.
            using (new BusyWaitingDialog())
                ic.WriteEfuse(btShown);
            markCells(EfuseGridView.CellState.Written);
        }

        /// <summary>Colors the recorded cells. Mono repaints a cell whose value changes but not one
        /// whose style alone changes, so the grid is repainted.</summary>
        private void markCells(EfuseGridView.CellState state)
        {
            efuseGridView.MarkCell(state);
            efuseGridView.Invalidate();
        }

        private void button_LoadMap_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    LoadMap(dialog.FileName);
        }

        public void LoadMap(string path)
        {
            // The loaded bytes only reach the chip on a later Write; the fields are refilled from
            // the loaded map.
            new MapFile(path, efuseGridView).LoadMapToEfuseGridView();
            markCells(EfuseGridView.CellState.Updated);
            ic.FillMainForm(this);
        }

        private void button_SaveMap_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveMap(dialog.FileName);
        }

        public void SaveMap(string path)
        {
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(path, FileMode.Create))
                new MapFile(fs, efuseGridView).DumpEfuseGridViewToFile();
        }

        private void button_TxPower_Click(object sender, EventArgs e)
        {
            using (TxPowerDialog dialog = new TxPowerDialog(this, ic))
                dialog.ShowDialog();
        }

        private void efuseGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Every cell holds a value, since layoutGrid fills each with "FF".
            cellBeforeEdit = efuseGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
        }

        /// <summary>A byte typed into a cell goes through SetEfuseTableByte, which records it;
        /// what it records is marked Modified. Anything but a hex byte is undone.</summary>
        private void efuseGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = efuseGridView[e.ColumnIndex, e.RowIndex];
            string typed = Convert.ToString(cell.Value);
            // The old text is put back first, so the grid only changes through SetEfuseTableByte
            // below.
            cell.Value = cellBeforeEdit;
            byte b;
            // HexNumber rejects empty input, non-hex text and values above FF; "a" passes and
            // becomes "0A".
            if (!byte.TryParse(typed, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                return;
            int recorded = efuseGridView.ValuesUpdated.Count;
            // The address undoes the column swap of layoutGrid: without one-byte alignment, row 2
            // column 0 is byte 0x21.
            efuseGridView.SetEfuseTableByte(e.RowIndex * 16 + (Global.bOneByteAligned ? e.ColumnIndex : e.ColumnIndex ^ 1), b.ToString("X2"));
            // Only a byte that SetEfuseTableByte added to the record is colored Modified.
            if (efuseGridView.ValuesUpdated.Count > recorded)
                efuseGridView.MarkCell(EfuseGridView.CellState.Modified, e.RowIndex, e.ColumnIndex);
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // ic is null when no chip was opened.
            if (ic != null)
                ic.Close();
        }

        #region Layout
        /// <summary>
        /// Docking takes the last added control first, so the buttons take the top, the grid the
        /// left of the rest, and the tab control fills what remains. The grid's width is 16 columns
        /// of 28 pixels plus room for the 60-pixel row headers.
        /// </summary>
        private void InitializeComponent()
        {
            efuseGridView = new EfuseGridView();
            efuseGridView.Dock = DockStyle.Left;
            efuseGridView.Width = 16 * 28 + 85;
            efuseGridView.Font = new Font(FontFamily.GenericMonospace, 8.25F);
            efuseGridView.RowHeadersWidth = 60;
            efuseGridView.AllowUserToAddRows = false;
            efuseGridView.AllowUserToDeleteRows = false;
            efuseGridView.AllowUserToResizeRows = false;
            efuseGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            efuseGridView.CellBeginEdit += efuseGridView_CellBeginEdit;
            efuseGridView.CellEndEdit += efuseGridView_CellEndEdit;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Top;
            buttons.Height = 34;
            button_Read = button(buttons, "Read", button_Read_Click);
            button_Update = button(buttons, "Update", button_Update_Click);
            button_Write = button(buttons, "Write", button_Write_Click);
            button_LoadMap = button(buttons, "Load Map", button_LoadMap_Click);
            button_SaveMap = button(buttons, "Save Map", button_SaveMap_Click);
            button_TxPower = button(buttons, "Tx Power", button_TxPower_Click);

            tabControl_EfuseProperties = new TabControl();
            tabControl_EfuseProperties.Dock = DockStyle.Fill;
            tabPage_WiFi = new TabPage("WiFi");
            tabPage_BT = new TabPage("BT");
            tabControl_EfuseProperties.TabPages.Add(tabPage_WiFi);
            tabControl_EfuseProperties.TabPages.Add(tabPage_BT);

            Label label;
            textBox_ID = field(tabPage_WiFi, "ID", 0, 0, out label);
            textBox_CID = field(tabPage_WiFi, "Customer ID", 1, 0, out label);
            textBox_LED = field(tabPage_WiFi, "LED", 2, 0, out label);
            textBox_XtalK = field(tabPage_WiFi, "Crystal", 3, 0, out label);
            textBox_Thermal = field(tabPage_WiFi, "Thermal", 4, 0, out label);
            textBox_MAC = field(tabPage_WiFi, "MAC", 5, 0, out label);
            comboBox_ChannelPlan = new ComboBox();
            place(tabPage_WiFi, comboBox_ChannelPlan, "Channel Plan", 6, 0, out label);
            comboBox_RFEType = new ComboBox();
            place(tabPage_WiFi, comboBox_RFEType, "RFE Type", 7, 0, out label_RFEType);
            textBox_VID = field(tabPage_WiFi, "VID", 0, 1, out label);
            textBox_PID = field(tabPage_WiFi, "PID", 1, 1, out label);
            textBox_SubVID = field(tabPage_WiFi, "Subsystem VID", 2, 1, out label_SubVID);
            textBox_SubPID = field(tabPage_WiFi, "Subsystem PID", 3, 1, out label_SubPID);
            textBox_VID_BT = field(tabPage_WiFi, "BT VID", 4, 1, out label_BT_VID);
            textBox_PID_BT = field(tabPage_WiFi, "BT PID", 5, 1, out label_BT_PID);
            textBox_ManufactureString = field(tabPage_WiFi, "Manufacturer", 8, 0, out label);
            textBox_ProductString = field(tabPage_WiFi, "Product", 9, 0, out label);
            textBox_SerialNumber = field(tabPage_WiFi, "Serial Number", 10, 0, out label);
            foreach (TextBox descriptor in new TextBox[] { textBox_ManufactureString, textBox_ProductString, textBox_SerialNumber })
                descriptor.Width = 320;
            comboBox_ChannelPlan.DropDownStyle = comboBox_RFEType.DropDownStyle = ComboBoxStyle.DropDownList;

            groupBox_Amplifier = new GroupBox();
            groupBox_Amplifier.Text = "Amplifier";
            groupBox_Amplifier.SetBounds(8, 11 * 28 + 6, 260, 76);
            tabPage_WiFi.Controls.Add(groupBox_Amplifier);
            label_ExternalPA = new Label();
            label_ExternalPA.Text = "External PA";
            label_ExternalPA.SetBounds(8, 22, 90, 20);
            label_ExternalLNA = new Label();
            label_ExternalLNA.Text = "External LNA";
            label_ExternalLNA.SetBounds(8, 46, 90, 20);
            groupBox_Amplifier.Controls.Add(label_ExternalPA);
            groupBox_Amplifier.Controls.Add(label_ExternalLNA);
            checkBox_ExPA_2G = checkBox("2.4G", 100, 20);
            checkBox_ExPA_5G = checkBox("5G", 170, 20);
            checkBox_ExLNA_2G = checkBox("2.4G", 100, 44);
            checkBox_ExLNA_5G = checkBox("5G", 170, 44);

            textBox_MAC_BT = field(tabPage_BT, "BT MAC", 0, 0, out label);
            textBox_DAC_BT = field(tabPage_BT, "BT TxDAC", 1, 0, out label);
            textBox_Thermal_BT = field(tabPage_BT, "BT Thermal", 2, 0, out label);

            Controls.Add(tabControl_EfuseProperties);
            Controls.Add(efuseGridView);
            Controls.Add(buttons);
            ClientSize = new Size(efuseGridView.Width + 480, 560);
            Text = "MPTool";
            Load += MainForm_Load;
            FormClosed += MainForm_FormClosed;
        }

        private Button button(Control parent, string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.Click += click;
            parent.Controls.Add(b);
            return b;
        }

        private CheckBox checkBox(string text, int x, int y)
        {
            CheckBox c = new CheckBox();
            c.Text = text;
            c.SetBounds(x, y, 64, 22);
            // Adds to groupBox_Amplifier, so it has to be created before any check box.
            groupBox_Amplifier.Controls.Add(c);
            return c;
        }

        private TextBox field(Control parent, string caption, int row, int col, out Label label)
        {
            TextBox box = new TextBox();
            place(parent, box, caption, row, col, out label);
            return box;
        }

        private void place(Control parent, Control box, string caption, int row, int col, out Label label)
        {
            label = new Label();
            label.Text = caption;
            // Fields sit in two columns 230 pixels apart and rows 28 apart; row 5, column 1 puts
            // the label at (238, 150) and the box at (340, 146).
            label.SetBounds(8 + col * 230, 10 + row * 28, 100, 20);
            box.SetBounds(110 + col * 230, 6 + row * 28, 110, 22);
            parent.Controls.Add(label);
            parent.Controls.Add(box);
        }
        #endregion
    }
}
