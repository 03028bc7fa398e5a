/*
 * A Windows Forms control that collects ACH check data (payer name, address, phone, routing,
 * account and check numbers, amount) into one ACHPaymentData object and sends it through
 * ACHProcessor for check, batch, void, reversal, event and query operations. Property setters and
 * Text bindings write into _paymentData; the bindings are built on Load and rebuilt whenever Name,
 * Address or ContactInfo is replaced. Each Send method resets the static status fields, calls one
 * ACHProcessor method, records a success, validation, send or service-provider outcome, and hands
 * off to ProcessResults, which raises OnSuccess or OnError. UpdateDataRules relabels controls and
 * sets tooltips and default values from rules looked up by each control's Tag text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using QuavaNor.Common;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.Xml;
using System.Reflection;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using Ptls.XmlDataValidator.Engine;

namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    public partial class ACHControl : UserControl
    {
        #region events
        /// <summary>
        /// Raised by ProcessResults after a send whose processor call returned non-null success
        /// arguments; those arguments are passed on unchanged.
        /// </summary>
        public event SuccessEventHandler OnSuccess;
        /// <summary>
        /// Raised by ProcessResults when a send did not succeed, with an ErrorArgs whose TxnClass
        /// is "ACH" and whose TxnType names the operation, such as "CHECK" or "VOIDBATCH". With no
        /// handler attached, ProcessErrors is not run, so no error icons are set either.
        /// </summary>
        public event ErrorEventHandler OnError;
        #endregion

        #region properties
        /// <summary>
        /// The single payment record behind every property and every Text binding. Only this
        /// initializer assigns it, so bindings that target it stay valid for the control's
        /// lifetime; the Send methods that do not take a serialized transaction pass it to
        /// ACHProcessor.
        /// </summary>
        private ACHPaymentData _paymentData = new ACHPaymentData();

        /// <summary>
        /// Held as object and cast to PaymentSolution in each Send method and in UpdateDataRules. A
        /// value of another type makes that cast throw; inside a Send method this lands in the
        /// general catch and is reported as a send error.
        /// </summary>
        [Category("Payment Processing")]
        public object PaymentSolution
        {
            get { return _paymentSolution; }
            set { _paymentSolution = value; }
        }


        [Category("Payment Data")]
        public Name CustomerName
        {
            get { return _paymentData.Name; }
            set
            {
                _paymentData.Name = value;

                // Bindings target the Name object present when they were built, so a new Name
                // needs them rebuilt.
                // Everything is cleared before rebuilding because SetupControlBindings adds a Text
                // binding to every box, and Windows Forms rejects a second binding to the same
                // property.
                if (value != null)
                {
                    ClearControlBindings();
                    SetupControlBindings();
                }

                // ReadValue copies the current FirstName and LastName into the boxes. With a null
                // value the bindings are left as they were, so the boxes re-read whatever Name
                // they were already bound to.
                if (firstNameTxtBox.DataBindings.Count > 0)
                {
                    firstNameTxtBox.DataBindings["Text"].ReadValue();
                }
                if (lastNameTxtBox.DataBindings.Count > 0) lastNameTxtBox.DataBindings["Text"].ReadValue();

            }
        }

        /// <summary>
        /// Replacing the Address rebuilds every binding just as CustomerName does, then refreshes
        /// the four address fields from the new object.
        /// </summary>
        [Category("Payment Data")]
        public Address Address
        {
            get { return _paymentData.Address; }
            set
            {
                _paymentData.Address = value;

                if (value != null)
                {            
                    ClearControlBindings();
                    SetupControlBindings();
                }

                if (custAddress.DataBindings.Count > 0) custAddress.DataBindings["Text"].ReadValue();
                if (custCity.DataBindings.Count > 0) custCity.DataBindings["Text"].ReadValue();
                if (custState.DataBindings.Count > 0) custState.DataBindings["Text"].ReadValue();
                if (custPostalCode.DataBindings.Count > 0) custPostalCode.DataBindings["Text"].ReadValue();
            }
        }

        /// <summary>
        /// Backed only by the IsCredit flag: Credit sets it true, any other CheckType value sets it
        /// false and reads back as Debit. UpdateDataRules uses the same flag to choose between
        /// "Credit" and "Debit" rules.
        /// </summary>
        [Category("Payment Data")]
        public CheckType CheckType
        {
            get 
            {
                if (_paymentData.IsCredit)
                    return CheckType.Credit;
                else
                    return CheckType.Debit;
            }
            set
            {
                if (value == CheckType.Credit)
                    _paymentData.IsCredit = true;
                else
                    _paymentData.IsCredit = false;
            }
        }

        /// <summary>
        /// Shares its storage with UseType. Unlike that setter, this one also selects the enum name
        /// in the combo box; when the selection changes, SelectedIndexChanged fires and the handler
        /// parses the item back into _paymentData.UseType.
        /// </summary>
        [Category("Payment Data")]
        public UseType AccountType
        {
            get { return _paymentData.UseType; }
            set
            {
                _paymentData.UseType = value;
                string acctType = Enum.GetName(typeof(UseType), value);
                acctUserType.SelectedItem = acctType;
            }
        }

        /// <summary>
        /// A null or empty value is ignored, so this property can set the id but never clear it. No
        /// box is bound to it.
        /// </summary>
        [Category("Payment Data")]
        public string TransactionId
        {
            get { return _paymentData.TransactionId; }
            set
            {
                if (String.IsNullOrEmpty(value))
                    return;

                _paymentData.TransactionId = value;
            }
        }

        /// <summary>
        /// A null or empty value is ignored and the previous number kept, so the routing box cannot
        /// be blanked through this property.
        /// </summary>
        [Category("Payment Data")]
        public string RoutingNumber
        {
            get { return _paymentData.RoutingNumber; }
            set 
            {
                if (String.IsNullOrEmpty(value))
                    return;

                _paymentData.RoutingNumber = value;
                // Needs the Text binding created on Load; before that there is no binding to read.
                if (achRoutingNumber.DataBindings.Count > 0)
                    achRoutingNumber.DataBindings["Text"].ReadValue();
            }
        }

        /// <summary>
        /// Same ignore rule and box refresh as RoutingNumber, applied to achAccountNumber.
        /// </summary>
        [Category("Payment Data")]
        public string AccountNumber
        {
            get { return _paymentData.AccountNumber; }
            set 
            {
                if (String.IsNullOrEmpty(value))
                    return;

                _paymentData.AccountNumber = value;
                if (achAccountNumber.DataBindings.Count > 0)
                    achAccountNumber.DataBindings["Text"].ReadValue();
            }
        }

        /// <summary>
        /// Same ignore rule and box refresh as RoutingNumber, applied to achCheckNumber.
        /// </summary>
        [Category("Payment Data")]
        public string CheckNumber
        {
            get { return _paymentData.CheckNumber; }
            set 
            {
                if (String.IsNullOrEmpty(value))
                    return;

                _paymentData.CheckNumber = value;
                if (achCheckNumber.DataBindings.Count > 0)
                    achCheckNumber.DataBindings["Text"].ReadValue();
            }
        }

        [Category("Payment Data")]
        public decimal Amount
        {
            get { return _paymentData.Amount; }
            set 
            {
                // The value is always kept; the amount box is refreshed only once Load has bound it.
                _paymentData.Amount = value;
                if (achCheckAmount.DataBindings.Count == 0)
                    return;

                // SetupControlBindings gives achCheckAmount a single binding, the Amount one, so
                // index 0 is it; reading it runs DecimalToCurrencyString again, so the box shows
                // the new amount as currency.
                achCheckAmount.DataBindings[0].ReadValue();
            }
        }
        /// <summary>
        /// SECCode, ConsumerId and OwnerType are kept only in _paymentData; no control displays
        /// them, so they reach the processor only through these setters.
        /// </summary>
        [Category("Payment Data")]
        public SECCode SECCode
        {
            get { return _paymentData.SECCode; }
            set
            {
                _paymentData.SECCode = value;
            }

        }
        [Category("Payment Data")]
        public string ConsumerId
        {
            get { return _paymentData.ConsumerId; }
            set
            {
                _paymentData.ConsumerId = value;
            }
        }
        /// <summary>
        /// Replacing the ContactInfo rebuilds every binding as CustomerName does, then refreshes
        /// only the phone box, which binds to its Telephone property.
        /// </summary>
        [Category("Payment Data")]
        public ContactInfo ContactInfo
        {
            get { return _paymentData.ContactInfo; }
            set 
            { 
                _paymentData.ContactInfo = value;

                if (value != null)
                {
                    ClearControlBindings();
                    SetupControlBindings();
                }

                if (custPhone.DataBindings.Count > 0) custPhone.DataBindings["Text"].ReadValue();
            }
            }

        [Category("Payment Data")]
        public OwnerType OwnerType
        {
            get { return _paymentData.OwnerType; }
            set
            {
                _paymentData.OwnerType = value;
            }
        }

        /// <summary>
        /// Same storage as AccountType, but this setter leaves the combo box selection unchanged.
        /// </summary>
        [Category("Payment Data")]
        public UseType UseType
        {
            get { return _paymentData.UseType; }
            set
            {
                _paymentData.UseType = value;
            }
        }

        #endregion

        /// <summary>
        /// InitializeComponent only creates and lays out the controls; no data binding exists until
        /// Load or one of the object setters runs.
        /// </summary>
        public ACHControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing first drops any bindings a setter such as CustomerName built before the control
        /// loaded, since adding a second Text binding to the same box throws.
        /// </summary>
        private void ACHCheckControl_Load(object sender, EventArgs e)
        {
            ClearControlBindings();
            SetupControlBindings();
        }

        #region commands
        /// <summary>
        /// Each Send method follows this shape: reset the static status, show a wait cursor, call
        /// the matching ACHProcessor method, then let ProcessResults report. A message validation
        /// exception keeps its Result for ProcessErrors; any other exception becomes a one-item
        /// send-error list holding its message. Service-provider errors arrive through the out
        /// parameter without an exception.
        /// </summary>
        public void SendAcctVal()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The out parameters write straight into the static status fields that
                // ProcessResults later reads.
                ACHProcessor.ProcessAcctVal(_paymentData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                // Non-null success arguments are the only success test; when they are present,
                // ProcessResults takes the success path and any service-provider errors returned
                // with them are not reported.
                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                // Only the validation result is kept; ProcessResults sees it as non-null and takes
                // the validation branch, which also marks the offending controls.
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                // A fresh list per failure; ProcessResults treats any non-null list as a send
                // error and stops after reporting it.
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            // On failure this string becomes ErrorArgs.TxnType, telling the OnError handler which
            // operation failed.
            ProcessResults("ACCTVAL");
        }

        /// <summary>
        /// Sends _paymentData as a single check through ProcessCheck; a failure is reported with
        /// type "CHECK".
        /// </summary>
        public void SendCheck()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessCheck(_paymentData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("CHECK");
        }

        /// <summary>
        /// Works on a transaction the caller already serialized: the socket transaction id is
        /// wrapped in a ReversalOrVoidFromCheck and passed with it, and _paymentData is not used.
        /// </summary>
        public void SendVoid(string serializedTransaction, string socketTxnId)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ReversalOrVoidFromCheck rvfcData = new ReversalOrVoidFromCheck();
                rvfcData.SocketTxnId = socketTxnId;

                ACHProcessor.ProcessVoid(serializedTransaction, rvfcData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("VOID");
        }

        /// <summary>
        /// Same inputs and the same ReversalOrVoidFromCheck wrapper as SendVoid, sent through
        /// ProcessReversal and reported as "REVERSAL".
        /// </summary>
        public void SendReversal(string serializedTransaction, string socketTxnId)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ReversalOrVoidFromCheck rvfcData = new ReversalOrVoidFromCheck();
                rvfcData.SocketTxnId = socketTxnId;

                ACHProcessor.ProcessReversal(serializedTransaction, rvfcData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("REVERSAL");
        }

        /// <summary>
        /// Sends _paymentData through ProcessEvents; a failure is reported as "EVENTS".
        /// </summary>
        public void SendEvents()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessEvents(_paymentData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("EVENTS");
        }

        /// <summary>
        /// The QueryTxnFromCheck wrapper is built before the try block, before the wait cursor
        /// appears; the serialized transaction goes to ProcessQueryTxn with it.
        /// </summary>
        public void SendQueryTxn(string serializedTransaction, string socketTxnId)
        {
            ClearStatusArgs();
            QueryTxnFromCheck qtfcData = new QueryTxnFromCheck();
            qtfcData.SocketTxnId = socketTxnId;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessQueryTxn(serializedTransaction, qtfcData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("QUERYTXN");
        }

        /// <summary>
        /// Sends _paymentData through ProcessQueryTxns; a failure is reported as "QUERYTXNS".
        /// </summary>
        public void SendQueryTxns()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessQueryTxns(_paymentData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("QUERYTXNS");
        }

        /// <summary>
        /// Batch counterpart of SendReversal: the socket id goes into a RevBatchFromBatch passed
        /// with the serialized batch.
        /// </summary>
        public void SendRevBatch(string serializedTransaction, string socketTxnId)
        {
            ClearStatusArgs();
            RevBatchFromBatch rbfbData = new RevBatchFromBatch();
            rbfbData.SocketTxnId = socketTxnId;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessRevBatch(serializedTransaction, rbfbData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("REVBATCH");
        }

        /// <summary>
        /// Batch counterpart of SendVoid: the socket id goes into a VoidBatchFromBatch passed with
        /// the serialized batch.
        /// </summary>
        public void SendVoidBatch(string serializedTransaction, string socketTxnId)
        {
            ClearStatusArgs();
            VoidBatchFromBatch vbfbData = new VoidBatchFromBatch();
            vbfbData.SocketTxnId = socketTxnId;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessVoidBatch(serializedTransaction, vbfbData, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("VOIDBATCH");
        }

        /// <summary>
        /// Passes the caller's list of check strings together with _paymentData to ProcessBatch as
        /// given.
        /// </summary>
        public void SendBatch(List<string> checks)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ACHProcessor.ProcessBatch(_paymentData, checks, (PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                    __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException SPMVE)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = SPMVE.Result;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }

            ProcessResults("BATCH");
        }

        /// <summary>
        /// Reads the static status left by the Send method that just ran. On failure the order is
        /// validation errors, then send errors, which end processing, then service-provider errors.
        /// One ErrorArgs object is reused, so its Error field is overwritten before each OnError
        /// call. If the processor returned null success arguments and no errors of any kind,
        /// neither event fires.
        /// </summary>
        private void ProcessResults(string txnType)
        {
            this.Cursor = Cursors.Default;

            if (__transactionSuccessful)
            {
                if (OnSuccess != null)
                {
                    OnSuccess(this, __successArgs);
                }
            }
            else
            {
                if (OnError != null)
                {
                    ErrorArgs msgResult = new ErrorArgs();
                    msgResult.TxnClass = "ACH";
                    msgResult.TxnType = txnType;

                    if (__validationErrors != null)
                    {
                        // Marks the offending controls before raising the event, so handlers
                        // already see the error icons in place.
                        ProcessErrors();
                        msgResult.Error = ErrorArgs.ErrorType.Validation;
                        msgResult.ValidationError = __validationErrors;

                        OnError(this, msgResult);
                    }

                    if (__sendErrors != null)
                    {
                        msgResult.Error = ErrorArgs.ErrorType.Send;
                        msgResult.SendError = __sendErrors;
                        OnError(this, msgResult);

                        return;
                    }

                    if (__serviceProviderErrors != null)
                    {
                        msgResult.Error = ErrorArgs.ErrorType.ServiceProvider;
                        msgResult.ServiceProviderError = __serviceProviderErrors;
                        OnError(this, msgResult);
                    }
                }
            }
        }

        /// <summary>
        /// Groups the validation result by key with ACHProcessor.CreateValidationDictionary and
        /// sets an error icon on each tagged, non-label control whose Tag text equals a key. Only
        /// the direct children of this control and of the checkInfo group box are searched, which
        /// between them hold every input box.
        /// </summary>
        private void ProcessErrors()
        {
            Dictionary<string, List<ValidationError>> validationDictionary = ACHProcessor.CreateValidationDictionary(__validationErrors);

            // Walking this control's own children also reaches checkInfo itself, which has no Tag
            // and is skipped.
            foreach (Control control in new Control[] { this, checkInfo })
            {
                foreach (Control associatedControl in control.Controls)
                {
                    string errorString = "";

                    //Ignore Labels
                    if (associatedControl is Label)
                    {
                        continue;
                    }
                    else if (associatedControl.Tag == null)
                    {
                        continue;
                    }
                    else if (validationDictionary.ContainsKey(associatedControl.Tag.ToString()))
                    {
                        foreach (ValidationError e in validationDictionary[associatedControl.Tag.ToString()])
                        {
                            // Rule messages are joined with a trailing newline each; two rules
                            // with messages A and B give the icon text "A", newline, "B", newline.
                            errorString += e.RuleMessage + Environment.NewLine;
                        }

                        // Only controls whose Tag matches a key are touched here; others are left
                        // with whatever error text they already had.
                        errorProvider1.SetError(associatedControl, errorString);
                    }
                }
            }

            // Every error is filed by the first element of its rule location: "MerchantData" or
            // "SocketData" counts as common configuration, anything else as payment data.
            string customerInfoErrors = "";
            string commonConfigErrors = "";
            foreach (KeyValuePair<string, List<ValidationError>> kvp in validationDictionary)
            {
                foreach (ValidationError result in kvp.Value)
                {
                    Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = result.RuleLocationKey.ToArray();
                    if (nodes[0].Element.Equals("MerchantData") || nodes[0].Element.Equals("SocketData"))
                    {
                        commonConfigErrors += GetErrorString(result, "Common Configuration");
                    }
                    else
                    {
                        customerInfoErrors += GetErrorString(result, "Payment Data");
                    }
                }
            }

            // Payment-data errors come first, then configuration errors, then any send errors
            // under a "Non Validation Errors" heading.
            string errorMessage = "";

            if (!String.IsNullOrEmpty(customerInfoErrors))
                errorMessage += customerInfoErrors;

            if (!String.IsNullOrEmpty(commonConfigErrors))
                errorMessage += commonConfigErrors;

            // Within one send this list is null whenever validation errors exist, because the two
            // come from different catch blocks and ClearStatusArgs resets both first.
            if (__sendErrors != null)
            {
                if (!String.IsNullOrEmpty(errorMessage))
                    errorMessage += Environment.NewLine + Environment.NewLine;

                errorMessage += "Non Validation Errors: " + Environment.NewLine;

                foreach (string s in __sendErrors)
                {
                    errorMessage += s + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Formats one error as three labelled lines plus a blank line; for errorType "Payment
        /// Data" the first line reads "Error Type:  Payment Data" followed by the error's own
        /// ErrorType. A null error yields an empty string.
        /// </summary>
        private static string GetErrorString(ValidationError result, string errorType)
        {
            string errorMessage = "";

            if (result != null)
            {
                string xpath = "";

                if (result.RuleLocationKey != null)
                {
                    if (result.RuleLocationKey.IsDefined)
                        xpath = result.RuleLocationKey.ToXpath();
                }

                errorMessage = "Error Type:  " + errorType + " " + result.ErrorType + Environment.NewLine +
                    "Rule Key:  " + result.RuleKey + Environment.NewLine +
                    "Rule Message:  " + result.RuleMessage + Environment.NewLine +
                    Environment.NewLine;
            }

            return errorMessage;
        }

        /// <summary>
        /// Static because the status fields are static: it resets the outcome of the last send made
        /// by any ACHControl instance, not just this one.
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

        #region helpers

        /// <summary>
        /// Name, Address and ContactInfo are bound only when present; a null one leaves its boxes
        /// unbound until its setter assigns an object and rebuilds. Each call adds one Text binding
        /// per box, so ClearControlBindings must run before it every time.
        /// </summary>
        private void SetupControlBindings()
        {
            if (_paymentData.Name != null)
            {
                firstNameTxtBox.DataBindings.Add(new Binding("Text", _paymentData.Name, "FirstName"));
                lastNameTxtBox.DataBindings.Add(new Binding("Text", _paymentData.Name, "LastName"));
            }

            if (_paymentData.Address != null)
            {
                custAddress.DataBindings.Add(new Binding("Text", _paymentData.Address, "Addr1"));
                custCity.DataBindings.Add(new Binding("Text", _paymentData.Address, "City"));
                custState.DataBindings.Add(new Binding("Text", _paymentData.Address, "State"));
                custPostalCode.DataBindings.Add(new Binding("Text", _paymentData.Address, "PostalCode"));
            }

            if (_paymentData.ContactInfo != null)
                custPhone.DataBindings.Add(new Binding("Text", _paymentData.ContactInfo, "Telephone"));

            // These four boxes bind to _paymentData itself, which always exists, so they are bound
            // on every call.
            achRoutingNumber.DataBindings.Add(new Binding("Text", _paymentData, "RoutingNumber"));
            achAccountNumber.DataBindings.Add(new Binding("Text", _paymentData, "AccountNumber"));
            achCheckNumber.DataBindings.Add(new Binding("Text", _paymentData, "CheckNumber"));
            // The amount is shown through a Format handler that turns the decimal into currency
            // text for the box.
            Binding curBinding = new Binding("Text", _paymentData, "Amount");
            curBinding.Format += new ConvertEventHandler(DecimalToCurrencyString);
            achCheckAmount.DataBindings.Add(curBinding);
        }

        /// <summary>
        /// Clears every box SetupControlBindings can bind, all eleven, so a rebuild always starts
        /// from zero bindings.
        /// </summary>
        private void ClearControlBindings()
        {
            firstNameTxtBox.DataBindings.Clear();
            lastNameTxtBox.DataBindings.Clear();
            custAddress.DataBindings.Clear();
            custCity.DataBindings.Clear();
            custState.DataBindings.Clear();
            custPostalCode.DataBindings.Clear();
            custPhone.DataBindings.Clear();
            achRoutingNumber.DataBindings.Clear();
            achAccountNumber.DataBindings.Clear();
            achCheckNumber.DataBindings.Clear();
            achCheckAmount.DataBindings.Clear();
        }

        /// <summary>
        /// With en-US formatting, 1234.5 becomes "$1,234.50"; the symbol and separators follow the
        /// current culture.
        /// </summary>
        private void DecimalToCurrencyString(object sender, ConvertEventArgs cevent)
        {
            // The method converts only to string type. Test this using the DesiredType.
            if (cevent.DesiredType != typeof(string)) return;

            // Use the ToString method to format the value as currency ("C2").
            cevent.Value = ((decimal)cevent.Value).ToString("C2");
        }

        /// <summary>
        /// Fetches rules for txnType and the credit or debit side, then applies them by Tag text:
        /// labels take the rule's Label as their text, other controls get the rule's InvalidMsg as
        /// a tooltip and, when DefaultValue is non-empty, that value as their text. Labels and
        /// boxes carry different tags, such as "Address.PostalCode" on the label and "PostalCode"
        /// on the box, so each needs its own rule key. Untagged boxes, such as the name boxes and
        /// the state list, are left alone.
        /// </summary>
        public void UpdateDataRules(string txnType)
        {
            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> dataRules;

            // Set CheckType before calling, since IsCredit alone picks which rule set is fetched.
            if (_paymentData.IsCredit)
                dataRules = ACHProcessor.GetDataRules(txnType, "Credit", (SecurePayments.Framework.PaymentSolution)_paymentSolution);
            else
                dataRules = ACHProcessor.GetDataRules(txnType, "Debit", (SecurePayments.Framework.PaymentSolution)_paymentSolution);

            foreach (Control control in this.Controls)
            {
                // Here children are handled before their parent, while the recursive overload
                // handles a control before its children; with this layout the order has no effect
                // because the group box has no Tag.
                if (control.Controls.Count > 0)
                {
                    UpdateDataRules(control.Controls, dataRules);
                }

                if (control.Tag == null)
                {
                    continue;
                }
                else if (dataRules.ContainsKey(control.Tag.ToString()))
                {
                    if (control is Label)
                        control.Text = dataRules[control.Tag.ToString()].Label;
                    else
                    {
                        toolTip1.SetToolTip(control, dataRules[control.Tag.ToString()].InvalidMsg);

                        if (!String.IsNullOrEmpty(dataRules[control.Tag.ToString()].DefaultValue))
                            control.Text = dataRules[control.Tag.ToString()].DefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk over every nesting level, applying the same label, tooltip and
        /// default-value rules as the public method.
        /// </summary>
        private void UpdateDataRules(Control.ControlCollection controls, Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> datarules)
        {
            foreach (Control control in controls)
            {
                if (control.Tag == null)
                {
                    continue;
                }
                else if (datarules.ContainsKey(control.Tag.ToString()))
                {
                    if (control is Label)
                        control.Text = datarules[control.Tag.ToString()].Label;
                    else
                    {
                        toolTip1.SetToolTip(control, datarules[control.Tag.ToString()].InvalidMsg);

                        if (!String.IsNullOrEmpty(datarules[control.Tag.ToString()].DefaultValue))
                            control.Text = datarules[control.Tag.ToString()].DefaultValue;
                    }
                }

                if (control.Controls.Count > 0)
                {
                    UpdateDataRules(control.Controls, datarules);
                }
            }
        }

        /// <summary>
        /// Static, so these five fields hold the outcome of the latest send by any ACHControl in
        /// the process; each Send resets them through ClearStatusArgs before calling the processor
        /// and ProcessResults reads them right after.
        /// </summary>
        private static List<string> __sendErrors;
        private static Ptls.XmlDataValidator.Engine.ValidationResult __validationErrors;
        private static bool __transactionSuccessful = false;
        private static SuccessArgs __successArgs = null;
        private static SPErrorArgs __serviceProviderErrors = null;

        /// <summary>
        /// Backing field for PaymentSolution; it stays null until a caller assigns it.
        /// </summary>
        private object _paymentSolution;

        /// <summary>
        /// Keeps _paymentData.UseType in step with the combo box whenever the user or the
        /// AccountType setter changes the selection.
        /// </summary>
        private void acctUserType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item is parsed without its hyphen: "Two-Party" is the UseType member TwoParty.
            _paymentData.UseType = (UseType)Enum.Parse(typeof(UseType), ((ComboBox)sender).SelectedItem.ToString().Replace("-", ""));
        }

        #endregion
    }
}
