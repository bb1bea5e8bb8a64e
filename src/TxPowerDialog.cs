/*
 * Shows and edits transmit power index values held in an EfuseGridView, one Power entry per band,
 * RF path and rate. Load creates the combo item lists, passes the dialog to ic.InitTxPowerTable,
 * then asks ic to display a default selection. Closing any combo's drop-down reads all three
 * selections and asks ic to display again, and SAVE passes the dialog to ic.WriteTxPower.
 * TxPowerList does the byte work: Show fills fourteen hex boxes or the signed difference box from
 * the table, and Write stores the edited values back as hex text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;



namespace MPTool
{

    /// <summary>
    /// Load, the combo handlers and SAVE all call ic, so the dialog needs the two-argument
    /// constructor to supply a DUT.
    /// </summary>
    public class TxPowerDialog : Form
    {
        public List<MainForm.ComboItem> bandComboItems;
        public List<MainForm.ComboItem> rateComboItems;
        public List<MainForm.ComboItem> rfPathComboItems;
        MainForm mainForm;
        DUT ic;

        private IContainer components;
        private Label cgLabel13;
        private Label cgLabel12;
        private Label cgLabel11;
        private Label cgLabel10;
        private Label cgLabel9;
        private Label cgLabel8;
        private Label cgLabel6;
        private Label cgLabel5;
        private Label cgLabel4;
        private Label cgLabel3;
        private Label cgLabel2;
        private Label cgLabel1;
        private Label cgLabel14;
        private Label cgLabel7;
        public Label powerDiffLabel;
        public ComboBox rateComboBox;
        public ComboBox rfPathComboBox;
        public NumericUpDown powerUpDown2;
        public NumericUpDown powerUpDown1;
        public NumericUpDown powerUpDown3;
        public NumericUpDown powerUpDown4;
        public NumericUpDown powerUpDown7;
        public NumericUpDown powerUpDown8;
        public NumericUpDown powerUpDown5;
        public NumericUpDown powerUpDown6;
        public NumericUpDown powerUpDown13;
        public NumericUpDown powerUpDown14;
        public NumericUpDown powerUpDown11;
        public NumericUpDown powerUpDown12;
        public NumericUpDown powerUpDown9;
        public NumericUpDown powerUpDown10;
        /// <summary>
        /// Signed difference limited to -8..7, the range of a 4-bit two's-complement digit.
        /// </summary>
        public NumericUpDown powerDiffUpDown;
        public Button txPowerSaveButton;
        public ComboBox bandComboBox;
        private Label helpLabel;




        /// <summary>
        /// ChannelGroupNumber counts consecutive bytes starting at Offset. DiffBase is "Absolute"
        /// or the Rate of another entry with the same band and path. UpperOrLower picks which hex
        /// digit of the byte at Offset holds the difference.
        /// </summary>
        public class Power
        {
            public const string PowerDiffString = "Power Difference\r\nbetween\r\n";
            public string Band, Path, Rate;
            public int ChannelGroupNumber;
            public string DiffBase;
            public int Offset;
            public DUT.BYTE UpperOrLower;
            public TxPowerDialog Dialog { get; set; }

            
            // For power-diff.
            public Power(string band, string path, string rate, int CGNumber = 6, string BaseRate = "BW40-1S", int offset = -1)
            {
                // Leaves UpperOrLower at the enum's zero value.
                Band = band;
                Path = path;
                Rate = rate;
                ChannelGroupNumber = CGNumber;
                DiffBase = BaseRate;
                Offset = offset;             
            }

            // For BW80 & 160 setting.
            public Power(string band, string path, string rate, int CGNumber = 6, string BaseRate = "BW40-1S", int offset = -1, DUT.BYTE upOrLower = DUT.BYTE.UPPER)
            {
                Band = band;
                Path = path;
                Rate = rate;
                ChannelGroupNumber = CGNumber;
                DiffBase = BaseRate;
                Offset = offset;
                UpperOrLower = upOrLower;
            }

            public Power() { }

        }


        public class PowerComparer : IEqualityComparer<Power>
        {
            public int MatchedIndex = -1;

            public bool Equals(Power diffBase, Power diffObj)
            {
                if (diffBase.Path == diffObj.Path && diffBase.Rate == diffObj.Rate && diffBase.Band==diffObj.Band)
                {
                    return true;
                }
                else
                    return false;
            }

            /// <summary>
            /// Reads the first four ASCII bytes of Path+Rate+Band as an Int32, so entries that are
            /// equal under Equals get the same hash. BitConverter needs at least four bytes here.
            /// </summary>
            public int GetHashCode(Power item)
            {
                byte[] b = Encoding.ASCII.GetBytes(item.Path + item.Rate + item.Band);
                return BitConverter.ToInt32(b, 0);

            }
        }


        public class TxPowerList : List<Power>
        {
            TxPowerDialog dialog; EfuseGridView et;

            /// <summary>
            /// Index i holds the box for channel group i+1. The constructor reads the dialog's
            /// control fields, so it must run after InitializeComponent.
            /// </summary>
            List<NumericUpDown> channelUpDowns = new List<NumericUpDown>();
            public TxPowerList(TxPowerDialog _dialog, EfuseGridView _et)
            {
                dialog = _dialog; et = _et;
                channelUpDowns.Add(dialog.powerUpDown1);
                channelUpDowns.Add(dialog.powerUpDown2);
                channelUpDowns.Add(dialog.powerUpDown3);
                channelUpDowns.Add(dialog.powerUpDown4);
                channelUpDowns.Add(dialog.powerUpDown5);
                channelUpDowns.Add(dialog.powerUpDown6);
                channelUpDowns.Add(dialog.powerUpDown7);
                channelUpDowns.Add(dialog.powerUpDown8);
                channelUpDowns.Add(dialog.powerUpDown9);
                channelUpDowns.Add(dialog.powerUpDown10);
                channelUpDowns.Add(dialog.powerUpDown11);
                channelUpDowns.Add(dialog.powerUpDown12);
                channelUpDowns.Add(dialog.powerUpDown13);
                channelUpDowns.Add(dialog.powerUpDown14);
            }

            /// <summary>
            /// Pads the hex digit with 0 when character 4 of the binary string is '0', and with F
            /// otherwise. Convert.ToSByte then reads the pair in two's complement: '9' becomes F9,
            /// which is -7, while '7' becomes 07, which is 7.
            /// </summary>
            int signed4ToInt(string hexDigit)
            {
                string hexByte;
                string bits = ByteString.StringToBinaryString(hexDigit);
                if (bits[4] == '0')
                    hexByte = "0" + hexDigit;
                else
                    hexByte = "F" + hexDigit;

                return Convert.ToSByte(hexByte, 16);
            }

            /// <summary>
            /// LOWER decodes the first hex character of the byte at Offset; any other value decodes
            /// the second. For example, the second digit of "3E" is E, which gives -2.
            /// </summary>
            int getPowerDiff(Power item)
            {
                string s = et.GetEfuseTableByte(item.Offset);
                int diff = 0;

                if (item.UpperOrLower == DUT.BYTE.LOWER)
                {
                    diff = signed4ToInt(s[0].ToString());
                }
                else
                {
                    diff = signed4ToInt(s[1].ToString());
                }
                return diff;
            }

            /// <summary>
            /// Recursive: an Absolute entry's value is its byte at Offset, and any other entry adds
            /// its difference to its base's value. The DiffBase chain must therefore end at an
            /// Absolute entry.
            /// </summary>
            int getPowerValue(Power item)
            {
                if (item.DiffBase == "Absolute")
                {
                    string s = et.GetEfuseTableByte(item.Offset);
                    return Convert.ToInt32(s, 16);
                }
                else
                {
                    Power basePower = Find(e => e.Band == item.Band && e.Path == item.Path && e.Rate == item.DiffBase);
                    return getPowerDiff(item) + getPowerValue(basePower);
                }
            }

            /// <summary>
            /// Resets every box to 0xFF first, so channel groups past the entry's count show FF. An
            /// Absolute entry enables its boxes and loads them from consecutive bytes. A difference
            /// entry disables the boxes and shows each base byte plus the difference. An unknown
            /// combination only raises a warning.
            /// </summary>
            public void Show(string band, string path, string rate)
            {
                Power item = Find(e => e.Band == band && e.Path == path && e.Rate == rate);

                for (int i = 0; i < 14; i++)
                    channelUpDowns[i].Value = 0xFF;

                if (item != null && item.DiffBase == "Absolute")
                {
                    dialog.powerDiffLabel.Text = "Absolute Value";
                    dialog.powerDiffUpDown.Value = 0;
                    dialog.powerDiffUpDown.Enabled = false;


                    for (int i = 0; i < 14; i++)
                        channelUpDowns[i].Enabled = i < item.ChannelGroupNumber;

                    // Box i shows the byte at Offset+i. For example, Offset 0x20 with 6 groups
                    // fills boxes 1 to 6 from 0x20 to 0x25.
                    for (int i = 0; i < item.ChannelGroupNumber; i++)
                        channelUpDowns[i].Value = Convert.ToInt32(et.GetEfuseTableByte(item.Offset + i), 16);
                }
                else if (item != null)
                {

                    dialog.powerDiffLabel.Text = Power.PowerDiffString + item.DiffBase + " and " + item.Rate;
                    for (int i = 0; i < 14; i++)
                        channelUpDowns[i].Enabled = false;
                    dialog.powerDiffUpDown.Enabled = true;

                    // Find diff first!
                    dialog.powerDiffUpDown.Value = getPowerDiff(item);


                    // Follow the diff bases until an item with channel groups is found
                    Power baseItem = Find(e => e.Band == band && e.Path == path && e.Rate == item.DiffBase);
                    // Find runs before the assignment, so each pass moves one link along the
                    // DiffBase chain. The chain must reach an entry whose ChannelGroupNumber is
                    // nonzero.
                    while (baseItem.ChannelGroupNumber == 0)
                    {
                        baseItem = Find(e => e.Band == band && e.Path == path && e.Rate == baseItem.DiffBase);
                    }


                    // Add PowerDiff(U/D) to base channel's power value!
                    int offset = baseItem.Offset;
                    for (int i = 0; i < baseItem.ChannelGroupNumber; i++)
                    {
                        string byteText = et.GetEfuseTableByte(offset + i);
                        // Uses powerDiffUpDown.Value, which is why the difference is set before
                        // this loop. For example, base "2A" (42) with a difference of -3 shows
                        // 0x27, 0xFE + 7 is capped at 0xFF and 0x01 - 2 at 0.
                        decimal result = Convert.ToInt32(byteText, 16) + dialog.powerDiffUpDown.Value;
                        channelUpDowns[i].Value = (result>0xFF) ? 0xFF : (result<0) ? 0 : result;
                    }
                }
                else MessageBox.Show("Invalid Combination", "Important Note", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

            }

            /// <summary>
            /// A difference entry rewrites one hex digit of its byte and keeps the other. An
            /// Absolute entry rewrites its first ChannelGroupNumber bytes from the boxes.
            /// </summary>
            public void Write(string band, string path, string rate)
            {
                Power item = Find(e => e.Band == band && e.Path == path && e.Rate == rate);

                if (item != null && item.DiffBase != "Absolute")
                {
                    decimal diff = dialog.powerDiffUpDown.Value;
                    // The "X" format on an sbyte gives two's-complement digits, so only the low
                    // digit is kept: -3 gives "FD" and then "D", while 5 stays "5".
                    string hexDigit = Convert.ToSByte(diff).ToString("X");
                    if (hexDigit.Length > 1)
                        hexDigit = hexDigit.Substring(1);

                    if (diff != 0xFF)
                    {
                        // Replaces the same digit that getPowerDiff decodes for this UpperOrLower
                        // value.
                        if (item.UpperOrLower == DUT.BYTE.LOWER)
                        {
                            string byteText = et.GetEfuseTableByte(item.Offset);
                            byteText = hexDigit + byteText.Substring(1, 1);
                            et.SetEfuseTableByte(item.Offset, byteText);
                        }
                        else
                        {
                            string byteText = et.GetEfuseTableByte(item.Offset);
                            byteText = byteText.Substring(0, 1) + hexDigit;
                            et.SetEfuseTableByte(item.Offset, byteText);
                        }
                    }
                }
                else if (item != null && item.DiffBase == "Absolute")
                {
                    for (int i = 0; i < item.ChannelGroupNumber; i++)
                    {
                        decimal v = channelUpDowns[i].Value;
                        // Writes two uppercase hex digits, so 42 becomes "2A".
                        et.SetEfuseTableByte(item.Offset + i, ((int)v).ToString("X2"));
                    }
                }
                else
                    MessageBox.Show("Invalid Combination", "Important Note", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

        }


        public TxPowerList PowerList;

        public TxPowerDialog()
        {
            InitializeComponent();
        }

        public TxPowerDialog(MainForm callingForm, DUT _ic)
        {
            mainForm = callingForm;
            ic = _ic;
            InitializeComponent();
        }

        private void txPowerSaveButton_Click(object sender, EventArgs e)
        {
            ic.WriteTxPower(this);
        }

        /// <summary>
        /// Stays false until ic.InitTxPowerTable returns, so a drop-down closed before then causes
        /// no display.
        /// </summary>
        bool isComboInited;
        private void TxPowerDialog_Load(object sender, EventArgs e)
        {
            bandComboItems = new List<MainForm.ComboItem>();
            rateComboItems = new List<MainForm.ComboItem>();
            rfPathComboItems = new List<MainForm.ComboItem>();


            ic.InitTxPowerTable(this);


            isComboInited = true;


            // The first view is always the 2.4G band. For chip 0x8821C with DefaultRFPathSetting
            // RFPATH_2G_BTG it uses Path B; otherwise it uses Path A.
            if (Global.ChipID == 0x8821C)
            {
                if (Global.DefaultRFPathSetting == Global.RFPATH_SETTING.RFPATH_2G_BTG)
                    ic.DisplayTxPowerTable(this, "2.4G", "Path B", "CCK-1T");
                else
                    ic.DisplayTxPowerTable(this, "2.4G", "Path A", "CCK-1T");
            }
            else
                ic.DisplayTxPowerTable(this, "2.4G", "Path A", "CCK-1T");


        }

        /// <summary>
        /// Wired to DropDownClosed, so it redisplays even when the selection did not change. Each
        /// combo must have a selected item, because SelectedItem is cast to ComboItem and read.
        /// </summary>
        private void rateComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!isComboInited)
                return;

            string band = ((MainForm.ComboItem)bandComboBox.SelectedItem).DisplayText;
            string path = ((MainForm.ComboItem)rfPathComboBox.SelectedItem).DisplayText;
            string rate = ((MainForm.ComboItem)rateComboBox.SelectedItem).DisplayText;


            // For chip 0x8821C the path combo is ignored: 2.4G with DefaultRFPathSetting
            // RFPATH_2G_BTG gives Path B, and every other case gives Path A.
            if (Global.ChipID == 0x8821C)
            {
                if (band == "2.4G" && Global.DefaultRFPathSetting == Global.RFPATH_SETTING.RFPATH_2G_BTG)
                    path = "Path B";
                else
                    path = "Path A";
            }

            ic.DisplayTxPowerTable(this, band, path, rate);
        }


        private void rfPathComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!isComboInited)
                return;

            string band = ((MainForm.ComboItem)bandComboBox.SelectedItem).DisplayText;
            string path = ((MainForm.ComboItem)rfPathComboBox.SelectedItem).DisplayText;
            string rate = ((MainForm.ComboItem)rateComboBox.SelectedItem).DisplayText;


            if (Global.ChipID == 0x8821C)
            {
                if (band == "2.4G" && Global.DefaultRFPathSetting == Global.RFPATH_SETTING.RFPATH_2G_BTG)
                    path = "Path B";
                else
                    path = "Path A";
            }


            ic.DisplayTxPowerTable(this, band, path, rate);
        }


        private void bandComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!isComboInited)
                return;

            string band = ((MainForm.ComboItem)bandComboBox.SelectedItem).DisplayText;
            string path = ((MainForm.ComboItem)rfPathComboBox.SelectedItem).DisplayText;
            string rate = ((MainForm.ComboItem)rateComboBox.SelectedItem).DisplayText;

            if (Global.ChipID == 0x8821C)
            {
                if (band == "2.4G" && Global.DefaultRFPathSetting == Global.RFPATH_SETTING.RFPATH_2G_BTG)
                    path = "Path B";
                else
                    path = "Path A";
            }

            ic.DisplayTxPowerTable(this, band, path, rate);
        }

        /// <summary>
        /// Converts the mouse position to client coordinates and tests it against powerDiffLabel.
        /// Only a hit makes helpLabel visible; a miss changes the text but leaves the visibility as
        /// it was. Setting Handled keeps the request from reaching parent handlers.
        /// </summary>
        private void TxPowerDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Rectangle box = new Rectangle(powerDiffLabel.Location.X, powerDiffLabel.Location.Y, powerDiffLabel.Width, powerDiffLabel.Height);
            Point p = PointToClient(hlpevent.MousePos);
            if (box.Contains(p))
            {
                helpLabel.Visible = true;
                helpLabel.Text = "Power Index Difference between\r\nCCK-4T and CCK-3Tx";

            }
            else
                helpLabel.Text = "No help information";



            hlpevent.Handled = true;
        }

        /// <summary>
        /// Selects the first two characters so that typing replaces the two-digit hex value.
        /// </summary>
        private void powerUpDown_Enter(object sender, EventArgs e)
        {
            NumericUpDown nud = sender as NumericUpDown;
            nud.Select(0, 2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The channel boxes are hexadecimal, range 0 to 0xFF, and start at 0xFF. powerDiffUpDown's
        /// minimum is -8, because the sign flag is in the fourth int of the decimal bits.
        /// </summary>
        private void InitializeComponent()
        {
            cgLabel13 = new Label();
            cgLabel12 = new Label();
            cgLabel11 = new Label();
            cgLabel10 = new Label();
            cgLabel9 = new Label();
            cgLabel8 = new Label();
            cgLabel6 = new Label();
            cgLabel5 = new Label();
            cgLabel4 = new Label();
            cgLabel3 = new Label();
            cgLabel2 = new Label();
            cgLabel1 = new Label();
            cgLabel14 = new Label();
            cgLabel7 = new Label();
            rateComboBox = new ComboBox();
            rfPathComboBox = new ComboBox();
            powerDiffLabel = new Label();
            powerUpDown2 = new NumericUpDown();
            powerUpDown1 = new NumericUpDown();
            powerUpDown3 = new NumericUpDown();
            powerUpDown4 = new NumericUpDown();
            powerUpDown7 = new NumericUpDown();
            powerUpDown8 = new NumericUpDown();
            powerUpDown5 = new NumericUpDown();
            powerUpDown6 = new NumericUpDown();
            powerUpDown13 = new NumericUpDown();
            powerUpDown14 = new NumericUpDown();
            powerUpDown11 = new NumericUpDown();
            powerUpDown12 = new NumericUpDown();
            powerUpDown9 = new NumericUpDown();
            powerUpDown10 = new NumericUpDown();
            powerDiffUpDown = new NumericUpDown();
            txPowerSaveButton = new Button();
            bandComboBox = new ComboBox();
            helpLabel = new Label();
            ((ISupportInitialize)powerUpDown2).BeginInit();
            ((ISupportInitialize)powerUpDown1).BeginInit();
            ((ISupportInitialize)powerUpDown3).BeginInit();
            ((ISupportInitialize)powerUpDown4).BeginInit();
            ((ISupportInitialize)powerUpDown7).BeginInit();
            ((ISupportInitialize)powerUpDown8).BeginInit();
            ((ISupportInitialize)powerUpDown5).BeginInit();
            ((ISupportInitialize)powerUpDown6).BeginInit();
            ((ISupportInitialize)powerUpDown13).BeginInit();
            ((ISupportInitialize)powerUpDown14).BeginInit();
            ((ISupportInitialize)powerUpDown11).BeginInit();
            ((ISupportInitialize)powerUpDown12).BeginInit();
            ((ISupportInitialize)powerUpDown9).BeginInit();
            ((ISupportInitialize)powerUpDown10).BeginInit();
            ((ISupportInitialize)powerDiffUpDown).BeginInit();
            SuspendLayout();
            // 
            // cgLabel13
            // 
            cgLabel13.AutoSize = true;
            cgLabel13.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel13.Location = new Point(28, 395);
            cgLabel13.Name = "cgLabel13";
            cgLabel13.Size = new Size(136, 18);
            cgLabel13.TabIndex = 47;
            cgLabel13.Text = "Channel Group 13";
            // 
            // cgLabel12
            // 
            cgLabel12.AutoSize = true;
            cgLabel12.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel12.Location = new Point(28, 371);
            cgLabel12.Name = "cgLabel12";
            cgLabel12.Size = new Size(136, 18);
            cgLabel12.TabIndex = 45;
            cgLabel12.Text = "Channel Group 12";
            // 
            // cgLabel11
            // 
            cgLabel11.AutoSize = true;
            cgLabel11.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel11.Location = new Point(28, 347);
            cgLabel11.Name = "cgLabel11";
            cgLabel11.Size = new Size(136, 18);
            cgLabel11.TabIndex = 43;
            cgLabel11.Text = "Channel Group 11";
            // 
            // cgLabel10
            // 
            cgLabel10.AutoSize = true;
            cgLabel10.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel10.Location = new Point(28, 323);
            cgLabel10.Name = "cgLabel10";
            cgLabel10.Size = new Size(136, 18);
            cgLabel10.TabIndex = 41;
            cgLabel10.Text = "Channel Group 10";
            // 
            // cgLabel9
            // 
            cgLabel9.AutoSize = true;
            cgLabel9.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel9.Location = new Point(28, 299);
            cgLabel9.Name = "cgLabel9";
            cgLabel9.Size = new Size(128, 18);
            cgLabel9.TabIndex = 39;
            cgLabel9.Text = "Channel Group 9";
            // 
            // cgLabel8
            // 
            cgLabel8.AutoSize = true;
            cgLabel8.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel8.Location = new Point(28, 275);
            cgLabel8.Name = "cgLabel8";
            cgLabel8.Size = new Size(128, 18);
            cgLabel8.TabIndex = 37;
            cgLabel8.Text = "Channel Group 8";
            // 
            // cgLabel6
            // 
            cgLabel6.AutoSize = true;
            cgLabel6.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel6.Location = new Point(28, 227);
            cgLabel6.Name = "cgLabel6";
            cgLabel6.Size = new Size(128, 18);
            cgLabel6.TabIndex = 35;
            cgLabel6.Text = "Channel Group 6";
            // 
            // cgLabel5
            // 
            cgLabel5.AutoSize = true;
            cgLabel5.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel5.Location = new Point(28, 203);
            cgLabel5.Name = "cgLabel5";
            cgLabel5.Size = new Size(128, 18);
            cgLabel5.TabIndex = 33;
            cgLabel5.Text = "Channel Group 5";
            // 
            // cgLabel4
            // 
            cgLabel4.AutoSize = true;
            cgLabel4.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel4.Location = new Point(28, 179);
            cgLabel4.Name = "cgLabel4";
            cgLabel4.Size = new Size(128, 18);
            cgLabel4.TabIndex = 31;
            cgLabel4.Text = "Channel Group 4";
            // 
            // cgLabel3
            // 
            cgLabel3.AutoSize = true;
            cgLabel3.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel3.Location = new Point(28, 155);
            cgLabel3.Name = "cgLabel3";
            cgLabel3.Size = new Size(128, 18);
            cgLabel3.TabIndex = 29;
            cgLabel3.Text = "Channel Group 3";
            // 
            // cgLabel2
            // 
            cgLabel2.AutoSize = true;
            cgLabel2.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel2.Location = new Point(28, 131);
            cgLabel2.Name = "cgLabel2";
            cgLabel2.Size = new Size(128, 18);
            cgLabel2.TabIndex = 27;
            cgLabel2.Text = "Channel Group 2";
            // 
            // cgLabel1
            // 
            cgLabel1.AutoSize = true;
            cgLabel1.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel1.Location = new Point(28, 107);
            cgLabel1.Name = "cgLabel1";
            cgLabel1.Size = new Size(128, 18);
            cgLabel1.TabIndex = 25;
            cgLabel1.Text = "Channel Group 1";
            // 
            // cgLabel14
            // 
            cgLabel14.AutoSize = true;
            cgLabel14.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel14.Location = new Point(28, 419);
            cgLabel14.Name = "cgLabel14";
            cgLabel14.Size = new Size(136, 18);
            cgLabel14.TabIndex = 52;
            cgLabel14.Text = "Channel Group 14";
            // 
            // cgLabel7
            // 
            cgLabel7.AutoSize = true;
            cgLabel7.Font = new Font("Consolas", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cgLabel7.Location = new Point(28, 251);
            cgLabel7.Name = "cgLabel7";
            cgLabel7.Size = new Size(128, 18);
            cgLabel7.TabIndex = 50;
            cgLabel7.Text = "Channel Group 7";
            // 
            // rateComboBox
            // 
            rateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            rateComboBox.Font = new Font("Consolas", 9F);
            rateComboBox.FormattingEnabled = true;
            rateComboBox.Location = new Point(56, 69);
            rateComboBox.Name = "rateComboBox";
            rateComboBox.Size = new Size(143, 22);
            rateComboBox.TabIndex = 53;
            rateComboBox.TabStop = false;
            rateComboBox.DropDownClosed += new EventHandler(rateComboBox_DropDownClosed);
            // 
            // rfPathComboBox
            // 
            rfPathComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            rfPathComboBox.Font = new Font("Consolas", 9F);
            rfPathComboBox.FormattingEnabled = true;
            rfPathComboBox.Location = new Point(56, 41);
            rfPathComboBox.Name = "rfPathComboBox";
            rfPathComboBox.Size = new Size(143, 22);
            rfPathComboBox.TabIndex = 54;
            rfPathComboBox.TabStop = false;
            rfPathComboBox.DropDownClosed += new EventHandler(rfPathComboBox_DropDownClosed);
            // 
            // powerDiffLabel
            // 
            powerDiffLabel.AutoSize = true;
            powerDiffLabel.BackColor = SystemColors.AppWorkspace;
            powerDiffLabel.BorderStyle = BorderStyle.FixedSingle;
            powerDiffLabel.Font = new Font("Consolas", 8.25F);
            powerDiffLabel.ForeColor = SystemColors.ControlLightLight;
            powerDiffLabel.Location = new Point(30, 453);
            powerDiffLabel.Name = "powerDiffLabel";
            powerDiffLabel.Size = new Size(189, 15);
            powerDiffLabel.TabIndex = 71;
            powerDiffLabel.Text = "Power Index Difference between";
            powerDiffLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // powerUpDown2
            // 
            powerUpDown2.Font = new Font("Consolas", 9F);
            powerUpDown2.Hexadecimal = true;
            powerUpDown2.Location = new Point(193, 129);
            powerUpDown2.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown2.Name = "powerUpDown2";
            powerUpDown2.Size = new Size(37, 22);
            powerUpDown2.TabIndex = 1;
            powerUpDown2.TextAlign = HorizontalAlignment.Center;
            powerUpDown2.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown2.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown1
            // 
            powerUpDown1.Font = new Font("Consolas", 9F);
            powerUpDown1.Hexadecimal = true;
            powerUpDown1.Location = new Point(193, 106);
            powerUpDown1.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown1.Name = "powerUpDown1";
            powerUpDown1.Size = new Size(37, 22);
            powerUpDown1.TabIndex = 0;
            powerUpDown1.TextAlign = HorizontalAlignment.Center;
            powerUpDown1.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown1.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown3
            // 
            powerUpDown3.Font = new Font("Consolas", 9F);
            powerUpDown3.Hexadecimal = true;
            powerUpDown3.Location = new Point(193, 153);
            powerUpDown3.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown3.Name = "powerUpDown3";
            powerUpDown3.Size = new Size(37, 22);
            powerUpDown3.TabIndex = 2;
            powerUpDown3.TextAlign = HorizontalAlignment.Center;
            powerUpDown3.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown3.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown4
            // 
            powerUpDown4.Font = new Font("Consolas", 9F);
            powerUpDown4.Hexadecimal = true;
            powerUpDown4.Location = new Point(193, 177);
            powerUpDown4.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown4.Name = "powerUpDown4";
            powerUpDown4.Size = new Size(37, 22);
            powerUpDown4.TabIndex = 3;
            powerUpDown4.TextAlign = HorizontalAlignment.Center;
            powerUpDown4.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown4.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown7
            // 
            powerUpDown7.Font = new Font("Consolas", 9F);
            powerUpDown7.Hexadecimal = true;
            powerUpDown7.Location = new Point(193, 248);
            powerUpDown7.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown7.Name = "powerUpDown7";
            powerUpDown7.Size = new Size(37, 22);
            powerUpDown7.TabIndex = 6;
            powerUpDown7.TextAlign = HorizontalAlignment.Center;
            powerUpDown7.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown7.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown8
            // 
            powerUpDown8.Font = new Font("Consolas", 9F);
            powerUpDown8.Hexadecimal = true;
            powerUpDown8.Location = new Point(193, 273);
            powerUpDown8.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown8.Name = "powerUpDown8";
            powerUpDown8.Size = new Size(37, 22);
            powerUpDown8.TabIndex = 7;
            powerUpDown8.TextAlign = HorizontalAlignment.Center;
            powerUpDown8.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown8.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown5
            // 
            powerUpDown5.Font = new Font("Consolas", 9F);
            powerUpDown5.Hexadecimal = true;
            powerUpDown5.Location = new Point(193, 200);
            powerUpDown5.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown5.Name = "powerUpDown5";
            powerUpDown5.Size = new Size(37, 22);
            powerUpDown5.TabIndex = 4;
            powerUpDown5.TextAlign = HorizontalAlignment.Center;
            powerUpDown5.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown5.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown6
            // 
            powerUpDown6.Font = new Font("Consolas", 9F);
            powerUpDown6.Hexadecimal = true;
            powerUpDown6.Location = new Point(193, 225);
            powerUpDown6.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown6.Name = "powerUpDown6";
            powerUpDown6.Size = new Size(37, 22);
            powerUpDown6.TabIndex = 5;
            powerUpDown6.TextAlign = HorizontalAlignment.Center;
            powerUpDown6.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown6.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown13
            // 
            powerUpDown13.Font = new Font("Consolas", 9F);
            powerUpDown13.Hexadecimal = true;
            powerUpDown13.Location = new Point(193, 392);
            powerUpDown13.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown13.Name = "powerUpDown13";
            powerUpDown13.Size = new Size(37, 22);
            powerUpDown13.TabIndex = 12;
            powerUpDown13.TextAlign = HorizontalAlignment.Center;
            powerUpDown13.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown13.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown14
            // 
            powerUpDown14.Font = new Font("Consolas", 9F);
            powerUpDown14.Hexadecimal = true;
            powerUpDown14.Location = new Point(193, 417);
            powerUpDown14.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown14.Name = "powerUpDown14";
            powerUpDown14.Size = new Size(37, 22);
            powerUpDown14.TabIndex = 13;
            powerUpDown14.TextAlign = HorizontalAlignment.Center;
            powerUpDown14.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown14.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown11
            // 
            powerUpDown11.Font = new Font("Consolas", 9F);
            powerUpDown11.Hexadecimal = true;
            powerUpDown11.Location = new Point(193, 344);
            powerUpDown11.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown11.Name = "powerUpDown11";
            powerUpDown11.Size = new Size(37, 22);
            powerUpDown11.TabIndex = 10;
            powerUpDown11.TextAlign = HorizontalAlignment.Center;
            powerUpDown11.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown11.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown12
            // 
            powerUpDown12.Font = new Font("Consolas", 9F);
            powerUpDown12.Hexadecimal = true;
            powerUpDown12.Location = new Point(193, 369);
            powerUpDown12.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown12.Name = "powerUpDown12";
            powerUpDown12.Size = new Size(37, 22);
            powerUpDown12.TabIndex = 11;
            powerUpDown12.TextAlign = HorizontalAlignment.Center;
            powerUpDown12.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown12.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown9
            // 
            powerUpDown9.Font = new Font("Consolas", 9F);
            powerUpDown9.Hexadecimal = true;
            powerUpDown9.Location = new Point(193, 297);
            powerUpDown9.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown9.Name = "powerUpDown9";
            powerUpDown9.Size = new Size(37, 22);
            powerUpDown9.TabIndex = 8;
            powerUpDown9.TextAlign = HorizontalAlignment.Center;
            powerUpDown9.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown9.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerUpDown10
            // 
            powerUpDown10.Font = new Font("Consolas", 9F);
            powerUpDown10.Hexadecimal = true;
            powerUpDown10.Location = new Point(193, 321);
            powerUpDown10.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown10.Name = "powerUpDown10";
            powerUpDown10.Size = new Size(37, 22);
            powerUpDown10.TabIndex = 9;
            powerUpDown10.TextAlign = HorizontalAlignment.Center;
            powerUpDown10.Value = new decimal(new int[] { 255, 0, 0, 0 });
            powerUpDown10.Enter += new EventHandler(powerUpDown_Enter);
            // 
            // powerDiffUpDown
            // 
            powerDiffUpDown.Font = new Font("Consolas", 9F);
            powerDiffUpDown.Location = new Point(193, 460);
            powerDiffUpDown.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            powerDiffUpDown.Minimum = new decimal(new int[] { 8, 0, 0, -2147483648 });
            powerDiffUpDown.Name = "powerDiffUpDown";
            powerDiffUpDown.Size = new Size(37, 22);
            powerDiffUpDown.TabIndex = 14;
            powerDiffUpDown.TextAlign = HorizontalAlignment.Center;
            // 
            // txPowerSaveButton
            // 
            txPowerSaveButton.Font = new Font("Consolas", 18F, FontStyle.Bold);
            txPowerSaveButton.ImageAlign = ContentAlignment.MiddleRight;
            txPowerSaveButton.ImageKey = "Normal";
            txPowerSaveButton.Location = new Point(56, 507);
            txPowerSaveButton.Name = "txPowerSaveButton";
            txPowerSaveButton.Size = new Size(143, 36);
            txPowerSaveButton.TabIndex = 15;
            txPowerSaveButton.Text = "SAVE";
            txPowerSaveButton.UseVisualStyleBackColor = true;
            txPowerSaveButton.Click += new EventHandler(txPowerSaveButton_Click);
            // 
            // bandComboBox
            // 
            bandComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            bandComboBox.Font = new Font("Consolas", 9F);
            bandComboBox.FormattingEnabled = true;
            bandComboBox.Location = new Point(56, 13);
            bandComboBox.Name = "bandComboBox";
            bandComboBox.Size = new Size(143, 22);
            bandComboBox.TabIndex = 88;
            bandComboBox.TabStop = false;
            bandComboBox.DropDownClosed += new EventHandler(bandComboBox_DropDownClosed);
            // 
            // helpLabel
            // 
            helpLabel.AutoSize = true;
            helpLabel.BackColor = Color.Green;
            helpLabel.Font = new Font("Consolas", 8.25F);
            helpLabel.ForeColor = Color.White;
            helpLabel.Location = new Point(41, 474);
            helpLabel.Name = "helpLabel";
            helpLabel.Size = new Size(115, 13);
            helpLabel.TabIndex = 90;
            helpLabel.Text = "Difference between";
            helpLabel.Visible = false;
            // 
            // TxPowerDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(258, 553);
            Controls.Add(helpLabel);
            Controls.Add(bandComboBox);
            Controls.Add(txPowerSaveButton);
            Controls.Add(powerDiffUpDown);
            Controls.Add(powerUpDown13);
            Controls.Add(powerUpDown14);
            Controls.Add(powerUpDown11);
            Controls.Add(powerUpDown12);
            Controls.Add(powerUpDown9);
            Controls.Add(powerUpDown10);
            Controls.Add(powerUpDown7);
            Controls.Add(powerUpDown8);
            Controls.Add(powerUpDown5);
            Controls.Add(powerUpDown6);
            Controls.Add(powerUpDown3);
            Controls.Add(powerUpDown4);
            Controls.Add(powerUpDown1);
            Controls.Add(powerUpDown2);
            Controls.Add(powerDiffLabel);
            Controls.Add(rfPathComboBox);
            Controls.Add(rateComboBox);
            Controls.Add(cgLabel14);
            Controls.Add(cgLabel7);
            Controls.Add(cgLabel13);
            Controls.Add(cgLabel12);
            Controls.Add(cgLabel11);
            Controls.Add(cgLabel10);
            Controls.Add(cgLabel9);
            Controls.Add(cgLabel8);
            Controls.Add(cgLabel6);
            Controls.Add(cgLabel5);
            Controls.Add(cgLabel4);
            Controls.Add(cgLabel3);
            Controls.Add(cgLabel2);
            Controls.Add(cgLabel1);
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TxPowerDialog";
            Text = "Tx Power Index";
            Load += new EventHandler(TxPowerDialog_Load);
            HelpRequested += new HelpEventHandler(TxPowerDialog_HelpRequested);
            ((ISupportInitialize)powerUpDown2).EndInit();
            ((ISupportInitialize)powerUpDown1).EndInit();
            ((ISupportInitialize)powerUpDown3).EndInit();
            ((ISupportInitialize)powerUpDown4).EndInit();
            ((ISupportInitialize)powerUpDown7).EndInit();
            ((ISupportInitialize)powerUpDown8).EndInit();
            ((ISupportInitialize)powerUpDown5).EndInit();
            ((ISupportInitialize)powerUpDown6).EndInit();
            ((ISupportInitialize)powerUpDown13).EndInit();
            ((ISupportInitialize)powerUpDown14).EndInit();
            ((ISupportInitialize)powerUpDown11).EndInit();
            ((ISupportInitialize)powerUpDown12).EndInit();
            ((ISupportInitialize)powerUpDown9).EndInit();
            ((ISupportInitialize)powerUpDown10).EndInit();
            ((ISupportInitialize)powerDiffUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }


    }
}
