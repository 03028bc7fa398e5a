using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using QuavaNor.Common;
using SecurePayments.Framework;
using SecurePayments.Framework.Messaging.Service.BCP.BankCard;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.PTLSDom;


namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    public partial class CCSettlementControl : UserControl
    {
        private List<string> _transactionsToSettle;

        private PaymentSolution _paymentSolution;

        private string _acquirerId;

        private string _transactionId;

        private List<CCSettlementData> _bankcardTxnDefinitions = new List<CCSettlementData>();

        /// <summary>
        /// Controls whether the "Socket Txn ID" column is visible in the returned Response grid
        /// </summary>
        private bool _showSocketTxnId = true;

        /// <summary>
        /// Controls whether the "Txn Class" column is visible in the returned Response grid
        /// </summary>
        private bool _showTxnClass = false;

        /// <summary>
        /// Controls whether the "Txn Type" column is visible in the returned Response grid
        /// </summary>
        private bool _showTxnType = true;

        /// <summary>
        /// Controls whether the "Amt" column is visible in the returned Response grid
        /// </summary>
        private bool _showAmt = true;

        /// <summary>
        /// Controls whether the "Is Response OK" column is visible in the returned Response grid
        /// </summary>
        private bool _showIsResponseOk = true;

        /// <summary>
        /// Controls whether the "Status Code" column is visible in the returned Response grid
        /// </summary>
        private bool _showStatusCode = true;

        /// <summary>
        /// Controls whether the "Status Message" column is visible in the returned Response grid
        /// </summary>
        private bool _showStatusMsg = true;

        /// <summary>
        /// Controls whether the "AVS Result" column is visible in the returned Response grid
        /// </summary>
        private bool _showAvsResult = true;

        /// <summary>
        /// Controls whether the "AVS Addr Result" column is visible in the returned Response grid
        /// </summary>
        private bool _showAvsAddrResult = true;

        /// <summary>
        /// Controls whether the "AVS Postal Code Result" column is visible in the returned Response grid
        /// </summary>
        private bool _showAvsPostalCodeResult = true;

        /// <summary>
        /// Controls whether the "CV Result" column is visible in the returned Response grid
        /// </summary>
        private bool _showCVResult = true;


        /// <summary>
        /// UserControl CCSettlementControl provides a generic user control for settling card transactions.
        /// This control must be linked to a PaymentSolution instance and a Transaction instance. 
        /// </summary>
        public CCSettlementControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Check the service configuration for Bankcard and determine if acquirerId is required
        /// </summary>
        /// <remarks>
        /// Determine if acquirerId is required for the BankcardSettlement request.
        /// </remarks>
        public bool IsAcquirerIdRequired()
        {
            // Reads the PaymentSolution's configuration, so PaymentSolution must be set before
            // this is called.
            return CCSettlementProcessor.IsAcquirerIdRequired(_paymentSolution);

        }


        /// <summary>
        /// Reset the grid (clear any previously processed transactions)
        /// </summary>
        public void ResetControl()
        {
            // Only the grid is cleared. TransactionsToSettle keeps its list, so a later
            // SettleTransactions call still sends those transactions.
            TransactionGrid.DataSource = new List<CCSettlementData>();
        }


        /// <summary>
        /// Initiate Batch Settlement, Send, Receive, Parse, Validate, and Notify parent.
        /// </summary>
        public void SettleTransactions()
        {

            // Validate configuration
            if (_transactionsToSettle.Count == 0)
            {
                MessageBox.Show("There are no transactions requiring settlement", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A socket whose configured services include no BANKCARD entry has nothing to settle
            // through this control.
            if (_paymentSolution.ApplicationSession.Settings.GetServices("BANKCARD").Count == 0)
            {
                MessageBox.Show("The services for this socket do not include BANKCARD.  No settlement is required.", 
                    "Settlement Not Supported", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // With host capture the gateway settles the transactions itself, so sending a batch
            // from here is not needed.
            if (CCSettlementProcessor.IsHostCapture(_paymentSolution))
            {
                MessageBox.Show("Bankcard settlement is Gateway Managed with this IPPF Socket Id.\n" 
                    + "Your transactions do not require any settlement action.");
                return;
            }
            
            if (!CCSettlementProcessor.IsBankcardSettlementSupported(_paymentSolution))
            {
                MessageBox.Show("Bankcard settlement is not a supported service. ", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ProcessSettlement();
        }




        //###################
        // PRIVATE METHODS
        //###################


        /// <summary>
        /// Execute the Settlement request using the complete list of all BankcardTransaction objects.
        /// Each settlement Txn will have a reference parent Txn that may or may not be present in the
        /// dataGridView.  Therefore, we will process the entire list of parent Txns independent of the 
        /// settlement Txn's.
        /// </summary>
        private void ProcessSettlement()
        {
            Dictionary<string, 
                List<SettlementTxn>> settlementTxnDictionary;
            List<BankCardSettlementResponse> bankcardSettlementResponses;
            
            
            try
            {
                //Create the Settlement object which includes all the Transaction requiring Settlement
                Cursor = Cursors.Default;
                BankCardSettlement bankCardSettlement; 
                // The out BankCardSettlement and the returned dictionary are both passed on to
                // SettleTransactions. UpdateTxns parses the dictionary's keys as
                // "currency-industry".
                settlementTxnDictionary = CCSettlementProcessor.CreateSettlement(
                    _transactionsToSettle, TransactionId, _paymentSolution, out bankCardSettlement);

                //Some pre-processing of the batch txns
                UpdateTxns(settlementTxnDictionary);

                bankcardSettlementResponses = CCSettlementProcessor.SettleTransactions(
                    settlementTxnDictionary, _paymentSolution, bankCardSettlement, _acquirerId);
            }
            catch (Exception exception)
            {
                // An exception from creating, updating or sending the batch ends here. No summary
                // is shown and OnSuccess is not raised.
                MessageBox.Show(string.Format("Settlement Failed: {0}", exception), "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error); 
                Cursor = Cursors.Default;
                return; // Exit
            }

            // Nothing settleable among the transactions (an auth-only, a voided sale) brings no response.
            if (bankcardSettlementResponses.Count == 0)
            {
                MessageBox.Show("There are no transactions requiring settlement", "Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DisplayResults(bankcardSettlementResponses);

            // Notify the subscriber of the success event
            if (OnSuccess != null)
            {
                // Each response gets its own SuccessArgs.
                SuccessArgs eventArgs;

                // Only the first response decides the path. For a batch release, subscribers get a
                // single call with null arguments. Otherwise they get one call per response.
                if (bankcardSettlementResponses[0].SettlementMessage.Contains("ppreq:BankCardBatchRelease"))
                {
                    //Release or discard
                    eventArgs = null;
                    OnSuccess(this, eventArgs);
                }
                else
                {
                    foreach (BankCardSettlementResponse response in bankcardSettlementResponses)
                    {
                        eventArgs = new SuccessArgs();
                        eventArgs.Transaction = response.SettlementMessage;
                        eventArgs.TxnStatusCode = response.StatusCode;
                        eventArgs.TxnStatusMessage = response.StatusMsg;
                        if (response.SuccessResponseData != null)
                        {
                            eventArgs.Amt = response.SuccessResponseData.BatchSummaryData.BatchTotals.TotalSales.NetAmt;
                            eventArgs.SocketTxnId = response.SuccessResponseData.SocketTxnId;
                        }
                        eventArgs.RequiresSettlement = false;

                        eventArgs.TxnClass = "BCP";
                        eventArgs.TxnType = "BATCH";
                        // This is the local time at which the subscriber is notified, not a time
                        // reported by the gateway.
                        eventArgs.TxnDateTime = DateTime.Now;

                        OnSuccess(this, eventArgs);
                    }
                }
            }

            Cursor = Cursors.Default;
            return; //Exit
        }


        /// <summary>
        /// Modify transactions to add settlement fields as needed
        /// </summary>
        /// <param name="txnDictionary"></param>
        private void UpdateTxns(Dictionary<string, List<SettlementTxn>> txnDictionary)
        {
            // Only the first service of the first service bundle is read. Its settlement options
            // apply to every transaction in every dictionary entry.
            BCPConfig bancardConfiguration = _paymentSolution.ApplicationSession.Settings.ServiceBundles[0].
                Services[0].BankcardConfiguration;

            foreach (KeyValuePair<string, List<SettlementTxn>> keyValuePair in txnDictionary)
            {
                // Keys are split at the first hyphen into a currency part and an IndustryType
                // name. For example, "ABC-Moto" gives "ABC" and "Moto". A key without a hyphen
                // makes IndexOf return -1, and this Substring then throws
                // ArgumentOutOfRangeException.
                string currencyCode = keyValuePair.Key.Substring(0, keyValuePair.Key.IndexOf("-"));
                string industryTypeString = keyValuePair.Key.Substring(keyValuePair.Key.IndexOf("-") + 1);
                // Enum.Parse is case-sensitive here. It throws ArgumentException when the text
                // after the hyphen is not an IndustryType member name.
                var industryType = (IndustryType)Enum.Parse(typeof(IndustryType), industryTypeString);

                List<SettlementTxn> settlementTxns = keyValuePair.Value;
                foreach (SettlementTxn settlementTxn in settlementTxns)
                {
                    #region Set TC 40 data 

                    // TC 40 data: the settlement gets the approval code from its parent
                    // CreditAuth. This happens only when the settlement has none and the parent
                    // request was a plain Authorization.
                    if (settlementTxn.SettleTxn.ParentAction is CreditAuth)
                    {
                        if (string.IsNullOrEmpty(settlementTxn.SettleTxn.TxnData.ApprovalCode))
                        {
                            if (((CommonTxnData)((CreditAuth)settlementTxn.SettleTxn.ParentAction).Request.TxnData).TxnCode
                                == TypeTxnCode.Authorization)
                            {
                                settlementTxn.SettleTxn.TxnData.ApprovalCode =
                                    ((CreditAuth)settlementTxn.SettleTxn.ParentAction).Request.TxnData.ApprovalCode;
                            }
                        }
                    }

                    #endregion

                    #region Set TC 33 data 

                    // TC 33 data: the last transaction of a recurring series is sent as clearing
                    // sequence 1 of a count of 1.
                    if (settlementTxn.SettleTxn.TxnData.BillPayInd == BillPayInd.LastRecurringTxn)
                    {
                        settlementTxn.MultiClearSeqNum = 1;
                        settlementTxn.MultiClearSeqCnt = 1;
                    }

                    #endregion
                    
                    #region Set Multi Partial Capture

                    if (bancardConfiguration.SettlementControl.MultiPartialCapture)
                    {
                        // Multi Partial Capture might result in a situation where even though BCPConfig.MultiPartialCapture 
                        // is enabled, we'd still like to override this to false if we cannot attribute some TxnData
                        // fields to the settlement.
                        settlementTxn.MultiPartialCaptureInd = false;
                    }

                    #endregion
                    
                    #region Set reversal status for applicable transaction

                    // PINDEBIT and EBT classes get reversal status 1 regardless of industry. Moto
                    // and Restaurant industries get it regardless of class.
                    if (settlementTxn.SettleTxn.TxnClass == "PINDEBIT" || settlementTxn.SettleTxn.TxnClass == "EBT" 
                        || industryType == IndustryType.Moto || industryType == IndustryType.Restaurant)
                    {
                        settlementTxn.ReversalStatus = 1;
                    }
                    #endregion

                    #region Set Ship Date on moto/elec commerce transactions

                    if (industryType == IndustryType.Moto)
                    {
                        // DateTime.Today is the local date with the time part set to midnight.
                        settlementTxn.ShipDate = DateTime.Today;
                    }

                    #endregion

                    #region Set Charge Type On Mail order transactions

                    if (industryType == IndustryType.Mail)
                    {
                        settlementTxn.ChargeType = ChargeType.MailOrder;
                    }

                    #endregion
                    
                    #region Check the ConfStatus field for PINless transactions

                    // For PIN debit and EBT, an unset ConfStatus or PINBlockPresent is replaced.
                    // Any other confirmation status already present is left as it is.
                    if (settlementTxn.SettleTxn.TxnClass == "PINDEBIT" || settlementTxn.SettleTxn.TxnClass == "EBT")
                    {
                        if (!settlementTxn.SettleTxn.TxnData.ConfStatusSpecified
                            || settlementTxn.SettleTxn.TxnData.ConfStatus == ConfStatus.PINBlockPresent)
                        {
                            settlementTxn.ConfStatus = ConfStatus.PINBlockVerifiedByTerminalDRBValidated;
                        }
                    }
                    #endregion
                }
            }
        }


        /// <summary>
        /// Show a summary of the settlement responses
        /// </summary>
        private void DisplayResults(List<BankCardSettlementResponse> settlementResponses)
        {
            string message = "Summary:" + Environment.NewLine + Environment.NewLine;
            foreach (BankCardSettlementResponse r in settlementResponses)
            {
                var doc = new XmlDocument();
                // Without a resolver, LoadXml does not fetch external DTDs or entities referenced
                // by the settlement message.
                doc.XmlResolver = null;
                doc.LoadXml(r.SettlementMessage);
                message += SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(doc).TxnType + " - " + 
                    r.StatusMsg + Environment.NewLine;
                // Totals lines appear only for batches that contain at least one transaction.
                // Otherwise the summary shows just the transaction type and status message.
                if (r.SuccessResponseData != null && r.SuccessResponseData.BatchSummaryData.BatchCnt > 0)
                {
                    message += "Batch Id:  " + r.SuccessResponseData.BatchId + Environment.NewLine;
                    message += "Batch Count:  " + r.SuccessResponseData.BatchSummaryData.BatchCnt + Environment.NewLine;
                    message += "Total Sales:  " + r.SuccessResponseData.BatchSummaryData.BatchTotals.TotalSales.NetAmt 
                        + Environment.NewLine;
                    message += "Total Returns:  " + 
                        r.SuccessResponseData.BatchSummaryData.BatchTotals.TotalReturns.NetAmt + Environment.NewLine;
                    message += "Batch Net Amt:  " + r.SuccessResponseData.BatchSummaryData.NetAmt + Environment.NewLine;
                }
                message += Environment.NewLine;
            }
            MessageBox.Show(message, "Settlement Summary", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        
        //###################
        // PUBLIC PROPERTIES
        //###################


        #region Appearance Properties

        /// <summary>
        /// Identify the PaymentSolution Object for this control.
        /// Required property.
        /// </summary>
        [Category("Payment Processing")]
        public object PaymentSolution
        {
            get { return _paymentSolution; }
            set
            {
                // A null value is ignored and the previous PaymentSolution is kept. A non-null
                // value that is not a PaymentSolution throws InvalidCastException.
                if (value == null) return;
                _paymentSolution = (PaymentSolution)value;
            }

        }


        /// <summary>
        /// Identify the transactionId for any PaymentSolution transactions processed
        /// Required property.
        /// </summary>
        [Category("Payment Data")]
        public string TransactionId
        {
            get { return _transactionId; }
            set
            {
                // A null or empty value is ignored and the previous id is kept.
                if (string.IsNullOrEmpty(value)) return;
                _transactionId = value;
            }
        }

        /// <summary>
        /// Identify the transactions that need to be processed in a Batch request.
        /// Required property.
        /// </summary>
        [Category("Payment Processing")]
        public List<string> TransactionsToSettle
        {
            get { return _transactionsToSettle; }
            set
            {
                // A null value is ignored, leaving both the list and the grid unchanged.
                if (value == null) return;
                _transactionsToSettle = value;

                // The grid rows are rebuilt from the new list every time the property is set.
                _bankcardTxnDefinitions = CCSettlementProcessor.BuildBankcardTxnList(value);
                // Binding an empty list first drops the rows of the previous binding before the
                // new list is bound.
                TransactionGrid.DataSource = new List<CCSettlementData>(); // Clear the existing grid
                TransactionGrid.DataSource = _bankcardTxnDefinitions;
                TransactionGrid.Refresh();
            }
        }


        /// <summary>
        /// The identifier of the acquiring institution participating in the financial exchange. 
        /// The Acquirer Id must have valid settings and be activated
        /// </summary>
        [Category("Payment Data")]
        public string AcquirerId
        {
            get { return _acquirerId; }
            // Passed unchanged to SettleTransactions. Use IsAcquirerIdRequired to learn whether
            // the current configuration needs it.
            set { _acquirerId = value; }
        }

        /// <summary>
        /// Controls whether the "Socket Txn ID" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowSocketTxnId
        {
            get { return _showSocketTxnId; }
            set { _showSocketTxnId = value; }
        }

        /// <summary>
        /// Controls whether the "Txn Class" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowTxnClass
        {
            get { return _showTxnClass; }
            set { _showTxnClass = value; }
        }

        /// <summary>
        /// Controls whether the "Txn Type" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowTxnType
        {
            get { return _showTxnType; }
            set { _showTxnType = value; }
        }

        /// <summary>
        /// Controls whether the "Amt" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowAmt
        {
            get { return _showAmt; }
            set { _showAmt = value; }
        }

        /// <summary>
        /// Controls whether the "IsResponseOK" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowIsResponseOK
        {
            get { return _showIsResponseOk; }
            set { _showIsResponseOk = value; }
        }

        /// <summary>
        /// Controls whether the "Status Code" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowStatusCode
        {
            get { return _showStatusCode; }
            set { _showStatusCode = value; }
        }

        /// <summary>
        /// Controls whether the "Status Message" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowStatusMsg
        {
            get { return _showStatusMsg; }
            set { _showStatusMsg = value; }
        }

        /// <summary>
        /// Controls whether the "AVS Result" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowAVSResult
        {
            get { return _showAvsResult; }
            set { _showAvsResult = value; }
        }

        /// <summary>
        /// Controls whether the "AVS Addr Result" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowAVSAddrResult
        {
            get { return _showAvsAddrResult; }
            set { _showAvsAddrResult = value; }
        }

        /// <summary>
        /// Controls whether the "AVS Postal Code Result" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowAVSPostalCodeResult
        {
            get { return _showAvsPostalCodeResult; }
            set { _showAvsPostalCodeResult = value; }
        }

        /// <summary>
        /// Controls whether the "CV Result" column is visible in the returned Response grid
        /// </summary>
        [Category("Payment Appearance")]
        public bool ShowCVResult
        {
            get { return _showCVResult; }
            set { _showCVResult = value; }
        }

        #endregion


        /// <summary>
        /// Settlement Options
        /// </summary>
        [Category("Settlement Options")]
        public PaymentRiskIndicators PaymentRiskIndicators { get; set; }


        /******************************************************
         * Success and Error Events -
         *    Consumers subscribing to these events
         *    must accept a SuccessEventHandler type delegate
         *    and an ErrorEventHandler type delegate
         ******************************************************/
        public event SuccessEventHandler OnSuccess;

        public event ErrorEventHandler OnError;

    }
}
