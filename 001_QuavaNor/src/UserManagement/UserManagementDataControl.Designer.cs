namespace QuavaNor.UserManagement
{
	partial class UserManagementDataControl
	{
		private System.ComponentModel.IContainer components = null;

		public System.Windows.Forms.CheckBox AdminUser;
		private System.Windows.Forms.Label passwordTxt;
		private System.Windows.Forms.Label confirmLbl;
		public System.Windows.Forms.TextBox userName;
		public System.Windows.Forms.TextBox password;
		public System.Windows.Forms.TextBox confirmPassword;
		private System.Windows.Forms.Label userNameLbl;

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
			this.AdminUser = new System.Windows.Forms.CheckBox();
			this.userName = new System.Windows.Forms.TextBox();
			this.passwordTxt = new System.Windows.Forms.Label();
			this.confirmLbl = new System.Windows.Forms.Label();
			this.password = new System.Windows.Forms.TextBox();
			this.confirmPassword = new System.Windows.Forms.TextBox();
			this.userNameLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// AdminUser
			// 
			this.AdminUser.AutoSize = true;
			this.AdminUser.Location = new System.Drawing.Point(7, 136);
			this.AdminUser.Name = "AdminUser";
			this.AdminUser.Size = new System.Drawing.Size(80, 17);
			this.AdminUser.TabIndex = 5;
			this.AdminUser.Text = "Admin User";
			this.AdminUser.UseVisualStyleBackColor = true;
			// 
			// userName
			// 
			this.userName.Location = new System.Drawing.Point(6, 21);
			this.userName.Name = "userName";
			this.userName.Size = new System.Drawing.Size(131, 20);
			this.userName.TabIndex = 7;
			// 
			// passwordTxt
			// 
			this.passwordTxt.AutoSize = true;
			this.passwordTxt.Location = new System.Drawing.Point(4, 49);
			this.passwordTxt.Name = "passwordTxt";
			this.passwordTxt.Size = new System.Drawing.Size(53, 13);
			this.passwordTxt.TabIndex = 8;
			this.passwordTxt.Text = "Password";
			// 
			// confirmLbl
			// 
			this.confirmLbl.AutoSize = true;
			this.confirmLbl.Location = new System.Drawing.Point(4, 92);
			this.confirmLbl.Name = "confirmLbl";
			this.confirmLbl.Size = new System.Drawing.Size(91, 13);
			this.confirmLbl.TabIndex = 9;
			this.confirmLbl.Text = "Confirm Password";
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(6, 65);
			this.password.Name = "password";
			this.password.Size = new System.Drawing.Size(131, 20);
			this.password.TabIndex = 10;
			this.password.UseSystemPasswordChar = true;
			// 
			// confirmPassword
			// 
			this.confirmPassword.Location = new System.Drawing.Point(5, 108);
			this.confirmPassword.Name = "confirmPassword";
			this.confirmPassword.Size = new System.Drawing.Size(131, 20);
			this.confirmPassword.TabIndex = 11;
			this.confirmPassword.UseSystemPasswordChar = true;
			// 
			// userNameLbl
			// 
			this.userNameLbl.AutoSize = true;
			this.userNameLbl.Location = new System.Drawing.Point(4, 4);
			this.userNameLbl.Name = "userNameLbl";
			this.userNameLbl.Size = new System.Drawing.Size(70, 15);
			this.userNameLbl.TabIndex = 6;
			this.userNameLbl.Text = "User Name";
			// 
			// UserManagementDataControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.confirmPassword);
			this.Controls.Add(this.password);
			this.Controls.Add(this.confirmLbl);
			this.Controls.Add(this.passwordTxt);
			this.Controls.Add(this.userName);
			this.Controls.Add(this.userNameLbl);
			this.Controls.Add(this.AdminUser);
			this.Name = "UserManagementDataControl";
			this.Size = new System.Drawing.Size(151, 171);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
