/*
 * A WinForms user control that collects card, address, transaction and customer details, binds
 * them to a CCPaymentData model, and submits payment requests through CCPaymentProcessor. Each
 * public Send method stores its inputs in fields and starts backgroundWorker1 with a string naming
 * the request. DoWork branches on that string on a worker thread and leaves the outcome in the
 * double-underscore result fields. RunWorkerCompleted then turns those fields into OnSuccess,
 * OnBatchOpenSuccess or OnError on the UI thread. Text typed into swipedCardData starts a
 * two-second timer whose tick parses it as card track data and sends an authorization, while the
 * Appearance properties toggle visibility and recompute the layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;

using QuavaNor.Common;

using SecurePayments.Framework;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Framework.Messaging;
using SecurePayments.Framework.Messaging.Messaging.Service.BankCard;
using SecurePayments.Framework.Messaging.RecurringBilling.Service.ItemManagement;
using SecurePayments.Framework.ProviderOptionedServices;
using SecurePayments.Framework.ServiceProvider;
using SecurePayments.Framework.ServiceProvider.PaymentPath.Service.TransactionProcessing.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    public partial class CCPaymentControl : UserControl
    {
        /// <summary>
        /// IsValidCardSwipe writes these four constants into the model in place of the parsed swipe
        /// values whenever TestMode is true.
        /// </summary>
        const string __dummyPAN = "8584848484848484";
        const string __dummyCardholderName = "Joe Jones";
        const string __dummyExpiration = "1011";
        const string __dummyTrack1 = "B8584848484848484^JONES/JOE ^1102000000000000000000000000000";

        /// <summary>
        /// Held as object and cast to PaymentSolution at each use; every request path, the BIN
        /// lookup and the data-rule lookup need it set before they run.
        /// </summary>
        object _paymentSolution = null;

        /// <summary>
        /// The model that every binding and Payment Data property targets. SetTransaction and
        /// ResetForNewSale replace it, so code outside must not keep its own reference across those
        /// calls.
        /// </summary>
        private CCPaymentData _paymentData = new CCPaymentData();
        /// <summary>
        /// Shared RestaurantData attached by the constructor and by SetupControlBindings to a model
        /// that has none, so the AcquirerId binding and BatchId have an object to read and write.
        /// </summary>
        RestaurantData rd = new RestaurantData();
        private QuavaNor.Common.PaymentRiskIndicators _paymentRiskIndicators = null;

        /// <summary>
        /// Each instance of this control has its own set. DoWork writes them on the worker thread,
        /// and RunWorkerCompleted reads them back on the UI thread.
        /// </summary>
        private bool __transactionSuccessful = false;
        private SuccessArgs __successArgs = null;
        private SPErrorArgs __serviceProviderErrors = null;
        private List<string> __sendErrors = null;
        private Ptls.XmlDataValidator.Engine.ValidationResult __validationErrors = null;
        private string __serializedTransaction = "";
        /// <summary>
        /// Request-specific inputs for the requests built from a serialized transaction. Each Send
        /// method that needs one replaces it with a fresh object before RunWorkerAsync, and DoWork
        /// reads it on the worker thread.
        /// </summary>
        private ReturnFromAuth __returnDiffObject = new ReturnFromAuth();
        private VoidFromAuth __voidDiffObject = new VoidFromAuth();
        private VoidFromAuthOnly __voidAuthOnlyDiffObject = new VoidFromAuthOnly();
        private RevAuthFromAuth __revAuthDiffObject = new RevAuthFromAuth();
        private IncAuthFromAuth __incAuthDiffObject = new IncAuthFromAuth();
        private AuthFromAuthOnly __authDiffObject = new AuthFromAuthOnly();
        /// <summary>
        /// Reset to null at the start of each DoWork; only ProcessBatchOpen fills it, which is how
        /// ProcessResults tells a batch open apart from other successes.
        /// </summary>
        private BatchOpenSuccessArgs __batchOpenSuccessArgs = new BatchOpenSuccessArgs();
        /// <summary>
        /// Set by SendBatchOpen; a BATCHOPEN run sends this object instead of _paymentData.
        /// </summary>
        private BatchOpenPaymentData __batchOpenPaymentData = null;

        /// <summary>
        /// Token passed to every request built from an earlier serialized transaction (void,
        /// return, incremental, reversal, auth from auth-only). It is this instance's most recent
        /// SecureSessionToken.
        /// </summary>
        private string __idtAuthToken = null;

        /// <summary>
        /// Argument string of the most recent run, copied into ErrorArgs.TxnType so OnError
        /// handlers know which request failed.
        /// </summary>
        private string _txnType = null;

        /// <summary>
        /// All three are raised from ProcessResults on the UI thread after a run completes; nothing
        /// is raised while the worker is still running.
        /// </summary>
        public event SuccessEventHandler OnSuccess;
        public event ErrorEventHandler OnError;
        public event BatchOpenSuccessEventHandler OnBatchOpenSuccess;

        /// <summary>
        /// Read by IsValidCardSwipe, where it replaces the parsed swipe values with the constants
        /// above.
        /// </summary>
        bool _testMode = false; 

        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread and may touch controls
        /// directly; Load sets its 2000 ms interval and attaches the handler.
        /// </summary>
        System.Windows.Forms.Timer _swipeTimer = new System.Windows.Forms.Timer();

        private string _token = "";
        /// <summary>
        /// A non-empty token hides the card number and card type entry and relabels the number as a
        /// token; an empty or null value shows them again. The value is also copied into the model,
        /// and SetTransaction and ResetForNewSale copy it into each new model.
        /// </summary>
        public string Token
        {
            get { return _token; }
            set
            {
                _token = value;
                if (!string.IsNullOrEmpty(_token))
                {
                    cardNumberLabel.Text = "Card Token Being Used";
                    cardNumber.Visible = false;
                    cardType.Visible = false;
                    CardTypeLabel.Visible = false;
                    CardTypeLabel.Visible = false;
                    CardTypeComboLabel.Visible = false;
                }
                else
                {
                    cardNumberLabel.Text = "Card Number";
                    cardNumber.Visible = true;
                    cardType.Visible = true;
                    CardTypeLabel.Visible = true;
                    CardTypeLabel.Visible = true;
                    CardTypeComboLabel.Visible = true;
                }
                _paymentData.Token = _token;
            }
        }

        private string _secureSessionToken = "";
        public string SecureSessionToken
        {
            get { return _secureSessionToken; }
            set
            {
                _secureSessionToken = value;
                // Also copied into the token that DoWork sends.
                __idtAuthToken = _secureSessionToken;
            }
        }

        /// <summary>
        /// The getter reads through RestaurantData, so it throws NullReferenceException if
        /// RestaurantData was set to null; the setter recreates the object instead.
        /// </summary>
        public string BatchId
        {
            get { return _paymentData.RestaurantData.BatchId; }
            set
            {
                if (_paymentData.RestaurantData == null) _paymentData.RestaurantData = new RestaurantData();
                _paymentData.RestaurantData.BatchId = value;
            }
        }

        /// <summary>
        /// Kept in a field rather than read from control visibility, because ArrangeControls and
        /// ArrangeCardData use it to choose group positions and the CV indicator width.
        /// </summary>
        private bool _showCVData = true;

        private bool _showCustPresentFlag = true;

        /// <summary>
        /// ArrangeCardData reads this to decide whether the card type is picked by the user in the
        /// combo or only computed from the number.
        /// </summary>
        private CardTypeValidation _cardTypeValidation = CardTypeValidation.CalculateAndShow;

        /// <summary>
        /// Shown in SwipeStatusLabel while a request runs; RunWorkerCompleted puts _slideMessage
        /// back.
        /// </summary>
        private string _processingMessage = "Processing...";

        private string _slideMessage = "Slide Payment Card";

        public SecurePayments.Framework.PaymentSolution PaymentSolution
        {
            get { return (PaymentSolution)_paymentSolution; }
            set { _paymentSolution = value; }
        }

        public QuavaNor.Common.PaymentRiskIndicators PaymentRiskIndicators
        {
            get { return _paymentRiskIndicators; }
            set { _paymentRiskIndicators = value; }
        }

        /// <summary>
        /// Both accessors go through the cast payment solution, so PaymentSolution must be set
        /// first; with it null they throw NullReferenceException.
        /// </summary>
        public string CommonConfigurationProfileName
        {
            get { return ((PaymentSolution)_paymentSolution).ApplicationSession.Settings.CommonConfigDataProfile; }
            set { ((PaymentSolution)_paymentSolution).ApplicationSession.Settings.CommonConfigDataProfile = value; }
        }

        /// <summary>
        /// The model created by the field initializer gets the shared rd here, before Load binds
        /// RestaurantData.AcquirerId to it.
        /// </summary>
        public CCPaymentControl()
        {
            InitializeComponent();

            _paymentData.RestaurantData = rd;
        }

        private void ProcessPayment_Load(object sender, EventArgs e)
        {
            // Bindings are created here; they show what the bound property setters stored before
            // Load.
            SetupControlBindings();

            // Combo lists are filled from enum member names here; the SelectedIndexChanged
            // handlers parse those names back into enum values.
            FillComboBoxChoiceItems();

            // The tick fires 2000 ms after the first character arrives, so everything typed into
            // the swipe box within that interval is parsed as one swipe.
            _swipeTimer.Interval = 2000;
            _swipeTimer.Tick += new EventHandler(_swipeTimer_Tick);

            // Focus goes to the swipe box so the first keystrokes land there and start the swipe
            // timer without a click.
            swipedCardData.Focus();

            SwipeStatusLabel.Text = _slideMessage;
        }

        /// <summary>
        /// Like the other Send methods that use _paymentData, this sends whatever the model holds
        /// now; bound text boxes write into the model on validation, so a box still being edited
        /// may not have reached it yet.
        /// </summary>
        public void SendAvsOnly()
        {
            this.Cursor = Cursors.WaitCursor;

            errorProvider1.Clear();

            SwipeStatusLabel.Text = _processingMessage;
            // RunWorkerAsync throws InvalidOperationException while a previous run is still busy,
            // so callers must wait for OnSuccess or OnError before the next Send.
            backgroundWorker1.RunWorkerAsync("AVSONLY");
        }

        public void SendAuthOnly()
        {
            this.Cursor = Cursors.WaitCursor;

            errorProvider1.Clear();

            SwipeStatusLabel.Text = _processingMessage;
            backgroundWorker1.RunWorkerAsync("AUTHONLY");
        }

        /// <summary>
        /// Builds an authorization from an earlier auth-only transaction; DoWork sends the
        /// serialized text, the copied diff fields and the current __idtAuthToken together.
        /// </summary>
        public void SendAuth(string serializedTransaction, AuthFromAuthOnly diffObject)
        {
            __serializedTransaction = serializedTransaction;

            SwipeStatusLabel.Text = _processingMessage;

            // Copies only these three fields into a new object held in a field, so later
            // changes to the caller's diffObject do not reach the request.
            __authDiffObject = new AuthFromAuthOnly();
            __authDiffObject.SocketTxnId = diffObject.SocketTxnId;
            __authDiffObject.MultiPartialCaptureInd = diffObject.MultiPartialCaptureInd;
            __authDiffObject.Amt = diffObject.Amt;

            this.Cursor = Cursors.WaitCursor;

            backgroundWorker1.RunWorkerAsync("AUTHONLYFROMAUTH");
        }

        /// <summary>
        /// Sends the model as a full authorization; this is also the path a parsed swipe takes from
        /// the timer tick.
        /// </summary>
        public void SendAuth()
        {
            Cursor.Current = Cursors.WaitCursor;
            errorProvider1.Clear();

            SwipeStatusLabel.Text = _processingMessage;
            backgroundWorker1.RunWorkerAsync("AUTH");
        }

        /// <summary>
        /// Sends a standalone return built from the model rather than from an earlier serialized
        /// transaction.
        /// </summary>
        public void SendReturn()
        {
            this.Cursor = Cursors.WaitCursor;

            errorProvider1.Clear();

            SwipeStatusLabel.Text = _processingMessage;
            backgroundWorker1.RunWorkerAsync("RETURN");
        }
        
        /// <summary>
        /// Voids an earlier authorization identified by socketTxnId; only that id goes into the new
        /// diff object.
        /// </summary>
        public void SendVoid(string serializedTransaction, string socketTxnId)
        {
            __serializedTransaction = serializedTransaction;

            SwipeStatusLabel.Text = _processingMessage;

            this.Cursor = Cursors.WaitCursor;

            __voidDiffObject = new VoidFromAuth();
            __voidDiffObject.SocketTxnId = socketTxnId;

            backgroundWorker1.RunWorkerAsync("VOIDFROMAUTH");
        }

        /// <summary>
        /// Same flow as SendVoid but for an auth-only transaction, using the VoidFromAuthOnly diff
        /// and the VOIDFROMAUTHONLY branch.
        /// </summary>
        public void SendVoidFromAuthOnly(string serializedTransaction, string socketTxnId)
        {
            __serializedTransaction = serializedTransaction;

            SwipeStatusLabel.Text = _processingMessage;

            this.Cursor = Cursors.WaitCursor;

            __voidAuthOnlyDiffObject = new VoidFromAuthOnly();
            __voidAuthOnlyDiffObject.SocketTxnId = socketTxnId;

            backgroundWorker1.RunWorkerAsync("VOIDFROMAUTHONLY");
        }

        /// <summary>
        /// Returns against an earlier authorization. allowTxnUpdate picks the amount source: false
        /// takes the model's Amt, true takes the return amount box.
        /// </summary>
        public void SendReturn(string serializedTransaction, bool allowTxnUpdate, string socketTxnId)
        {
            // Cleared before the run; DoWork sets it again on every path.
            __transactionSuccessful = false;

            SwipeStatusLabel.Text = _processingMessage;

            __serializedTransaction = serializedTransaction;

            __returnDiffObject = new ReturnFromAuth();
            __returnDiffObject.SocketTxnId = socketTxnId;
            if (!allowTxnUpdate)
            {
                // Round-trips the model's decimal through its string form, so the return amount
                // equals Amt, for example 25.10 stays 25.10.
                __returnDiffObject.ReturnAmt = decimal.Parse(this.Amt.ToString());
            }
            else
            {
                // NumberStyles.Currency accepts the symbol and group separators that
                // returnAmt_Validating writes, so "$1,250.00" under en-US parses to 1250.00. Text
                // that does not parse throws FormatException here on the UI thread, before the
                // worker starts.
                __returnDiffObject.ReturnAmt = decimal.Parse(returnAmt.Text, System.Globalization.NumberStyles.Currency);
            }

            backgroundWorker1.RunWorkerAsync("RETURNFROMAUTH");
        }

        /// <summary>
        /// The increment amount also comes from the return amount box, with the same parse rules
        /// and FormatException as SendReturn with allowTxnUpdate true.
        /// </summary>
        public void SendIncAuth(string serializedTransaction, string socketTxnId)
        {
            __serializedTransaction = serializedTransaction;

            SwipeStatusLabel.Text = _processingMessage;

            this.Cursor = Cursors.WaitCursor;

            __incAuthDiffObject = new IncAuthFromAuth();
            __incAuthDiffObject.SocketTxnId = socketTxnId;
            __incAuthDiffObject.Amt = decimal.Parse(returnAmt.Text, System.Globalization.NumberStyles.Currency);

            backgroundWorker1.RunWorkerAsync("INCAUTHFROMAUTH");
        }

        /// <summary>
        /// Reverses an earlier authorization, with the amount parsed from the return amount box as
        /// in SendIncAuth.
        /// </summary>
        public void SendRevAuth(string serializedTransaction, string socketTxnId)
        {
            __serializedTransaction = serializedTransaction;

            SwipeStatusLabel.Text = _processingMessage;

            this.Cursor = Cursors.WaitCursor;

            __revAuthDiffObject = new RevAuthFromAuth();
            __revAuthDiffObject.SocketTxnId = socketTxnId;
            __revAuthDiffObject.Amt = decimal.Parse(returnAmt.Text, System.Globalization.NumberStyles.Currency);

            backgroundWorker1.RunWorkerAsync("REVAUTHFROMAUTH");
        }

        /// <summary>
        /// Keeps the given paymentData for DoWork, which sends it in place of _paymentData.
        /// </summary>
        public void SendBatchOpen(BatchOpenPaymentData paymentData)
        {
            __batchOpenPaymentData = paymentData;

            this.Cursor = Cursors.WaitCursor;

            errorProvider1.Clear();

            SwipeStatusLabel.Text = _processingMessage;
            backgroundWorker1.RunWorkerAsync("BATCHOPEN");
        }

        /// <summary>
        /// Runs on a thread-pool thread. It reads the fields that a Send method set on the UI
        /// thread and writes _txnType and the result fields, which RunWorkerCompleted reads after
        /// the run ends.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Clears these results of the previous run so ProcessResults does not see its
                // validation errors, send errors or success arguments.
                __validationErrors = null;
                __sendErrors = null;
                __successArgs = null;
                __batchOpenSuccessArgs = null;

                // e.Argument is the string a Send method passed to RunWorkerAsync. A string that
                // matches no branch calls nothing, leaves both success fields null and so ends as
                // unsuccessful.
                _txnType = e.Argument.ToString();

                if (e.Argument.ToString().Equals("AUTH"))
                {
                    // The model-based requests (AUTH, RETURN, AUTHONLY, AVSONLY) pass
                    // _paymentData; the FROMAUTH requests pass the serialized transaction, their
                    // diff object and the session token instead.
                    CCPaymentProcessor.ProcessAuth(_paymentData, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("AUTHONLYFROMAUTH"))
                {
                    CCPaymentProcessor.ProcessAuth(__serializedTransaction, __authDiffObject, __idtAuthToken, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("RETURN"))
                {
                    CCPaymentProcessor.ProcessReturn(_paymentData, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("AUTHONLY"))
                {
                    CCPaymentProcessor.ProcessAuthOnly(_paymentData, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("VOIDFROMAUTH"))
                {
                    // Both void kinds call ProcessVoid; the diff object passed decides whether the
                    // original was an authorization or an auth-only.
                    CCPaymentProcessor.ProcessVoid(__serializedTransaction, __voidDiffObject, __idtAuthToken, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("VOIDFROMAUTHONLY"))
                {
                    CCPaymentProcessor.ProcessVoid(__serializedTransaction, __voidAuthOnlyDiffObject, __idtAuthToken, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("RETURNFROMAUTH"))
                {
                    CCPaymentProcessor.ProcessReturn(__serializedTransaction, __returnDiffObject, __idtAuthToken, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("AVSONLY"))
                {
                    CCPaymentProcessor.ProcessAvsOnly(_paymentData, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("REVAUTHFROMAUTH"))
                {
                    CCPaymentProcessor.ProcessRevAuth(__serializedTransaction, __revAuthDiffObject, __idtAuthToken, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("INCAUTHFROMAUTH"))
                {
                    CCPaymentProcessor.ProcessIncAuth(__serializedTransaction, __incAuthDiffObject, __idtAuthToken, ((PaymentSolution)_paymentSolution), out __successArgs, out __serviceProviderErrors);
                }
                else if (e.Argument.ToString().Equals("BATCHOPEN"))
                {
                    // ProcessBatchOpen fills __batchOpenSuccessArgs rather than __successArgs.
                    CCPaymentProcessor.ProcessBatchOpen(__batchOpenPaymentData, ((PaymentSolution)_paymentSolution), out __batchOpenSuccessArgs, out __serviceProviderErrors);
                }
                // A run counts as successful only when nothing was thrown and the processor filled
                // __successArgs (__batchOpenSuccessArgs for a batch open). Provider errors alone do
                // not change this; ProcessResults reports them when the run is not successful.
                if (__sendErrors == null && (__successArgs != null || __batchOpenSuccessArgs != null))
                { __transactionSuccessful = true; }
                else
                { __transactionSuccessful = false; }
            }
            catch (SecurePaymentMessageValidationException x)
            {
                // Message validation failures keep the validator's result so ProcessErrors can
                // mark the offending fields; __sendErrors stays null from the reset above.
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = x.Result;
            }
            catch (Exception ex)
            {
                // Every other exception is kept as a single send error message. Because DoWork
                // never rethrows, RunWorkerCompleted's e.Error is always null, and results travel
                // only through these fields.
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it may update the label and raise events whose handlers touch
        /// controls.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SwipeStatusLabel.Text = _slideMessage;
            ProcessResults();
        }

        private void ProcessResults()
        {
            // Restored before any event is raised, so the cursor returns to normal even if a
            // handler throws.
            this.Cursor = Cursors.Default;
            if (__transactionSuccessful)
            {
                // A batch open raises OnBatchOpenSuccess; every other transaction raises OnSuccess.
                if (__successArgs != null)
                {
                    if (OnSuccess != null) OnSuccess(this, __successArgs);
                }
                else if (OnBatchOpenSuccess != null)
                {
                    OnBatchOpenSuccess(this, __batchOpenSuccessArgs);
                }
            }
            else
            {
                // Failure reporting, including the field error marks that ProcessErrors sets,
                // happens only when an OnError handler is attached.
                if (OnError != null)
                {
                    ErrorArgs args = new ErrorArgs();
                    // TxnClass is the fixed string "CREDIT" for every error this control reports.
                    args.TxnClass = "CREDIT";
                    args.TxnType = _txnType;

                    if (__validationErrors != null)
                    {
                        // Field marks are set before the event, so handlers see the error icons
                        // already in place.
                        ProcessErrors();
                        args.Error = ErrorArgs.ErrorType.Validation;
                        args.ValidationError = __validationErrors;
                        OnError(this, args);
                    }
                    // Send errors are checked before provider errors, and at most one of these two
                    // is reported.
                    if (__sendErrors != null)
                    {
                        args.Error = ErrorArgs.ErrorType.Send;
                        args.SendError = __sendErrors;
                        OnError(this, args);
                    }
                    else if (__serviceProviderErrors != null)
                    {
                        args.Error = ErrorArgs.ErrorType.ServiceProvider;
                        args.ServiceProviderError = __serviceProviderErrors;
                        OnError(this, args);
                    }
                }
            }
        }

        /// <summary>
        /// CreateValidationDictionary groups errors under keys that are compared with control Tag
        /// values such as "PAN" or "AVSData.City", so a control shows an error icon only when its
        /// Tag matches a key. Labels carry the same Tags but are skipped.
        /// </summary>
        private void ProcessErrors()
        {
            Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>> errors = CCPaymentProcessor.CreateValidationDictionary(__validationErrors);

            // Only direct children of these four groups are checked; the amount boxes and the
            // swipe box sit outside them and get no mark here.
            foreach (Control c in new Control[] { this.CardGroup, this.AddressGroup, this.TransactionGroup, this.CustomerGroup })
            {
                foreach (Control ctl in c.Controls)
                {
                    string val = "";
                    if (ctl is Label) continue;
                    if (ctl.Tag == null) continue;
                    if (errors.ContainsKey(ctl.Tag.ToString()))
                    {
                        foreach (Ptls.XmlDataValidator.Engine.ValidationError err in errors[ctl.Tag.ToString()])
                        {
                            // Several rule messages for one field are joined one per line, so two
                            // errors keyed "PAN" give two lines in the number box's error tooltip.
                            val += err.RuleMessage + Environment.NewLine;
                        }
                        this.errorProvider1.SetError(ctl, val);
                    }
                }
            }
            string commonConfigErrors = "";
            string paymentDataErrors = "";
            // Each error is classed by the first node of its location key: errors under
            // MerchantData or SocketData count as common configuration, all others as payment
            // data.
            foreach (KeyValuePair<string, List<Ptls.XmlDataValidator.Engine.ValidationError>> pair in errors)
            {
                foreach (Ptls.XmlDataValidator.Engine.ValidationError result in pair.Value)
                {
                    Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = result.RuleLocationKey.ToArray();
                    if (nodes[0].Element.Equals("MerchantData") || nodes[0].Element.Equals("SocketData"))
                    {
                        commonConfigErrors += GetErrorString(result, "Common Configuration");
                    }
                    else
                    {
                        paymentDataErrors += GetErrorString(result, "Payment Data");
                    }
                }
            }
            string allErrors = "";
            if (!string.IsNullOrEmpty(paymentDataErrors)) allErrors += paymentDataErrors;
            if (!string.IsNullOrEmpty(commonConfigErrors))
            {
                allErrors += commonConfigErrors;
            }
            if (__sendErrors != null)
            {
                if (!string.IsNullOrEmpty(allErrors)) allErrors += Environment.NewLine + Environment.NewLine;
                allErrors += "Non Validation Errors: " + Environment.NewLine;
                foreach (string item in __sendErrors)
                {
                    allErrors += item + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null error; otherwise a block with errorType and the
        /// error's type, the rule key and the rule message, each on its own line, followed by a
        /// blank line.
        /// </summary>
        private static string GetErrorString(Ptls.XmlDataValidator.Engine.ValidationError result, string errorType)
        {
            string errorString = "";
            string xpath = "";
            if (result != null)
            {
                xpath = "";
                if (result.RuleLocationKey != null)
                {
                    if (result.RuleLocationKey.IsDefined) xpath = result.RuleLocationKey.ToXpath();
                }
                string returnString = "Error Type:  " + errorType + " " + result.ErrorType + Environment.NewLine +
                    "Rule Key:  " + result.RuleKey +
                    Environment.NewLine +
                     "Rule Message:  " + result.RuleMessage +
                     Environment.NewLine +
                     Environment.NewLine
                     ;
                errorString = returnString;
            }

            return errorString;
        }

        /// <summary>
        /// Fetches the data rules for the given transaction and industry types and applies each to
        /// controls whose Tag equals its key: labels take the rule's label text, other controls
        /// take its invalid message as a tooltip and, when non-empty, its default value as text.
        /// </summary>
        public void UpdateDataRules(string txnType, string industryType)
        {
            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> dataRules
                = CCPaymentProcessor.GetDataRules(txnType, industryType, ((PaymentSolution)_paymentSolution), false);

            foreach (Control c in this.Controls)
            {
                if (c.Controls.Count > 0)
                {
                    // The group boxes and the swipe panel have no Tag, so their children are
                    // reached only through this recursion.
                    UpdateDataRules(c.Controls, dataRules);
                }
                if (c.Tag == null) continue;

                if (dataRules.ContainsKey(c.Tag.ToString()))
                {
                    if (c is Label) c.Text = dataRules[c.Tag.ToString()].Label;
                    else
                    {
                        toolTip1.SetToolTip(c, dataRules[c.Tag.ToString()].InvalidMsg);
                        // A non-empty default replaces whatever text the control held, including a
                        // value the user typed.
                        if (!string.IsNullOrEmpty(dataRules[c.Tag.ToString()].DefaultValue)) c.Text = dataRules[c.Tag.ToString()].DefaultValue;
                    }

                }

            }
        }

        /// <summary>
        /// Same rule application as the public overload, reaching every nesting level by calling
        /// itself for each child that has children.
        /// </summary>
        private void UpdateDataRules(Control.ControlCollection controls, Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> datarules)
        {
            foreach (Control c in controls)
            {
                if (c.Tag == null) continue;

                if (datarules.ContainsKey(c.Tag.ToString()))
                {
                    if (c is Label) c.Text = datarules[c.Tag.ToString()].Label;
                    else
                    {
                        toolTip1.SetToolTip(c, datarules[c.Tag.ToString()].InvalidMsg);
                        if (!string.IsNullOrEmpty(datarules[c.Tag.ToString()].DefaultValue)) c.Text = datarules[c.Tag.ToString()].DefaultValue;
                    }
                }
                if (c.Controls.Count > 0)
                {
                    UpdateDataRules(c.Controls, datarules);
                }
            }
        }

        void _swipeTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer does not tick again while the message box or the
            // authorization is pending.
            _swipeTimer.Stop();

            // A swipe that comes while an earlier request is still running stays in the box
            // until a later tick, when the request has completed.
            if (backgroundWorker1.IsBusy)
            {
                _swipeTimer.Start();
                return;
            }

            // A failed parse has already emptied the box in IsValidCardSwipe, so the user can
            // swipe again straight after closing the message.
            if (!IsValidCardSwipe())
            {
                MessageBox.Show("Error Reading Card.  Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A good swipe goes straight to a full authorization with no confirmation step.
            SendAuth();
        }

        /// <summary>
        /// Validated fires after focus leaves the number box, so the card type is looked up once
        /// per edit rather than on every keystroke.
        /// </summary>
        private void cardNumber_Validated(object sender, EventArgs e)
        {
            GetCardType();
        }

        /// <summary>
        /// Empty text does nothing, and numbers beginning "XXXX" skip the lookup. A number that
        /// passes ValidateCreditCardNumber is looked up by BIN, and the returned name must parse as
        /// a TypeCardType; every other outcome shows "Undetermined Card Type".
        /// </summary>
        private void GetCardType()
        {
            if (string.IsNullOrEmpty(cardNumber.Text)) return;
            if (cardNumber.Text.StartsWith("XXXX", StringComparison.Ordinal))
            {
                // Clear removes every mark the provider holds, including validation marks from
                // ProcessErrors, not only the card type mark.
                errorProvider1.Clear();
                return;
            }

            if (QuavaNor.Common.Utilities.ValidateCreditCardNumber(cardNumber.Text))
            {
                string type = CCPaymentProcessor.GetBINLookup(cardNumber.Text, (PaymentSolution)_paymentSolution);
                if (type.Length > 0)
                {
                    try
                    {
                        // Enum.Parse throws ArgumentException for a name that is not a
                        // TypeCardType member; the catch below turns that into the undetermined
                        // text and the model's CardType keeps its previous value.
                        _paymentData.CardType = (TypeCardType)Enum.Parse(typeof(TypeCardType), type);
                        CardTypeLabel.Text = type;
                        // && binds tighter than ||, so this reads as (combo visible with a
                        // selection that differs from the looked-up type) or nothing selected.
                        // With no selection the mismatch mark is set.
                        if (cardType.Visible && cardType.SelectedIndex != -1 && cardType.SelectedItem.ToString() != type || cardType.SelectedItem == null)
                        {
                            string errorString = "The card type is incorrect.  The correct card type is ";
                            errorString += type;
                            errorProvider1.SetError(cardType, errorString);
                        }
                        else
                        {
                            errorProvider1.SetError(cardType, "");
                        }
                    }
                    catch (Exception)
                    {
                        CardTypeLabel.Text = "Undetermined Card Type";
                    }
                }
                else CardTypeLabel.Text = "Undetermined Card Type";
            }
            else
            {
                CardTypeLabel.Text = "Undetermined Card Type";
            }
        }

        /// <summary>
        /// Parses text of the form %, a format character, account, ^, name, ^, YYMM, further data,
        /// ?. Example "%B123^AB/CD^2705rest?": indexEnd 5, account "123", indexSep 11, name "AB
        /// CD", exp "2705" stored as Expiration "0527", and TrackData "B123^AB/CD^2705rest".
        /// </summary>
        private bool IsValidCardSwipe()
        {
            int indexEnd = 0;
            int indexSep = 0;
            string acctNum = "";
            string rawName = "";
            string name = "";
            string exp = "";

            try
            {
                // Empty text throws IndexOutOfRangeException here, which the catch turns into
                // false.
                if (swipedCardData.Text[0] != '%' || swipedCardData.Text[swipedCardData.Text.Length - 1] != '?') return false;

                indexEnd = swipedCardData.Text.IndexOf("^");
                if (indexEnd < 0) return false;
                if (indexEnd - 2 < 0) return false;
                // The account starts at index 2, after the '%' and the format character.
                acctNum = swipedCardData.Text.Substring(2, indexEnd - 2);

                // Account # should be between 0 and 50 digits.
                if (acctNum.Length < 0 || acctNum.Length > 50) return false;
                // The PAN setter also refreshes the bound box and runs the card type lookup.
                if (!TestMode) PAN = acctNum;
                else PAN = __dummyPAN;

                // The search starts at the account length plus 3, one past the first caret, since
                // the account begins at index 2.
                indexSep = swipedCardData.Text.IndexOf("^", acctNum.Length + 3);
                if (indexSep < 0) return false;
                if (indexSep - acctNum.Length < 0) return false;
                if (!TestMode)
                {
                    // The name length is indexSep minus (account length plus 3); slashes become
                    // spaces, so "AB/CD" is stored as "AB CD".
                    rawName = swipedCardData.Text.Substring(acctNum.Length + 3, indexSep - acctNum.Length - 3);
                    this.CardholderName = rawName.Replace("/", " ");
                }
                else
                {
                    this.CardholderName = __dummyCardholderName;
                }
                // Substring throws when fewer than four characters follow the second caret, and
                // the catch reports that as an unreadable card.
                exp = swipedCardData.Text.Substring(indexSep + 1, 4);

                // The track holds the year first; swapping the halves gives the MMYY form that the
                // Expiration setter expects, so "2705" becomes "0527".
                if (!_testMode) Expiration = exp.Substring(2) + exp.Substring(0, 2);
                else Expiration = __dummyExpiration;

                // Keeps the text between the leading '%' and the first '?', dropping both
                // sentinels.
                if (!TestMode) _paymentData.TrackData = swipedCardData.Text.Substring(1, swipedCardData.Text.IndexOf("?") - 1); 
                else _paymentData.TrackData = __dummyTrack1;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The finally runs on success and failure alike, so the box is emptied and
                // refocused for the next swipe; the emptying fires TextChanged with length 0,
                // which does not restart the timer.
                swipedCardData.Text = "";
                swipedCardData.Focus();
            }

            return true;
        }


        private void swipedCardData_TextChanged(object sender, EventArgs e)
        {
            // Only the first character starts the timer; the later characters of the same swipe
            // arrive while it is already running.
            if (swipedCardData.Text.Length == 1)
            {
                _swipeTimer.Start();
            }
        }

        /// <summary>
        /// Items are enum member names, which the SelectedIndexChanged handlers and the property
        /// setters match by exact text.
        /// </summary>
        private void FillComboBoxChoiceItems()
        {
            string[] items = Enum.GetNames(typeof(TypeCardType));
            foreach (string item in items)
                cardType.Items.Add(item);

            items = Enum.GetNames(typeof(CVDataInd));
            foreach (string item in items)
                cardCVDataInd.Items.Add(item);

            items = Enum.GetNames(typeof(PhoneType));
            foreach (string item in items)
                customerPhoneType.Items.Add(item);

            items = Enum.GetNames(typeof(CustPresentFlag));
            foreach (string item in items)
                cardCustPres.Items.Add(item);
        }

        /// <summary>
        /// Loads an earlier serialized transaction into the form by building a new model from it
        /// and rebinding every control to that model.
        /// </summary>
        public void SetTransaction(string serializedTransaction)
        {
            // Clearing moves the combos to their first items, which writes into the old model; the
            // new model must be in place before SetupControlBindings binds to it.
            ClearControlBindings();
            _paymentData = CCPaymentProcessor.SetPaymentDataFields(serializedTransaction);
            // Industry type and token live on the control, so they are copied onto the freshly
            // built model.
            _paymentData.IndustryType = _industryType;
            _paymentData.Token = _token;
            SetupControlBindings();
        }

        public void BuildAndDisplayTransaction(string serializedTransaction)
        {
        }

        /// <summary>
        /// Binds each field text box and the print checkbox to a model property by path; nested
        /// paths such as "AVSData.City" bind through the model's sub-objects. Card type and expiry
        /// are selected directly rather than bound.
        /// </summary>
        private void SetupControlBindings()
        {
            // Expiration is MMYY. "0315" selects month "03" and year "2015". The year is only
            // selected when it appears in the combo's list. The combos' handlers write Expiration,
            // so the stored value is put back after they move.
            if (!string.IsNullOrEmpty(_paymentData.Expiration))
            {
                string expiration = _paymentData.Expiration;
                cardExpMonth.SelectedItem = expiration.Substring(0, 2);
                cardExpYear.SelectedItem = "20" + expiration.Substring(2);
                _paymentData.Expiration = expiration;
            }
            // Binding.Add throws ArgumentException when the property is already bound. Callers
            // must run ClearControlBindings before calling this again. A new model gets the field
            // rd, as in the constructor, so the RestaurantData binding has a target.
            if (_paymentData.RestaurantData == null) _paymentData.RestaurantData = rd;
            cardNumber.DataBindings.Add(new Binding("Text", _paymentData, "PAN"));
            cardCVData.DataBindings.Add("Text", _paymentData, "CVData");
            addressCardholderName.DataBindings.Add(new Binding("Text", _paymentData, "AVSData.CardholderName"));
            addressStreet.DataBindings.Add(new Binding("Text", _paymentData, "AVSData.Street"));
            addressCity.DataBindings.Add(new Binding("Text", _paymentData, "AVSData.City"));
            addressState.DataBindings.Add(new Binding("Text", _paymentData, "AVSData.State"));
            addressZip.DataBindings.Add(new Binding("Text", _paymentData, "AVSData.PostalCode"));
            addressPhone.DataBindings.Add(new Binding("Text", _paymentData, "AVSData.Phone"));
            transactionDateTime.DataBindings.Add(new Binding("Text", _paymentData, "TxnDateTime"));
            transactionEmployeeId.DataBindings.Add(new Binding("Text", _paymentData, "EmployeeId"));
            transactionAcquirerId.DataBindings.Add(new Binding("Text", _paymentData, "RestaurantData.AcquirerId"));
            transactionPrintInd.DataBindings.Add(new Binding("Checked", _paymentData, "PrintInd"));
            transactionOrderNumber.DataBindings.Add(new Binding("Text", _paymentData, "MOTOData.OrderNum"));
            customerEmail.DataBindings.Add(new Binding("Text", _paymentData, "CustomerEmail"));
            customerPhone.DataBindings.Add(new Binding("Text", _paymentData, "CustomerPhone"));
            transactionId.DataBindings.Add(new Binding("Text", _paymentData, "TransactionId"));

            string val = Enum.GetName(typeof(TypeCardType), _paymentData.CardType);
            // Selecting the item fires cardType_SelectedIndexChanged, which writes the same type
            // back into the model and runs GetCardType.
            cardType.SelectedItem = val;

            // Amt gets its own Binding so the Format and Parse handlers convert between the
            // decimal property and currency text in both directions.
            Binding bind = new Binding("Text", _paymentData, "Amt");
            bind.Parse += new ConvertEventHandler(CurrencyStringToDecimal);
            bind.Format += new ConvertEventHandler(DecimalToCurrencyString);
            cardAmount.DataBindings.Add(bind);
        }

        /// <summary>
        /// For example 1250.5 is shown as "$1,250.50" under en-US; the symbol and separators follow
        /// the current culture.
        /// </summary>
        private void DecimalToCurrencyString(object sender, ConvertEventArgs cevent)
        {
            // The method converts only to string type. Test this using the DesiredType.
            if (cevent.DesiredType != typeof(string)) return;

            // Use the ToString method to format the value as currency ("c").
            cevent.Value = ((decimal)cevent.Value).ToString("C2");
        }

        /// <summary>
        /// Parsing, formatting with "C2" and parsing again rounds the typed value to two decimals:
        /// under en-US "12.345" becomes 12.345, then "$12.35", then 12.35.
        /// </summary>
        private void CurrencyStringToDecimal(object sender, ConvertEventArgs cevent)
        {
            // The method converts back to decimal type only.
            if (cevent.DesiredType != typeof(decimal)) return;

            cevent.Value = decimal.Parse(cevent.Value.ToString(), System.Globalization.NumberStyles.Currency);
            cevent.Value = ((decimal)cevent.Value).ToString("C2");
            cevent.Value = decimal.Parse(cevent.Value.ToString(), System.Globalization.NumberStyles.Currency);
        }

        /// <summary>
        /// Empties and unbinds every non-label control in the four groups and the amount box, so
        /// SetupControlBindings can add fresh bindings without an ArgumentException. Labels keep
        /// their text.
        /// </summary>
        private void ClearControlBindings()
        {
            foreach (Control ctl in CardGroup.Controls)
            {
                if (ctl is Label) continue;
                if (ctl is ComboBox)
                {
                    // Resetting a combo to index 0 fires its SelectedIndexChanged handler, which
                    // writes into the current model.
                    if (((ComboBox)ctl).Items.Count > 0) ((ComboBox)ctl).SelectedIndex = 0;
                }
                ctl.Text = "";
                ctl.DataBindings.Clear();
            }

            foreach (Control ctl in AddressGroup.Controls)
            {
                if (ctl is Label) continue;
                if (ctl is ComboBox)
                {
                    if (((ComboBox)ctl).Items.Count > 0) ((ComboBox)ctl).SelectedIndex = 0;
                }
                ctl.Text = "";
                ctl.DataBindings.Clear();
            }

            foreach (Control ctl in TransactionGroup.Controls)
            {
                if (ctl is Label) continue;
                if (ctl is ComboBox)
                {
                    if (((ComboBox)ctl).Items.Count > 0) ((ComboBox)ctl).SelectedIndex = 0;
                }
                ctl.Text = "";
                ctl.DataBindings.Clear();
            }

            foreach (Control ctl in CustomerGroup.Controls)
            {
                if (ctl is Label) continue;
                if (ctl is ComboBox)
                {
                    if (((ComboBox)ctl).Items.Count > 0) ((ComboBox)ctl).SelectedIndex = 0;
                }
                ctl.Text = "";
                ctl.DataBindings.Clear();
            }
            cardAmount.DataBindings.Clear();
            cardAmount.Text = "";
        }

        private void cardExpMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Expiration is written only once both combos have a selection; month "03" with year
            // "2015" gives "0315", keeping the year's last two digits.
            if (cardExpMonth.SelectedIndex < 0) return;
            if (cardExpYear.SelectedItem != null)
                _paymentData.Expiration = cardExpMonth.SelectedItem + cardExpYear.SelectedItem.ToString().Substring(2);
        }

        private void cardExpYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cardExpYear.SelectedIndex < 0) return;
            if (cardExpMonth.SelectedItem != null)
                _paymentData.Expiration = cardExpMonth.SelectedItem + cardExpYear.SelectedItem.ToString().Substring(2);
        }

        private void cardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the chosen type into the model and reruns the lookup so the mismatch mark
            // follows the new choice.
            if (cardType.SelectedIndex < 0) return;
            _paymentData.CardType = (TypeCardType)Enum.Parse(typeof(TypeCardType), cardType.SelectedItem.ToString());
            GetCardType();
        }

        private void cardCVDataInd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the selected indicator into the model; SetupControlBindings adds no binding
            // for this combo, so this handler is its only path into the model.
            if (cardCVDataInd.SelectedIndex < 0) return;
            _paymentData.CVDataInd = (CVDataInd)Enum.Parse(typeof(CVDataInd), cardCVDataInd.SelectedItem.ToString());
        }

        #region PaymentData Properties
        #region Card Data Properties

        [System.ComponentModel.Category("Payment Data")]
        public TypeCardType CardType
        {
            set
            {
                // Selecting the combo item also fires cardType_SelectedIndexChanged, so the card
                // type lookup runs as well.
                _paymentData.CardType = value;
                string val = Enum.GetName(typeof(TypeCardType), value);
                cardType.SelectedItem = val;
            }
            get { return _paymentData.CardType; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public POSEntryMode POSEntryMode
        {
            // Stored in the model only; no control shows the entry mode.
            set { _paymentData.POSEntryMode = value; }
            get { return _paymentData.POSEntryMode; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string PAN
        {
            set
            {
                // Bound property setters store the value at once; the box is refreshed only once
                // SetupControlBindings has bound it.
                _paymentData.PAN = value;
                if (cardNumber.DataBindings.Count == 0) return;
                cardNumber.DataBindings["Text"].ReadValue();
                GetCardType();
            }
            get { return _paymentData.PAN; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string CVData
        {
            set
            {
                _paymentData.CVData = value;
                if (cardCVData.DataBindings.Count == 0) return;
                cardCVData.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.CVData; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public CVDataInd CVDataInd
        {
            set
            {
                _paymentData.CVDataInd = value;
                string val = Enum.GetName(typeof(CVDataInd), value);
                cardCVDataInd.SelectedItem = val;
            }
            get { return _paymentData.CVDataInd; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string Expiration
        {
            set
            {
                // Values that are not exactly four characters are ignored without error, and null
                // throws NullReferenceException at Length.
                if (value.Length == 4)
                {
                    cardExpMonth.SelectedItem = value.Substring(0, 2);
                    cardExpYear.SelectedItem = "20" + value.Substring(2);
                    // Stored after the combos move, as their handlers write Expiration too.
                    _paymentData.Expiration = value;
                }
            }
            get { return _paymentData.Expiration; }
        }

        #endregion

        #region AVS Properties

        [System.ComponentModel.Category("Payment Data")]
        public string CardholderName
        {
            set
            {
                // Writes through AVSData, so the model must already have an AVSData object; the
                // other address setters rely on the same.
                _paymentData.AVSData.CardholderName = value;
                if (addressCardholderName.DataBindings.Count == 0) return;
                addressCardholderName.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.AVSData.CardholderName; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string StreetAddress
        {
            set
            {
                _paymentData.AVSData.Street = value;
                if (addressStreet.DataBindings.Count == 0) return;
                addressStreet.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.AVSData.Street; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string City
        {
            set
            {
                _paymentData.AVSData.City = value;
                if (addressCity.DataBindings.Count == 0) return;
                addressCity.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.AVSData.City; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string State
        {
            set
            {
                _paymentData.AVSData.State = value;
                if (addressState.DataBindings.Count == 0) return;
                addressState.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.AVSData.State; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string PostalCode
        {
            set
            {
                _paymentData.AVSData.PostalCode = value;
                if (addressZip.DataBindings.Count == 0) return;
                addressZip.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.AVSData.PostalCode; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string Phone
        {
            set
            {
                _paymentData.AVSData.Phone = value;
                if (addressPhone.DataBindings.Count == 0) return;
                addressPhone.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.AVSData.Phone; }
        }

        #endregion

        #region Transaction Data Properties

        [System.ComponentModel.Category("Payment Data")]
        public string TransactionId
        {
            set
            {
                // Stores into the model without calling ReadValue on the bound read-only box.
                _paymentData.TransactionId = value;
            }
            get { return _paymentData.TransactionId; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public decimal Amt
        {
            set
            {
                _paymentData.Amt = value;
                if (cardAmount.DataBindings.Count == 0) return;
                cardAmount.DataBindings["Text"].ReadValue();
                // After the binding reads the model, Text is set to value.ToString(), so 12.5
                // shows as "12.5" rather than in currency form.
                cardAmount.Text = value.ToString();
            }
            get { return _paymentData.Amt; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public RetailData RetailData
        {
            set
            {
                _paymentData.RetailData = value;
            }
            get { return _paymentData.RetailData; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public RestaurantData RestaurantData
        {
            set
            {
                // Replacing this object also changes where BatchId reads and writes.
                _paymentData.RestaurantData = value;
            }
            get { return _paymentData.RestaurantData; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public MOTOData MOTOData
        {
            set
            {
                _paymentData.MOTOData = value;
            }
            get { return _paymentData.MOTOData; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string OrderNum
        {
            set
            {
                // Only MOTO stores the value; for other industries the setter refreshes the box
                // from the unchanged model and the getter returns null.
                if (_industryType == IndustryType.MOTO) _paymentData.MOTOData.OrderNum = value;
                if (transactionOrderNumber.DataBindings.Count == 0) return;
                transactionOrderNumber.DataBindings["Text"].ReadValue();
            }
            get
            {
                if (_industryType == IndustryType.MOTO) return _paymentData.MOTOData.OrderNum;
                else return null;
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public PayTypeInd PayTypeInd
        {
            set
            {
                // Reads and writes through EcommerceData, which must exist on the model.
                _paymentData.EcommerceData.PayTypeInd = value;
            }
            get { return _paymentData.EcommerceData.PayTypeInd; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public bool PrintInd
        {
            set
            {
                _paymentData.PrintInd = value;
                if (transactionPrintInd.DataBindings.Count == 0) return;
                transactionPrintInd.DataBindings["Checked"].ReadValue();
            }
            get { return _paymentData.PrintInd; }
        }

        #endregion

        #region Customer Data Properties

        [System.ComponentModel.Category("Payment Data")]
        public string CustomerEmail
        {
            set
            {
                _paymentData.CustomerEmail = value;
                if (customerEmail.DataBindings.Count == 0) return;
                customerEmail.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.CustomerEmail; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string CustomerPhone
        {
            set
            {
                _paymentData.CustomerPhone = value;
                if (customerPhone.DataBindings.Count == 0) return;
                customerPhone.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.CustomerPhone; ; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public PhoneType CustomerPhoneType
        {
            set
            {
                _paymentData.PhoneType = value;
                // SetupControlBindings binds no property of customerPhoneType, so after storing
                // the value this setter returns here.
                if (customerPhoneType.DataBindings.Count == 0) return;
                customerPhoneType.DataBindings["Text"].ReadValue();
            }
            get { return _paymentData.PhoneType; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string AUTHToken
        {
            set
            {
                // The AUTH logon token, its expiry and OrderId pass straight through to the model;
                // no control shows them.
                _paymentData.AUTHLogonToken = value;
            }
            get { return _paymentData.AUTHLogonToken; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string AUTHExpires
        {
            set
            {
                _paymentData.AUTHLogonTokenExpiresOn = value;
            }
            get { return _paymentData.AUTHLogonTokenExpiresOn; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string OrderId
        {
            set
            {
                _paymentData.OrderId = value;
            }
            get { return _paymentData.OrderId; }
        }

        #endregion
        #endregion

        public void ResetForNewSale()
        {
            // Replaces the whole model. Old bindings still point at the previous object, so they
            // are cleared before it is replaced and rebuilt against the new one.
            ClearControlBindings();
            // Only the industry type and the token carry over; every other field of the previous
            // sale is dropped with the old model.
            _paymentData = new CCPaymentData { IndustryType = _industryType, Token = _token };
            SetupControlBindings();
        }

        /// <summary>
        /// Chooses a layout for the address group from which of name, street, zip and phone are
        /// visible, packing the visible boxes into two rows at fixed points. City and state move
        /// only in the first layout.
        /// </summary>
        private void ArrangeAVSData()
        {
            Point p01 = new Point(11, 42);
            Point p02 = new Point(250, 42);
            Point p03 = new Point(12, 87);
            Point p04 = new Point(112, 86);
            Point p05 = new Point(157, 87);
            Point p06 = new Point(250, 86);
            Point p07 = new Point(9, 26);
            Point p08 = new Point(10, 71);

            Size s01 = new Size(201, 20);
            Size s02 = new Size(87, 20);
            Size s03 = new Size(201, 20);
            Size s04 = new Size(458, 120);

            if (addressCardholderName.Visible && addressStreet.Visible)
            {
                addressCardholderName.Location = p01;
                CardholderLabel.Location = new Point(addressCardholderName.Location.X, p07.Y);
                addressStreet.Location = p02;
                addressStreet.Size = s01;
                StreetLabel.Location = new Point(addressStreet.Location.X, p07.Y);
                addressCity.Location = p03;
                CityLabel.Location = new Point(addressCity.Location.X, p08.Y);
                addressState.Location = p04;
                StateLabel.Location = new Point(addressState.Location.X, p08.Y);
                addressZip.Location = p05;
                addressZip.Size = s02;
                ZipLabel.Location = new Point(addressZip.Location.X, p08.Y);
                addressPhone.Location = p06;
                PhoneLabel.Location = new Point(addressPhone.Location.X, p08.Y);
                addressPhone.Size = s03;
            }
            else if (addressCardholderName.Visible && !addressStreet.Visible && addressZip.Visible && addressPhone.Visible)
            {
                addressZip.Location = p03;
                // Zip and phone split the name box's width; with the designer width 153, each gets
                // 153 / 2 - 3 = 73.
                addressZip.Size = new Size(addressCardholderName.Size.Width / 2 - 3, addressZip.Height);
                ZipLabel.Location = new Point(addressZip.Location.X, p08.Y);
                addressPhone.Location = new Point(p05.X - 25, p05.Y);
                addressPhone.Size = new Size(addressCardholderName.Size.Width / 2 - 3, addressPhone.Height);
                PhoneLabel.Location = new Point(addressPhone.Location.X, p08.Y);
            }
            else if (addressCardholderName.Visible && !addressStreet.Visible && addressZip.Visible && !addressPhone.Visible)
            {
                addressZip.Location = p03;
                addressZip.Size = new Size(addressCardholderName.Size.Width, addressZip.Height);
                ZipLabel.Location = new Point(addressZip.Location.X, p08.Y);
            }
            else if (addressCardholderName.Visible && !addressStreet.Visible && !addressZip.Visible && addressPhone.Visible)
            {
                addressPhone.Location = p03;
                addressPhone.Size = new Size(addressCardholderName.Size.Width, addressPhone.Height);
                PhoneLabel.Location = new Point(addressPhone.Location.X, p08.Y);
            }
            else if (!addressCardholderName.Visible && addressStreet.Visible && addressPhone.Visible)
            {
                addressStreet.Location = p01;
                addressStreet.Size = new Size(s01.Width + 240, s01.Height);
                StreetLabel.Location = new Point(addressStreet.Location.X, p07.Y);
                addressZip.Location = p05;
                addressZip.Size = s02;
                ZipLabel.Location = new Point(addressZip.Location.X, p08.Y);
                addressPhone.Location = p06;
                PhoneLabel.Location = new Point(addressPhone.Location.X, p08.Y);
                addressPhone.Size = s03;
            }
            else if (!addressCardholderName.Visible && addressStreet.Visible && !addressPhone.Visible)
            {
                addressStreet.Location = p01;
                addressStreet.Size = new Size(s01.Width + 35, s01.Height);
                StreetLabel.Location = new Point(addressStreet.Location.X, p07.Y);
                addressZip.Location = p05;
                ZipLabel.Location = new Point(addressZip.Location.X, p08.Y);
            }
            else if (!addressCardholderName.Visible && !addressStreet.Visible && addressZip.Visible && addressPhone.Visible)
            {
                addressZip.Location = p01;
                ZipLabel.Location = new Point(addressZip.Location.X, p07.Y);
                addressZip.Size = new Size(addressCardholderName.Size.Width / 2 - 3, addressZip.Height);
                addressPhone.Location = p02;
                addressPhone.Location = new Point(p05.X - 25, p01.Y);
                PhoneLabel.Location = new Point(addressPhone.Location.X, p07.Y);
                addressPhone.Size = new Size(addressCardholderName.Size.Width / 2 - 3, addressPhone.Height);
            }
            else if (!addressCardholderName.Visible && !addressStreet.Visible && !addressZip.Visible && addressPhone.Visible)
            {
                addressPhone.Location = p01;
                PhoneLabel.Location = new Point(addressPhone.Location.X, p07.Y);
                addressPhone.Size = addressCardholderName.Size;
            }
            else if (!addressCardholderName.Visible && !addressStreet.Visible && !addressPhone.Visible && addressZip.Visible)
            {
                addressZip.Location = p01;
                ZipLabel.Location = new Point(addressZip.Location.X, p07.Y);
                addressZip.Size = addressCardholderName.Size;
            }


            // When neither name nor street shows, or only the name shows, one row is enough and
            // the group shrinks from 120 to 70 high.
            if ((!addressCardholderName.Visible && !addressStreet.Visible) || (addressCardholderName.Visible && !addressStreet.Visible && !addressZip.Visible && !addressPhone.Visible))
            {

                AddressGroup.Size = new Size(AddressGroup.Width, s04.Height - 50);
            }
            else AddressGroup.Size = new Size(AddressGroup.Width, s04.Height);
        }

        /// <summary>
        /// Lays out the card group's first row for the current _cardTypeValidation. Each control
        /// sits 5 px right of the one before; with designer widths of 123 for the number, 41 for
        /// the month and 50 for the year, CalculateAndShow puts the month at X 140, the year at 181
        /// and the customer present combo at 236.
        /// </summary>
        private void ArrangeCardData()
        {
            Point p01 = new Point(10, 23);
            Point p02 = new Point(12, 39);
            Size s01 = new Size(70, 35);
            Size s02 = new Size(179, 21);
            Size s03 = new Size(165, 21);
            Point p03;

            if (_cardTypeValidation == CardTypeValidation.CalculateAndShow)
            {
                cardType.Visible = false;
                CardTypeComboLabel.Visible = false;
                CardTypeLabel.Visible = true;
                cardNumber.Location = p02;
                cardNumberLabel.Location = p01;
                cardExpMonth.Location = new Point(p02.X + cardNumber.Size.Width + 5, p02.Y);
                cardExpYear.Location = new Point(cardExpMonth.Location.X + cardExpMonth.Size.Width, cardExpMonth.Location.Y);
                CardExpirationDateLabel.Location = new Point(cardExpMonth.Location.X, p01.Y);
                cardCustPres.Location = new Point(cardExpYear.Location.X + cardExpYear.Size.Width + 5, p02.Y);
                CustPresLabel.Location = new Point(cardCustPres.Location.X, p01.Y);
                // The indicator combo is 165 wide beside the CV box and 179 wide otherwise.
                if (_showCVData) cardCVDataInd.Size = s03; else cardCVDataInd.Size = s02;
            }
            else if (_cardTypeValidation == CardTypeValidation.CalculateOnly)
            {
                cardType.Visible = false;
                CardTypeComboLabel.Visible = false;
                CardTypeLabel.Visible = false;
                cardNumber.Location = p02;
                cardNumberLabel.Location = p01;
                cardExpMonth.Location = new Point(p02.X + cardNumber.Size.Width + 5, p02.Y);
                cardExpYear.Location = new Point(cardExpMonth.Location.X + cardExpMonth.Size.Width, cardExpMonth.Location.Y);
                CardExpirationDateLabel.Location = new Point(cardExpMonth.Location.X, p01.Y);
                cardCustPres.Location = new Point(cardExpYear.Location.X + cardExpYear.Size.Width + 5, p02.Y);
                CustPresLabel.Location = new Point(cardCustPres.Location.X, p01.Y);
                if (_showCVData) cardCVDataInd.Size = s03; else cardCVDataInd.Size = s02;
            }
            else if (_cardTypeValidation == CardTypeValidation.AllowEntryAndValidate)
            {
                cardType.Visible = true;
                CardTypeComboLabel.Visible = true;
                CardTypeLabel.Visible = false;
                // With the 104-wide type combo first, the number moves to X 121, the month to 249,
                // the year to 290 and the customer present combo to 345.
                p03 = new Point(p02.X + cardType.Size.Width + 5, p02.Y);
                cardNumber.Location = p03;
                cardNumberLabel.Location = new Point(p03.X, p01.Y);
                cardExpMonth.Location = new Point(cardNumber.Location.X + cardNumber.Size.Width + 5, p02.Y);
                cardExpYear.Location = new Point(cardExpMonth.Location.X + cardExpMonth.Size.Width, cardExpMonth.Location.Y);
                CardExpirationDateLabel.Location = new Point(cardExpMonth.Location.X, p01.Y);
                cardCustPres.Location = new Point(cardExpYear.Location.X + cardExpYear.Size.Width + 5, p02.Y);
                CustPresLabel.Location = new Point(cardCustPres.Location.X, p01.Y);
                cardCVDataInd.Size = s02;
            }
        }

        /// <summary>
        /// Stacks the visible groups top to bottom in the fixed order card, address, transaction,
        /// customer, each taking the next free slot in curPos, so a hidden group leaves no gap.
        /// Slots start at Y 59 and move up 40 when CV data is hidden, and later slots move up a
        /// further 50 when the address group is short.
        /// </summary>
        private void ArrangeControls()
        {
            bool twoColumns = false;
            
            // Same test that ArrangeAVSData uses for the 70-high address group; true means the
            // groups after it move up 50.
            if ((!addressCardholderName.Visible && !addressStreet.Visible) || (addressCardholderName.Visible && !addressStreet.Visible && !addressZip.Visible && !addressPhone.Visible))
                twoColumns = true;

            const int offSet = 40;
            var curPos = new List<Point>();
            curPos.Add(new Point(4, 59));
            
            if (_showCVData)
            {
                curPos.Add(new Point(4, 192));
                if (!twoColumns)
                {
                    curPos.Add(new Point(4, 320));
                    curPos.Add(new Point(5, 446));
                }
                else
                {
                    curPos.Add(new Point(4, 270));
                    curPos.Add(new Point(5, 396));
                }
            }
            else
            {
                // For example, with CV data hidden and twoColumns true the slots are at Y 59, 152,
                // 230 and 356.
                curPos.Add(new Point(4, 192 - offSet));

                if (!twoColumns)
                {
                    curPos.Add(new Point(4, 320 - offSet));
                    curPos.Add(new Point(5, 446 - offSet));
                }
                else
                {
                    curPos.Add(new Point(4, (320 - offSet) - 50));
                    curPos.Add(new Point(5, (446 - offSet) - 50));
                }
            }

            if (CardGroup.Visible)
            {
                CardGroup.Location = curPos[0];
                if (AddressGroup.Visible)
                {
                    AddressGroup.Location = curPos[1];
                    if (TransactionGroup.Visible)
                    {
                        TransactionGroup.Location = curPos[2];
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[3];
                    }
                    else
                    {
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[2];
                    }
                }
                else
                {
                    if (TransactionGroup.Visible)
                    {
                        TransactionGroup.Location = curPos[1];
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[2];
                    }
                    else
                    {
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[1];
                    }
                }
            }
            else
            {
                if (AddressGroup.Visible)
                {
                    AddressGroup.Location = curPos[0];
                    if (TransactionGroup.Visible)
                    {
                        TransactionGroup.Location = curPos[1];
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[2];
                    }
                    else
                    {
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[1];
                    }
                }
                else
                {
                    if (TransactionGroup.Visible)
                    {
                        TransactionGroup.Location = curPos[0];
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[1];
                    }
                    else
                    {
                        if (CustomerGroup.Visible) CustomerGroup.Location = curPos[0];
                    }
                }
            }
            // Called last, so the card row matches the current validation mode after every group
            // move.
            ArrangeCardData();
        }

        public bool TestMode
        {
            set
            {
                // Affects only swipe parsing; typed entries and every Send path are unchanged.
                _testMode = value;
            }
            get
            {
                return _testMode;
            }
        }

        #region Appearance Properties
        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowCardholderName
        {
            // Each address Show setter reruns both the address layout and the group stacking,
            // because the address group's height can change.
            set
            {
                addressCardholderName.Visible = value;
                CardholderLabel.Visible = value;
                ArrangeAVSData();
                ArrangeControls();
            }
            get { return addressCardholderName.Visible; }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowPostalCode
        {
            set
            {
                addressZip.Visible = value;
                ZipLabel.Visible = value;
                ArrangeAVSData();
                ArrangeControls();
            }
            get { return addressZip.Visible; }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowFullAddress
        {
            set
            {
                // Showing the full address also shows the zip, while hiding it leaves the zip as
                // it was.
                addressStreet.Visible = value;
                StreetLabel.Visible = value;
                addressCity.Visible = value;
                CityLabel.Visible = value;
                addressState.Visible = value;
                StateLabel.Visible = value;
                if (value)
                {
                    addressZip.Visible = value;
                    ZipLabel.Visible = value;
                }
                ArrangeAVSData();
                ArrangeControls();
            }
            get { return addressStreet.Visible; }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowPhone
        {
            set
            {
                addressPhone.Visible = value;
                PhoneLabel.Visible = value;
                ArrangeAVSData();
                ArrangeControls();
            }
            get { return addressPhone.Visible; }
        }
        [System.ComponentModel.Category("Payment Appearance")]
        public Font ControlFont
        {
            set
            {
                // Child controls that have not set their own Font inherit this one.
                this.Font = value;
            }
            get { return this.Font; }
        }
        [System.ComponentModel.Category("Payment Appearance")]
        public Font AmountFont
        {
            set
            {
                this.cardAmount.Font = value;
            }
            get { return this.cardAmount.Font; }
        }
        [System.ComponentModel.Category("Payment Appearance")]
        public Font SlideMessageFont
        {
            set
            {
                this.SwipeStatusLabel.Font = value;
            }
            get { return SwipeStatusLabel.Font; }
        }
        [System.ComponentModel.Category("Payment Appearance")]
        public Color ControlForeColor
        {
            set
            {
                this.ForeColor = value;
            }
            get { return this.ForeColor; }
        }
        [System.ComponentModel.Category("Payment Appearance")]
        public Color MessageColor
        {
            set
            {
                SwipeStatusLabel.ForeColor = value;
            }
            get
            {
                return SwipeStatusLabel.ForeColor;
            }
        }
        
        [System.ComponentModel.Category("Payment Appearance")]
        public string SlideMessage
        {
            get { return _slideMessage; }
            set
            {
                // Shown at once and again after each request completes.
                SwipeStatusLabel.Text = value;
                _slideMessage = value;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public string ProcessingMessage
        {
            get { return _processingMessage; }
            set { _processingMessage = value; }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool CardDataIsReadOnly
        {
            set
            {
                // Text boxes become read-only but stay focusable, while combos are disabled. The
                // getter reports cardType's Enabled state, so it reflects the last value set.
                foreach (Control c in CardGroup.Controls)
                {
                    if (c is Label) continue;
                    if (c is TextBox) ((TextBox)c).ReadOnly = value;
                    else c.Enabled = !value;
                }
            }
            get
            {
                return !cardType.Enabled;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool AddressIsReadOnly
        {
            set
            {
                foreach (Control c in AddressGroup.Controls)
                {
                    if (c is Label) continue;
                    if (c is TextBox) ((TextBox)c).ReadOnly = value;
                    else c.Enabled = !value;
                }
            }
            get
            {
                return addressCardholderName.ReadOnly;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool TransactionIsReadOnly
        {
            set
            {
                foreach (Control c in TransactionGroup.Controls)
                {
                    if (c is Label) continue;
                    // These two boxes are read-only from the designer and stay that way whatever
                    // value is set.
                    if (c.Name.Equals("transactionId") || c.Name.Equals("transactionDateTime")) continue;
                    if (c is TextBox) ((TextBox)c).ReadOnly = value;
                    else c.Enabled = !value;
                }
            }
            get
            {
                return transactionEmployeeId.ReadOnly;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool CustomerIsReadOnly
        {
            set
            {
                foreach (Control c in CustomerGroup.Controls)
                {
                    if (c is Label) continue;
                    if (c is TextBox) ((TextBox)c).ReadOnly = value;
                    else c.Enabled = !value;
                }
            }
            get
            {
                return customerEmail.ReadOnly;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowSwipe
        {
            set
            {
                // Hiding the panel also stops swipe input, since a hidden text box cannot take
                // focus.
                if (value)
                {
                    SwipeStatusLabel.Visible = true;
                    panel1.Visible = true;
                    swipedCardData.Visible = true;
                }
                else
                {
                    SwipeStatusLabel.Visible = false;
                    panel1.Visible = false;
                    swipedCardData.Visible = false;
                }
            }
            get
            {
                return SwipeStatusLabel.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowCardData
        {
            set
            {
                CardGroup.Visible = value;
                ArrangeControls();
            }
            get
            {
                return CardGroup.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowCVData
        {
            set
            {
                // The card group shrinks from 126 to 85 high without the CV row, and
                // ArrangeControls then uses slots 40 higher.
                _showCVData = value;
                if (value)
                {
                    cvDataLabel.Visible = true;
                    cardCVData.Visible = true;
                    cardCVDataInd.Visible = true;
                    cvDataIndicator.Visible = true;
                    CardGroup.Size = new Size(CardGroup.Width, 126);
                }
                else
                {
                    cvDataIndicator.Visible = false;
                    cvDataLabel.Visible = false;
                    cardCVData.Visible = false;
                    cardCVDataInd.Visible = false;
                    CardGroup.Size = new Size(CardGroup.Width, 85);
                }
                ArrangeControls();
            }
            get
            {
                return _showCVData;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowCustPresentFlag
        {
            set
            {
                // Only the card row is laid out again; group positions do not depend on this flag.
                _showCustPresentFlag = value;
                this.cardCustPres.Visible = value;
                this.CustPresLabel.Visible = value;
                ArrangeCardData();
            }
            get
            {
                return _showCustPresentFlag;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowAVS
        {
            set
            {
                AddressGroup.Visible = value;
                ArrangeControls();
            }
            get
            {
                return AddressGroup.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowTransaction
        {
            set
            {
                TransactionGroup.Visible = value;
                ArrangeControls();
            }
            get
            {
                return TransactionGroup.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowCustomer
        {
            set
            {
                CustomerGroup.Visible = value;
                ArrangeControls();
            }
            get
            {
                return CustomerGroup.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowAmount
        {
            set
            {
                cardAmount.Visible = value;
                amountLabel.Visible = value;
            }
            get
            {
                return cardAmount.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowReturnAmount
        {
            set
            {
                returnAmt.Visible = value;
                returnAmtLabel.Visible = value;
            }
            get
            {
                return returnAmt.Visible;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool AmountIsReadOnly
        {
            set
            {
                cardAmount.ReadOnly = value;
            }
            get
            {
                return cardAmount.ReadOnly;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public Color CardTypeColor
        {
            set
            {
                CardTypeLabel.ForeColor = value;
            }
            get
            {
                return CardTypeLabel.ForeColor;
            }
        }
        #endregion

        #region Processing Properties
        [System.ComponentModel.Category("Payment Processing")]
        public CardTypeValidation CardTypeValidation
        {
            set
            {
                // ArrangeControls ends with ArrangeCardData, which shows or hides the type combo
                // and label for the new mode.
                _cardTypeValidation = value;
                ArrangeControls();
            }
            get
            {
                return _cardTypeValidation;
            }
        }

        private IndustryType _industryType;
        [System.ComponentModel.Category("Payment Processing")]
        public IndustryType IndustryType
        {
            set
            {
                // Values other than Retail, Restaurant and MOTO are stored but leave the
                // transaction fields' visibility unchanged.
                _paymentData.IndustryType = value;
                _industryType = value;
                if (value == IndustryType.Retail)
                {
                    transactionEmployeeId.Visible = true;
                    EmployeeLabel.Visible = true;
                    // Retail has no acquirer id beside the employee box, so it widens to 231,
                    // while Restaurant shares the row and uses 98.
                    transactionEmployeeId.Size = new Size(231, 20);
                    transactionAcquirerId.Visible = false;
                    AcquirerIdLabel.Visible = false;
                    transactionOrderNumber.Visible = false;
                    OrderNumberLabel.Visible = false;
                    transactionPrintInd.Visible = false;
                }
                else if (value == IndustryType.Restaurant)
                {
                    transactionEmployeeId.Visible = true;
                    EmployeeLabel.Visible = true;
                    transactionEmployeeId.Size = new Size(98, 20);
                    transactionAcquirerId.Visible = true;
                    AcquirerIdLabel.Visible = true;
                    transactionOrderNumber.Visible = false;
                    OrderNumberLabel.Visible = false;
                    transactionPrintInd.Visible = false;
                }
                else if (value == IndustryType.MOTO)
                {
                    transactionEmployeeId.Visible = false;
                    EmployeeLabel.Visible = false;
                    transactionAcquirerId.Visible = false;
                    AcquirerIdLabel.Visible = false;
                    transactionOrderNumber.Visible = true;
                    OrderNumberLabel.Visible = true;
                    transactionPrintInd.Visible = true;
                }
            }
            get
            {
                return _industryType;
            }
        }
        #endregion

        /// <summary>
        /// Valid text is rewritten in currency form, so "1250.5" becomes "$1,250.50" under en-US,
        /// the form that SendReturn, SendIncAuth and SendRevAuth parse back. Text that does not
        /// parse shows a message and is left as typed, and empty text is left untouched.
        /// </summary>
        private void returnAmt_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!string.IsNullOrEmpty(returnAmt.Text))
            {
                try
                {
                    decimal val = decimal.Parse(returnAmt.Text, System.Globalization.NumberStyles.Currency);
                    returnAmt.Text = val.ToString("C2");
                }
                catch
                {
                    MessageBox.Show("Invalid amount", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

    }
}
