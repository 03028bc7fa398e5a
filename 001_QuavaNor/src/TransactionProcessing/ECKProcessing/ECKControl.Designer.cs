using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
    public partial class ECKControl : System.Windows.Forms.UserControl
    {
        private static bool __transactionSuccessful = false;
        private static SuccessArgs __successArgs = null;
        private static SPErrorArgs __serviceProviderErrors = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ECKControl));
            this.checkInfo = new System.Windows.Forms.GroupBox();
            this.MICRFieldsBx = new System.Windows.Forms.GroupBox();
            this.micrL_Line = new System.Windows.Forms.TextBox();
            this.micrL_lbl = new System.Windows.Forms.Label();
            this.micrF_acctNum = new System.Windows.Forms.TextBox();
            this.micrF_routingNum = new System.Windows.Forms.TextBox();
            this.checkNum = new System.Windows.Forms.TextBox();
            this.micrF_acctNumLbl = new System.Windows.Forms.Label();
            this.micrF_routingNumLbl = new System.Windows.Forms.Label();
            this.micrF_checkNumLbl = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker3 = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lastNameTxtBox = new System.Windows.Forms.TextBox();
            this.firstNameTxtBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.acctUserType = new System.Windows.Forms.ComboBox();
            this.eckCheckAmount = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.eventsInfo = new System.Windows.Forms.GroupBox();
            this.searchByDateOrIdlbl = new System.Windows.Forms.Label();
            this.datePanel = new System.Windows.Forms.Panel();
            this.endDate = new System.Windows.Forms.DateTimePicker();
            this.startDateLbl = new System.Windows.Forms.Label();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.endDateLbl = new System.Windows.Forms.Label();
            this.eventPanel = new System.Windows.Forms.Panel();
            this.eventIdLabel = new System.Windows.Forms.Label();
            this.eventId = new System.Windows.Forms.TextBox();
            this.useEventId = new System.Windows.Forms.CheckBox();
            this.amtLabel = new System.Windows.Forms.Label();
            this.invoiceNumber = new System.Windows.Forms.GroupBox();
            this.eckInvoiceNum = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.checkImgs = new System.Windows.Forms.GroupBox();
            this.checkImgLbl = new System.Windows.Forms.Label();
            this.checkBackImg = new System.Windows.Forms.PictureBox();
            this.checkFrontImg = new System.Windows.Forms.PictureBox();
            this.batchDescription = new System.Windows.Forms.GroupBox();
            this.batchDesc = new System.Windows.Forms.TextBox();
            this.batchDescLbl = new System.Windows.Forms.Label();
            this.checkInfo.SuspendLayout();
            this.MICRFieldsBx.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.eventsInfo.SuspendLayout();
            this.datePanel.SuspendLayout();
            this.eventPanel.SuspendLayout();
            this.invoiceNumber.SuspendLayout();
            this.checkImgs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBackImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkFrontImg)).BeginInit();
            this.batchDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkInfo
            // 
            this.checkInfo.Controls.Add(this.MICRFieldsBx);
            this.checkInfo.Controls.Add(this.groupBox1);
            this.checkInfo.Controls.Add(this.label12);
            this.checkInfo.Controls.Add(this.label13);
            this.checkInfo.Controls.Add(this.lastNameTxtBox);
            this.checkInfo.Controls.Add(this.firstNameTxtBox);
            this.checkInfo.Controls.Add(this.label7);
            this.checkInfo.Controls.Add(this.acctUserType);
            this.checkInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkInfo.ForeColor = System.Drawing.Color.CadetBlue;
            this.checkInfo.Location = new System.Drawing.Point(6, 41);
            this.checkInfo.Name = "checkInfo";
            this.checkInfo.Size = new System.Drawing.Size(425, 119);
            this.checkInfo.TabIndex = 82;
            this.checkInfo.TabStop = false;
            // 
            // MICRFieldsBx
            // 
            this.MICRFieldsBx.Controls.Add(this.micrL_Line);
            this.MICRFieldsBx.Controls.Add(this.micrL_lbl);
            this.MICRFieldsBx.Controls.Add(this.micrF_acctNum);
            this.MICRFieldsBx.Controls.Add(this.micrF_routingNum);
            this.MICRFieldsBx.Controls.Add(this.checkNum);
            this.MICRFieldsBx.Controls.Add(this.micrF_acctNumLbl);
            this.MICRFieldsBx.Controls.Add(this.micrF_routingNumLbl);
            this.MICRFieldsBx.Controls.Add(this.micrF_checkNumLbl);
            this.MICRFieldsBx.Location = new System.Drawing.Point(5, 57);
            this.MICRFieldsBx.Name = "MICRFieldsBx";
            this.MICRFieldsBx.Size = new System.Drawing.Size(309, 54);
            this.MICRFieldsBx.TabIndex = 85;
            this.MICRFieldsBx.TabStop = false;
            // 
            // micrL_Line
            // 
            this.micrL_Line.Location = new System.Drawing.Point(77, 27);
            this.micrL_Line.Name = "micrL_Line";
            this.micrL_Line.Size = new System.Drawing.Size(220, 21);
            this.micrL_Line.TabIndex = 39;
            this.micrL_Line.Visible = false;
            // 
            // micrL_lbl
            // 
            this.micrL_lbl.AutoSize = true;
            this.micrL_lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.micrL_lbl.ForeColor = System.Drawing.Color.Black;
            this.micrL_lbl.Location = new System.Drawing.Point(76, 11);
            this.micrL_lbl.Name = "micrL_lbl";
            this.micrL_lbl.Size = new System.Drawing.Size(57, 13);
            this.micrL_lbl.TabIndex = 38;
            this.micrL_lbl.Text = "MICR Line";
            this.micrL_lbl.Visible = false;
            // 
            // micrF_acctNum
            // 
            this.micrF_acctNum.Location = new System.Drawing.Point(179, 27);
            this.micrF_acctNum.Name = "micrF_acctNum";
            this.micrF_acctNum.Size = new System.Drawing.Size(119, 21);
            this.micrF_acctNum.TabIndex = 33;
            // 
            // micrF_routingNum
            // 
            this.micrF_routingNum.Location = new System.Drawing.Point(78, 27);
            this.micrF_routingNum.Name = "micrF_routingNum";
            this.micrF_routingNum.Size = new System.Drawing.Size(95, 21);
            this.micrF_routingNum.TabIndex = 35;
            // 
            // checkNum
            // 
            this.checkNum.Location = new System.Drawing.Point(5, 27);
            this.checkNum.Name = "checkNum";
            this.checkNum.Size = new System.Drawing.Size(67, 21);
            this.checkNum.TabIndex = 37;
            // 
            // micrF_acctNumLbl
            // 
            this.micrF_acctNumLbl.AutoSize = true;
            this.micrF_acctNumLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.micrF_acctNumLbl.ForeColor = System.Drawing.Color.Black;
            this.micrF_acctNumLbl.Location = new System.Drawing.Point(179, 11);
            this.micrF_acctNumLbl.Name = "micrF_acctNumLbl";
            this.micrF_acctNumLbl.Size = new System.Drawing.Size(87, 13);
            this.micrF_acctNumLbl.TabIndex = 32;
            this.micrF_acctNumLbl.Text = "Account Number";
            // 
            // micrF_routingNumLbl
            // 
            this.micrF_routingNumLbl.AutoSize = true;
            this.micrF_routingNumLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.micrF_routingNumLbl.ForeColor = System.Drawing.Color.Black;
            this.micrF_routingNumLbl.Location = new System.Drawing.Point(76, 11);
            this.micrF_routingNumLbl.Name = "micrF_routingNumLbl";
            this.micrF_routingNumLbl.Size = new System.Drawing.Size(84, 13);
            this.micrF_routingNumLbl.TabIndex = 34;
            this.micrF_routingNumLbl.Text = "Routing Number";
            // 
            // micrF_checkNumLbl
            // 
            this.micrF_checkNumLbl.AutoSize = true;
            this.micrF_checkNumLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.micrF_checkNumLbl.ForeColor = System.Drawing.Color.Black;
            this.micrF_checkNumLbl.Location = new System.Drawing.Point(4, 11);
            this.micrF_checkNumLbl.Name = "micrF_checkNumLbl";
            this.micrF_checkNumLbl.Size = new System.Drawing.Size(48, 13);
            this.micrF_checkNumLbl.TabIndex = 36;
            this.micrF_checkNumLbl.Text = "Check #";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dateTimePicker2);
            this.groupBox1.Controls.Add(this.dateTimePicker3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Location = new System.Drawing.Point(4, 114);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(428, 74);
            this.groupBox1.TabIndex = 84;
            this.groupBox1.TabStop = false;
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker2.Location = new System.Drawing.Point(139, 46);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(112, 21);
            this.dateTimePicker2.TabIndex = 45;
            // 
            // dateTimePicker3
            // 
            this.dateTimePicker3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePicker3.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker3.Location = new System.Drawing.Point(6, 46);
            this.dateTimePicker3.Name = "dateTimePicker3";
            this.dateTimePicker3.Size = new System.Drawing.Size(112, 21);
            this.dateTimePicker3.TabIndex = 44;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.CadetBlue;
            this.label2.Location = new System.Drawing.Point(277, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 15);
            this.label2.TabIndex = 38;
            this.label2.Text = "Event Id";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(280, 46);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(112, 21);
            this.textBox1.TabIndex = 39;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.CadetBlue;
            this.label4.Location = new System.Drawing.Point(6, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 15);
            this.label4.TabIndex = 42;
            this.label4.Text = "Start Date";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.CadetBlue;
            this.label6.Location = new System.Drawing.Point(139, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(58, 15);
            this.label6.TabIndex = 40;
            this.label6.Text = "End Date";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Location = new System.Drawing.Point(11, 15);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 13);
            this.label12.TabIndex = 55;
            this.label12.Text = "First Name";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Location = new System.Drawing.Point(205, 16);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(58, 13);
            this.label13.TabIndex = 56;
            this.label13.Text = "Last Name";
            // 
            // lastNameTxtBox
            // 
            this.lastNameTxtBox.Location = new System.Drawing.Point(208, 35);
            this.lastNameTxtBox.Name = "lastNameTxtBox";
            this.lastNameTxtBox.ShortcutsEnabled = false;
            this.lastNameTxtBox.Size = new System.Drawing.Size(200, 21);
            this.lastNameTxtBox.TabIndex = 54;
            // 
            // firstNameTxtBox
            // 
            this.firstNameTxtBox.Location = new System.Drawing.Point(11, 35);
            this.firstNameTxtBox.Name = "firstNameTxtBox";
            this.firstNameTxtBox.Size = new System.Drawing.Size(191, 21);
            this.firstNameTxtBox.TabIndex = 53;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(318, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 39;
            this.label7.Text = "Account Type";
            // 
            // acctUserType
            // 
            this.acctUserType.FormattingEnabled = true;
            this.acctUserType.Items.AddRange(new object[] {
            "Cash",
            "Checking",
            "Government",
            "Null",
            "Payroll",
            "Savings",
            "Travelers",
            "Two-Party"});
            this.acctUserType.Location = new System.Drawing.Point(320, 86);
            this.acctUserType.Name = "acctUserType";
            this.acctUserType.Size = new System.Drawing.Size(99, 23);
            this.acctUserType.TabIndex = 38;
            this.acctUserType.SelectedIndexChanged += new System.EventHandler(this.acctUserType_SelectedIndexChanged);
            // 
            // eckCheckAmount
            // 
            this.eckCheckAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.eckCheckAmount.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eckCheckAmount.Location = new System.Drawing.Point(73, 8);
            this.eckCheckAmount.Name = "eckCheckAmount";
            this.eckCheckAmount.Size = new System.Drawing.Size(139, 21);
            this.eckCheckAmount.TabIndex = 6;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // eventsInfo
            // 
            this.eventsInfo.Controls.Add(this.searchByDateOrIdlbl);
            this.eventsInfo.Controls.Add(this.datePanel);
            this.eventsInfo.Controls.Add(this.eventPanel);
            this.eventsInfo.Location = new System.Drawing.Point(8, 45);
            this.eventsInfo.Name = "eventsInfo";
            this.eventsInfo.Size = new System.Drawing.Size(410, 104);
            this.eventsInfo.TabIndex = 84;
            this.eventsInfo.TabStop = false;
            this.eventsInfo.Visible = false;
            // 
            // searchByDateOrIdlbl
            // 
            this.searchByDateOrIdlbl.AutoSize = true;
            this.searchByDateOrIdlbl.ForeColor = System.Drawing.Color.DarkRed;
            this.searchByDateOrIdlbl.Location = new System.Drawing.Point(152, 81);
            this.searchByDateOrIdlbl.Name = "searchByDateOrIdlbl";
            this.searchByDateOrIdlbl.Size = new System.Drawing.Size(178, 13);
            this.searchByDateOrIdlbl.TabIndex = 47;
            this.searchByDateOrIdlbl.Text = "You may search by date or Event ID";
            // 
            // datePanel
            // 
            this.datePanel.Controls.Add(this.endDate);
            this.datePanel.Controls.Add(this.startDateLbl);
            this.datePanel.Controls.Add(this.startDate);
            this.datePanel.Controls.Add(this.endDateLbl);
            this.datePanel.Location = new System.Drawing.Point(150, 18);
            this.datePanel.Name = "datePanel";
            this.datePanel.Size = new System.Drawing.Size(256, 68);
            this.datePanel.TabIndex = 49;
            // 
            // endDate
            // 
            this.endDate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.endDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endDate.Location = new System.Drawing.Point(130, 22);
            this.endDate.Name = "endDate";
            this.endDate.Size = new System.Drawing.Size(112, 21);
            this.endDate.TabIndex = 45;
            // 
            // startDateLbl
            // 
            this.startDateLbl.AutoSize = true;
            this.startDateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.startDateLbl.ForeColor = System.Drawing.Color.Black;
            this.startDateLbl.Location = new System.Drawing.Point(3, 4);
            this.startDateLbl.Name = "startDateLbl";
            this.startDateLbl.Size = new System.Drawing.Size(55, 13);
            this.startDateLbl.TabIndex = 42;
            this.startDateLbl.Text = "Start Date";
            // 
            // startDate
            // 
            this.startDate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(3, 22);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(112, 21);
            this.startDate.TabIndex = 44;
            // 
            // endDateLbl
            // 
            this.endDateLbl.AutoSize = true;
            this.endDateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.endDateLbl.ForeColor = System.Drawing.Color.Black;
            this.endDateLbl.Location = new System.Drawing.Point(129, 4);
            this.endDateLbl.Name = "endDateLbl";
            this.endDateLbl.Size = new System.Drawing.Size(52, 13);
            this.endDateLbl.TabIndex = 40;
            this.endDateLbl.Text = "End Date";
            // 
            // eventPanel
            // 
            this.eventPanel.Controls.Add(this.eventIdLabel);
            this.eventPanel.Controls.Add(this.eventId);
            this.eventPanel.Controls.Add(this.useEventId);
            this.eventPanel.Location = new System.Drawing.Point(7, 16);
            this.eventPanel.Name = "eventPanel";
            this.eventPanel.Size = new System.Drawing.Size(139, 76);
            this.eventPanel.TabIndex = 48;
            // 
            // eventIdLabel
            // 
            this.eventIdLabel.AutoSize = true;
            this.eventIdLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.eventIdLabel.ForeColor = System.Drawing.Color.Black;
            this.eventIdLabel.Location = new System.Drawing.Point(3, 6);
            this.eventIdLabel.Name = "eventIdLabel";
            this.eventIdLabel.Size = new System.Drawing.Size(49, 13);
            this.eventIdLabel.TabIndex = 38;
            this.eventIdLabel.Text = "Event ID";
            // 
            // eventId
            // 
            this.eventId.Location = new System.Drawing.Point(6, 24);
            this.eventId.Name = "eventId";
            this.eventId.Size = new System.Drawing.Size(112, 20);
            this.eventId.TabIndex = 39;
            // 
            // useEventId
            // 
            this.useEventId.AutoSize = true;
            this.useEventId.Location = new System.Drawing.Point(6, 51);
            this.useEventId.Name = "useEventId";
            this.useEventId.Size = new System.Drawing.Size(127, 17);
            this.useEventId.TabIndex = 46;
            this.useEventId.Text = "Search with Event ID";
            this.useEventId.UseVisualStyleBackColor = true;
            this.useEventId.CheckedChanged += new System.EventHandler(this.useEventId_CheckedChanged);
            // 
            // amtLabel
            // 
            this.amtLabel.AutoSize = true;
            this.amtLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.amtLabel.ForeColor = System.Drawing.Color.Black;
            this.amtLabel.Location = new System.Drawing.Point(8, 9);
            this.amtLabel.Name = "amtLabel";
            this.amtLabel.Size = new System.Drawing.Size(59, 16);
            this.amtLabel.TabIndex = 85;
            this.amtLabel.Text = "Amount";
            // 
            // invoiceNumber
            // 
            this.invoiceNumber.Controls.Add(this.eckInvoiceNum);
            this.invoiceNumber.Controls.Add(this.label8);
            this.invoiceNumber.Location = new System.Drawing.Point(6, 158);
            this.invoiceNumber.Name = "invoiceNumber";
            this.invoiceNumber.Size = new System.Drawing.Size(425, 57);
            this.invoiceNumber.TabIndex = 86;
            this.invoiceNumber.TabStop = false;
            // 
            // eckInvoiceNum
            // 
            this.eckInvoiceNum.Location = new System.Drawing.Point(11, 28);
            this.eckInvoiceNum.Multiline = true;
            this.eckInvoiceNum.Name = "eckInvoiceNum";
            this.eckInvoiceNum.Size = new System.Drawing.Size(397, 21);
            this.eckInvoiceNum.TabIndex = 88;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(8, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(52, 13);
            this.label8.TabIndex = 87;
            this.label8.Text = "Invoice #";
            // 
            // checkImgs
            // 
            this.checkImgs.Controls.Add(this.checkImgLbl);
            this.checkImgs.Controls.Add(this.checkBackImg);
            this.checkImgs.Controls.Add(this.checkFrontImg);
            this.checkImgs.Location = new System.Drawing.Point(6, 159);
            this.checkImgs.Name = "checkImgs";
            this.checkImgs.Size = new System.Drawing.Size(425, 70);
            this.checkImgs.TabIndex = 87;
            this.checkImgs.TabStop = false;
            this.checkImgs.Visible = false;
            // 
            // checkImgLbl
            // 
            this.checkImgLbl.ForeColor = System.Drawing.Color.DarkRed;
            this.checkImgLbl.Location = new System.Drawing.Point(4, 16);
            this.checkImgLbl.Name = "checkImgLbl";
            this.checkImgLbl.Size = new System.Drawing.Size(158, 44);
            this.checkImgLbl.TabIndex = 78;
            this.checkImgLbl.Text = "This Service Provider requires \r\na scanned image for the \r\nCHECK transaction\r\n";
            this.checkImgLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkBackImg
            // 
            this.checkBackImg.ErrorImage = ((System.Drawing.Image)(resources.GetObject("checkBackImg.ErrorImage")));
            this.checkBackImg.Image = ((System.Drawing.Image)(resources.GetObject("checkBackImg.Image")));
            this.checkBackImg.Location = new System.Drawing.Point(296, 15);
            this.checkBackImg.Name = "checkBackImg";
            this.checkBackImg.Size = new System.Drawing.Size(123, 45);
            this.checkBackImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.checkBackImg.TabIndex = 77;
            this.checkBackImg.TabStop = false;
            this.checkBackImg.Visible = false;
            // 
            // checkFrontImg
            // 
            this.checkFrontImg.ErrorImage = ((System.Drawing.Image)(resources.GetObject("checkFrontImg.ErrorImage")));
            this.checkFrontImg.Image = ((System.Drawing.Image)(resources.GetObject("checkFrontImg.Image")));
            this.checkFrontImg.Location = new System.Drawing.Point(168, 14);
            this.checkFrontImg.Name = "checkFrontImg";
            this.checkFrontImg.Size = new System.Drawing.Size(122, 45);
            this.checkFrontImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.checkFrontImg.TabIndex = 75;
            this.checkFrontImg.TabStop = false;
            this.checkFrontImg.Visible = false;
            // 
            // batchDescription
            // 
            this.batchDescription.Controls.Add(this.batchDesc);
            this.batchDescription.Controls.Add(this.batchDescLbl);
            this.batchDescription.Location = new System.Drawing.Point(6, 65);
            this.batchDescription.Name = "batchDescription";
            this.batchDescription.Size = new System.Drawing.Size(425, 51);
            this.batchDescription.TabIndex = 88;
            this.batchDescription.TabStop = false;
            // 
            // batchDesc
            // 
            this.batchDesc.Location = new System.Drawing.Point(232, 18);
            this.batchDesc.Name = "batchDesc";
            this.batchDesc.Size = new System.Drawing.Size(180, 20);
            this.batchDesc.TabIndex = 80;
            // 
            // batchDescLbl
            // 
            this.batchDescLbl.ForeColor = System.Drawing.Color.Black;
            this.batchDescLbl.Location = new System.Drawing.Point(2, 12);
            this.batchDescLbl.Name = "batchDescLbl";
            this.batchDescLbl.Size = new System.Drawing.Size(208, 36);
            this.batchDescLbl.TabIndex = 79;
            this.batchDescLbl.Text = "Enter a description for the BATCH transaction";
            this.batchDescLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ECKControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.checkInfo);
            this.Controls.Add(this.checkImgs);
            this.Controls.Add(this.invoiceNumber);
            this.Controls.Add(this.amtLabel);
            this.Controls.Add(this.eventsInfo);
            this.Controls.Add(this.eckCheckAmount);
            this.Controls.Add(this.batchDescription);
            this.Name = "ECKControl";
            this.Size = new System.Drawing.Size(435, 335);
            this.Load += new System.EventHandler(this.ECKCheckControl_Load);
            this.checkInfo.ResumeLayout(false);
            this.checkInfo.PerformLayout();
            this.MICRFieldsBx.ResumeLayout(false);
            this.MICRFieldsBx.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.eventsInfo.ResumeLayout(false);
            this.eventsInfo.PerformLayout();
            this.datePanel.ResumeLayout(false);
            this.datePanel.PerformLayout();
            this.eventPanel.ResumeLayout(false);
            this.eventPanel.PerformLayout();
            this.invoiceNumber.ResumeLayout(false);
            this.invoiceNumber.PerformLayout();
            this.checkImgs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkBackImg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkFrontImg)).EndInit();
            this.batchDescription.ResumeLayout(false);
            this.batchDescription.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
