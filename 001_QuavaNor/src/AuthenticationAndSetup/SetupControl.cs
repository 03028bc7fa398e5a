/*
 * A WinForms user control that signs a user on to the payment framework through SetupProcessor and
 * then configures the payment solution's IPPF socket. The logon and configure panels sit on top of
 * each other, and the ControlMode setter brings one of them to the front; the OK button, or a host
 * calling Logon or ConfigureSocket, acts on whichever mode is current. A logon creates an
 * ApplicationDefinition from the Application* properties if none was assigned, calls
 * SetupProcessor.Logon, and then SetupSocket, which reads the returned status and raises OnSuccess
 * or OnConfigureRequired through the ApplicationIsConfigured setter. Framework exceptions become
 * message boxes; some switch the control into LogonNewPassword mode, and the key-expiry ones open
 * an offline session. _paymentSolution, _appDefinition and _expectations are shared by every path,
 * so Expectations and any definition should be set before the first logon.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.Persistence;
using SecurePayments.Framework.Exceptions;

namespace QuavaNor.AuthenticationAndSetup
{
    /// <summary>
    /// Represents a control that logs a user on to the Secure Payment Framework and configures the IPPF socket.
    /// </summary>
    public class SetupControl : UserControl
    {
        /// <summary>
        /// Raised by the ApplicationIsConfigured setter when it is given true, which SetupSocket
        /// and ChangeIppfSocketId do after the solution reaches a usable status.
        /// </summary>
        public event EventHandler OnSuccess; // Event that gets fired when setup is completed and successful.
        /// <summary>
        /// Raised only from the key-expiry catch clauses of the two logon methods, always with
        /// empty EventArgs.
        /// </summary>
        public event EventHandler OnError; // Event that gets fired when setup encounters an error.
        /// <summary>
        /// Raised when ApplicationIsConfigured is set to false, which SetupSocket does when the
        /// solution comes back Disabled.
        /// </summary>
        public event EventHandler OnConfigureRequired; // Event that gets fired when setup needs to reconfigure IPPF socket id.

        //holds simplified payment configurator settings
        SecurePayments.Framework.Persistence.ISettingsPersistence _instanceHandler = null;
        SecurePayments.Framework.Persistence.ISettingsPersistence _usersHandler = null;
        /// <summary>
        /// Either assigned through the ApplicationDefinition property or created by a logon method
        /// from the Application* fields. Once created it is kept, so later changes to
        /// ApplicationName and the other fields no longer reach it.
        /// </summary>
        SecurePayments.Framework.ApplicationDefinition _appDefinition = null;
        /// <summary>
        /// LogonNewPasswordNotRequired compares _applicationName to this value to tell whether the
        /// host ever set a name.
        /// </summary>
        private const string _defaultName = "New Payment Application";

        /// <summary>
        /// Filled by the out parameter of SetupProcessor.SetupSocket or ChangeIppfSocketId; it
        /// stays null until one of those calls returns.
        /// </summary>
        List<TxnClassTypePair> _actualSupportedTxns = null;
        /// <summary>
        /// Replaced by the result of each SetupProcessor call that returns a solution, and read by
        /// Logout, SetupSocket and the socket-id error handlers.
        /// </summary>
        PaymentSolution _paymentSolution = null;

        /// <summary>
        /// Every assignment rebuilds the panel state, even when the value does not change. Any mode
        /// other than the two logon modes shows the configure panel.
        /// </summary>
        public ControlMode ControlMode
        {
            get { return _controlMode; }
            set
            {
                _controlMode = value;

                if (value == ControlMode.Logon)
                {
                    this.confirmPwdLabel.Text = "Confirm Password";
                    this.logonPanel.BringToFront();
                    this.ConfirmNewPWDLabel.Visible = false;
                    this.confirmNewPasswordText.Visible = false;
                }
                else if (value == ControlMode.LogonNewPassword)
                {
                    // In this mode confirmPasswordText holds the new password, and
                    // LogonWithNewPassword checks it against confirmNewPasswordText.
                    this.confirmPwdLabel.Text = "New Password";
                    this.logonPanel.BringToFront();
                    this.ConfirmNewPWDLabel.Visible = true;
                    this.confirmNewPasswordText.Visible = true;
                }
                else
                    this.configurePanel.BringToFront();
            }
        }

        // Public methods

        // Function to logout of the session.
        public void Logout()
        {
            // Passes _paymentSolution as it stands, which remains null until a logon or the
            // PaymentSolution property sets it.
            SetupProcessor.Logout(this._paymentSolution);
        }

        // Function to operate on socket configuration.
        public void ConfigureSocket()
        {
            // OKButton_Click also ends up here whenever the control is not in one of the logon
            // modes.
            this.ChangeIppfSocketId();
        }

        /// <summary>
        /// Sets a value indicating whether the application has been configured.
        /// </summary>
        public bool ApplicationIsConfigured
        {
            // Write-only; it serves as a dispatcher. true raises OnSuccess and false raises
            // OnConfigureRequired, and nothing happens if the matching event has no subscribers.
            set
            {
                if (value)
                {
                    if (this.OnSuccess != null)
                    {
                        this.OnSuccess(this, new EventArgs());
                    }
                }
                else
                {
                    if (this.OnConfigureRequired != null)
                    {
                        this.OnConfigureRequired(this, new EventArgs());
                    }
                }
            }
        }
        // End public methods        

        /// <summary>
        /// Gets and sets the font.
        /// </summary>
        [Category("Payment Appearance")]
        public Font ControlFont
        {
            // Forwards to the inherited Font, which child controls without their own font follow;
            // passwordText sets its own font in InitializeComponent and so does not follow.
            get { return this.Font; }
            set { this.Font = value; }
        }

        /// <summary>
        /// Gets and sets the text color.
        /// </summary>
        [Category("Payment Appearance")]
        public System.Drawing.Color ControlForeColor
        {
            get { return this.ForeColor; }
            set { this.ForeColor = value; }
        }

        // Attributes for the logon panel.

        /// <summary>
        /// Gets and sets user name.
        /// </summary>
        [Category("Payment Application Logon Data")]
        public string Username
        {
            // Reads the text box directly, so the logon methods use whatever this property last
            // set or the user typed.
            get { return this.userNameText.Text; }
            set { this.userNameText.Text = value; }
        }

        /// <summary>
        /// Gets and sets user password.
        /// </summary>
        [Category("Payment Application Logon Data")]
        public string UserPassword
        {
            get { return this.passwordText.Text; }
            set { this.passwordText.Text = value; }
        }

        /// <summary>
        /// Gets and sets user password confirmation.  Normally this text is on a control that is hidden.
        /// </summary>
        [Category("Payment Application Logon Data")]
        public string UserPasswordConfirmation
        {
            // In LogonNewPassword mode this same box is relabelled and holds the new password
            // instead of a confirmation.
            get { return this.confirmPasswordText.Text; }
            set { this.confirmPasswordText.Text = value; }
        }

        // The following are parameters required to configure the payment framework but since they could largely be constants
        // if this were an actual app, they are preset with defaults that could be overridden with strings.

        /// <summary>
        /// Gets and sets the application name.
        /// </summary>
        [Category("Payment Application")]
        public string ApplicationName
        {
            // Used to build an ApplicationDefinition only when none has been assigned before the
            // first logon.
            get { return this._applicationName; }
            set { this._applicationName = value; }
        }

        /// <summary>
        /// Gets and sets the application description.
        /// </summary>
        [Category("Payment Application")]
        public string ApplicationDescription
        {
            get { return this._applicationDescription; }
            set { this._applicationDescription = value; }
        }

        /// <summary>
        /// Gets and sets executable path.
        /// </summary>
        [Category("Payment Application")]
        public string ExecutablePath
        {
            // Defaults to Application.ExecutablePath, read when the control is constructed.
            get { return this._applicationExecutionPath; }
            set { this._applicationExecutionPath = value; }
        }

        /// <summary>
        /// Gets and sets application help file location.
        /// </summary>
        [Category("Payment Application")]
        public string ApplicationHelpFileLocation
        {
            get { return this._applicationHelpFileLocation; }
            set { this._applicationHelpFileLocation = value; }
        }

        /// <summary>
        /// Gets and sets application show in list.
        /// </summary>
        [Category("Payment Application")]
        public bool ApplicationShowInList
        {
            get { return this._applicationShowInList; }
            set { this._applicationShowInList = value; }
        }

        /// <summary>
        /// Gets and sets the application using an application definition object.
        /// </summary>
        [Browsable(false)]
        public SecurePayments.Framework.ApplicationDefinition ApplicationDefinition
        {
            get { return _appDefinition; }
            set
            {
                // The setter runs InitializeControl at once, which reads Name from the new
                // definition.
                _appDefinition = value;
                this.InitializeControl();
            }
        }

        private void InitializeControl()
        {
            // Shows the confirm-password pair only for a first user. This matches
            // LogonNewPasswordNotRequired, which compares the password with its confirmation only
            // in that case.
            if (SetupProcessor.IsFirstUser(this._appDefinition.Name))
            {
                this.confirmPasswordText.Visible = true;
                this.confirmPwdLabel.Visible = true;
            }
            else
            {
                this.confirmPasswordText.Visible = false;
                this.confirmPwdLabel.Visible = false;
            }
        }

        /// <summary>
        /// Gets and sets list of transaction type expected to be supported.
        /// </summary>
        [Category("Payment Application"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<TxnClassTypePair> Expectations
        {
            // The list is passed to SetupProcessor.Logon, SetupPaymentSolution and
            // ChangeIppfSocketId. Content serialization makes the designer write out the items
            // rather than assign a new list.
            get { return this._expectations; }
            set { this._expectations = value; }
        }

        /// <summary>
        /// Gets and sets whether or not this is a basic credit card application.
        /// </summary>
        [Category("Payment Application")]
        public bool IsBasicCreditCard
        {
            get { return this._isBasicCreditCard; }
            set
            {
                this._isBasicCreditCard = value;
                // Only true has an effect, and setting false removes nothing. The two pairs are
                // added only to an empty list: if Expectations already holds one pair, nothing is
                // added, and a second true is also ignored because the list is no longer empty.
                if (value)
                {
                    if (this._expectations.Count == 0)
                    {
                        this._expectations.Add(new TxnClassTypePair("CREDIT", "AUTH"));
                        this._expectations.Add(new TxnClassTypePair("CREDIT", "RETURN"));
                    }
                }
            }
        }

        [Browsable(false)]
        public PaymentSolution PaymentSolution
        {
            get
            {
                return _paymentSolution;
            }
            set
            {
                _paymentSolution = value;

                // The socket id is copied into the text box only for a solution that is non-null
                // and configured; otherwise the box keeps its earlier text.
                if (_paymentSolution != null && _paymentSolution.Status != PaymentSolutionStatus.NotConfigured)
                    ippfSocketId.Text = _paymentSolution.ApplicationSession.Settings.IppfSocketId;
            }
        }

        /// <summary>
        /// This and NumDaysPassword come from the out parameters of SetupProcessor.Logon and stay 0
        /// until a logon call returns.
        /// </summary>
        [Browsable(false)]
        public int NumDaysRotation { get { return this._numDaysRotation; } }
        [Browsable(false)]
        public int NumDaysPassword { get { return this._numDaysPassword; } }
        /// <summary>
        /// Set by the out parameter of SetupProcessor.SetupSocket or ChangeIppfSocketId.
        /// </summary>
        [Browsable(false)]
        public bool CertReq { get { return this._certReq; } }
        [Browsable(false)]
        public List<TxnClassTypePair> ActualTransactionsSupported { get { return this._actualSupportedTxns; } }

        /// <summary>
        /// Gets and sets PTLS socket id for the card reader.
        /// </summary>
        [Category("Payment Application"), Browsable(false)]
        public string PtlsSocketIdStr
        {
            // Passed to SetupProcessor.SetupSocket when SetupSocket needs to configure the
            // solution.
            get { return this._ptlsSocketIdStr; }
            set { this._ptlsSocketIdStr = value; }
        }

        // End of configuration panel.

        /// <summary>
        /// Gets and sets IPPF socket id.
        /// </summary>
        [Browsable(false)]
        public string IPPFSocketId
        {
            // ChangeIppfSocketId trims this text before passing it on.
            get { return ippfSocketId.Text; }
            set { ippfSocketId.Text = value; }
        }

        /// <summary>
        /// Gets and sets application settings persistence handler for users file.
        /// </summary>
        [Browsable(false)]
        public ISettingsPersistence UsersHandler
        {
            get { return this._usersHandler; }
            set { this._usersHandler = value; }
        }

        /// <summary>
        /// Gets and sets application settings persistence handler for instance file.
        /// </summary>
        [Browsable(false)]
        public SecurePayments.Framework.Persistence.ISettingsPersistence InstanceHandler
        {
            get { return this._instanceHandler; }
            set { this._instanceHandler = value; }
        }

        /// <summary>
        /// Hides or shows the control panel holding the OK button.
        /// </summary>
        public bool ShowControlPanel
        {
            // InitializeComponent hides the panel, so the OK button stays invisible unless the
            // host sets this to true; otherwise the host must call Logon or ConfigureSocket
            // itself.
            get { return ControlPanel.Visible; }
            set { ControlPanel.Visible = value; }
        }

        // Private member data

        int _numDaysRotation = 0;
        int _numDaysPassword = 0;
        bool _certReq = false;

        bool _isBasicCreditCard = false; // True if this is a basic credit card application.

        string _applicationName = _defaultName;
        string _applicationDescription = "New Payment Application Description";
        /// <summary>
        /// Field initializers run before the constructor body, so this already holds the running
        /// executable's path when InitializeComponent runs.
        /// </summary>
        string _applicationExecutionPath = Application.ExecutablePath; // Usually yourmachine/yourcompany/yourproject/exe/debug/yourexecutable.exe
        string _applicationHelpFileLocation = ""; // Not required.
        bool _applicationShowInList = false;
        string _ptlsSocketIdStr = "";

        /// <summary>
        /// Starts as an empty list so that IsBasicCreditCard has something to add to; the
        /// Expectations setter can replace it.
        /// </summary>
        List<TxnClassTypePair> _expectations = new List<TxnClassTypePair>();

        /// <summary>
        /// The ControlMode setter is not run for this initial value. The logon panel still appears
        /// on top because InitializeComponent adds it to Controls before the configure panel, and
        /// earlier children are drawn in front.
        /// </summary>
        ControlMode _controlMode = ControlMode.Logon;

        #region Constructor and initialization
        /// <summary>
        /// Initializes a new instance of the SetupControl class.
        /// </summary>
        public SetupControl()
        {
            InitializeComponent();
        }
        #endregion


        /// <summary>
        /// Dispatches on the current mode; in Configure mode it does nothing.
        /// </summary>
        public void Logon()
        {
            if (_controlMode == ControlMode.Logon)
                LogonNewPasswordNotRequired();
            else if (_controlMode == ControlMode.LogonNewPassword)
                LogonWithNewPassword();
        }


        void LogonNewPasswordNotRequired()
        {
            // Both fields must be non-empty before any framework call is made.
            if (String.IsNullOrEmpty(passwordText.Text) || String.IsNullOrEmpty(userNameText.Text))
            {
                System.Windows.Forms.MessageBox.Show("You must enter user name and password.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string appName = _applicationName;

            // ApplicationName still at its default means the host never set it, so the first-user
            // check uses the name of the assigned ApplicationDefinition instead, when there is one.
            if (appName == _defaultName && _appDefinition != null)
                appName = _appDefinition.Name;

            // For example, with ApplicationName left at its default and a definition named "Shop",
            // the first-user check uses "Shop".
            if (SetupProcessor.IsFirstUser(appName))
            {
                if (!passwordText.Text.Equals(confirmPasswordText.Text))
                {
                    System.Windows.Forms.MessageBox.Show("Confirmed password does not match password.  Please enter again.", "Error",
                     MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The definition is built only when none was assigned, and it is kept for later
                // calls.
                if (null == _appDefinition)

                    _appDefinition = new ApplicationDefinition(_applicationName, _applicationDescription, _applicationHelpFileLocation, _applicationExecutionPath, _applicationShowInList);

                // The returned solution replaces _paymentSolution, and the out parameters fill the
                // two day counts.
                _paymentSolution = SetupProcessor.Logon(userNameText.Text, passwordText.Text, _appDefinition, _expectations, out _numDaysRotation, out _numDaysPassword, false);
                Cursor.Current = Cursors.Default;

                // SetupSocket runs only if Logon returned without throwing; every failure is
                // handled by the catch clauses below.
                this.SetupSocket();
            }
            catch (SecurePaymentPasswordComplexityException pce)
            {
                System.Windows.Forms.MessageBox.Show("Strong Password Required\r\n" + pce.Message, "Password Fails Complexity",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SecurePaymentUserAccountPasswordExpiredException ex)
            {
                System.Windows.Forms.MessageBox.Show("Your password has expired.  Please enter a new password.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The pair is made visible explicitly because InitializeControl may have hidden it
                // for a returning user, and the ControlMode setter does not change its visibility.
                this.confirmPasswordText.Visible = true;
                this.confirmPwdLabel.Visible = true;
                // Switching mode relabels the confirm box as "New Password" and shows the
                // confirm-new box, so the next Logon call goes to LogonWithNewPassword.
                this.ControlMode = ControlMode.LogonNewPassword;
            }
            catch (SecurePaymentUserAccountLockoutException ex)
            {
                System.Windows.Forms.MessageBox.Show("Your user account has been locked out.  You will need to wait 30 minutes before attempting to login.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SecurePaymentUserAccountException ex)
            {
                System.Windows.Forms.MessageBox.Show("Either the username or password is incorrect.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SecurePaymentPasswordChangeRequiredException ex)
            {
                System.Windows.Forms.MessageBox.Show("For security compliance, your password must be changed.  Please enter a new password.", "New Password Required",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.confirmPasswordText.Visible = true;
                this.confirmPwdLabel.Visible = true;
                this.ControlMode = ControlMode.LogonNewPassword;
            }
            catch (SecurePaymentMasterKeyExpiredException ex)
            {
                // The offline session is named after the definition, or after _applicationName
                // when the definition's name is empty.
                string offlineAppName = _appDefinition.Name;

                if (String.IsNullOrEmpty(offlineAppName))
                    offlineAppName = _applicationName;

                // Have to get back offline session credentials for rotation of key.
                OfflineSession os = SetupProcessor.GetOfflineSession(userNameText.Text, passwordText.Text, offlineAppName, "");

                try
                {
                    // After a successful rotation the user is only told to log in again; this
                    // handler does not retry the logon itself.
                    os.RotateKey();
                    System.Windows.Forms.MessageBox.Show("Successfully Rotated Master Encryption Key.  Please log in again.");
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (SecurePaymentEncryptionKeyExpiredException ex)
            {
                // Unlike the master-key branch, this one opens an offline session but rotates
                // nothing, and it leaves the rest to the host through OnError.
                string offlineAppName = _appDefinition.Name;

                if (String.IsNullOrEmpty(offlineAppName))
                    offlineAppName = _applicationName;

                // Have to get back offline session credentials for rotation of key.
                SetupProcessor.GetOfflineSession(userNameText.Text, passwordText.Text, offlineAppName, "");

                System.Guid keyId = ex.KeyId;

                if (this.OnError != null)
                {
                    this.OnError(this, new EventArgs());
                }
            }
            catch (Exception ee)
            {
                // Catch clauses are tried in order, so this one only receives exceptions that none
                // of the clauses above matched.
                System.Windows.Forms.MessageBox.Show("Unknown error has occurred.  " + ee.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// passwordText holds the current password, confirmPasswordText the new one, and
        /// confirmNewPasswordText its confirmation. The two new entries must match before anything
        /// is sent, and the call creates a payment solution first if it has none.
        /// </summary>
        void LogonWithNewPassword()
        {
            // Records whether this call created the solution. The master-key branch uses it to
            // choose which password opens the offline session and whether the application exits.
            bool populated = false;

            if (String.IsNullOrEmpty(confirmNewPasswordText.Text))
            {
                System.Windows.Forms.MessageBox.Show("You must enter new password.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // For example, "abc" in the new-password box with "abd" in the confirmation stops here
            // without any framework call.
            if (!confirmNewPasswordText.Text.Equals(confirmPasswordText.Text))
            {
                System.Windows.Forms.MessageBox.Show("Confirmed password does not match password.  Please enter again.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                if (null == _appDefinition)
                    _appDefinition = new ApplicationDefinition(_applicationName, _applicationDescription, _applicationHelpFileLocation, _applicationExecutionPath, _applicationShowInList);

                Cursor.Current = Cursors.WaitCursor;

                // The solution is still null if the earlier logon threw before returning, for
                // example because a password change was required, so one is set up here with empty
                // strings for the last two arguments.
                if (null == _paymentSolution)
                {
                    populated = true;
                    _paymentSolution = SetupProcessor.SetupPaymentSolution(_appDefinition, _expectations, "", "");
                }

                // This overload's return value is not assigned, so _paymentSolution stays the
                // object passed in, and SetupSocket then reads its status.
                SetupProcessor.Logon(userNameText.Text, passwordText.Text, confirmNewPasswordText.Text, _paymentSolution, out _numDaysRotation, out _numDaysPassword, false);
                Cursor.Current = Cursors.Default;

                this.SetupSocket();
            }
            catch (SecurePaymentPasswordComplexityException pce)
            {
                System.Windows.Forms.MessageBox.Show("Strong Password Required\r\n" + pce.Message, "Password Fails Complexity",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SecurePaymentUserAccountPasswordExpiredException ex)
            {
                System.Windows.Forms.MessageBox.Show("Your password has expired.  Please enter a new password.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.confirmPasswordText.Visible = true;
                this.confirmPwdLabel.Visible = true;
                this.ControlMode = ControlMode.LogonNewPassword;
            }
            catch (SecurePaymentUserAccountLockoutException ex)
            {
                System.Windows.Forms.MessageBox.Show("Your user account has been locked out.  You will need to wait 30 minutes before attempting to login.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SecurePaymentUserAccountException ex)
            {
                System.Windows.Forms.MessageBox.Show("Either the username or password is incorrect.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SecurePaymentPasswordChangeRequiredException ex)
            {
                System.Windows.Forms.MessageBox.Show("Your password must be changed.  Please enter a new password.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.confirmPasswordText.Visible = true;
                this.confirmPwdLabel.Visible = true;
                this.ControlMode = ControlMode.LogonNewPassword;
            }
            catch (SecurePaymentMasterKeyExpiredException ex)
            {
                string offlineAppName = _appDefinition.Name;

                if (String.IsNullOrEmpty(offlineAppName))
                    offlineAppName = _applicationName;

                // Have to get back offline session credentials for rotation of key.
                OfflineSession os;
                // When this call created the solution, the offline session is opened with the new
                // password; otherwise it uses the current one.
                if (populated)
                {
                    os = SetupProcessor.GetOfflineSession(userNameText.Text, confirmNewPasswordText.Text, offlineAppName, "");
                }
                else
                {
                    os = SetupProcessor.GetOfflineSession(userNameText.Text, passwordText.Text, offlineAppName, "");
                }

                try
                {
                    os.RotateKey();
                    if (populated)
                    {
                        System.Windows.Forms.MessageBox.Show("Successfully Changed Admin password and Rotated Master key. \r\nThe application will close so that you can log back in with the new password.");
                        // Application.Exit is used only after a successful rotation in the case
                        // where this call created the solution; the message tells the user to log
                        // back in with the new password.
                        System.Windows.Forms.Application.Exit();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Successfully Rotated Master Encryption Key.");
                    }

                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The event is raised after the rotation attempt, whether it succeeded or failed.
                if (this.OnError != null)
                {
                    this.OnError(this, new EventArgs());
                }
            }
            catch (SecurePaymentEncryptionKeyExpiredException ex)
            {
                // Same handling as the encryption-key branch of LogonNewPasswordNotRequired: it
                // opens an offline session with the current password and raises OnError.
                string offlineAppName = _appDefinition.Name;

                if (String.IsNullOrEmpty(offlineAppName))
                    offlineAppName = _applicationName;

                // Have to get back offline session credentials for rotation of key.
                SetupProcessor.GetOfflineSession(userNameText.Text, passwordText.Text, offlineAppName, "");

                System.Guid keyId = ex.KeyId;

                if (this.OnError != null)
                {
                    this.OnError(this, new EventArgs());
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void SetupSocket()
        {
            // A solution that is already NotSetup or Enabled needs no socket work and is reported
            // as configured at once. Every other status goes through SetupProcessor.SetupSocket
            // first.
            if (_paymentSolution.Status != PaymentSolutionStatus.NotSetup && _paymentSolution.Status != PaymentSolutionStatus.Enabled)
            {
                Cursor.Current = Cursors.WaitCursor;
                _paymentSolution = SetupProcessor.SetupSocket(_paymentSolution, _ptlsSocketIdStr, out _certReq, out _actualSupportedTxns);
                Cursor.Current = Cursors.Default;

                // The status after setup decides the outcome. NotSetup or Enabled registers for
                // admin query messages and reports success; Disabled asks for configuration;
                // InstanceCredentialsExpired tries an update. Any other status raises no event.
                if (_paymentSolution.Status == PaymentSolutionStatus.NotSetup || _paymentSolution.Status == PaymentSolutionStatus.Enabled)
                {
                    SetupProcessor.RegisterForAdminQueryMessages(_paymentSolution);

                    this.ApplicationIsConfigured = true;
                }
                else if (_paymentSolution.Status == PaymentSolutionStatus.Disabled)
                {
                    // OnConfigureRequired is raised before the switch to the configure panel, so
                    // its handlers still see the control in its logon mode.
                    this.ApplicationIsConfigured = false;
                    this.ControlMode = ControlMode.Configure;
                }
                else if (_paymentSolution.Status == PaymentSolutionStatus.InstanceCredentialsExpired)
                {
                    try
                    {
                        // If UpdateConfiguration throws, ApplicationIsConfigured is not set, so
                        // neither OnSuccess nor OnConfigureRequired is raised.
                        SetupProcessor.UpdateConfiguration(true, _paymentSolution);
                        this.ApplicationIsConfigured = true;
                    }
                    catch (Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show("An error has occurred while udpating configuration.  " + e.StackTrace);
                    }

                }
            }
            else
            {
                this.ApplicationIsConfigured = true;
            }
        }

        void ChangeIppfSocketId()
        {
            try
            {
                // Only null or empty text is refused here; the text is trimmed afterwards, so an
                // entry of spaces passes this check and reaches the call as an empty string.
                if (String.IsNullOrEmpty(ippfSocketId.Text))
                {
                    MessageBox.Show("You must first enter an IPPF Socket Id.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                _paymentSolution = SetupProcessor.ChangeIppfSocketId(this.ippfSocketId.Text.Trim(), _expectations, _paymentSolution, out _certReq, out _actualSupportedTxns);
                Cursor.Current = Cursors.Default;

                // Unlike SetupSocket, this also accepts Simulated as a usable status.
                if (_paymentSolution.Status == PaymentSolutionStatus.NotSetup || _paymentSolution.Status == PaymentSolutionStatus.Enabled ||
                    _paymentSolution.Status == PaymentSolutionStatus.Simulated)
                {
                    SetupProcessor.RegisterForAdminQueryMessages(_paymentSolution);

                    // OnSuccess is raised before the credentials are checked, so its handlers run
                    // before any of the warning boxes below appear.
                    this.ApplicationIsConfigured = true;

                    bool isCertReq = false;
                    bool isIppfReq = false;
                    bool isSpReq = false;
                    // Fills the three flags by reference; each one that comes back true shows its
                    // own warning.
                    _paymentSolution.ValidateCredentials(ref isCertReq, ref isIppfReq, ref isSpReq);

                    if (isCertReq)
                        System.Windows.Forms.MessageBox.Show("Warning:  This service requires a business certificate.  Your application will need to get and set the socket certificate.", "Certificate Warning",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    if (isIppfReq)
                    {
                        System.Windows.Forms.MessageBox.Show("Warning:  This service requires IPPF Platform credentials.  Your application will need to get and set the username and password to the IP Commerce Platform.", "IPPF Credentials Warning",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        // Each service the framework lists gets the same fixed username and
                        // password, as the warning text above tells the user.
                        List<string> servicesWithCreds = SetupProcessor.ServicesThatRequirePlatformCredentials(_paymentSolution);
                        foreach (string s in servicesWithCreds)
                            SetupProcessor.SetPlatformCredentials(_paymentSolution, s, "myUsername", "P@ssword");
                    }

                    if (isSpReq)
                    {
                        System.Windows.Forms.MessageBox.Show("Warning:  This service requires credentials.  Your application will need to get and set the username and password for the service provider.  Test values have been set for you in this demo application.", "Service Provider Credentials Warning",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        // The same fixed values are set for each service that requires provider
                        // credentials.
                        List<string> servicesWithCreds = SetupProcessor.ServicesThatRequireProviderCredentials(_paymentSolution);
                        foreach (string s in servicesWithCreds)
                            SetupProcessor.SetServiceProviderCredential(_paymentSolution, s, "myUsername", "P@ssword");
                    }
                }
                else if (_paymentSolution.Status == PaymentSolutionStatus.Disabled)
                {
                    // A Disabled result only shows a message; no event is raised and the mode is
                    // unchanged, so the user can enter another id.
                    MessageBox.Show("None of the expected transaction types are supported.  Please enter another IPPF Socket Id.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch (SecurePaymentSocketConfigurationFailedException sce)
            {
                MessageBox.Show("Error:  " + sce.InnerException.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Puts the socket id stored in the solution's settings back into the box, so it
                // stops showing the id that was rejected.
                this.ippfSocketId.Text = _paymentSolution.ApplicationSession.Settings.IppfSocketId;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error:  " + e.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Does the same restore for any other failure.
                this.ippfSocketId.Text = _paymentSolution.ApplicationSession.Settings.IppfSocketId;
            }
        }

        /// <summary>
        /// Routes the OK button by mode: either logon mode calls Logon, and every other mode
        /// configures the socket.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            if ((this.ControlMode == ControlMode.Logon) || (this.ControlMode == ControlMode.LogonNewPassword))
                Logon();
            else
                ConfigureSocket();
        }

        #region Component Designer generated code

        /// <summary>
        /// Container for designer components; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TextBox ippfSocketId;
        private Label label2;
        private Panel logonPanel;
        /// <summary>
        /// These boxes and labels are public, so a host can read or restyle them directly as well
        /// as through the properties above.
        /// </summary>
        public TextBox passwordText;
        public TextBox userNameText;
        private Panel configurePanel;
        public TextBox confirmPasswordText;
        public Label userNameLabel;
        public Label pwdLbl;
        public TextBox confirmNewPasswordText;
        public Label ConfirmNewPWDLabel;
        public Label confirmPwdLabel;
        private Panel ControlPanel;
        private Button OKButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose; the base call then disposes the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The logon and configure panels are placed at nearly the same position, so only the one
        /// the ControlMode setter brings to the front is visible. Layout is suspended while the
        /// children are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.ippfSocketId = new TextBox();
            this.label2 = new Label();
            this.logonPanel = new Panel();
            this.confirmNewPasswordText = new TextBox();
            this.ConfirmNewPWDLabel = new Label();
            this.confirmPasswordText = new TextBox();
            this.confirmPwdLabel = new Label();
            this.passwordText = new TextBox();
            this.pwdLbl = new Label();
            this.userNameText = new TextBox();
            this.userNameLabel = new Label();
            this.configurePanel = new Panel();
            this.ControlPanel = new Panel();
            this.OKButton = new Button();
            this.logonPanel.SuspendLayout();
            this.configurePanel.SuspendLayout();
            this.ControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ippfSocketId
            // 
            this.ippfSocketId.Location = new Point(10, 88);
            this.ippfSocketId.Name = "ippfSocketId";
            this.ippfSocketId.Size = new Size(158, 20);
            this.ippfSocketId.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 70);
            this.label2.Name = "label2";
            this.label2.Size = new Size(79, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "IPPF Socket Id";
            // 
            // logonPanel
            // 
            this.logonPanel.BackColor = Color.Transparent;
            this.logonPanel.Controls.Add(this.confirmNewPasswordText);
            this.logonPanel.Controls.Add(this.ConfirmNewPWDLabel);
            this.logonPanel.Controls.Add(this.confirmPasswordText);
            this.logonPanel.Controls.Add(this.confirmPwdLabel);
            this.logonPanel.Controls.Add(this.passwordText);
            this.logonPanel.Controls.Add(this.pwdLbl);
            this.logonPanel.Controls.Add(this.userNameText);
            this.logonPanel.Controls.Add(this.userNameLabel);
            this.logonPanel.Location = new Point(3, 3);
            this.logonPanel.Name = "logonPanel";
            this.logonPanel.Size = new Size(178, 206);
            this.logonPanel.TabIndex = 16;
            // 
            // confirmNewPasswordText
            // 
            this.confirmNewPasswordText.Location = new Point(11, 175);
            this.confirmNewPasswordText.Name = "confirmNewPasswordText";
            this.confirmNewPasswordText.Size = new Size(158, 20);
            this.confirmNewPasswordText.TabIndex = 19;
            this.confirmNewPasswordText.UseSystemPasswordChar = true;
            this.confirmNewPasswordText.Visible = false;
            // 
            // ConfirmNewPWDLabel
            // 
            this.ConfirmNewPWDLabel.AutoSize = true;
            this.ConfirmNewPWDLabel.Location = new Point(11, 157);
            this.ConfirmNewPWDLabel.Name = "ConfirmNewPWDLabel";
            this.ConfirmNewPWDLabel.Size = new Size(116, 13);
            this.ConfirmNewPWDLabel.TabIndex = 18;
            this.ConfirmNewPWDLabel.Text = "Confirm New Password";
            this.ConfirmNewPWDLabel.Visible = false;
            // 
            // confirmPasswordText
            // 
            this.confirmPasswordText.Location = new Point(11, 125);
            this.confirmPasswordText.Name = "confirmPasswordText";
            this.confirmPasswordText.Size = new Size(158, 20);
            this.confirmPasswordText.TabIndex = 17;
            this.confirmPasswordText.UseSystemPasswordChar = true;
            // 
            // confirmPwdLabel
            // 
            this.confirmPwdLabel.AutoSize = true;
            this.confirmPwdLabel.Location = new Point(11, 107);
            this.confirmPwdLabel.Name = "confirmPwdLabel";
            this.confirmPwdLabel.Size = new Size(91, 13);
            this.confirmPwdLabel.TabIndex = 16;
            this.confirmPwdLabel.Text = "Confirm Password";
            // 
            // passwordText
            // 
            this.passwordText.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.passwordText.Location = new Point(11, 77);
            this.passwordText.Name = "passwordText";
            this.passwordText.Size = new Size(159, 21);
            this.passwordText.TabIndex = 15;
            this.passwordText.UseSystemPasswordChar = true;
            // 
            // pwdLbl
            // 
            this.pwdLbl.AutoSize = true;
            this.pwdLbl.Location = new Point(11, 59);
            this.pwdLbl.Name = "pwdLbl";
            this.pwdLbl.Size = new Size(53, 13);
            this.pwdLbl.TabIndex = 14;
            this.pwdLbl.Text = "Password";
            // 
            // userNameText
            // 
            this.userNameText.Location = new Point(11, 29);
            this.userNameText.Name = "userNameText";
            this.userNameText.Size = new Size(159, 20);
            this.userNameText.TabIndex = 13;
            // 
            // userNameLabel
            // 
            this.userNameLabel.AutoSize = true;
            this.userNameLabel.Location = new Point(11, 12);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new Size(60, 13);
            this.userNameLabel.TabIndex = 12;
            this.userNameLabel.Text = "User Name";
            // 
            // configurePanel
            // 
            this.configurePanel.BackColor = Color.Transparent;
            this.configurePanel.Controls.Add(this.ippfSocketId);
            this.configurePanel.Controls.Add(this.label2);
            this.configurePanel.Location = new Point(3, 4);
            this.configurePanel.Name = "configurePanel";
            this.configurePanel.Size = new Size(178, 194);
            this.configurePanel.TabIndex = 17;
            // 
            // ControlPanel
            // 
            this.ControlPanel.Controls.Add(this.OKButton);
            this.ControlPanel.Location = new Point(4, 212);
            this.ControlPanel.Name = "ControlPanel";
            this.ControlPanel.Size = new Size(179, 32);
            this.ControlPanel.TabIndex = 18;
            this.ControlPanel.Visible = false;
            // 
            // OKButton
            // 
            this.OKButton.Location = new Point(9, 6);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // SetupControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.ControlPanel);
            this.Controls.Add(this.logonPanel);
            this.Controls.Add(this.configurePanel);
            this.Name = "SetupControl";
            this.Size = new Size(183, 248);
            this.logonPanel.ResumeLayout(false);
            this.logonPanel.PerformLayout();
            this.configurePanel.ResumeLayout(false);
            this.configurePanel.PerformLayout();
            this.ControlPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
