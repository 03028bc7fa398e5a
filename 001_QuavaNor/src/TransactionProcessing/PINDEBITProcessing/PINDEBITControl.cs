/*
 * A WinForms user control that gathers PIN debit card details into one PINDEBITPaymentData object
 * and sends authorization, return, reversal, balance inquiry and batch-open requests through
 * PINDEBITPaymentProcessor. The host sets properties that write straight into that object. On Load
 * the card number, batch id and amount boxes are bound to it, while the expiration, card type and
 * account type combos write to it through their change handlers. Each Send method clears the
 * shared static result fields, calls the processor synchronously under a wait cursor, and records
 * the success args, the validation result or the exception message. ProcessResults then raises
 * OnSuccess, OnBatchOpenSuccess or OnError, and validation failures also put error icons on card
 * controls matched by Tag. SetTransaction swaps in a data object rebuilt from a serialized
 * transaction and rebinds the boxes to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using Ptls.XmlDataValidator.Common;
using Ptls.XmlDataValidator.Engine;
using Ptls.XmlDataValidator.Engine.Response;

using SecurePayments.Framework;
using SecurePayments.Schema.Application.Rules.Common;
using SecurePayments.Schema.Configuration.Rules.BankCard.PinDebit;
using SecurePayments.Schema.Configuration.Rules.Common;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard;
using SecurePayments.Schema.Messaging.Service.Data;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    public partial class PINDEBITControl : UserControl
    {
        /// <summary>
        /// Model behind the bound boxes and most public properties. SetTransaction replaces this
        /// instance and rebinds, so property reads and writes always go to whichever instance is
        /// current.
        /// </summary>
        private PINDEBITPaymentData _paymentData = new PINDEBITPaymentData();
        private RestaurantData rd = new RestaurantData();
        private string _token = "";
        private string _secureSessionToken = "";
        /// <summary>
        /// Copy of the last BatchId set, kept outside _paymentData so SetupControlBindings can
        /// write it back into a freshly replaced data object.
        /// </summary>
        private string _batchId = "";
        /// <summary>
        /// Label of the last send (AUTH, REVERSAL, RETURN, BALINQ or BATCHOPEN), copied into
        /// ErrorArgs.TxnType by ProcessResults.
        /// </summary>
        private string _txnType;
        /// <summary>
        /// Held as object and cast to PaymentSolution on every read and every processor call.
        /// </summary>
        private object _paymentSolution;
        private bool _showCVData = true;
        private bool _showCustPresentFlag = true;
        /// <summary>
        /// Kept alongside _paymentData.IndustryType. The getter reads this field, so it keeps its
        /// value when SetTransaction replaces the data object.
        /// </summary>
        private IndustryType _industryType;
        private CardTypeValidation _cardTypeValidation = CardTypeValidation.CalculateAndShow;
        private string _processingMessage = "Processing...";
        private string _slideMessage = "Slide Payment Card";
        /// <summary>
        /// Result state of a send lives in static fields (these and those declared after
        /// returnAmt_Validating), so all instances of the control share one set; ClearStatusArgs
        /// resets most of it at the start of each send.
        /// </summary>
        private static List<string> __sendErrors;
        private static ValidationResult __validationErrors;
        /// <summary>
        /// Static copy written by the SecureSessionToken setter, so it holds the value last set on
        /// any instance.
        /// </summary>
        private static string __idtAuthToken;
        private static PinDebitReversalFromAuth __reversalDiffObject;

        private const string __dummyPAN = "8584848484848484";
        private const string __dummyCardholderName = "Joe Jones";
        private const string __dummyExpiration = "1011";
        private const string __dummyTrack1 = "B8584848484848484^JONES/JOE ^1102000000000000000000000000000";


        public PINDEBITControl()
        {
            InitializeComponent();
        }

        #region Events
        //Events
        public event SuccessEventHandler OnSuccess;
        /// <summary>
        /// Raised from ProcessResults; a single failed send can raise it twice, as described there.
        /// </summary>
        public event ErrorEventHandler OnError;
        public event BatchOpenSuccessEventHandler OnBatchOpenSuccess;
        #endregion

        #region public properties
        [Category("Payment Processing")]
        public PaymentSolution PaymentSolution
        {
            // Casts the stored object on each read.
            get { return (PaymentSolution)_paymentSolution; }
            set { _paymentSolution = value; }
        }


        [Category("Payment Data")]
        public string Token
        {
            get
            {
                return _token;
            }
            set
            {
                _token = value;

                // A non-empty token hides the card number and card type inputs and relabels the
                // number caption. Null or empty restores the manual-entry layout.
                if (!string.IsNullOrEmpty(_token))
                {
                    cardNumberLabel.Text = "Card Token Being Used";
                    cardNumber.Visible = false;
                    cardType.Visible = false;
                    CardTypeComboLabel.Visible = false;
                }
                else
                {
                    cardNumberLabel.Text = "Card Number";
                    cardNumber.Visible = true;
                    cardType.Visible = true;
                    CardTypeComboLabel.Visible = true;

                }
            }
        }
        [Category("Payment Data")]
        public string SecureSessionToken
        {
            get
            {
                return _secureSessionToken;
            }
            set
            {
                _secureSessionToken = value;
                // The instance field and the shared static field are both updated; the reversal
                // and return overloads pass the instance field to the processor.
                __idtAuthToken = _secureSessionToken;
            }
        }

        [Category("Payment Processing")]
        public IndustryType IndustryType
        {
            get { return _industryType; }
            set
            {
                // The data object and the local field are written together so the getter and the
                // outgoing request agree until the data object is replaced.
                _paymentData.IndustryType = value;
                _industryType = value;
            }
        }

        [Category("Payment Data")]
        public AcctType AcctType
        {
            get { return _paymentData.AcctType; }
            set { _paymentData.AcctType = value; }
        }

        [Category("Payment Data")]
        public string KeySerialNum
        {
            get { return _paymentData.KeySerialNum; }
            set { _paymentData.KeySerialNum = value; }
        }

        [Category("Payment Data")]
        public string InvoiceNumber
        {
            get { return _paymentData.InvNum; }
            set { _paymentData.InvNum = value; }
        }
        [Category("Payment Data")]
        public string TrackData
        {
            get { return _paymentData.TrackData; }
            set { _paymentData.TrackData = value; }
        }

        #endregion

        #region public methods
        //public methods
        public void SendAuth()
        {
            // Shared results are cleared first, so args or errors left over from an earlier send
            // cannot be reported for this one.
            ClearStatusArgs();
            _txnType = "AUTH";
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Runs synchronously on the calling thread under the wait cursor; the out
                // arguments write straight into the static result fields.
                PINDEBITPaymentProcessor.ProcessAuth(_paymentData,
                    (PaymentSolution)_paymentSolution, out __successArgs,
                    out __serviceProviderErrors);
                this.Cursor = Cursors.Default;
                // Success means only that success args came back. If they are null, the flag stays
                // false and ProcessResults reports whatever provider errors were returned.
                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }


            }
            catch (SecurePayments.Framework.Exceptions.SecurePaymentMessageValidationException e)
            {

                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                // The validator's result is kept for ProcessErrors and for the Validation error
                // event.
                __validationErrors = e.Result;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                // Any other exception becomes a one-item Send error list holding its message.
                __sendErrors = new List<string>();
                __sendErrors.Add(e.Message);
                __successArgs = null;
            }
            // Called on every path, success or caught failure, to turn the recorded results into
            // events.
            ProcessResults();
        }

        /// <summary>
        /// Unlike SendAuth, builds the request from a serialized earlier transaction, its diff
        /// object and the secure session token rather than from _paymentData. Results flow through
        /// the same static fields and ProcessResults.
        /// </summary>
        public void SendReversal(string serializedTransaction, PinDebitReversalFromAuth diffObject)
        {
            ClearStatusArgs();
            _txnType = "REVERSAL";
            try
            {
                this.Cursor = Cursors.WaitCursor;
                PINDEBITPaymentProcessor.ProcessReversal(serializedTransaction, diffObject, _secureSessionToken,
                    (PaymentSolution)_paymentSolution, out __successArgs,
                    out __serviceProviderErrors);
                this.Cursor = Cursors.Default;
                if (__successArgs != null)
                    __transactionSuccessful = true;

            }
            catch (SecurePayments.Framework.Exceptions.SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(e.Message);
                __successArgs = null;
            }
            ProcessResults();

        }

        /// <summary>
        /// Sends a return built from the current _paymentData, with the same result handling as
        /// SendAuth.
        /// </summary>
        public void SendReturn()
        {
            ClearStatusArgs();
            _txnType = "RETURN";
            try
            {
                this.Cursor = Cursors.WaitCursor;
                PINDEBITPaymentProcessor.ProcessReturn(_paymentData,
                    (PaymentSolution)_paymentSolution, out __successArgs,
                    out __serviceProviderErrors);
                this.Cursor = Cursors.Default;
                if (__successArgs != null)
                    __transactionSuccessful = true;


            }
            catch (SecurePayments.Framework.Exceptions.SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(e.Message);
                __successArgs = null;
            }
            ProcessResults();
        }

        /// <summary>
        /// Overload that builds the return from a serialized transaction, a diff object and the
        /// secure session token instead of _paymentData.
        /// </summary>
        public void SendReturn(string serializedTransaction, PinDebitReturnFromAuth diffObject)
        {
            ClearStatusArgs();
            _txnType = "RETURN";
            try
            {
                this.Cursor = Cursors.WaitCursor;
                PINDEBITPaymentProcessor.ProcessReturn(serializedTransaction, diffObject, _secureSessionToken,
                                    (PaymentSolution)_paymentSolution, out __successArgs,
                                    out __serviceProviderErrors);
                this.Cursor = Cursors.Default;
                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePayments.Framework.Exceptions.SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(e.Message);
                __successArgs = null;
            }
            ProcessResults();
        }
        /// <summary>
        /// Sends a balance inquiry built from _paymentData, with the same result handling as
        /// SendAuth.
        /// </summary>
        public void SendBalInq()
        {
            ClearStatusArgs();
            _txnType = "BALINQ";
            try
            {
                this.Cursor = Cursors.WaitCursor;
                PINDEBITPaymentProcessor.ProcessBalInq(_paymentData,
                    (PaymentSolution)_paymentSolution, out __successArgs,
                    out __serviceProviderErrors);
                this.Cursor = Cursors.Default;
                if (__successArgs != null)
                    __transactionSuccessful = true;

            }
            catch (SecurePayments.Framework.Exceptions.SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(e.Message);
                __successArgs = null;
            }
            ProcessResults();
        }

        /// <summary>
        /// Only subscribed events fire. If a send failed but none of the three error fields was
        /// set, no event is raised at all.
        /// </summary>
        private void ProcessResults()
        {

            this.Cursor = Cursors.Default;
            if (__transactionSuccessful)
            {
                // Batch-open success reaches OnBatchOpenSuccess through this branch: __successArgs
                // is null then, which ClearStatusArgs ensures for SendBatchOpen.
                if (__successArgs != null)
                {
                    if (OnSuccess != null)
                        OnSuccess(this, __successArgs);
                }
                else if (OnBatchOpenSuccess != null)
                    OnBatchOpenSuccess(this, __batchOpenSuccessArgs);
            }
            else
            {
                if (OnError != null)
                {
                    ErrorArgs err = new ErrorArgs();
                    // TxnClass is fixed for this control; TxnType names the last Send method that
                    // ran.
                    err.TxnClass = "PINDEBIT";
                    err.TxnType = _txnType;

                    // The validation check and the send/provider check are separate ifs. OnError
                    // can therefore fire twice for one send, with the same ErrorArgs instance
                    // whose Error field changes between the two calls.
                    if (__validationErrors != null)
                    {
                        // Error icons are placed on the card controls before subscribers see the
                        // event.
                        ProcessErrors();
                        err.Error = ErrorArgs.ErrorType.Validation;
                        err.ValidationError = __validationErrors;
                        OnError(this, err);
                    }
                    // Send errors take precedence; service-provider errors are reported only when
                    // no send error list exists.
                    if (__sendErrors != null)
                    {
                        err.Error = ErrorArgs.ErrorType.Send;
                        err.SendError = __sendErrors;
                        OnError(this, err);
                    }
                    else if (__serviceProviderErrors != null)
                    {
                        err.Error = ErrorArgs.ErrorType.ServiceProvider;
                        err.ServiceProviderError = __serviceProviderErrors;
                        OnError(this, err);
                    }

                }

            }


        }

        /// <summary>
        /// Matches validation errors to controls by Tag. Each non-label control whose Tag is a key
        /// in the processor's dictionary gets an error icon listing every rule message for that
        /// key, one per line.
        /// </summary>
        private void ProcessErrors()
        {
            Dictionary<string, List<ValidationError>> allExceptions = PINDEBITPaymentProcessor.CreateValidationDictionary(__validationErrors);
            // Only CardGroup's direct children are searched, so controls outside it, such as
            // cardAmount and returnAmt, receive no icon here even when their Tag has errors.
            foreach (Control c in new Control[] { CardGroup })
            {
                foreach (Control ctrl in c.Controls)
                {
                    string sErrorString = "";
                    if (ctrl is Label)
                        continue;
                    // A control without a Tag cannot be matched and is skipped.
                    if (ctrl.Tag == null)
                        continue;
                    if (allExceptions.ContainsKey(ctrl.Tag.ToString()))
                    {
                        foreach (ValidationError ve in allExceptions[ctrl.Tag.ToString()])
                        {
                            sErrorString += ve.RuleMessage + Environment.NewLine;

                        }

                        errorProvider1.SetError(ctrl, sErrorString);

                    }


                }

            }
            string sCommonError = "";
            string sAppConfigError = "";
            foreach (KeyValuePair<string, List<ValidationError>> valid in allExceptions)
            {
                foreach (ValidationError ve in valid.Value)
                {
                    LocationKey.Node[] arr = ve.RuleLocationKey.ToArray();
                    if ((arr[0].Element.Equals("MerchantData")) || (arr[0].Element.Equals("SocketData")))
                    {

                        sAppConfigError += GetErrorString(ve, "Common Configuration");
                    }
                    else
                        sCommonError += GetErrorString(ve, "Payment Data");

                }
            }


            string sErrorMsg = "";

            if (!string.IsNullOrEmpty(sCommonError))
                sErrorMsg += sCommonError;
            if (!string.IsNullOrEmpty(sAppConfigError))
            {
                sErrorMsg += sAppConfigError;

            }



            if (__sendErrors != null)
            {
                if (!string.IsNullOrEmpty(sErrorMsg))
                    sErrorMsg += Environment.NewLine + Environment.NewLine;
                sErrorMsg += "Non Validation Errors: " + Environment.NewLine;
                foreach (string se in __sendErrors)
                {
                    sErrorMsg += se + Environment.NewLine;
                }
            }

        }


        /// <summary>
        /// Formats one rule failure as three labelled lines followed by a blank line: error type
        /// prefixed with the given category, rule key, and rule message. A null result gives an
        /// empty string.
        /// </summary>
        private static string GetErrorString(ValidationError result, string errorType)
        {
            string sErrMsg = "";
            string strRuleErrorKey = "";
            if (result != null)
            {
                strRuleErrorKey = "";
                if (result.RuleLocationKey != null)
                {
                    if (result.RuleLocationKey.IsDefined)
                        strRuleErrorKey = result.RuleLocationKey.ToXpath();
                }
                sErrMsg = "Error Type:  " + errorType + " " + result.ErrorType + Environment.NewLine + "Rule Key:  " + result.RuleKey + Environment.NewLine + "Rule Message:  " + result.RuleMessage + Environment.NewLine + Environment.NewLine;
            }
            return sErrMsg;
        }
        /// <summary>
        /// Fetches the processor's data rules for a transaction and industry type and applies each
        /// rule to every control whose Tag matches its key. Labels take the rule's Label text;
        /// other controls get its InvalidMsg as a tooltip and its DefaultValue as Text when that
        /// value is non-empty.
        /// </summary>
        public void UpdateDataRules(string txnType, string industryType)
        {
            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> datarules = PINDEBITPaymentProcessor.GetDataRules(txnType, industryType, (PaymentSolution)_paymentSolution);
            foreach (Control c in this.Controls)
            {
                // Here a control's children are handled before the control itself, and the
                // recursion runs even when the control has no Tag. That is how CardGroup, which is
                // untagged, still has its children reached.
                if (c.Controls.Count > 0)
                {
                    UpdateDataRules(c.Controls, datarules);
                }
                if (c.Tag == null)
                    continue;
                // Several controls share a Tag: cardAmount and returnAmt both use Amt, and the
                // expiration month box and its label both use Expiration. One rule therefore
                // updates all of them.
                if (datarules.ContainsKey(c.Tag.ToString()))
                {
                    if (c is Label)
                        c.Text = datarules[c.Tag.ToString()].Label;
                    else
                    {
                        toolTip1.SetToolTip(c, datarules[c.Tag.ToString()].InvalidMsg);
                        if (!string.IsNullOrEmpty(datarules[c.Tag.ToString()].DefaultValue))
                            c.Text = datarules[c.Tag.ToString()].DefaultValue;
                    }
                }

            }

        }

        /// <summary>
        /// Applies the same rule mapping as the public method, handling each control before its
        /// children.
        /// </summary>
        private void UpdateDataRules(Control.ControlCollection controls, Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> datarules)
        {
            foreach (Control c in controls)
            {
                // In this overload an untagged control is skipped before the recursion below runs,
                // so children of an untagged nested container are not visited.
                if (c.Tag == null)
                    continue;
                if (datarules.ContainsKey(c.Tag.ToString()))
                {
                    if (c is Label)
                        c.Text = datarules[c.Tag.ToString()].Label;
                    else
                    {
                        toolTip1.SetToolTip(c, datarules[c.Tag.ToString()].InvalidMsg);
                        if (!string.IsNullOrEmpty(datarules[c.Tag.ToString()].DefaultValue))
                            c.Text = datarules[c.Tag.ToString()].DefaultValue;
                    }
                }
                if (c.Controls.Count > 0)
                {
                    UpdateDataRules(c.Controls, datarules);
                }

            }
        }

        /// <summary>
        /// When the typed number passes QuavaNor.Common.Utilities.ValidateCreditCardNumber, asks
        /// the processor's BIN lookup for a card type name. It stores that name in
        /// _paymentData.CardType and flags the card type combo when its selection disagrees.
        /// </summary>
        void GetCardType()
        {
            string CardType;
            string sCardTypeComboDataError;

            // An empty number returns at once and leaves any existing icon on the combo untouched.
            if (String.IsNullOrEmpty(cardNumber.Text))
                return;
            if (QuavaNor.Common.Utilities.ValidateCreditCardNumber(cardNumber.Text))
            {
                CardType = PINDEBITPaymentProcessor.GetBINLookup(cardNumber.Text, (PaymentSolution)_paymentSolution);
                if (CardType.Length > 0)
                {
                    try
                    {
                        // The BIN result overwrites whatever type was picked in the combo. A name
                        // that is not a TypeCardType member makes Enum.Parse throw, which lands in
                        // the catch below.
                        _paymentData.CardType =
                            (TypeCardType)Enum.Parse(typeof(TypeCardType), CardType);
                        // && binds tighter than ||, so this reads as (visible and a different item
                        // selected) or nothing selected at all. A null SelectedItem therefore
                        // raises the error even when the combo is hidden.
                        if (cardType.Visible && (cardType.SelectedIndex != -1) && (cardType.SelectedItem.ToString() != CardType) || (cardType.SelectedItem == null))
                        {
                            sCardTypeComboDataError = "The card type is incorrect.  The correct card type is ";
                            sCardTypeComboDataError += CardType;
                            errorProvider1.SetError(cardType,
                                sCardTypeComboDataError);
                            
                        }
                        else
                        {
                            // Setting an empty string removes the error icon.
                            errorProvider1.SetError(cardType, "");
                        }
                    }
                    catch (Exception)
                    {
                        errorProvider1.SetError(cardType, "Undetermined Card Type");
                    }

                }
                else
                    errorProvider1.SetError(cardType, "Undetermined Card Type");
            }
            else
            {
                errorProvider1.SetError(cardType, "Undetermined Card Type");
            }
        }
        /// <summary>
        /// Appends the enum member names, in the order Enum.GetNames returns them, so the combo
        /// text can be parsed back with Enum.Parse. Items are added, not replaced.
        /// </summary>
        private void FillComboBoxChoiceItems()
        {
            String[] arrCardType = Enum.GetNames(typeof(TypeCardType));
            foreach (string strCardType in arrCardType)
            {
                cardType.Items.Add(strCardType);
            }
            String[] arrReversalReason = Enum.GetNames(typeof(ReversalReason));
            foreach (string strReversalReason in arrReversalReason)
            {
                reversalReasonTxtbx.Items.Add(strReversalReason);
            }
        }

        public void SetTransaction(string serializedTransaction)
        {
            // Replaces the payment data object. Values set earlier through the property setters
            // are lost unless the serialized transaction carries them; only BatchId is restored.
            // DataBindings.Add throws if the Text property is already bound. So the old bindings
            // must be removed before SetupControlBindings adds them again; clearing moves the
            // combos to their first items, which writes into the old model.
            ClearControlBindings();
            // The processor's result becomes the new model that SetupControlBindings binds to.
            _paymentData = PINDEBITPaymentProcessor.SetPaymentDataFields(serializedTransaction);
            SetupControlBindings();
        }
        public void BuildAndDisplayTransaction(string serializedTransaction)
        {
        }

        /// <summary>
        /// Binds cardNumber to PAN, batchId to BatchId and cardAmount to Amt on the current
        /// _paymentData. Expiration and CardType are only pushed into their combos, which are not
        /// bound.
        /// </summary>
        void SetupControlBindings()
        {
            // Expiration is MMYY: for example "0915" selects month "09" and year "2015".
            if (!String.IsNullOrEmpty(_paymentData.Expiration))
            {
                cardExpMonth.SelectedItem = _paymentData.Expiration.Substring(0, 2);
                cardExpYear.SelectedItem = "20" + _paymentData.Expiration.Substring(2);
            }


            cardNumber.DataBindings.Add(new Binding("Text", _paymentData, "PAN"));
            // On the first Load this runs before FillComboBoxChoiceItems, so the card type list is
            // still empty at that moment.
            cardType.SelectedItem = _paymentData.CardType.ToString();
            batchId.DataBindings.Add(new Binding("Text", _paymentData, "BatchId"));
            // _batchId outlives a replaced _paymentData, so this writes it into the new object and
            // the newly bound box.
            BatchId = _batchId;
            Binding bind = new Binding("Text", _paymentData, "Amt");
            // Parse turns typed text back into a decimal and Format shows the decimal as currency.
            // Both use the current culture.
            bind.Parse += new ConvertEventHandler(CurrencyStringToDecimal);
            bind.Format += new ConvertEventHandler(DecimalToCurrencyString);
            cardAmount.DataBindings.Add(bind);

        }

        /// <summary>
        /// Example under en-US: a stored 12.5 is shown as "$12.50".
        /// </summary>
        void DecimalToCurrencyString(object sender, ConvertEventArgs cevent)
        {

            // The method converts only to string type. Test this using the DesiredType.
            if (cevent.DesiredType != typeof(String)) return;

            // Use the ToString method to format the value as currency ("c").
            cevent.Value = ((decimal)cevent.Value).ToString("C2");
        }

        /// <summary>
        /// Parses the currency text, rounds it through a two-decimal currency string, then parses
        /// again, so the model keeps at most two decimals. Under en-US, "$12.344" becomes 12.344,
        /// then "$12.34", then 12.34. Text that is not a currency number makes decimal.Parse throw.
        /// </summary>
        void CurrencyStringToDecimal(object sender,
            ConvertEventArgs cevent)
        {
            // The method converts back to decimal type. 
            if (cevent.DesiredType != typeof(decimal)) return;
            cevent.Value = decimal.Parse(cevent.Value.ToString(),
              NumberStyles.Currency);
            cevent.Value = ((decimal)cevent.Value).ToString("C2");
            cevent.Value = decimal.Parse(cevent.Value.ToString(), NumberStyles.Currency);
        }

        /// <summary>
        /// Resets each non-label input in CardGroup and drops its bindings: combos move to their
        /// first item when they have items, and text is emptied. cardAmount sits outside the group
        /// and is handled separately below.
        /// </summary>
        void ClearControlBindings()
        {

            foreach (Control c in CardGroup.Controls)
            {
                if (c is Label)
                    continue;
                if (c is ComboBox)
                {
                    if (((ComboBox)c).Items.Count > 0)
                        ((ComboBox)c).SelectedIndex = 0;

                }
                c.Text = "";
                c.DataBindings.Clear();

            }
            cardAmount.DataBindings.Clear();
            batchId.DataBindings.Clear();
            cardAmount.Text = "";
        }
        /// <summary>
        /// Rebuilds Expiration as MMYY from both combos whenever the month changes, once a year is
        /// also selected. For example, month "03" with year "2014" gives "0314". An index of -1 is
        /// ignored.
        /// </summary>
        void cardExpMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cardExpMonth.SelectedIndex < 0)
                return;
            if (cardExpYear.SelectedItem != null)
                _paymentData.Expiration =
                    cardExpMonth.SelectedItem + cardExpYear.SelectedItem.ToString().Substring(2);
        }

        /// <summary>
        /// Same rebuild as the month handler, triggered by a year change once a month is selected.
        /// </summary>
        void cardExpYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cardExpYear.SelectedIndex < 0)
                return;
            if (cardExpMonth.SelectedItem != null)
                _paymentData.Expiration =
                    cardExpMonth.SelectedItem + cardExpYear.SelectedItem.ToString().Substring(2);

        }

        /// <summary>
        /// Writes the picked name into _paymentData.CardType, then GetCardType re-derives it from
        /// the card number, so a valid number's BIN result replaces the user's pick. GetCardType
        /// does not change the combo, so this handler does not re-enter.
        /// </summary>
        void cardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cardType.SelectedIndex >= 0)
            {
                _paymentData.CardType =
                    (TypeCardType)Enum.Parse(typeof(TypeCardType), cardType.SelectedItem.ToString());
                GetCardType();
            }
        }

        /// <summary>
        /// The setter selects the matching combo item. When that changes the selection,
        /// cardType_SelectedIndexChanged runs GetCardType, and the stored type can end up as the
        /// BIN lookup result.
        /// </summary>
        [Category("Payment Data")]
        public TypeCardType CardType
        {
            get
            {
                return _paymentData.CardType;
            }
            set
            {
                _paymentData.CardType = value;
                string sVal = Enum.GetName(typeof(TypeCardType), value);
                cardType.SelectedItem = sVal;
            }
        }
        [Category("Payment Data")]
        public POSEntryMode POSEntryMode
        {
            get
            {
                return _paymentData.POSEntryMode;
            }
            set
            {
                _paymentData.POSEntryMode = value;
            }
        }
        [Category("Payment Data")]
        public string PAN
        {
            get
            {
                return _paymentData.PAN;
            }
            set
            {
                // Always kept; once SetupControlBindings has bound cardNumber (first on Load),
                // ReadValue pushes the new PAN into the text box before the card type is rechecked.
                _paymentData.PAN = value;
                if (cardNumber.DataBindings.Count == 0)
                    return;
                if (cardNumber.DataBindings != null)
                    cardNumber.DataBindings["Text"].ReadValue();
                GetCardType();
            }
        }
        [Category("Payment Data")]
        public string CardholderId
        {
            get
            {
                return _paymentData.CardholderId;
            }
            set
            {
                _paymentData.CardholderId = value;
            }
        }
        [Category("Payment Data")]
        public string Expiration
        {
            get
            {
                return _paymentData.Expiration;
            }
            set
            {
                // Only four-character MMYY values are taken; any other length is ignored without
                // error.
                if (value.Length == 4)
                {
                    // Each SelectedIndexChanged rewrites Expiration from both combos, e.g. "0912"
                    // while the year combo still shows "2012", or when "2025" is not in its list.
                    // So the value given is stored after the combos have moved.
                    cardExpMonth.SelectedItem = value.Substring(0, 2);
                    cardExpYear.SelectedItem = "20" + value.Substring(2);
                    _paymentData.Expiration = value;
                }
            }
        }
        [Category("Payment Data")]
        public RetailData RetailData
        {
            get { return _paymentData.RetailData; }
            set { _paymentData.RetailData = value; }
        }
        [Category("Payment Data")]
        public RestaurantData RestaurantData
        {
            get { return _paymentData.RestaurantData; }
            set { _paymentData.RestaurantData = value; }
        }
        [Category("Payment Data")]
        public string TransactionId
        {
            get { return _paymentData.TransactionId; }
            set { _paymentData.TransactionId = value; }
        }
        private bool _testMode;
        [Category("Payment Data")]
        public decimal Amt
        {
            get { return _paymentData.Amt; }
            set
            {
                // Like PAN, always kept; the box is refreshed only once bound. After ReadValue shows
                // the currency-formatted value, Text is overwritten with the plain decimal, e.g.
                // 12.5 shows as "12.5".
                _paymentData.Amt = value;
                if (cardAmount.DataBindings.Count == 0)
                    return;
                cardAmount.DataBindings["Text"].ReadValue();
                cardAmount.Text = value.ToString();
            }
        }
        [Category("Payment Data")]
        public string AcquirerId
        {
            // Returns an empty string when no RestaurantData is attached; the setter creates one
            // on demand before storing the id.
            get
            {
                if (_paymentData.RestaurantData != null)
                    return _paymentData.RestaurantData.AcquirerId;
                else
                    return "";
            }
            set
            {
                if (_paymentData.RestaurantData == null)
                    _paymentData.RestaurantData = new RestaurantData();
                _paymentData.RestaurantData.AcquirerId = value;
            }
        }
        [Category("Payment Data")]
        public string AUTHToken
        {
            get
            {
                return _paymentData.AUTHLogonToken;
            }
            set
            {

                _paymentData.AUTHLogonToken = value;
            }
        }

        [Category("Payment Data")]
        public string AUTHExpires
        {
            get
            {
                return _paymentData.AUTHLogonTokenExpiresOn;
            }
            set
            {

                _paymentData.AUTHLogonTokenExpiresOn = value;
            }
        }
        [Category("Payment Data")]
        public string OrderId
        {
            get
            {
                return _paymentData.OrderId;
            }
            set
            {
                _paymentData.OrderId = value;
            }
        }
        [Category("Payment Data")]
        public ReportingData ReportingData
        {
            get
            {
                return _paymentData.ReportingData;
            }
            set
            {
                _paymentData.ReportingData = value;
            }
        }
        public void ResetForNewSale()
        {
        }
        #endregion

        #region public appearance

        public bool TestMode
        {
            get
            {
                return _testMode;
            }
            set
            {
                _testMode = value;
            }
        }
        [Category("Payment Appearance")]
        public Font ControlFont
        {
            get { return this.Font; }
            set { this.Font = value; }
        }
        [Category("Payment Appearance")]
        public Font AmountFont
        {
            get { return (cardAmount).Font; }
            set { (cardAmount).Font = value; }
        }
        [Category("Payment Appearance")]
        public Color ControlForeColor
        {
            get { return this.ForeColor; }
            set { this.ForeColor = value; }
        }
        [Category("Payment Appearance")]
        public string ProcessingMessage
        {
            get { return _processingMessage; }
            set { _processingMessage = value; }
        }
        
        /// <summary>
        /// The getter reports only cardType's state. The setter makes text boxes read-only, so they
        /// can still be focused, and disables every other non-label control in CardGroup, such as
        /// the combos.
        /// </summary>
        [Category("Payment Appearance")]
        public bool CardDataIsReadOnly
        {
            get { return !cardType.Enabled; }
            set
            {
                foreach (Control ctrl in CardGroup.Controls)
                {
                    if (ctrl is Label)
                        continue;
                    if (ctrl is TextBox)
                        ((TextBox)ctrl).ReadOnly = value;
                    else
                        ctrl.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Shows or hides the box and its label together; the getter reads only the box.
        /// ShowReturnAmount below works the same way for the return amount.
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowAmount
        {
            get { return (cardAmount).Visible; }
            set
            {
                (cardAmount).Visible = value;
                (amountLabel).Visible = value;
            }
        }
        [Category("Payment Appearance")]
        public bool ShowReturnAmount
        {
            get { return (returnAmt).Visible; }
            set
            {
                (returnAmt).Visible = value;
                (returnAmtLabel).Visible = value;
            }
        }

        [Category("Payment Appearance")]
        public bool AmountIsReadOnly
        {
            get { return (cardAmount).ReadOnly; }
            set { (cardAmount).ReadOnly = value; }
        }
        #endregion
        //Methods Just for this control
        public string BatchId
        {
            get
            {
                return _paymentData.BatchId;
            }
            // Stores the value in both _paymentData and _batchId. Once bound, ReadValue refreshes
            // the box and Text is then set directly to the same value.
            set
            {
                _paymentData.BatchId = value;
                _batchId = value;
                if (batchId.DataBindings.Count > 0)
                {
                    batchId.DataBindings["Text"].ReadValue();
                    batchId.Text = value;
                }
            }
        }
        
        /// <summary>
        /// returnAmt is not bound, so this only reformats its text: "12.5" becomes "$12.50" under
        /// en-US. An unparsable entry shows a message box but leaves e.Cancel false, so focus can
        /// still move on.
        /// </summary>
        void returnAmt_Validating(object sender, CancelEventArgs e)
        {
            if (!String.IsNullOrEmpty(returnAmt.Text))
            {
                try
                {
                    decimal entry = decimal.Parse(returnAmt.Text);
                    returnAmt.Text = entry.ToString("C2");
                }
                catch
                {
                    MessageBox.Show("Invalid amount", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// These are written by the Send methods through out parameters and read by ProcessResults,
        /// and they are shared across all instances like the other static result fields.
        /// </summary>
        private static bool __transactionSuccessful = false;
        private static SuccessArgs __successArgs = null;
        private static BatchOpenSuccessArgs __batchOpenSuccessArgs = null;
        private static SPErrorArgs __serviceProviderErrors = null;
        private static string __serializedTransaction = "";
        private static PinDebitReturnFromAuth __returnDiffObject = new PinDebitReturnFromAuth();
        /// <summary>
        /// Resets everything ProcessResults inspects except __batchOpenSuccessArgs, which
        /// SendBatchOpen clears itself.
        /// </summary>
        private static void ClearStatusArgs()
        {
            __transactionSuccessful = false;
            __successArgs = null;
            __serviceProviderErrors = null;
            __sendErrors = null;
            __validationErrors = null;
        }

        /// <summary>
        /// Bindings are created on Load, so the boxes show what the bound property setters (PAN,
        /// Amt) kept before the control was loaded.
        /// </summary>
        private void PINDEBITControl_Load(object sender, EventArgs e)
        {
            SetupControlBindings();

            FillComboBoxChoiceItems();
        }

        /// <summary>
        /// Maps the combo text to AcctType by enum name: Checking gives DEFAULT, and any other
        /// entry (the list holds only Savings besides it) gives CREDIT.
        /// </summary>
        private void AcctTypeTxtbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AcctTypeTxtbx.SelectedItem.ToString() == "Checking")
            {

                _paymentData.AcctType =
                    (AcctType)Enum.Parse(typeof(AcctType),"DEFAULT");
            }
            else
            {
                _paymentData.AcctType =
                    (AcctType)Enum.Parse(typeof(AcctType),"CREDIT");
            }
        }

        /// <summary>
        /// Opens a batch from the given data rather than from _paymentData. Success is judged by
        /// __batchOpenSuccessArgs instead of __successArgs.
        /// </summary>
        public void SendBatchOpen(BatchOpenPaymentData paymentData)
        {
            ClearStatusArgs();
            _txnType = "BATCHOPEN";
            // ClearStatusArgs does not touch this field, so it is reset here to drop an earlier
            // batch's result before the new call.
            __batchOpenSuccessArgs = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                PINDEBITPaymentProcessor.ProcessBatchOpen(paymentData,
                    (PaymentSolution)_paymentSolution, out __batchOpenSuccessArgs,
                    out __serviceProviderErrors);
                this.Cursor = Cursors.Default;
                if (__batchOpenSuccessArgs != null)
                    __transactionSuccessful = true;

            }
            catch (SecurePayments.Framework.Exceptions.SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(e.Message);
                __successArgs = null;
            }
            ProcessResults();
        }



 
    }
}
