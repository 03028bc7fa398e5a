namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    partial class PINDEBITControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.returnAmtLabel = new System.Windows.Forms.Label();
            this.amountLabel = new System.Windows.Forms.Label();
            this.returnAmt = new System.Windows.Forms.TextBox();
            this.cardAmount = new System.Windows.Forms.TextBox();
            this.cardExpMonth = new System.Windows.Forms.ComboBox();
            this.cardNumber = new System.Windows.Forms.TextBox();
            this.CardTypeComboLabel = new System.Windows.Forms.Label();
            this.CardExpirationDateLabel = new System.Windows.Forms.Label();
            this.cardExpYear = new System.Windows.Forms.ComboBox();
            this.cardNumberLabel = new System.Windows.Forms.Label();
            this.cardType = new System.Windows.Forms.ComboBox();
            this.CardGroup = new System.Windows.Forms.GroupBox();
            this.ReversalReasonlbl = new System.Windows.Forms.Label();
            this.reversalReasonTxtbx = new System.Windows.Forms.ComboBox();
            this.acctTypeLbl = new System.Windows.Forms.Label();
            this.AcctTypeTxtbx = new System.Windows.Forms.ComboBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.batchIdlbl = new System.Windows.Forms.Label();
            this.batchId = new System.Windows.Forms.TextBox();
            this.CardGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // returnAmtLabel
            // 
            this.returnAmtLabel.AutoSize = true;
            this.returnAmtLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.returnAmtLabel.ForeColor = System.Drawing.Color.Black;
            this.returnAmtLabel.Location = new System.Drawing.Point(168, 17);
            this.returnAmtLabel.Name = "returnAmtLabel";
            this.returnAmtLabel.Size = new System.Drawing.Size(108, 16);
            this.returnAmtLabel.TabIndex = 83;
            this.returnAmtLabel.Text = "Return Amount";
            this.returnAmtLabel.Visible = false;
            // 
            // amountLabel
            // 
            this.amountLabel.AutoSize = true;
            this.amountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.amountLabel.ForeColor = System.Drawing.Color.Black;
            this.amountLabel.Location = new System.Drawing.Point(7, 17);
            this.amountLabel.Name = "amountLabel";
            this.amountLabel.Size = new System.Drawing.Size(59, 16);
            this.amountLabel.TabIndex = 82;
            this.amountLabel.Text = "Amount";
            // 
            // returnAmt
            // 
            this.returnAmt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.returnAmt.Location = new System.Drawing.Point(171, 36);
            this.returnAmt.Name = "returnAmt";
            this.returnAmt.Size = new System.Drawing.Size(139, 20);
            this.returnAmt.TabIndex = 81;
            this.returnAmt.Tag = "Amt";
            this.returnAmt.Visible = false;
            this.returnAmt.Validating += new System.ComponentModel.CancelEventHandler(this.returnAmt_Validating);
            // 
            // cardAmount
            // 
            this.cardAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cardAmount.Location = new System.Drawing.Point(7, 36);
            this.cardAmount.Name = "cardAmount";
            this.cardAmount.Size = new System.Drawing.Size(139, 20);
            this.cardAmount.TabIndex = 78;
            this.cardAmount.Tag = "Amt";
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
            this.cardExpMonth.Location = new System.Drawing.Point(296, 34);
            this.cardExpMonth.Name = "cardExpMonth";
            this.cardExpMonth.Size = new System.Drawing.Size(41, 21);
            this.cardExpMonth.TabIndex = 3;
            this.cardExpMonth.Tag = "Expiration";
            this.cardExpMonth.SelectedIndexChanged += new System.EventHandler(this.cardExpMonth_SelectedIndexChanged);
            // 
            // cardNumber
            // 
            this.cardNumber.Location = new System.Drawing.Point(121, 35);
            this.cardNumber.Name = "cardNumber";
            this.cardNumber.Size = new System.Drawing.Size(169, 20);
            this.cardNumber.TabIndex = 1;
            this.cardNumber.Tag = "PAN";
            // 
            // CardTypeComboLabel
            // 
            this.CardTypeComboLabel.AutoSize = true;
            this.CardTypeComboLabel.Location = new System.Drawing.Point(7, 18);
            this.CardTypeComboLabel.Name = "CardTypeComboLabel";
            this.CardTypeComboLabel.Size = new System.Drawing.Size(56, 13);
            this.CardTypeComboLabel.TabIndex = 7;
            this.CardTypeComboLabel.Tag = "CardType";
            this.CardTypeComboLabel.Text = "Card Type";
            // 
            // CardExpirationDateLabel
            // 
            this.CardExpirationDateLabel.AutoSize = true;
            this.CardExpirationDateLabel.Location = new System.Drawing.Point(293, 18);
            this.CardExpirationDateLabel.Name = "CardExpirationDateLabel";
            this.CardExpirationDateLabel.Size = new System.Drawing.Size(79, 13);
            this.CardExpirationDateLabel.TabIndex = 12;
            this.CardExpirationDateLabel.Tag = "Expiration";
            this.CardExpirationDateLabel.Text = "Expiration Date";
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
            this.cardExpYear.Location = new System.Drawing.Point(342, 34);
            this.cardExpYear.Name = "cardExpYear";
            this.cardExpYear.Size = new System.Drawing.Size(50, 21);
            this.cardExpYear.TabIndex = 4;
            this.cardExpYear.SelectedIndexChanged += new System.EventHandler(this.cardExpYear_SelectedIndexChanged);
            // 
            // cardNumberLabel
            // 
            this.cardNumberLabel.AutoSize = true;
            this.cardNumberLabel.Location = new System.Drawing.Point(119, 19);
            this.cardNumberLabel.Name = "cardNumberLabel";
            this.cardNumberLabel.Size = new System.Drawing.Size(69, 13);
            this.cardNumberLabel.TabIndex = 28;
            this.cardNumberLabel.Tag = "PAN";
            this.cardNumberLabel.Text = "Card Number";
            // 
            // cardType
            // 
            this.cardType.FormattingEnabled = true;
            this.cardType.Location = new System.Drawing.Point(9, 34);
            this.cardType.Name = "cardType";
            this.cardType.Size = new System.Drawing.Size(104, 21);
            this.cardType.TabIndex = 0;
            this.cardType.Tag = "CardType";
            this.cardType.SelectedIndexChanged += new System.EventHandler(this.cardType_SelectedIndexChanged);
            // 
            // CardGroup
            // 
            this.CardGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CardGroup.Controls.Add(this.batchIdlbl);
            this.CardGroup.Controls.Add(this.batchId);
            this.CardGroup.Controls.Add(this.ReversalReasonlbl);
            this.CardGroup.Controls.Add(this.reversalReasonTxtbx);
            this.CardGroup.Controls.Add(this.acctTypeLbl);
            this.CardGroup.Controls.Add(this.cardType);
            this.CardGroup.Controls.Add(this.cardNumberLabel);
            this.CardGroup.Controls.Add(this.cardExpYear);
            this.CardGroup.Controls.Add(this.CardExpirationDateLabel);
            this.CardGroup.Controls.Add(this.CardTypeComboLabel);
            this.CardGroup.Controls.Add(this.cardNumber);
            this.CardGroup.Controls.Add(this.cardExpMonth);
            this.CardGroup.Controls.Add(this.AcctTypeTxtbx);
            this.CardGroup.Location = new System.Drawing.Point(3, 60);
            this.CardGroup.Name = "CardGroup";
            this.CardGroup.Size = new System.Drawing.Size(402, 120);
            this.CardGroup.TabIndex = 80;
            this.CardGroup.TabStop = false;
            // 
            // ReversalReasonlbl
            // 
            this.ReversalReasonlbl.AutoSize = true;
            this.ReversalReasonlbl.Location = new System.Drawing.Point(7, 68);
            this.ReversalReasonlbl.Name = "ReversalReasonlbl";
            this.ReversalReasonlbl.Size = new System.Drawing.Size(89, 13);
            this.ReversalReasonlbl.TabIndex = 48;
            this.ReversalReasonlbl.Tag = "ReversalReason";
            this.ReversalReasonlbl.Text = "Reversal Reason";
            this.ReversalReasonlbl.Visible = false;
            // 
            // reversalReasonTxtbx
            // 
            this.reversalReasonTxtbx.FormattingEnabled = true;
            this.reversalReasonTxtbx.Location = new System.Drawing.Point(7, 84);
            this.reversalReasonTxtbx.Name = "reversalReasonTxtbx";
            this.reversalReasonTxtbx.Size = new System.Drawing.Size(198, 21);
            this.reversalReasonTxtbx.TabIndex = 47;
            this.reversalReasonTxtbx.Tag = "ReversalReason";
            this.reversalReasonTxtbx.Text = "Customer_Cancellation";
            this.reversalReasonTxtbx.Visible = false;
            // 
            // acctTypeLbl
            // 
            this.acctTypeLbl.AutoSize = true;
            this.acctTypeLbl.Location = new System.Drawing.Point(7, 68);
            this.acctTypeLbl.Name = "acctTypeLbl";
            this.acctTypeLbl.Size = new System.Drawing.Size(74, 13);
            this.acctTypeLbl.TabIndex = 46;
            this.acctTypeLbl.Tag = "AcctType";
            this.acctTypeLbl.Text = "Account Type";
            // 
            // AcctTypeTxtbx
            // 
            this.AcctTypeTxtbx.FormattingEnabled = true;
            this.AcctTypeTxtbx.Items.AddRange(new object[] {
            "Checking",
            "Savings"});
            this.AcctTypeTxtbx.Location = new System.Drawing.Point(9, 84);
            this.AcctTypeTxtbx.Name = "AcctTypeTxtbx";
            this.AcctTypeTxtbx.Size = new System.Drawing.Size(183, 21);
            this.AcctTypeTxtbx.TabIndex = 45;
            this.AcctTypeTxtbx.Tag = "AcctType";
            this.AcctTypeTxtbx.Text = "Checking";
            this.AcctTypeTxtbx.SelectedIndexChanged += new System.EventHandler(this.AcctTypeTxtbx_SelectedIndexChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // batchIdlbl
            // 
            this.batchIdlbl.AutoSize = true;
            this.batchIdlbl.Location = new System.Drawing.Point(221, 68);
            this.batchIdlbl.Name = "batchIdlbl";
            this.batchIdlbl.Size = new System.Drawing.Size(49, 13);
            this.batchIdlbl.TabIndex = 50;
            this.batchIdlbl.Tag = "BatchId";
            this.batchIdlbl.Text = "Batch ID";
            // 
            // batchId
            // 
            this.batchId.Enabled = false;
            this.batchId.Location = new System.Drawing.Point(223, 84);
            this.batchId.Name = "batchId";
            this.batchId.Size = new System.Drawing.Size(169, 20);
            this.batchId.TabIndex = 49;
            this.batchId.Tag = "BatchId";
            // 
            // PINDEBITControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.returnAmtLabel);
            this.Controls.Add(this.amountLabel);
            this.Controls.Add(this.returnAmt);
            this.Controls.Add(this.CardGroup);
            this.Controls.Add(this.cardAmount);
            this.Name = "PINDEBITControl";
            this.Size = new System.Drawing.Size(408, 209);
            this.Load += new System.EventHandler(this.PINDEBITControl_Load);
            this.CardGroup.ResumeLayout(false);
            this.CardGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public System.Windows.Forms.Label returnAmtLabel;
        private System.Windows.Forms.Label amountLabel;
        public System.Windows.Forms.TextBox returnAmt;
        public System.Windows.Forms.TextBox cardAmount;
        public System.Windows.Forms.ComboBox cardExpMonth;
        public System.Windows.Forms.TextBox cardNumber;
        private System.Windows.Forms.Label CardExpirationDateLabel;
        public System.Windows.Forms.ComboBox cardExpYear;
        public System.Windows.Forms.ComboBox cardType;
        private System.Windows.Forms.GroupBox CardGroup;
        public System.Windows.Forms.Label CardTypeComboLabel;
        public System.Windows.Forms.Label cardNumberLabel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ToolTip toolTip1;
        public System.Windows.Forms.ComboBox AcctTypeTxtbx;

        public System.Windows.Forms.ComboBox reversalReasonTxtbx;
        public System.Windows.Forms.Label ReversalReasonlbl;
        public System.Windows.Forms.Label acctTypeLbl;
        public System.Windows.Forms.Label batchIdlbl;
        public System.Windows.Forms.TextBox batchId;
    }
}
