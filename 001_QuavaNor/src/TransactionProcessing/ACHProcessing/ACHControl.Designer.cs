namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    partial class ACHControl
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
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lastNameTxtBox = new System.Windows.Forms.TextBox();
            this.firstNameTxtBox = new System.Windows.Forms.TextBox();
            this.checkInfo = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.custPostalCode = new System.Windows.Forms.TextBox();
            this.addressLbl = new System.Windows.Forms.Label();
            this.city = new System.Windows.Forms.Label();
            this.custCity = new System.Windows.Forms.TextBox();
            this.stateLbl = new System.Windows.Forms.Label();
            this.custState = new System.Windows.Forms.ComboBox();
            this.custAddress = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.acctUserType = new System.Windows.Forms.ComboBox();
            this.achCheckNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.achAccountNumber = new System.Windows.Forms.TextBox();
            this.achRoutingNumber = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.achCheckAmount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.custPhoneLbl = new System.Windows.Forms.Label();
            this.custPhone = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.checkInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Location = new System.Drawing.Point(6, 9);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 13);
            this.label12.TabIndex = 51;
            this.label12.Text = "First Name";
            this.label12.Tag = "Name.FirstName";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Location = new System.Drawing.Point(181, 9);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(58, 13);
            this.label13.TabIndex = 52;
            this.label13.Text = "Last Name";
            this.label13.Tag = "Name.LastName";
            // 
            // lastNameTxtBox
            // 
            this.lastNameTxtBox.Location = new System.Drawing.Point(181, 25);
            this.lastNameTxtBox.Name = "lastNameTxtBox";
            this.lastNameTxtBox.Size = new System.Drawing.Size(190, 20);
            this.lastNameTxtBox.TabIndex = 45;
            // 
            // firstNameTxtBox
            // 
            this.firstNameTxtBox.Location = new System.Drawing.Point(6, 25);
            this.firstNameTxtBox.Name = "firstNameTxtBox";
            this.firstNameTxtBox.Size = new System.Drawing.Size(168, 20);
            this.firstNameTxtBox.TabIndex = 44;
            // 
            // checkInfo
            // 
            this.checkInfo.Controls.Add(this.custPhoneLbl);
            this.checkInfo.Controls.Add(this.custPhone);
            this.checkInfo.Controls.Add(this.label4);
            this.checkInfo.Controls.Add(this.custPostalCode);
            this.checkInfo.Controls.Add(this.addressLbl);
            this.checkInfo.Controls.Add(this.city);
            this.checkInfo.Controls.Add(this.custCity);
            this.checkInfo.Controls.Add(this.stateLbl);
            this.checkInfo.Controls.Add(this.custState);
            this.checkInfo.Controls.Add(this.custAddress);
            this.checkInfo.Controls.Add(this.label12);
            this.checkInfo.Controls.Add(this.label13);
            this.checkInfo.Controls.Add(this.lastNameTxtBox);
            this.checkInfo.Controls.Add(this.label7);
            this.checkInfo.Controls.Add(this.acctUserType);
            this.checkInfo.Controls.Add(this.achCheckNumber);
            this.checkInfo.Controls.Add(this.firstNameTxtBox);
            this.checkInfo.Controls.Add(this.label1);
            this.checkInfo.Controls.Add(this.achAccountNumber);
            this.checkInfo.Controls.Add(this.achRoutingNumber);
            this.checkInfo.Controls.Add(this.label5);
            this.checkInfo.Controls.Add(this.label3);
            this.checkInfo.Location = new System.Drawing.Point(9, 40);
            this.checkInfo.Name = "checkInfo";
            this.checkInfo.Size = new System.Drawing.Size(379, 175);
            this.checkInfo.TabIndex = 71;
            this.checkInfo.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(58, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 13);
            this.label4.TabIndex = 60;
            this.label4.Text = "Postal Code";
            this.label4.Tag = "Address.PostalCode";
            // 
            // custPostalCode
            // 
            this.custPostalCode.Location = new System.Drawing.Point(57, 104);
            this.custPostalCode.MaxLength = 7;
            this.custPostalCode.Name = "custPostalCode";
            this.custPostalCode.Size = new System.Drawing.Size(69, 20);
            this.custPostalCode.TabIndex = 59;
            this.custPostalCode.Tag = "PostalCode";
            // 
            // addressLbl
            // 
            this.addressLbl.AutoSize = true;
            this.addressLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addressLbl.ForeColor = System.Drawing.Color.Black;
            this.addressLbl.Location = new System.Drawing.Point(4, 48);
            this.addressLbl.Name = "addressLbl";
            this.addressLbl.Size = new System.Drawing.Size(45, 13);
            this.addressLbl.TabIndex = 57;
            this.addressLbl.Text = "Address";
            this.addressLbl.Tag = "Address.Addr1";
            // 
            // city
            // 
            this.city.AutoSize = true;
            this.city.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.city.ForeColor = System.Drawing.Color.Black;
            this.city.Location = new System.Drawing.Point(245, 48);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(24, 13);
            this.city.TabIndex = 58;
            this.city.Text = "City";
            this.city.Tag = "Address.City";
            // 
            // custCity
            // 
            this.custCity.Location = new System.Drawing.Point(245, 64);
            this.custCity.Name = "custCity";
            this.custCity.Size = new System.Drawing.Size(125, 20);
            this.custCity.TabIndex = 56;
            this.custCity.Tag = "City";
            // 
            // stateLbl
            // 
            this.stateLbl.AutoSize = true;
            this.stateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stateLbl.ForeColor = System.Drawing.Color.Black;
            this.stateLbl.Location = new System.Drawing.Point(6, 86);
            this.stateLbl.Name = "stateLbl";
            this.stateLbl.Size = new System.Drawing.Size(32, 13);
            this.stateLbl.TabIndex = 54;
            this.stateLbl.Text = "State";
            this.stateLbl.Tag = "Address.State";
            // 
            // custState
            // 
            this.custState.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.custState.FormattingEnabled = true;
            this.custState.Items.AddRange(new object[] {
            "AL",
            "AK",
            "AZ",
            "AR",
            "CA",
            "CO",
            "CT",
            "DE",
            "DC",
            "FL",
            "GA",
            "HI",
            "ID",
            "IL",
            "IN",
            "IA",
            "KS",
            "KY",
            "LA",
            "ME",
            "MD",
            "MA",
            "MI",
            "MN",
            "MS",
            "MO",
            "MT",
            "NE",
            "NV",
            "NH",
            "NJ",
            "NM",
            "NY",
            "NC",
            "ND",
            "MP",
            "OH",
            "OK",
            "OR",
            "PW",
            "PA",
            "PR",
            "RI",
            "SC",
            "SD",
            "TN",
            "TX",
            "UT",
            "VT",
            "VI",
            "VA",
            "WA",
            "WV",
            "WI",
            "WY"});
            this.custState.Location = new System.Drawing.Point(5, 102);
            this.custState.Name = "custState";
            this.custState.Size = new System.Drawing.Size(40, 22);
            this.custState.TabIndex = 53;
            // 
            // custAddress
            // 
            this.custAddress.Location = new System.Drawing.Point(4, 63);
            this.custAddress.Name = "custAddress";
            this.custAddress.Size = new System.Drawing.Size(235, 20);
            this.custAddress.TabIndex = 55;
            this.custAddress.Tag = "Addr1";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(262, 87);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 39;
            this.label7.Text = "Account Type";
            // 
            // acctUserType
            // 
            this.acctUserType.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.acctUserType.Location = new System.Drawing.Point(261, 103);
            this.acctUserType.Name = "acctUserType";
            this.acctUserType.Size = new System.Drawing.Size(110, 22);
            this.acctUserType.TabIndex = 38;
            this.acctUserType.SelectedIndexChanged += new System.EventHandler(this.acctUserType_SelectedIndexChanged);
            // 
            // achCheckNumber
            // 
            this.achCheckNumber.Location = new System.Drawing.Point(268, 147);
            this.achCheckNumber.Name = "achCheckNumber";
            this.achCheckNumber.Size = new System.Drawing.Size(103, 20);
            this.achCheckNumber.TabIndex = 37;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(111, 131);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 32;
            this.label1.Text = "Account Number";
            // 
            // achAccountNumber
            // 
            this.achAccountNumber.Location = new System.Drawing.Point(110, 147);
            this.achAccountNumber.Name = "achAccountNumber";
            this.achAccountNumber.Size = new System.Drawing.Size(152, 20);
            this.achAccountNumber.TabIndex = 33;
            // 
            // achRoutingNumber
            // 
            this.achRoutingNumber.Location = new System.Drawing.Point(6, 147);
            this.achRoutingNumber.Name = "achRoutingNumber";
            this.achRoutingNumber.Size = new System.Drawing.Size(95, 20);
            this.achRoutingNumber.TabIndex = 35;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(269, 131);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 13);
            this.label5.TabIndex = 36;
            this.label5.Text = "Check #";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(7, 131);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(84, 13);
            this.label3.TabIndex = 34;
            this.label3.Text = "Routing Number";
            // 
            // achCheckAmount
            // 
            this.achCheckAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.achCheckAmount.Location = new System.Drawing.Point(71, 9);
            this.achCheckAmount.Name = "achCheckAmount";
            this.achCheckAmount.Size = new System.Drawing.Size(139, 20);
            this.achCheckAmount.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 16);
            this.label2.TabIndex = 5;
            this.label2.Text = "Amount";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // custPhoneLbl
            // 
            this.custPhoneLbl.AutoSize = true;
            this.custPhoneLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.custPhoneLbl.ForeColor = System.Drawing.Color.Black;
            this.custPhoneLbl.Location = new System.Drawing.Point(133, 88);
            this.custPhoneLbl.Name = "custPhoneLbl";
            this.custPhoneLbl.Size = new System.Drawing.Size(58, 13);
            this.custPhoneLbl.TabIndex = 62;
            this.custPhoneLbl.Text = "Telephone";
            this.custPhoneLbl.Tag = "ContactInfo.Telephone";
            // 
            // custPhone
            // 
            this.custPhone.Location = new System.Drawing.Point(132, 104);
            this.custPhone.MaxLength = 15;
            this.custPhone.Name = "custPhone";
            this.custPhone.Size = new System.Drawing.Size(123, 20);
            this.custPhone.TabIndex = 61;
            this.custPhone.Tag = "Telephone.Telephone";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.BackColor = System.Drawing.Color.Khaki;
            this.toolTip1.InitialDelay = 150;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ACHControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.checkInfo);
            this.Controls.Add(this.achCheckAmount);
            this.Controls.Add(this.label2);
            this.Name = "ACHControl";
            this.Size = new System.Drawing.Size(435, 215);
            this.Load += new System.EventHandler(this.ACHCheckControl_Load);
            this.checkInfo.ResumeLayout(false);
            this.checkInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox lastNameTxtBox;
        private System.Windows.Forms.TextBox firstNameTxtBox;
        private System.Windows.Forms.GroupBox checkInfo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox acctUserType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox achCheckNumber;
        private System.Windows.Forms.TextBox achAccountNumber;
        private System.Windows.Forms.TextBox achRoutingNumber;
        private System.Windows.Forms.TextBox achCheckAmount;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox custPostalCode;
        private System.Windows.Forms.Label addressLbl;
        private System.Windows.Forms.Label city;
        private System.Windows.Forms.TextBox custCity;
        private System.Windows.Forms.Label stateLbl;
        private System.Windows.Forms.ComboBox custState;
        private System.Windows.Forms.TextBox custAddress;
        private System.Windows.Forms.Label custPhoneLbl;
        private System.Windows.Forms.TextBox custPhone;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
