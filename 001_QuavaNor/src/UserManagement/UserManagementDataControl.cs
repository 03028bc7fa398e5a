/*
 * User control with user name, password and confirm-password boxes plus an admin check box. It
 * serves three tasks: adding and removing users, an admin resetting another user's password, and
 * changing one's own password. Assigning UsersControlType shows or hides fields and relabels them
 * for the task. AddUser, RemoveUser and ResetPassword check that the session's current user is an
 * admin, validate the inputs and call UserManagementProcessor. They report failures in message
 * boxes and raise OnSuccess on success. PaymentSolution must be assigned before any of these
 * methods runs, because each one reads the session from it first.
 */
using System;
using System.Windows.Forms;
using SecurePayments.Framework;
using SecurePayments.Framework.Exceptions;

namespace QuavaNor.UserManagement
{
	public partial class UserManagementDataControl : UserControl
	{
        /// <summary>
        /// The setter is not run at construction, so the designer layout stays until
        /// UsersControlType is assigned.
        /// </summary>
        private UsersControlType _controlType;
        private PaymentSolution _paymentSolution;

		public UserManagementDataControl()
		{
			InitializeComponent();
		}
        
        public PaymentSolution PaymentSolution
        {
            get { return _paymentSolution; }
            set { _paymentSolution = value; }
        }

        public UsersControlType UsersControlType
        {
            get { return _controlType; }
            // Each branch touches only some controls, and an earlier mode's settings persist. For
            // example, after ChangePassword, switching to the final branch keeps the "New
            // Password" label.
            set
            {
                _controlType = value;
                if (_controlType == UsersControlType.ResetPassword)
                {
                    userNameLbl.Visible = false;
                    userName.Visible = false;
                    AdminUser.Visible = false;
                }
                else if (_controlType == UsersControlType.ChangePassword)
                {
                    userNameLbl.Visible = true;
                    // In ChangePassword mode the user name box is reused for the current password,
                    // so it is relabelled and masked.
                    userNameLbl.Text = "Current Password";
                    userName.Visible = true;
                    userName.UseSystemPasswordChar = true;
                    AdminUser.Visible = false;
                    passwordTxt.Visible = true;
                    passwordTxt.Text = "New Password";
                    confirmPassword.Visible = true;
                }
                else
                {
                    userNameLbl.Visible = true;
                    // Masking is switched off again because ChangePassword mode may have turned it
                    // on for the same box.
                    userName.UseSystemPasswordChar = false;
                    userNameLbl.Text = "User Name";
                    userName.Visible = true;
                    AdminUser.Visible = true;
                }
            }
        }

        #region Utilities

        /// <summary>
        /// The checks run in this order (admin rights, then non-empty name and password, then a
        /// matching confirmation), and the first failure shows a message and returns.
        /// </summary>
        public void AddUser()
        {
            if (_paymentSolution.ApplicationSession.CurrentUser.IsAdmin == false)
            {
                MessageBox.Show("Only Admin Users can add new users.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrEmpty(userName.Text) || string.IsNullOrEmpty(password.Text))
            {
                MessageBox.Show("Required field (username or password) is empty", "Missing Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // string.Equals is an ordinal, case-sensitive comparison, so "Abc" and "abc" do not
            // match.
            if (!password.Text.Equals(confirmPassword.Text))
            {
                MessageBox.Show("The passwords do not match", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // OnSuccess is raised only if the processor call returns without throwing.
                UserManagementProcessor.AddUser(userName.Text, password.Text, AdminUser.Checked, _paymentSolution);
                if (OnSuccess != null)
                {
                    OnSuccess(this, new EventArgs());
                }
                
            }
            catch (SecurePaymentPasswordComplexityException ex)
            {
                MessageBox.Show(string.Format("Strong Password Required\r\n{0}", ex.Message), "Password Fails Complexity", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The user to remove comes from the caller, not from the text boxes. Answering No in the
        /// confirmation leaves everything unchanged and raises nothing.
        /// </summary>
        public void RemoveUser(string userToRemove)
        {
            if (_paymentSolution.ApplicationSession.CurrentUser.IsAdmin == false)
            {
                MessageBox.Show("Only Admin Users can add remove users.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var result = MessageBox.Show(string.Format("Are you sure you want to remove user {0}?", userToRemove), "Confirm Removal", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                try
                {
                    UserManagementProcessor.RemoveUser(userToRemove, _paymentSolution);
                    if (OnSuccess != null)
                    {
                        OnSuccess(this, new EventArgs());
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Unlike AddUser, this does not test for empty fields; two empty boxes pass the match
        /// check and are sent on as the new password.
        /// </summary>
        public void ResetPassword(string user)
        {
            if (_paymentSolution.ApplicationSession.CurrentUser.IsAdmin == false)
            {
                MessageBox.Show("Only Admin Users can reset passwords.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!password.Text.Equals(confirmPassword.Text))
            {
                MessageBox.Show("The passwords do not match", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The case-sensitive comparison with the current user's name sends self-resets to
            // Change Password.
            if (user.Equals(_paymentSolution.ApplicationSession.CurrentUser.Username))
            {
                MessageBox.Show("You cannot reset your own password - use Change Password instead", "Invalid function", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // Complexity errors from the processor get the specific message below; any other
                // exception is shown as is.
                UserManagementProcessor.ResetPassword(user, password.Text, _paymentSolution);
                if (OnSuccess != null)
                {
                    OnSuccess(this, new EventArgs());
                }
            }
            catch (SecurePaymentPasswordComplexityException ex)
            {
                MessageBox.Show(string.Format("Strong Password Required\r\n{0}", ex.Message), "Password Fails Complexity", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with an empty EventArgs after a successful add, remove or reset, so handlers get
        /// no details of what changed.
        /// </summary>
        public event EventHandler OnSuccess;
        #endregion
	}
}
