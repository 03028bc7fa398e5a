namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    partial class CCPaymentControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CardTypeComboLabel = new System.Windows.Forms.Label();
            this.cardType = new System.Windows.Forms.ComboBox();
            this.CardExpirationDateLabel = new System.Windows.Forms.Label();
            this.cardNumber = new System.Windows.Forms.TextBox();
            this.cardNumberLabel = new System.Windows.Forms.Label();
            this.cardExpMonth = new System.Windows.Forms.ComboBox();
            this.cardExpYear = new System.Windows.Forms.ComboBox();
            this.cardCVData = new System.Windows.Forms.TextBox();
            this.cvDataLabel = new System.Windows.Forms.Label();
            this.swipedCardData = new System.Windows.Forms.TextBox();
            this.addressCardholderName = new System.Windows.Forms.TextBox();
            this.CardholderLabel = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.cardAmount = new System.Windows.Forms.TextBox();
            this.AddressGroup = new System.Windows.Forms.GroupBox();
            this.addressZip = new System.Windows.Forms.TextBox();
            this.ZipLabel = new System.Windows.Forms.Label();
            this.StateLabel = new System.Windows.Forms.Label();
            this.addressState = new System.Windows.Forms.ComboBox();
            this.addressPhone = new System.Windows.Forms.TextBox();
            this.PhoneLabel = new System.Windows.Forms.Label();
            this.addressCity = new System.Windows.Forms.TextBox();
            this.CityLabel = new System.Windows.Forms.Label();
            this.addressStreet = new System.Windows.Forms.TextBox();
            this.StreetLabel = new System.Windows.Forms.Label();
            this.transactionDateTime = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.transactionId = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SwipeStatusLabel = new System.Windows.Forms.Label();
            this.TransactionGroup = new System.Windows.Forms.GroupBox();
            this.transactionOrderNumber = new System.Windows.Forms.TextBox();
            this.OrderNumberLabel = new System.Windows.Forms.Label();
            this.transactionPrintInd = new System.Windows.Forms.CheckBox();
            this.transactionAcquirerId = new System.Windows.Forms.TextBox();
            this.AcquirerIdLabel = new System.Windows.Forms.Label();
            this.transactionEmployeeId = new System.Windows.Forms.TextBox();
            this.EmployeeLabel = new System.Windows.Forms.Label();
            this.CustPresLabel = new System.Windows.Forms.Label();
            this.cardCustPres = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cvDataIndicator = new System.Windows.Forms.Label();
            this.cardCVDataInd = new System.Windows.Forms.ComboBox();
            this.CardTypeLabel = new System.Windows.Forms.Label();
            this.CustomerGroup = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.customerPhoneType = new System.Windows.Forms.ComboBox();
            this.customerPhone = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.customerEmail = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.CardGroup = new System.Windows.Forms.GroupBox();
            this.amountLabel = new System.Windows.Forms.Label();
            this.returnAmt = new System.Windows.Forms.TextBox();
            this.returnAmtLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.AddressGroup.SuspendLayout();
            this.TransactionGroup.SuspendLayout();
            this.panel1.SuspendLayout();
            this.CustomerGroup.SuspendLayout();
            this.CardGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // CardTypeComboLabel
            // 
            this.CardTypeComboLabel.AutoSize = true;
            this.CardTypeComboLabel.Location = new System.Drawing.Point(10, 23);
            this.CardTypeComboLabel.Name = "CardTypeComboLabel";
            this.CardTypeComboLabel.Size = new System.Drawing.Size(56, 13);
            this.CardTypeComboLabel.TabIndex = 7;
            this.CardTypeComboLabel.Tag = "CardType";
            this.CardTypeComboLabel.Text = "Card Type";
            // 
            // cardType
            // 
            this.cardType.FormattingEnabled = true;
            this.cardType.Location = new System.Drawing.Point(12, 39);
            this.cardType.Name = "cardType";
            this.cardType.Size = new System.Drawing.Size(104, 21);
            this.cardType.TabIndex = 0;
            this.cardType.Tag = "CardType";
            this.cardType.SelectedIndexChanged += new System.EventHandler(this.cardType_SelectedIndexChanged);
            // 
            // CardExpirationDateLabel
            // 
            this.CardExpirationDateLabel.AutoSize = true;
            this.CardExpirationDateLabel.Location = new System.Drawing.Point(247, 23);
            this.CardExpirationDateLabel.Name = "CardExpirationDateLabel";
            this.CardExpirationDateLabel.Size = new System.Drawing.Size(79, 13);
            this.CardExpirationDateLabel.TabIndex = 12;
            this.CardExpirationDateLabel.Tag = "Expiration";
            this.CardExpirationDateLabel.Text = "Expiration Date";
            // 
            // cardNumber
            // 
            this.cardNumber.Location = new System.Drawing.Point(121, 40);
            this.cardNumber.Name = "cardNumber";
            this.cardNumber.Size = new System.Drawing.Size(123, 20);
            this.cardNumber.TabIndex = 1;
            this.cardNumber.Tag = "PAN";
            this.cardNumber.Validated += new System.EventHandler(this.cardNumber_Validated);
            // 
            // cardNumberLabel
            // 
            this.cardNumberLabel.AutoSize = true;
            this.cardNumberLabel.Location = new System.Drawing.Point(119, 24);
            this.cardNumberLabel.Name = "cardNumberLabel";
            this.cardNumberLabel.Size = new System.Drawing.Size(69, 13);
            this.cardNumberLabel.TabIndex = 28;
            this.cardNumberLabel.Tag = "PAN";
            this.cardNumberLabel.Text = "Card Number";
            // 
            // cardExpMonth
            // 
            this.cardExpMonth.FormattingEnabled = true;
            this.cardExpMonth.Items.AddRange(new object[] {
            "01",
            "02",
            "03",
            "04",
            "05",
            "06",
            "07",
            "08",
            "09",
            "10",
            "11",
            "12"});
            this.cardExpMonth.Location = new System.Drawing.Point(250, 39);
            this.cardExpMonth.Name = "cardExpMonth";
            this.cardExpMonth.Size = new System.Drawing.Size(41, 21);
            this.cardExpMonth.TabIndex = 3;
            this.cardExpMonth.Tag = "Expiration";
            this.cardExpMonth.SelectedIndexChanged += new System.EventHandler(this.cardExpMonth_SelectedIndexChanged);
            // 
            // cardExpYear
            // 
            this.cardExpYear.FormattingEnabled = true;
            this.cardExpYear.Items.AddRange(new object[] {
            "2007",
            "2008",
            "2009",
            "2010",
            "2011",
            "2012",
            "2013",
            "2014",
            "2015",
            "2016",
            "2017"});
            this.cardExpYear.Location = new System.Drawing.Point(291, 39);
            this.cardExpYear.Name = "cardExpYear";
            this.cardExpYear.Size = new System.Drawing.Size(50, 21);
            this.cardExpYear.TabIndex = 4;
            this.cardExpYear.SelectedIndexChanged += new System.EventHandler(this.cardExpYear_SelectedIndexChanged);
            // 
            // cardCVData
            // 
            this.cardCVData.Location = new System.Drawing.Point(14, 99);
            this.cardCVData.Name = "cardCVData";
            this.cardCVData.Size = new System.Drawing.Size(45, 20);
            this.cardCVData.TabIndex = 2;
            this.cardCVData.Tag = "CVData";
            // 
            // cvDataLabel
            // 
            this.cvDataLabel.AutoSize = true;
            this.cvDataLabel.Location = new System.Drawing.Point(12, 82);
            this.cvDataLabel.Name = "cvDataLabel";
            this.cvDataLabel.Size = new System.Drawing.Size(47, 13);
            this.cvDataLabel.TabIndex = 36;
            this.cvDataLabel.Tag = "CVData";
            this.cvDataLabel.Text = "CV Data";
            // 
            // swipedCardData
            // 
            this.swipedCardData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.swipedCardData.BackColor = System.Drawing.Color.White;
            this.swipedCardData.ForeColor = System.Drawing.Color.Black;
            this.swipedCardData.Location = new System.Drawing.Point(7, -1);
            this.swipedCardData.Name = "swipedCardData";
            this.swipedCardData.Size = new System.Drawing.Size(309, 20);
            this.swipedCardData.TabIndex = 0;
            this.swipedCardData.TextChanged += new System.EventHandler(this.swipedCardData_TextChanged);
            // 
            // addressCardholderName
            // 
            this.addressCardholderName.Location = new System.Drawing.Point(11, 42);
            this.addressCardholderName.Name = "addressCardholderName";
            this.addressCardholderName.Size = new System.Drawing.Size(153, 20);
            this.addressCardholderName.TabIndex = 0;
            this.addressCardholderName.Tag = "AVSData.CardholderName";
            // 
            // CardholderLabel
            // 
            this.CardholderLabel.AutoSize = true;
            this.CardholderLabel.Location = new System.Drawing.Point(9, 26);
            this.CardholderLabel.Name = "CardholderLabel";
            this.CardholderLabel.Size = new System.Drawing.Size(89, 13);
            this.CardholderLabel.TabIndex = 32;
            this.CardholderLabel.Tag = "AVSData.CardholderName";
            this.CardholderLabel.Text = "Cardholder Name";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // cardAmount
            // 
            this.cardAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cardAmount.Location = new System.Drawing.Point(8, 37);
            this.cardAmount.Name = "cardAmount";
            this.cardAmount.Size = new System.Drawing.Size(139, 20);
            this.cardAmount.TabIndex = 52;
            this.cardAmount.Tag = "Amt";
            // 
            // AddressGroup
            // 
            this.AddressGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AddressGroup.Controls.Add(this.addressZip);
            this.AddressGroup.Controls.Add(this.ZipLabel);
            this.AddressGroup.Controls.Add(this.StateLabel);
            this.AddressGroup.Controls.Add(this.addressState);
            this.AddressGroup.Controls.Add(this.addressPhone);
            this.AddressGroup.Controls.Add(this.PhoneLabel);
            this.AddressGroup.Controls.Add(this.addressCity);
            this.AddressGroup.Controls.Add(this.CityLabel);
            this.AddressGroup.Controls.Add(this.addressStreet);
            this.AddressGroup.Controls.Add(this.StreetLabel);
            this.AddressGroup.Controls.Add(this.addressCardholderName);
            this.AddressGroup.Controls.Add(this.CardholderLabel);
            this.AddressGroup.Location = new System.Drawing.Point(4, 192);
            this.AddressGroup.Name = "AddressGroup";
            this.AddressGroup.Size = new System.Drawing.Size(405, 120);
            this.AddressGroup.TabIndex = 54;
            this.AddressGroup.TabStop = false;
            // 
            // addressZip
            // 
            this.addressZip.Location = new System.Drawing.Point(157, 87);
            this.addressZip.Name = "addressZip";
            this.addressZip.Size = new System.Drawing.Size(75, 20);
            this.addressZip.TabIndex = 43;
            this.addressZip.Tag = "AVSData.PostalCode";
            // 
            // ZipLabel
            // 
            this.ZipLabel.AutoSize = true;
            this.ZipLabel.Location = new System.Drawing.Point(155, 70);
            this.ZipLabel.Name = "ZipLabel";
            this.ZipLabel.Size = new System.Drawing.Size(22, 13);
            this.ZipLabel.TabIndex = 42;
            this.ZipLabel.Tag = "AVSData.PostalCode";
            this.ZipLabel.Text = "Zip";
            // 
            // StateLabel
            // 
            this.StateLabel.AutoSize = true;
            this.StateLabel.Location = new System.Drawing.Point(110, 70);
            this.StateLabel.Name = "StateLabel";
            this.StateLabel.Size = new System.Drawing.Size(32, 13);
            this.StateLabel.TabIndex = 40;
            this.StateLabel.Tag = "AVSData.State";
            this.StateLabel.Text = "State";
            // 
            // addressState
            // 
            this.addressState.FormattingEnabled = true;
            this.addressState.Location = new System.Drawing.Point(112, 87);
            this.addressState.Name = "addressState";
            this.addressState.Size = new System.Drawing.Size(40, 21);
            this.addressState.TabIndex = 3;
            this.addressState.Tag = "AVSData.State";
            // 
            // addressPhone
            // 
            this.addressPhone.Location = new System.Drawing.Point(243, 87);
            this.addressPhone.Name = "addressPhone";
            this.addressPhone.Size = new System.Drawing.Size(151, 20);
            this.addressPhone.TabIndex = 5;
            this.addressPhone.Tag = "AVSData.Phone";
            // 
            // PhoneLabel
            // 
            this.PhoneLabel.AutoSize = true;
            this.PhoneLabel.Location = new System.Drawing.Point(242, 70);
            this.PhoneLabel.Name = "PhoneLabel";
            this.PhoneLabel.Size = new System.Drawing.Size(38, 13);
            this.PhoneLabel.TabIndex = 38;
            this.PhoneLabel.Tag = "AVSData.Phone";
            this.PhoneLabel.Text = "Phone";
            // 
            // addressCity
            // 
            this.addressCity.Location = new System.Drawing.Point(12, 87);
            this.addressCity.Name = "addressCity";
            this.addressCity.Size = new System.Drawing.Size(94, 20);
            this.addressCity.TabIndex = 2;
            this.addressCity.Tag = "AVSData.City";
            // 
            // CityLabel
            // 
            this.CityLabel.AutoSize = true;
            this.CityLabel.Location = new System.Drawing.Point(10, 70);
            this.CityLabel.Name = "CityLabel";
            this.CityLabel.Size = new System.Drawing.Size(24, 13);
            this.CityLabel.TabIndex = 36;
            this.CityLabel.Tag = "AVSData.City";
            this.CityLabel.Text = "City";
            // 
            // addressStreet
            // 
            this.addressStreet.Location = new System.Drawing.Point(177, 42);
            this.addressStreet.Name = "addressStreet";
            this.addressStreet.Size = new System.Drawing.Size(217, 20);
            this.addressStreet.TabIndex = 1;
            this.addressStreet.Tag = "AVSData.Street";
            // 
            // StreetLabel
            // 
            this.StreetLabel.AutoSize = true;
            this.StreetLabel.Location = new System.Drawing.Point(175, 26);
            this.StreetLabel.Name = "StreetLabel";
            this.StreetLabel.Size = new System.Drawing.Size(35, 13);
            this.StreetLabel.TabIndex = 34;
            this.StreetLabel.Tag = "AVSData.Street";
            this.StreetLabel.Text = "Street";
            // 
            // transactionDateTime
            // 
            this.transactionDateTime.Location = new System.Drawing.Point(13, 39);
            this.transactionDateTime.Name = "transactionDateTime";
            this.transactionDateTime.ReadOnly = true;
            this.transactionDateTime.Size = new System.Drawing.Size(219, 20);
            this.transactionDateTime.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 21);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 55;
            this.label4.Text = "Date";
            // 
            // transactionId
            // 
            this.transactionId.Location = new System.Drawing.Point(254, 39);
            this.transactionId.Name = "transactionId";
            this.transactionId.ReadOnly = true;
            this.transactionId.Size = new System.Drawing.Size(144, 20);
            this.transactionId.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(251, 21);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(75, 13);
            this.label6.TabIndex = 57;
            this.label6.Text = "Transaction Id";
            // 
            // SwipeStatusLabel
            // 
            this.SwipeStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SwipeStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SwipeStatusLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.SwipeStatusLabel.Location = new System.Drawing.Point(-4, -4);
            this.SwipeStatusLabel.Name = "SwipeStatusLabel";
            this.SwipeStatusLabel.Size = new System.Drawing.Size(422, 25);
            this.SwipeStatusLabel.TabIndex = 59;
            this.SwipeStatusLabel.Text = "Slide Payment Card";
            this.SwipeStatusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TransactionGroup
            // 
            this.TransactionGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TransactionGroup.Controls.Add(this.transactionOrderNumber);
            this.TransactionGroup.Controls.Add(this.OrderNumberLabel);
            this.TransactionGroup.Controls.Add(this.transactionPrintInd);
            this.TransactionGroup.Controls.Add(this.transactionAcquirerId);
            this.TransactionGroup.Controls.Add(this.AcquirerIdLabel);
            this.TransactionGroup.Controls.Add(this.transactionEmployeeId);
            this.TransactionGroup.Controls.Add(this.EmployeeLabel);
            this.TransactionGroup.Controls.Add(this.transactionDateTime);
            this.TransactionGroup.Controls.Add(this.label4);
            this.TransactionGroup.Controls.Add(this.transactionId);
            this.TransactionGroup.Controls.Add(this.label6);
            this.TransactionGroup.Location = new System.Drawing.Point(4, 320);
            this.TransactionGroup.Name = "TransactionGroup";
            this.TransactionGroup.Size = new System.Drawing.Size(405, 120);
            this.TransactionGroup.TabIndex = 60;
            this.TransactionGroup.TabStop = false;
            // 
            // transactionOrderNumber
            // 
            this.transactionOrderNumber.Location = new System.Drawing.Point(14, 84);
            this.transactionOrderNumber.Name = "transactionOrderNumber";
            this.transactionOrderNumber.Size = new System.Drawing.Size(98, 20);
            this.transactionOrderNumber.TabIndex = 63;
            // 
            // OrderNumberLabel
            // 
            this.OrderNumberLabel.AutoSize = true;
            this.OrderNumberLabel.Location = new System.Drawing.Point(14, 68);
            this.OrderNumberLabel.Name = "OrderNumberLabel";
            this.OrderNumberLabel.Size = new System.Drawing.Size(73, 13);
            this.OrderNumberLabel.TabIndex = 64;
            this.OrderNumberLabel.Text = "Order Number";
            // 
            // transactionPrintInd
            // 
            this.transactionPrintInd.AutoSize = true;
            this.transactionPrintInd.Location = new System.Drawing.Point(254, 87);
            this.transactionPrintInd.Name = "transactionPrintInd";
            this.transactionPrintInd.Size = new System.Drawing.Size(91, 17);
            this.transactionPrintInd.TabIndex = 62;
            this.transactionPrintInd.Text = "Print Indicator";
            this.transactionPrintInd.UseVisualStyleBackColor = true;
            // 
            // transactionAcquirerId
            // 
            this.transactionAcquirerId.Location = new System.Drawing.Point(118, 84);
            this.transactionAcquirerId.Name = "transactionAcquirerId";
            this.transactionAcquirerId.Size = new System.Drawing.Size(126, 20);
            this.transactionAcquirerId.TabIndex = 60;
            // 
            // AcquirerIdLabel
            // 
            this.AcquirerIdLabel.AutoSize = true;
            this.AcquirerIdLabel.Location = new System.Drawing.Point(118, 68);
            this.AcquirerIdLabel.Name = "AcquirerIdLabel";
            this.AcquirerIdLabel.Size = new System.Drawing.Size(58, 13);
            this.AcquirerIdLabel.TabIndex = 61;
            this.AcquirerIdLabel.Text = "Acquirer Id";
            // 
            // transactionEmployeeId
            // 
            this.transactionEmployeeId.Location = new System.Drawing.Point(14, 84);
            this.transactionEmployeeId.Name = "transactionEmployeeId";
            this.transactionEmployeeId.Size = new System.Drawing.Size(98, 20);
            this.transactionEmployeeId.TabIndex = 58;
            // 
            // EmployeeLabel
            // 
            this.EmployeeLabel.AutoSize = true;
            this.EmployeeLabel.Location = new System.Drawing.Point(12, 68);
            this.EmployeeLabel.Name = "EmployeeLabel";
            this.EmployeeLabel.Size = new System.Drawing.Size(65, 13);
            this.EmployeeLabel.TabIndex = 59;
            this.EmployeeLabel.Text = "Employee Id";
            // 
            // CustPresLabel
            // 
            this.CustPresLabel.AutoSize = true;
            this.CustPresLabel.Location = new System.Drawing.Point(241, 82);
            this.CustPresLabel.Name = "CustPresLabel";
            this.CustPresLabel.Size = new System.Drawing.Size(90, 13);
            this.CustPresLabel.TabIndex = 42;
            this.CustPresLabel.Tag = "CustomerPresentFlag";
            this.CustPresLabel.Text = "Customer Present";
            // 
            // cardCustPres
            // 
            this.cardCustPres.FormattingEnabled = true;
            this.cardCustPres.Location = new System.Drawing.Point(243, 98);
            this.cardCustPres.Name = "cardCustPres";
            this.cardCustPres.Size = new System.Drawing.Size(88, 21);
            this.cardCustPres.TabIndex = 41;
            this.cardCustPres.Tag = "CustomerPresentFlag";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.SwipeStatusLabel);
            this.panel1.Controls.Add(this.swipedCardData);
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(325, 22);
            this.panel1.TabIndex = 0;
            // 
            // cvDataIndicator
            // 
            this.cvDataIndicator.AutoSize = true;
            this.cvDataIndicator.Location = new System.Drawing.Point(63, 82);
            this.cvDataIndicator.Name = "cvDataIndicator";
            this.cvDataIndicator.Size = new System.Drawing.Size(91, 13);
            this.cvDataIndicator.TabIndex = 39;
            this.cvDataIndicator.Tag = "CVDataInd";
            this.cvDataIndicator.Text = "CV Data Indicator";
            // 
            // cardCVDataInd
            // 
            this.cardCVDataInd.FormattingEnabled = true;
            this.cardCVDataInd.Location = new System.Drawing.Point(65, 98);
            this.cardCVDataInd.Name = "cardCVDataInd";
            this.cardCVDataInd.Size = new System.Drawing.Size(167, 21);
            this.cardCVDataInd.TabIndex = 38;
            this.cardCVDataInd.Tag = "CVDataInd";
            this.cardCVDataInd.SelectedIndexChanged += new System.EventHandler(this.cardCVDataInd_SelectedIndexChanged);
            // 
            // CardTypeLabel
            // 
            this.CardTypeLabel.AutoSize = true;
            this.CardTypeLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.CardTypeLabel.Location = new System.Drawing.Point(11, 63);
            this.CardTypeLabel.Name = "CardTypeLabel";
            this.CardTypeLabel.Size = new System.Drawing.Size(125, 13);
            this.CardTypeLabel.TabIndex = 40;
            this.CardTypeLabel.Text = "Undetermined Card Type";
            // 
            // CustomerGroup
            // 
            this.CustomerGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CustomerGroup.Controls.Add(this.label9);
            this.CustomerGroup.Controls.Add(this.customerPhoneType);
            this.CustomerGroup.Controls.Add(this.customerPhone);
            this.CustomerGroup.Controls.Add(this.label17);
            this.CustomerGroup.Controls.Add(this.customerEmail);
            this.CustomerGroup.Controls.Add(this.label18);
            this.CustomerGroup.Location = new System.Drawing.Point(5, 446);
            this.CustomerGroup.Name = "CustomerGroup";
            this.CustomerGroup.Size = new System.Drawing.Size(404, 120);
            this.CustomerGroup.TabIndex = 71;
            this.CustomerGroup.TabStop = false;
            this.CustomerGroup.Text = "Customer";
            this.CustomerGroup.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(119, 68);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 13);
            this.label9.TabIndex = 61;
            this.label9.Text = "Phone Type";
            // 
            // customerPhoneType
            // 
            this.customerPhoneType.FormattingEnabled = true;
            this.customerPhoneType.Location = new System.Drawing.Point(121, 84);
            this.customerPhoneType.Name = "customerPhoneType";
            this.customerPhoneType.Size = new System.Drawing.Size(122, 21);
            this.customerPhoneType.TabIndex = 60;
            // 
            // customerPhone
            // 
            this.customerPhone.Location = new System.Drawing.Point(14, 84);
            this.customerPhone.Name = "customerPhone";
            this.customerPhone.Size = new System.Drawing.Size(97, 20);
            this.customerPhone.TabIndex = 58;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(12, 68);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(38, 13);
            this.label17.TabIndex = 59;
            this.label17.Text = "Phone";
            // 
            // customerEmail
            // 
            this.customerEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customerEmail.Location = new System.Drawing.Point(13, 39);
            this.customerEmail.Name = "customerEmail";
            this.customerEmail.Size = new System.Drawing.Size(378, 20);
            this.customerEmail.TabIndex = 0;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(10, 21);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(79, 13);
            this.label18.TabIndex = 55;
            this.label18.Text = "Customer Email";
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // CardGroup
            // 
            this.CardGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CardGroup.Controls.Add(this.CustPresLabel);
            this.CardGroup.Controls.Add(this.cvDataIndicator);
            this.CardGroup.Controls.Add(this.cardCustPres);
            this.CardGroup.Controls.Add(this.CardTypeLabel);
            this.CardGroup.Controls.Add(this.cardCVDataInd);
            this.CardGroup.Controls.Add(this.cardType);
            this.CardGroup.Controls.Add(this.cardCVData);
            this.CardGroup.Controls.Add(this.cardNumberLabel);
            this.CardGroup.Controls.Add(this.cvDataLabel);
            this.CardGroup.Controls.Add(this.cardExpYear);
            this.CardGroup.Controls.Add(this.CardExpirationDateLabel);
            this.CardGroup.Controls.Add(this.CardTypeComboLabel);
            this.CardGroup.Controls.Add(this.cardNumber);
            this.CardGroup.Controls.Add(this.cardExpMonth);
            this.CardGroup.Location = new System.Drawing.Point(4, 62);
            this.CardGroup.Name = "CardGroup";
            this.CardGroup.Size = new System.Drawing.Size(405, 126);
            this.CardGroup.TabIndex = 72;
            this.CardGroup.TabStop = false;
            // 
            // amountLabel
            // 
            this.amountLabel.AutoSize = true;
            this.amountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.amountLabel.ForeColor = System.Drawing.Color.Black;
            this.amountLabel.Location = new System.Drawing.Point(8, 18);
            this.amountLabel.Name = "amountLabel";
            this.amountLabel.Size = new System.Drawing.Size(59, 16);
            this.amountLabel.TabIndex = 75;
            this.amountLabel.Text = "Amount";
            // 
            // returnAmt
            // 
            this.returnAmt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.returnAmt.Location = new System.Drawing.Point(186, 37);
            this.returnAmt.Name = "returnAmt";
            this.returnAmt.Size = new System.Drawing.Size(139, 20);
            this.returnAmt.TabIndex = 74;
            this.returnAmt.Tag = "Amt";
            this.returnAmt.Visible = false;
            this.returnAmt.Validating += new System.ComponentModel.CancelEventHandler(this.returnAmt_Validating);
            // 
            // returnAmtLabel
            // 
            this.returnAmtLabel.AutoSize = true;
            this.returnAmtLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.returnAmtLabel.ForeColor = System.Drawing.Color.Black;
            this.returnAmtLabel.Location = new System.Drawing.Point(183, 18);
            this.returnAmtLabel.Name = "returnAmtLabel";
            this.returnAmtLabel.Size = new System.Drawing.Size(108, 16);
            this.returnAmtLabel.TabIndex = 76;
            this.returnAmtLabel.Text = "Return Amount";
            this.returnAmtLabel.Visible = false;
            // 
            // CCPaymentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.returnAmtLabel);
            this.Controls.Add(this.amountLabel);
            this.Controls.Add(this.returnAmt);
            this.Controls.Add(this.CardGroup);
            this.Controls.Add(this.CustomerGroup);
            this.Controls.Add(this.TransactionGroup);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.AddressGroup);
            this.Controls.Add(this.cardAmount);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "CCPaymentControl";
            this.Size = new System.Drawing.Size(435, 570);
            this.Load += new System.EventHandler(this.ProcessPayment_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.AddressGroup.ResumeLayout(false);
            this.AddressGroup.PerformLayout();
            this.TransactionGroup.ResumeLayout(false);
            this.TransactionGroup.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.CustomerGroup.ResumeLayout(false);
            this.CustomerGroup.PerformLayout();
            this.CardGroup.ResumeLayout(false);
            this.CardGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label CardTypeComboLabel;
        private System.Windows.Forms.Label CardExpirationDateLabel;
        public System.Windows.Forms.ComboBox cardType;
        public System.Windows.Forms.TextBox cardNumber;
        private System.Windows.Forms.Label cardNumberLabel;
        public System.Windows.Forms.ComboBox cardExpMonth;
        public System.Windows.Forms.ComboBox cardExpYear;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        public System.Windows.Forms.TextBox addressCardholderName;
        private System.Windows.Forms.Label CardholderLabel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        public System.Windows.Forms.TextBox swipedCardData;
        public System.Windows.Forms.TextBox cardCVData;
        private System.Windows.Forms.Label cvDataLabel;
        public System.Windows.Forms.TextBox cardAmount;
        private System.Windows.Forms.GroupBox AddressGroup;
        public System.Windows.Forms.TextBox addressPhone;
        private System.Windows.Forms.Label PhoneLabel;
        public System.Windows.Forms.TextBox addressCity;
        private System.Windows.Forms.Label CityLabel;
        public System.Windows.Forms.TextBox addressStreet;
        private System.Windows.Forms.Label StreetLabel;
        public System.Windows.Forms.TextBox addressZip;
        private System.Windows.Forms.Label ZipLabel;
        private System.Windows.Forms.Label StateLabel;
        public System.Windows.Forms.ComboBox addressState;
        public System.Windows.Forms.TextBox transactionId;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox transactionDateTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label SwipeStatusLabel;
        private System.Windows.Forms.GroupBox TransactionGroup;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label cvDataIndicator;
        public System.Windows.Forms.ComboBox cardCVDataInd;
        private System.Windows.Forms.GroupBox CustomerGroup;
        public System.Windows.Forms.TextBox customerPhone;
        private System.Windows.Forms.Label label17;
        public System.Windows.Forms.TextBox customerEmail;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.CheckBox transactionPrintInd;
        public System.Windows.Forms.TextBox transactionAcquirerId;
        private System.Windows.Forms.Label AcquirerIdLabel;
        public System.Windows.Forms.TextBox transactionEmployeeId;
        private System.Windows.Forms.Label EmployeeLabel;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.ComboBox customerPhoneType;
        public System.Windows.Forms.TextBox transactionOrderNumber;
        private System.Windows.Forms.Label OrderNumberLabel;
        private System.Windows.Forms.Label CardTypeLabel;
        private System.Windows.Forms.Label CustPresLabel;
        public System.Windows.Forms.ComboBox cardCustPres;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox CardGroup;
        private System.Windows.Forms.Label amountLabel;
        public System.Windows.Forms.TextBox returnAmt;
        public System.Windows.Forms.Label returnAmtLabel;
    }
}
