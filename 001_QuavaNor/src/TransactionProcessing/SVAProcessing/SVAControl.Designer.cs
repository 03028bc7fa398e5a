namespace QuavaNor.TransactionProcessing.SVAProcessing
{
    partial class SVAControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.creditCardInfo = new System.Windows.Forms.GroupBox();
            this.cvDataIndicator = new System.Windows.Forms.Label();
            this.cardCVDataInd = new System.Windows.Forms.ComboBox();
            this.cardCVData = new System.Windows.Forms.TextBox();
            this.cvDataLabel = new System.Windows.Forms.Label();
            this.CardExpirationDateLabel = new System.Windows.Forms.Label();
            this.svaAccountNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.svaClerkID = new System.Windows.Forms.TextBox();
            this.txnId = new System.Windows.Forms.TextBox();
            this.svaCardAmount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.sequenceNum = new System.Windows.Forms.Label();
            this.transactionInfo = new System.Windows.Forms.GroupBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.balanceTransferInfo = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.balanceTransferAcctFrom = new System.Windows.Forms.TextBox();
            this.cardExpiration = new System.Windows.Forms.DateTimePicker();
            this.creditCardInfo.SuspendLayout();
            this.transactionInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.balanceTransferInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // creditCardInfo
            // 
            this.creditCardInfo.Controls.Add(this.cardExpiration);
            this.creditCardInfo.Controls.Add(this.cvDataIndicator);
            this.creditCardInfo.Controls.Add(this.cardCVDataInd);
            this.creditCardInfo.Controls.Add(this.cardCVData);
            this.creditCardInfo.Controls.Add(this.cvDataLabel);
            this.creditCardInfo.Controls.Add(this.CardExpirationDateLabel);
            this.creditCardInfo.Controls.Add(this.svaAccountNumber);
            this.creditCardInfo.Controls.Add(this.label1);
            this.creditCardInfo.Location = new System.Drawing.Point(3, 30);
            this.creditCardInfo.Name = "creditCardInfo";
            this.creditCardInfo.Size = new System.Drawing.Size(405, 121);
            this.creditCardInfo.TabIndex = 66;
            this.creditCardInfo.TabStop = false;
            // 
            // cvDataIndicator
            // 
            this.cvDataIndicator.AutoSize = true;
            this.cvDataIndicator.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cvDataIndicator.ForeColor = System.Drawing.Color.Black;
            this.cvDataIndicator.Location = new System.Drawing.Point(64, 70);
            this.cvDataIndicator.Name = "cvDataIndicator";
            this.cvDataIndicator.Size = new System.Drawing.Size(91, 13);
            this.cvDataIndicator.TabIndex = 43;
            this.cvDataIndicator.Text = "CV Data Indicator";
            // 
            // cardCVDataInd
            // 
            this.cardCVDataInd.FormattingEnabled = true;
            this.cardCVDataInd.Items.AddRange(new object[] {
            "Deliberately_Bypass",
            "Provided",
            "Value_Illegible",
            "Cardholder_States_Not_Available"});
            this.cardCVDataInd.Location = new System.Drawing.Point(66, 90);
            this.cardCVDataInd.Name = "cardCVDataInd";
            this.cardCVDataInd.Size = new System.Drawing.Size(204, 21);
            this.cardCVDataInd.TabIndex = 42;
            this.cardCVDataInd.Text = "Deliberately_Bypass";
            this.cardCVDataInd.SelectedIndexChanged += new System.EventHandler(this.cardCVDataInd_SelectedIndexChanged);
            // 
            // cardCVData
            // 
            this.cardCVData.Location = new System.Drawing.Point(8, 90);
            this.cardCVData.Name = "cardCVData";
            this.cardCVData.Size = new System.Drawing.Size(45, 20);
            this.cardCVData.TabIndex = 40;
            // 
            // cvDataLabel
            // 
            this.cvDataLabel.AutoSize = true;
            this.cvDataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cvDataLabel.ForeColor = System.Drawing.Color.Black;
            this.cvDataLabel.Location = new System.Drawing.Point(6, 70);
            this.cvDataLabel.Name = "cvDataLabel";
            this.cvDataLabel.Size = new System.Drawing.Size(47, 13);
            this.cvDataLabel.TabIndex = 41;
            this.cvDataLabel.Text = "CV Data";
            // 
            // CardExpirationDateLabel
            // 
            this.CardExpirationDateLabel.AutoSize = true;
            this.CardExpirationDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CardExpirationDateLabel.ForeColor = System.Drawing.Color.Black;
            this.CardExpirationDateLabel.Location = new System.Drawing.Point(279, 21);
            this.CardExpirationDateLabel.Name = "CardExpirationDateLabel";
            this.CardExpirationDateLabel.Size = new System.Drawing.Size(79, 13);
            this.CardExpirationDateLabel.TabIndex = 36;
            this.CardExpirationDateLabel.Text = "Expiration Date";
            // 
            // svaAccountNumber
            // 
            this.svaAccountNumber.Location = new System.Drawing.Point(9, 41);
            this.svaAccountNumber.Name = "svaAccountNumber";
            this.svaAccountNumber.Size = new System.Drawing.Size(261, 20);
            this.svaAccountNumber.TabIndex = 33;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(7, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 32;
            this.label1.Text = "Account Number";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(135, 11);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 13);
            this.label6.TabIndex = 40;
            this.label6.Text = "Clerk ID";
            // 
            // svaClerkID
            // 
            this.svaClerkID.Location = new System.Drawing.Point(138, 29);
            this.svaClerkID.Name = "svaClerkID";
            this.svaClerkID.Size = new System.Drawing.Size(100, 20);
            this.svaClerkID.TabIndex = 41;
            // 
            // txnId
            // 
            this.txnId.BackColor = System.Drawing.SystemColors.Window;
            this.txnId.Location = new System.Drawing.Point(9, 29);
            this.txnId.Name = "txnId";
            this.txnId.ReadOnly = true;
            this.txnId.Size = new System.Drawing.Size(120, 20);
            this.txnId.TabIndex = 48;
            // 
            // svaCardAmount
            // 
            this.svaCardAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.svaCardAmount.Location = new System.Drawing.Point(73, 8);
            this.svaCardAmount.Name = "svaCardAmount";
            this.svaCardAmount.Size = new System.Drawing.Size(139, 20);
            this.svaCardAmount.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(8, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 16);
            this.label2.TabIndex = 5;
            this.label2.Text = "Amount";
            // 
            // sequenceNum
            // 
            this.sequenceNum.AutoSize = true;
            this.sequenceNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.sequenceNum.ForeColor = System.Drawing.Color.Black;
            this.sequenceNum.Location = new System.Drawing.Point(6, 11);
            this.sequenceNum.Name = "sequenceNum";
            this.sequenceNum.Size = new System.Drawing.Size(34, 13);
            this.sequenceNum.TabIndex = 49;
            this.sequenceNum.Text = "TxnId";
            // 
            // transactionInfo
            // 
            this.transactionInfo.Controls.Add(this.label6);
            this.transactionInfo.Controls.Add(this.svaClerkID);
            this.transactionInfo.Controls.Add(this.sequenceNum);
            this.transactionInfo.Controls.Add(this.txnId);
            this.transactionInfo.Location = new System.Drawing.Point(3, 219);
            this.transactionInfo.Name = "transactionInfo";
            this.transactionInfo.Size = new System.Drawing.Size(405, 58);
            this.transactionInfo.TabIndex = 67;
            this.transactionInfo.TabStop = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // balanceTransferInfo
            // 
            this.balanceTransferInfo.Controls.Add(this.label4);
            this.balanceTransferInfo.Controls.Add(this.balanceTransferAcctFrom);
            this.balanceTransferInfo.Location = new System.Drawing.Point(3, 155);
            this.balanceTransferInfo.Name = "balanceTransferInfo";
            this.balanceTransferInfo.Size = new System.Drawing.Size(404, 59);
            this.balanceTransferInfo.TabIndex = 68;
            this.balanceTransferInfo.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(6, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(197, 13);
            this.label4.TabIndex = 53;
            this.label4.Text = "Transfer Balance From Account Number";
            // 
            // balanceTransferAcctFrom
            // 
            this.balanceTransferAcctFrom.BackColor = System.Drawing.SystemColors.Window;
            this.balanceTransferAcctFrom.Location = new System.Drawing.Point(9, 30);
            this.balanceTransferAcctFrom.Name = "balanceTransferAcctFrom";
            this.balanceTransferAcctFrom.Size = new System.Drawing.Size(261, 20);
            this.balanceTransferAcctFrom.TabIndex = 52;
            // 
            // cardExpiration
            // 
            this.cardExpiration.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.cardExpiration.Location = new System.Drawing.Point(281, 40);
            this.cardExpiration.Name = "cardExpiration";
            this.cardExpiration.Size = new System.Drawing.Size(103, 20);
            this.cardExpiration.TabIndex = 44;
            this.cardExpiration.ValueChanged += new System.EventHandler(this.cardExpiration_ValueChanged);
            // 
            // SVAControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.balanceTransferInfo);
            this.Controls.Add(this.creditCardInfo);
            this.Controls.Add(this.transactionInfo);
            this.Controls.Add(this.svaCardAmount);
            this.Controls.Add(this.label2);
            this.Name = "SVAControl";
            this.Size = new System.Drawing.Size(435, 288);
            this.creditCardInfo.ResumeLayout(false);
            this.creditCardInfo.PerformLayout();
            this.transactionInfo.ResumeLayout(false);
            this.transactionInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.balanceTransferInfo.ResumeLayout(false);
            this.balanceTransferInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox creditCardInfo;
        public System.Windows.Forms.TextBox svaAccountNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox svaClerkID;
        public System.Windows.Forms.TextBox txnId;
        public System.Windows.Forms.TextBox svaCardAmount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label sequenceNum;
        private System.Windows.Forms.GroupBox transactionInfo;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label CardExpirationDateLabel;
        private System.Windows.Forms.Label cvDataIndicator;
        public System.Windows.Forms.ComboBox cardCVDataInd;
        public System.Windows.Forms.TextBox cardCVData;
        private System.Windows.Forms.Label cvDataLabel;
        private System.Windows.Forms.GroupBox balanceTransferInfo;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox balanceTransferAcctFrom;
        public System.Windows.Forms.DateTimePicker cardExpiration;
    }
}
