/*
 * Hosts the entry fields for a stored-value card transaction and sends its requests. An
 * SVAPaymentData object holds the payment values; the properties write it directly, and the text
 * boxes are bound to it once PaymentSolution is assigned. Each Send method clears the shared
 * status fields and calls the matching SVAProcessor operation, using either the bound data or a
 * serialized earlier transaction plus a diff object. It records success args, validation results,
 * service-provider errors or an exception message, and ProcessResults turns that state into an
 * OnSuccess or OnError event. Every Send casts PaymentSolution to the framework's PaymentSolution
 * before passing it on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Globalization;

using System.Xml.Schema;

using SecurePayments.Schema;
using SecurePayments.Schema.Messaging.Service.StoredValue.SVADom;

using Ptls.XmlDataValidator.Engine;

using QuavaNor.Common;
using SPFramework = SecurePayments.Framework;

namespace QuavaNor.TransactionProcessing.SVAProcessing
{
    public partial class SVAControl : UserControl
    {
        #region Events

        /// <summary>
        /// Raised by ProcessResults with the SuccessArgs from the processor, but only when the last
        /// send produced non-null success args.
        /// </summary>
        public event SuccessEventHandler OnSuccess;
        /// <summary>
        /// Raised by ProcessResults with an ErrorArgs tagged "SVA" and the transaction type. One
        /// failed send can raise it twice, for validation and then for send or service-provider
        /// errors.
        /// </summary>
        public event ErrorEventHandler OnError;

        #endregion

        /// <summary>
        /// Kept as object so it can be set from the designer. Each Send casts it to
        /// SecurePayments.Framework.PaymentSolution inside its try block, so a value of another
        /// type ends up reported as a send error.
        /// </summary>
        private object _paymentSolution;
        /// <summary>
        /// Single payment record that is shared by the bindings, the properties and the Send
        /// methods that take no serialized transaction. It is created once and never replaced, so
        /// bindings made in SetupControlBindings stay attached to the same object.
        /// </summary>
        private SVAPaymentData _paymentData = new SVAPaymentData();
        /// <summary>
        /// Holds the same list reference that ConsumerDataInfoList stores into _paymentData.
        /// </summary>
        private List<ConsumerDataInfo> _consumerDataInfo = new List<ConsumerDataInfo>();

        #region Constructor, Properties

        public SVAControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the combo box text is set there. The combo
            // box selects nothing at start, so SelectedIndexChanged never fires for the default
            // and this line gives CVDataInd its first value.
            _paymentData.CVDataInd = (CVDataInd)Enum.Parse(typeof(CVDataInd), cardCVDataInd.Text);
        }

        [Category("Payment Processing")]
        public object PaymentSolution
        {
            get
            {
                return _paymentSolution;
            }
            set
            {
                // Bindings are cleared before they are set up again because adding a second
                // binding for the same property of a control throws, so PaymentSolution can be
                // assigned more than once. The text boxes get their bindings only here, so the
                // setters that call ReadValue refresh the display only once PaymentSolution is set.
                _paymentSolution = value;
                this.ClearControlBindings();
                this.SetupControlBindings();
            }
        }

        #region Payment Data

        [Category("Payment Data")]
        public string TransactionId
        {
            get
            {
                return _paymentData.TransactionId;
            }
            set
            {
                // Null or empty input is ignored, so the current transaction id cannot be cleared
                // through this property.
                if (String.IsNullOrEmpty(value)) return;
                _paymentData.TransactionId = value;
            }
        }

		[Category("Payment Data")]
		public string AcquirerId
		{
			get
			{
                return _paymentData.AcquirerId;
			}
			set
			{
                // Null or empty input is ignored here as well, so the previous acquirer id is
                // kept.
                if (String.IsNullOrEmpty(value)) return;
                _paymentData.AcquirerId = value;
			}
		}

        [Category("Payment Data")]
        public decimal Amount
        {
            get
            {
                return _paymentData.Amt;
            }
            set
            {
                // Zero is treated as "no value" and ignored, so Amount cannot be reset to 0
                // through this setter; the amount text box can still write 0 through its binding.
                if (value == 0) return;
                _paymentData.Amt = value;
                // ReadValue pulls the new Amt from _paymentData into the text box through the
                // Format handler. For example, 25 shows as "$25.00" in a dollar culture.
                if (this.svaCardAmount.DataBindings["Text"] != null) this.svaCardAmount.DataBindings["Text"].ReadValue();
            }
        }

        [Category("Payment Data")]
        public string ClerkId
        {
            get
            {
                return _paymentData.ClerkId;
            }
            set
            {
                // Null or empty input is ignored, so a clerk id already typed or set stays in
                // place.
                if (String.IsNullOrEmpty(value)) return;
                _paymentData.ClerkId = value;
                if (this.svaClerkID.DataBindings["Text"] != null) this.svaClerkID.DataBindings["Text"].ReadValue();
            }
        }

        [Category("Payment Data")]
        public string AccountNumber
        {
            get
            {
                return _paymentData.AcctNumber;
            }
            set
            {
                // Always kept, as Amount is; before PaymentSolution has been set there are no
                // bindings to refresh.
                _paymentData.AcctNumber = value;
                // Only one binding is ever added to this box, so index 0 is the "Text" binding on
                // AcctNumber.
                if (svaAccountNumber.DataBindings.Count == 0) return;
                this.svaAccountNumber.DataBindings[0].ReadValue();
            }
        }

        [Category("Payment Data")]
        public List<ConsumerDataInfo> ConsumerDataInfoList
        {
            get { return _paymentData.ConsumerDataInfoList; }
            // Both fields receive the same list instance, so later changes to the caller's list
            // are seen by _paymentData without setting the property again.
            set { _paymentData.ConsumerDataInfoList = value; _consumerDataInfo = value; }
        }

        [Category("Payment Data")]
        public System.DateTime Expiration
        {
            get { return _paymentData.Expiration; }
            // Setting the picker text can raise ValueChanged, which stores a date parsed from the
            // short-date string with no time part. Assigning value afterwards overwrites that with
            // the exact DateTime passed in.
            set { this.cardExpiration.Text = value.ToShortDateString(); _paymentData.Expiration = value; }
        }

        #endregion

        #region Payment Appearance 

        [Category("Payment Appearance")]
        public Boolean ShowTransactionGroup
        {
            get
            {
                // Control.Visible reads false while the control or any parent is hidden, so this
                // can return false even after being set to true.
                return this.transactionInfo.Visible;
            }
            set
            {
                this.transactionInfo.Visible = value;
            }
        }

        [Category("Payment Appearance")]
        public Boolean ShowBalanceTransferInfo
        {
            get
            {
                // Like ShowTransactionGroup, this reflects effective visibility, which includes
                // the parent's visibility.
                return this.balanceTransferInfo.Visible;
            }
            set
            {
                this.balanceTransferInfo.Visible = value;
            }
        }

        [Category("Payment Data")]
        public string BalanceTransferFromAccount
        {
            get
            {
                // This text box has no binding and no field in _paymentData, so the value lives
                // only in the control.
                return this.balanceTransferAcctFrom.Text;
            }
            set
            {
                this.balanceTransferAcctFrom.Text = value;
            }
        }


        #endregion

        #region Activate

        public void SendActivate()
        {
            // Resets the static status fields, so results from an earlier send cannot leak into
            // this one.
            ClearStatusArgs();

            try
            {
                // The wait cursor is reset on every path: after the call, in both catch blocks and
                // again in ProcessResults.
                this.Cursor = Cursors.WaitCursor;

                // Sends the bound _paymentData. The processor writes its results straight into the
                // static fields through the out arguments.
                SVAProcessor.ProcessActivate(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                // Success depends only on getting success args back. A call that returns normally
                // with null success args keeps the flag false, and ProcessResults then reports any
                // service-provider errors.
                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                // The validation result goes to ProcessResults, which marks the offending controls
                // through ProcessErrors and raises OnError with ErrorType.Validation.
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                // Any other exception, such as a failed cast of _paymentSolution, becomes a
                // one-item send-error list holding the exception message.
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }
            // The label passed here becomes ErrorArgs.TxnType when the send fails.
            ProcessResults("ACTIVATE");
        }

        #endregion

        #region Redeem

        public void SendRedeem(string serializedTransaction, SVARedeemFromActivate diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Redeem works from a serialized earlier transaction plus a diff object, not from
                // _paymentData, so the bound fields are not used for this request.
                SVAProcessor.ProcessRedeem(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("REDEEM");
        }

        #endregion

        #region Void

        public void SendVoid(string serializedTransaction, SVAVoidFromRedeemOrActivate diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Void also uses the serialized transaction and diff object, so values edited in
                // the bound text boxes do not reach this request.
                SVAProcessor.ProcessVoid(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("VOID");
        }
        #endregion

        #region Batch
        public void SendBatch()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Batch sends the bound _paymentData, as Activate does.
                SVAProcessor.ProcessBatch(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("BATCH");
        }

        #endregion

        #region Deactivate -- after activate

        public void SendDeactivate()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // This overload sends the current bound _paymentData. The overload below works
                // from a serialized activate transaction instead.
                SVAProcessor.ProcessDeactivate(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("DEACTIVATE");
        }

        public void SendDeactivate(string serializedTransaction, SVADeactivateFromActivate diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Both Deactivate overloads report under the same "DEACTIVATE" transaction type.
                SVAProcessor.ProcessDeactivate(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("DEACTIVATE");
        }

        #endregion

        #region Balance Transfer

        public void SendBalTxfr(string serializedTransaction, SVABalTxfrFromActivate diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // The balance-transfer request is built from the serialized transaction and the
                // diff object. Nothing here copies BalanceTransferFromAccount into diffObject.
                SVAProcessor.ProcessBalTxfr(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("BALTXFR");
        }

        #endregion

        #region Reversal

        public void SendReversal(string serializedTransaction, SVAReversal diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Reversal uses the serialized transaction and diff object and is reported as
                // "REVERSAL".
                SVAProcessor.ProcessReversal(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("REVERSAL");
        }

        #endregion

        #region BalInq

        public void SendBalInq(string serializedTransaction, SVABalInq diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // The serialized overload of balance inquiry. SendBalInq() below sends
                // _paymentData instead, and both report as "BALINQ".
                SVAProcessor.ProcessBalInq(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("BALINQ");
        }

        public void SendBalInq()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Sends the bound _paymentData, so the account number typed into the form is what
                // the inquiry uses.
                SVAProcessor.ProcessBalInq(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("BALINQ");
        }
        #endregion

        #region Reload

        public void SendReload(string serializedTransaction, SVAReload diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // Overwrites the diff object's amount with the control's current Amount before
                // sending. A null diffObject throws here and is reported as a send error.
                diffObject.Amt = this.Amount;

                SVAProcessor.ProcessReload(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);

                this.Cursor = Cursors.Default;

                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SPFramework.Exceptions.SecurePaymentMessageValidationException e)
            {
                // Handle Validation errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception error)
            {
                // Handle other errors
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(error.Message);
                __successArgs = null;
            }

            ProcessResults("RELOAD");

        }
        #endregion



        #endregion



        #region Local Variables

        #region Status args

        /// <summary>
        /// All five status fields are static, so every SVAControl instance shares them. A send on
        /// one instance resets and overwrites the state another instance would read in
        /// ProcessResults.
        /// </summary>
        static bool __transactionSuccessful = false;
        static SuccessArgs __successArgs = null;
        static SPErrorArgs __serviceProviderErrors = null;
        static List<string> __sendErrors = null;
        /// <summary>
        /// Set only from SecurePaymentMessageValidationException.Result. It stays null otherwise,
        /// and ProcessResults uses that null to skip the validation branch.
        /// </summary>
        static ValidationResult __validationErrors;

        #endregion

        #endregion

        #region Methods

        #region ProcessResults

        /// <summary>
        /// Checks the state of the status variables to update the UI
        /// </summary>
        private void ProcessResults(string txnType)
        {

            // Repeats the cursor reset done in the Send methods, so the cursor is restored even on
            // paths that reached here without it.
            this.Cursor = Cursors.Default;

            if (__transactionSuccessful)
            {
                if (OnSuccess != null)
                {
                    this.OnSuccess(this, __successArgs);
                }
            }
            else
            {
                if (OnError != null)
                {
                    // One ErrorArgs object is reused for every OnError raised here. A second raise
                    // therefore still carries the ValidationError from the first.
                    ErrorArgs errorArgs = new ErrorArgs();
                    errorArgs.TxnClass = "SVA";
                    errorArgs.TxnType = txnType;
                    if (__validationErrors != null)
                    {
                        // Runs before OnError is raised, so the error-provider marks are in place
                        // when handlers run.
                        ProcessErrors();
                        errorArgs.Error = ErrorArgs.ErrorType.Validation;
                        errorArgs.ValidationError = __validationErrors;
                        this.OnError(this, errorArgs);
                    }

                    // Send errors and service-provider errors exclude each other. Service-provider
                    // errors are reported only when no exception message was recorded.
                    if (__sendErrors != null)
                    {
                        errorArgs.Error = ErrorArgs.ErrorType.Send;
                        errorArgs.SendError = __sendErrors;
                        this.OnError(this, errorArgs);
                    }
                    else
                    {
                        if (__serviceProviderErrors != null)
                        {
                            errorArgs.Error = ErrorArgs.ErrorType.ServiceProvider;
                            errorArgs.ServiceProviderError = __serviceProviderErrors;
                            this.OnError(this, errorArgs);
                        }
                    }
                }

            }
        }

        private void ProcessErrors()
        {
            // Groups the validation errors into lists keyed by strings. Those keys are matched
            // against each control's Tag below.
            Dictionary<string, List<ValidationError>> errors = SVAProcessor.CreateValidationDictionary(__validationErrors);
            // Searches the control itself plus the card and transaction group boxes. Controls
            // inside balanceTransferInfo are not searched.
            foreach (Control ctrl in new Control[] { this, this.creditCardInfo, this.transactionInfo })
            {
                foreach (Control control in ctrl.Controls)
                {
                    string errorMessageString = "";
                    if (control is Label)
                    {
                        continue;
                    }

                    // Only controls with a Tag can be matched to a validation key. Untagged inputs
                    // get no error mark.
                    if (control.Tag == null) continue;

                    // set state of controls by its tag
                    if (errors.ContainsKey(control.Tag.ToString()))
                    {
                        foreach (ValidationError ve in errors[control.Tag.ToString()])
                        {
                            // All messages for one key are joined, one per line, into a single
                            // tooltip. For example, two rules on the same tag give
                            // "msg1\r\nmsg2\r\n" on Windows.
                            errorMessageString += ve.RuleMessage + Environment.NewLine;
                        }
                        // The ErrorProvider shows an icon next to the control with this text.
                        // Controls with no matching key keep whatever error text they already had.
                        this.errorProvider1.SetError(control, errorMessageString);
                    }
                }
            }

            string paymentData = "";
            string merchantSocketData = "";

            foreach (KeyValuePair<string, List<ValidationError>> kvp in errors)
            {
                foreach (ValidationError ve in kvp.Value)
                {
                    Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = ve.RuleLocationKey.ToArray();
                    // Sorts each error by the first node of its location path. Errors under
                    // MerchantData or SocketData are labelled "Common Configuration" and all
                    // others "Payment Data".
                    if (nodes[0].Element.Equals("MerchantData") || nodes[0].Element.Equals("SocketData"))
                    {
                        merchantSocketData += GetErrorString(ve, "Common Configuration");
                    }
                    else
                    {
                        paymentData += GetErrorString(ve, "Payment Data");
                    }
                }
            }

            string validationResultsString = "";

            // Payment-data errors come first in the combined text, followed by configuration
            // errors.
            if (!string.IsNullOrEmpty(paymentData)) validationResultsString += paymentData;
            if (!string.IsNullOrEmpty(merchantSocketData))
            {
                validationResultsString += merchantSocketData;
            }

            
            // ProcessResults calls this only for validation failures. The validation catch blocks
            // leave __sendErrors null, so this block is skipped on that path.
            if (__sendErrors != null)
            {
                if (!string.IsNullOrEmpty(validationResultsString)) validationResultsString += Environment.NewLine + Environment.NewLine;
                validationResultsString += "Non Validation Errors: " + Environment.NewLine;
                foreach (string error in __sendErrors)
                {
                    validationResultsString += error + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Get the validation result inforamtion
        /// </summary>
        private static string GetErrorString(ValidationError result, string errorType)
        {
            string validationResultString = "";
            string xmlPath = "";
            // A null error yields an empty string, so null entries add nothing to the combined
            // text.
            if (result != null)
            {
                xmlPath = "";
                if (result.RuleLocationKey != null)
                {
                    if (result.RuleLocationKey.IsDefined) xmlPath = result.RuleLocationKey.ToXpath();
                }

                // Each entry is three labelled lines followed by a blank line, for example "Error
                // Type:  Payment Data <ErrorType>", then "Rule Key:  …", then "Rule Message:  …".
                validationResultString = "Error Type:  " + errorType + " " + result.ErrorType + Environment.NewLine +
                                            "Rule Key:  " + result.RuleKey + Environment.NewLine +
                                            "Rule Message:  " + result.RuleMessage + Environment.NewLine + Environment.NewLine;
            }

            return validationResultString;
        }

        #endregion

        #region ClearStatusArgs

        /// <summary>
        /// Static because it resets the static status fields. Every Send calls it first, so the
        /// flag starts false and all results start null.
        /// </summary>
        private static void ClearStatusArgs()
        {
            __transactionSuccessful = false;
            __successArgs = null;
            __serviceProviderErrors = null;
            __sendErrors = null;
            __validationErrors = null;
        }

        #endregion

        #region SetupControlBindings

        private void SetupControlBindings()
        {
            // Each binding names a property of _paymentData; a misspelled name makes the Add call
            // throw. The default update mode writes typed text back when the control validates.
            this.txnId.DataBindings.Add(new Binding("Text", _paymentData, "TransactionId"));
            this.svaClerkID.DataBindings.Add(new Binding("Text", _paymentData, "ClerkId"));
            this.svaAccountNumber.DataBindings.Add(new Binding("Text", _paymentData, "AcctNumber"));
            // The CV data box is bound, while the CV indicator combo box is kept in sync by its
            // SelectedIndexChanged handler instead.
            this.cardCVData.DataBindings.Add(new Binding("Text", this._paymentData, "CVData"));

            Binding amountBinding = new Binding("Text", _paymentData, "Amt");
            // Parse and Format are attached before the binding is added, because adding it formats
            // the current Amt right away and that first display must already be currency text.
            amountBinding.Parse += this.CurrencyStringToDecimal;
            amountBinding.Format += this.DecimalToCurrencyString;
            // Amount's setter calls ReadValue on this binding by the key "Text", so it must stay
            // bound to the Text property.
            svaCardAmount.DataBindings.Add(amountBinding);
        }

        #endregion

        #region DecimalToCurrencyString

        /// <summary>
        /// Runs when Amt is pushed to the text box. With a culture using $, 1234.5 displays as
        /// "$1,234.50".
        /// </summary>
        private void DecimalToCurrencyString(object sender, ConvertEventArgs cevent)
        {
            // The method converts only to string type. Test this using the DesiredType.
            if (cevent.DesiredType != typeof(string)) return;
            // Use the ToString method to format the value as currency ("C").
            cevent.Value = (((decimal)cevent.Value).ToString("C2"));
        }

        #endregion

        #region CurrencyStringToDecimal

        /// <summary>
        /// Runs when typed text is written back to Amt. It parses as currency, formats to two
        /// decimals and parses again, which rounds the stored value to cents. For example,
        /// "$12.349" becomes 12.349, then "$12.35", then 12.35 in a dollar culture.
        /// </summary>
        private void CurrencyStringToDecimal(object sender, ConvertEventArgs cevent)
        {
            // The method converts back to decimal type only.
            if (cevent.DesiredType != typeof(decimal)) return;

            // Convert the string back to decimal.
            cevent.Value = Decimal.Parse(cevent.Value.ToString(), System.Globalization.NumberStyles.Currency);

            // The round trip through "C2" is what limits the stored amount to two decimal places.
            // The currency symbol and separators come from the current culture.
            cevent.Value = (((decimal)cevent.Value).ToString("C2"));

            cevent.Value = Decimal.Parse(cevent.Value.ToString(), System.Globalization.NumberStyles.Currency);


        }

        #endregion

        #region ClearControlBindings

        /// <summary>
        /// Removes the five bindings that SetupControlBindings adds. The balance-transfer box and
        /// the expiration picker are never bound, so they are left alone.
        /// </summary>
        private void ClearControlBindings()
        {
            this.txnId.DataBindings.Clear();
            this.svaClerkID.DataBindings.Clear();
            this.svaCardAmount.DataBindings.Clear();
            this.svaAccountNumber.DataBindings.Clear();
            this.cardCVData.DataBindings.Clear();
        }

        #endregion

        private void cardCVDataInd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enum.Parse requires each item's text to match a CVDataInd member name exactly. The
            // designer sets the initial text before this handler is attached, so the constructor
            // copies that text into CVDataInd.
            this._paymentData.CVDataInd = (CVDataInd)Enum.Parse(typeof(CVDataInd), ((ComboBox)sender).SelectedItem.ToString());
        }

        #region CardExpiration

        /// <summary>
        /// Keeps _paymentData.Expiration in step with the picker. Parsing the displayed short date
        /// drops the time part, and Expiration's setter overwrites the result right after setting
        /// the text.
        /// </summary>
        private void cardExpiration_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // A text that fails to parse is silently ignored, and Expiration keeps its
                // previous value.
                this._paymentData.Expiration = DateTime.Parse(this.cardExpiration.Text);
            }
            catch
            {
            }
        }

        #endregion

        #endregion



    }
}
