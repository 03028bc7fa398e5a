/*
 * Sends electronic-check requests of nine kinds (check, void, reversal, batch, void batch, events,
 * single and multiple transaction query, batch query) through ECKProcessor and reports the outcome
 * to the handlers of OnSuccess and OnError. Each Send method clears the shared result fields and
 * calls one ECKProcessor method, which fills those fields through out parameters. It sorts any
 * exception into validation or send errors, then passes a type tag to ProcessResults, which
 * chooses the event to raise. On a validation failure, ProcessErrors marks the input controls
 * whose Tag matches an error key. The rest of the code binds the input controls to _paymentData,
 * formats the check amount as currency, and rebinds the controls when a new transaction is loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuavaNor.Common;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using Ptls.XmlDataValidator.Engine;
using Ptls.XmlDataValidator.Common;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
    public partial class ECKControl : UserControl
    {
        /// <summary>
        /// Sends the check built from the bound _paymentData. Success depends only on a non-null
        /// success result: if the processor returns null without throwing, __transactionSuccessful
        /// stays false from ClearStatusArgs, so ProcessResults takes the error path and reports
        /// service provider errors if there are any.
        /// </summary>
        public void SendCheck()
        {
            // Resets every result field first, so a success result or errors from an earlier send
            // are never reported again for this one.
            ClearStatusArgs();

            try
            {
                // The wait cursor is meant to last only for the processor call; each catch resets
                // it as well, because an exception skips the reset inside the try.
                this.Cursor = Cursors.WaitCursor;
                // _paymentSolution is cast to the framework's PaymentSolution type for the
                // processor, and the out arguments write straight into the result fields that
                // ProcessResults reads.
                ECKProcessor.ProcessCheck(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                // Keeping the validation result lets ProcessResults raise a Validation error and
                // lets ProcessErrors mark the fields it names.
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                // Any other failure is reduced to its message in a new one-item list, which is
                // reported as a Send error.
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            // The tag becomes ErrorArgs.TxnType if the send failed; a successful send does not use
            // it.
            ProcessResults("CHECK");
        }

        /// <summary>
        /// Passes a serialized earlier transaction and diffObject to ProcessVoid instead of reading
        /// _paymentData; the error handling and reporting match SendCheck, with the tag "VOID".
        /// </summary>
        public void SendVoid(string serializedTransaction, ECKVoidDiff diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessVoid(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("VOID");
        }

        /// <summary>
        /// Passes a serialized earlier transaction and diffObject to ProcessReversal; the error
        /// handling and reporting match SendCheck, with the tag "REVERSAL".
        /// </summary>
        public void SendReversal(string serializedTransaction, ECKReversalFromCheck diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessReversal(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("REVERSAL");
        }

        /// <summary>
        /// Sends _paymentData together with the strings in checks as one ProcessBatch request; the
        /// outcome is handled as in SendCheck, with the tag "BATCH".
        /// </summary>
        public void SendBatch(List<string> checks)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessBatch(_paymentData, checks, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("BATCH");
        }

        /// <summary>
        /// Passes a serialized earlier transaction and diffObject to ProcessVoidBatch; the outcome
        /// is handled as in SendCheck, with the tag "VOIDBATCH".
        /// </summary>
        public void SendVoidBatch(string serializedTransaction, ECKVoidBatchFromBatch diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessVoidBatch(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("VOIDBATCH");
        }

        /// <summary>
        /// Sends an events request built from _paymentData alone; the outcome is handled as in
        /// SendCheck, with the tag "EVENTS".
        /// </summary>
        public void SendEvents()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessEvents(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("EVENTS");
        }

        /// <summary>
        /// Passes a serialized earlier transaction and diffObject to ProcessQueryTxn; the outcome
        /// is handled as in SendCheck, with the tag "QUERYTXN".
        /// </summary>
        public void SendQueryTxn(string serializedTransaction, ECKQueryDiff diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessQueryTxn(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("QUERYTXN");
        }

        /// <summary>
        /// Sends a multi-transaction query built from _paymentData; the outcome is handled as in
        /// SendCheck, with the tag "QUERYTXNS".
        /// </summary>
        public void SendQueryTxns()
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessQueryTxns(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("QUERYTXNS");
        }

        /// <summary>
        /// Passes a serialized earlier transaction and diffObject to ProcessQueryBatch; the outcome
        /// is handled as in SendCheck, with the tag "QUERYBATCH".
        /// </summary>
        public void SendQueryBatch(string serializedTransaction, ECKQueryBatchFromBatch diffObject)
        {
            ClearStatusArgs();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                ECKProcessor.ProcessQueryBatch(serializedTransaction, diffObject, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                this.Cursor = Cursors.Default;

                if (__successArgs != null)
                {
                    __transactionSuccessful = true;
                }  
            }
            catch (SecurePaymentMessageValidationException e)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                __validationErrors = e.Result;
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __sendErrors = new List<string>();
                __sendErrors.Add(x.Message);
                __successArgs = null;
            }
                

            ProcessResults("QUERYBATCH");
        }


        /// <summary>
        /// Turns the result fields into events: OnSuccess with the processor's success args, or
        /// OnError with an ErrorArgs whose TxnClass is "ECK" and whose TxnType is the caller's tag,
        /// for example "VOID" when called from SendVoid.
        /// </summary>
        private void ProcessResults(string txnType)
        {
            // Resets the cursor once more, whichever path the send took.
            this.Cursor = Cursors.Default;
            if (__transactionSuccessful)
            {
                // With no OnSuccess handler, a success is not reported.
                if (OnSuccess != null)
                {
                    OnSuccess(this, __successArgs);
                }
            }
            else
            {
                // When OnError has no handler, a failure is not reported at all. A single ErrorArgs instance is
                // filled and passed for each kind of error.
                if (OnError != null)
                {
                    ErrorArgs errorArgs = new ErrorArgs();
                    errorArgs.TxnClass = "ECK";
                    errorArgs.TxnType = txnType;
                    // Validation and send errors are tested by separate ifs, so both could be
                    // passed in turn. Service provider errors are passed only when there are no
                    // send errors. If a failure leaves all three null, OnError is not raised.
                    if (__validationErrors != null)
                    {
                        // Marks the offending fields before OnError is raised with the validation
                        // result.
                        ProcessErrors();
                        errorArgs.Error = ErrorArgs.ErrorType.Validation;
                        errorArgs.ValidationError = __validationErrors;
                        OnError(this, errorArgs);
                    }
                    if (__sendErrors != null)
                    {
                        // Because the same errorArgs object is reused, a Send error raised after a
                        // Validation error still carries the ValidationError set for the first
                        // call.
                        errorArgs.Error = ErrorArgs.ErrorType.Send;
                        errorArgs.SendError = __sendErrors;
                        OnError(this, errorArgs);
                    }
                    else if (__serviceProviderErrors != null)
                    {
                        errorArgs.Error = ErrorArgs.ErrorType.ServiceProvider;
                        errorArgs.ServiceProviderError = __serviceProviderErrors;
                        OnError(this, errorArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Shows each validation message beside the input control it belongs to. It matches each
        /// control's Tag text against the keys of the dictionary that ECKProcessor builds from
        /// __validationErrors, then sorts the same errors into common-configuration text and
        /// payment-data text.
        /// </summary>
        private void ProcessErrors()
        {
            Dictionary<string, List<ValidationError>> errorDictionary = ECKProcessor.CreateValidationDictionary(__validationErrors);

            // Only the direct children of this control and of checkInfo are searched; controls
            // nested deeper inside those are not visited.
            foreach (Control parentControl in new Control[] { this, this.checkInfo })
            {
                foreach (Control c in parentControl.Controls)
                {
                    string errorMessage = "";

                    // Labels are skipped even when they have a Tag, so messages attach only to
                    // input controls.
                    if (c is Label)
                    {
                        continue;
                    }
                    // A control without a Tag has no key to match, so it never gets an error mark.
                    if (c.Tag == null)
                    {
                        continue;
                    }

                    // Tag.ToString() must equal a dictionary key exactly. If a key holds two
                    // errors, both RuleMessages are joined, each followed by a newline, into one
                    // ErrorProvider text for that control.
                    if (errorDictionary.ContainsKey(c.Tag.ToString()))
                    {
                        foreach (ValidationError error in errorDictionary[c.Tag.ToString()])
                        {
                            errorMessage += error.RuleMessage + Environment.NewLine;
                        }

                        // SetError replaces any text the error provider already showed for this
                        // control.
                        this.errorProvider1.SetError(c, errorMessage);
                    }
                }
            }

            // Every error under every key is formatted by GetErrorString and added to one of these
            // two strings.
            string commonErrors = "";
            string paymentErrors = "";

            foreach (KeyValuePair<string, List<ValidationError>> pair in errorDictionary)
            {
                foreach (ValidationError result in pair.Value)
                {
                    // The first node of the rule's location key is the top element of the data
                    // that failed the rule.
                    LocationKey.Node[] nodes = result.RuleLocationKey.ToArray();

                    // Errors under MerchantData or SocketData count as common configuration;
                    // errors under any other element count as payment data.
                    if (nodes[0].Element.Equals("MerchantData") || nodes[0].Element.Equals("SocketData"))
                    {
                        commonErrors += GetErrorString(result, "Common Configuration");
                        continue;
                    }

                    paymentErrors += GetErrorString(result, "Payment Data");
                }
            }

            // Payment errors come first and common errors follow; each part is added only when it
            // is not empty.
            string finalSummary = "";

            if (!string.IsNullOrEmpty(paymentErrors)) finalSummary += paymentErrors;
            if (!string.IsNullOrEmpty(commonErrors)) finalSummary += commonErrors;

            // Send error messages, if any, follow under a heading, separated from earlier text by
            // a blank line, one message per line.
            if (__sendErrors != null)
            {
                if (!string.IsNullOrEmpty(finalSummary)) finalSummary += Environment.NewLine + Environment.NewLine;
                finalSummary += "Non Validation Errors: " + Environment.NewLine;

                foreach (string error in __sendErrors)
                {

                    finalSummary += error + Environment.NewLine;

                }
            }


        }

        /// <summary>
        /// Formats one validation error as three labelled lines followed by a blank line, and
        /// returns an empty string for a null result. With errorType "Payment Data", the first line
        /// is "Error Type:  Payment Data " followed by the result's ErrorType.
        /// </summary>
        private static string GetErrorString(ValidationError result, string errorType)
        {
            string output = "";

            string xpath = "";

            if (result != null)
            {
                if (result.RuleLocationKey != null)
                {
                    if (result.RuleLocationKey.IsDefined) xpath = result.RuleLocationKey.ToXpath();
                }

                output = "Error Type:  " + errorType + " " + result.ErrorType + Environment.NewLine +
                         "Rule Key:  " + result.RuleKey + Environment.NewLine +
                         "Rule Message:  " + result.RuleMessage + Environment.NewLine + Environment.NewLine;
            }

            return output;
        }


        /// <summary>
        /// Being static, it can only touch static fields, so the result state is shared by every
        /// instance of this control. It leaves the state "not successful, no result, no errors",
        /// which each Send method depends on.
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
        /// Binds each input control to a property of _paymentData or of its Name, MICRFields and
        /// MICRLines objects, so edits in the controls flow into the object that the Send methods
        /// pass to ECKProcessor. It only adds bindings, so ClearControlBindings must run first,
        /// because WinForms rejects a second binding to the same control property.
        /// </summary>
        private void SetupControlBindings()
        {
            // When _paymentData.Name is null, the two name boxes stay unbound.
            if (_paymentData.Name != null)
            {
                this.firstNameTxtBox.DataBindings.Add(new Binding("Text", _paymentData.Name, "FirstName"));
                this.lastNameTxtBox.DataBindings.Add(new Binding("Text", _paymentData.Name, "LastName"));
            }
            this.startDate.DataBindings.Add(new Binding("Value", _paymentData, "StartDate"));
            this.endDate.DataBindings.Add(new Binding("Value", _paymentData, "EndDate"));
            this.eventId.DataBindings.Add(new Binding("Text", _paymentData, "EventId"));
            this.eckInvoiceNum.DataBindings.Add(new Binding("Text", _paymentData, "InvoiceNumber"));
            this.batchDesc.DataBindings.Add(new Binding("Text", _paymentData, "BatchDescription"));
            this.micrF_routingNum.DataBindings.Add(new Binding("Text", _paymentData.MICRFields, "RoutingNumber"));
            this.micrF_acctNum.DataBindings.Add(new Binding("Text", _paymentData.MICRFields, "AccountNumber"));
            this.checkNum.DataBindings.Add(new Binding("Text", _paymentData, "CheckNumber"));
            this.micrL_Line.DataBindings.Add(new Binding("Text", _paymentData.MICRLines, "RawMICRLine"));
            
            // The amount binding converts between the decimal Amt and currency text through the
            // Format and Parse handlers below.
            Binding bindAmt = new Binding("Text", _paymentData, "Amt");
            bindAmt.Parse += CurrencyStringToDecimal;
            bindAmt.Format += DecimalToCurrencyString;
            this.eckCheckAmount.DataBindings.Add(bindAmt);
        }

        /// <summary>
        /// Format handler: turns Amt into currency text with two decimals in the current culture;
        /// under en-US, 12.5 shows as "$12.50".
        /// </summary>
        private void DecimalToCurrencyString(object sender, ConvertEventArgs cevent)
        {
            // The method converts only to string type. Test this using the DesiredType.
            if (cevent.DesiredType != typeof(string)) return;

            // Use the ToString method to format the value as currency ("C").
            cevent.Value = ((decimal)cevent.Value).ToString("C2");
        }

        /// <summary>
        /// Parse handler: reads the currency text back into a decimal, then formats it as C2 and
        /// parses it again, which rounds the stored value to two decimals. Under en-US, "$12.347"
        /// parses to 12.347, formats to "$12.35" and is stored as 12.35.
        /// </summary>
        private void CurrencyStringToDecimal(object sender, ConvertEventArgs cevent)
        {
            // The method converts back to decimal type only. 
            if (cevent.DesiredType != typeof(decimal)) return;

            // Converts the string back to decimal using the static Parse method.
            cevent.Value = Decimal.Parse(cevent.Value.ToString(),
                System.Globalization.NumberStyles.Currency);

            // This round trip through C2 text is what limits the value to two decimals before it
            // reaches Amt.
            cevent.Value = ((decimal)cevent.Value).ToString("C2");

            cevent.Value = Decimal.Parse(cevent.Value.ToString(),
                System.Globalization.NumberStyles.Currency);
        }

        /// <summary>
        /// Clearing before binding means that loading the control again does not add a second
        /// binding to a property that is already bound.
        /// </summary>
        private void ECKCheckControl_Load(object sender, EventArgs e)
        {
            ClearControlBindings();
            SetupControlBindings();
        }

        public void SetTransaction(string serializedTransaction)
        {
            // Replaces the bound object with one filled from serializedTransaction. The existing
            // bindings still point at the previous object, so they are cleared and rebuilt against
            // the new one.
            _paymentData = ECKProcessor.SetBATCHPaymentDataFields(serializedTransaction);
            ClearControlBindings();
            SetupControlBindings();
        }

        /// <summary>
        /// Removes the bindings from all twelve controls that SetupControlBindings can bind,
        /// including the name boxes, which are bound only when Name is set.
        /// </summary>
        private void ClearControlBindings()
        {
            this.firstNameTxtBox.DataBindings.Clear();
            this.startDate.DataBindings.Clear();
            this.endDate.DataBindings.Clear();
            this.eventId.DataBindings.Clear();
            this.lastNameTxtBox.DataBindings.Clear();
            this.eckInvoiceNum.DataBindings.Clear();
            this.batchDesc.DataBindings.Clear();
            this.micrF_routingNum.DataBindings.Clear();
            this.micrF_acctNum.DataBindings.Clear();
            this.checkNum.DataBindings.Clear();
            this.micrL_Line.DataBindings.Clear();
            this.eckCheckAmount.DataBindings.Clear();
        }

        private void useEventId_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the checkbox state into SearchByEventId on each change; the flag is set only
            // through this handler and has no data binding.
            if (this.useEventId.Checked) _paymentData.SearchByEventId = true;
            else _paymentData.SearchByEventId = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created components and is disposed only on an explicit
            // Dispose; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
