using System;
using System.Collections.Generic;

using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture;
using Ptls.XmlDataValidator.Common;
using Ptls.XmlDataValidator.Engine;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture.Diff;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework;
using System.Xml;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;
using System.Reflection;

namespace QuavaNor.TransactionProcessing.RDCProcessing
{
    /// <summary>
    /// Class for supporting RDC Transactions
    /// </summary>
    public static class RDCProcessor
    {
        #region Public Methods
        /// <summary>
        /// Processes a FETCH
        /// </summary>
        /// <param name="paymentData"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="DepositorID"></param>
        /// <param name="DepositorMessage"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessFetch(RDCPaymentData paymentData, PaymentSolution paymentSolution, out List<string> DepositorID, out string DepositorMessage, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Null merchant data, an empty service ID and sequence number 0 make the full overload
            // keep the builder's merchant data and sequence number and use the first RDC service
            // configured for the session.
            ProcessFetch(paymentData, null, paymentSolution, "", 0, out DepositorID, out DepositorMessage, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Account validation against the first RDC service; the full overload takes the amount,
        /// MICR line, routing, account and check numbers and the depositor ID from paymentData.
        /// </summary>
        public static void ProcessAcctVal(RDCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessAcctVal(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }
        /// <summary>
        /// Process a list of checks as a batch
        /// </summary>
        /// <param name="paymentData"></param>
        /// <param name="serializedChecks"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessBatch(RDCPaymentData paymentData, List<string> serializedChecks, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Each string in serializedChecks is expected to be an XML-serialized RDCCheck, such
            // as the Transaction text in the SuccessArgs that BuildCheck returns.
            ProcessBatch(paymentData, serializedChecks, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Process a single check as a batch
        /// </summary>
        /// <param name="paymentData"></param>
        /// <param name="check"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessBatch(RDCPaymentData paymentData, RDCCheck check, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Unlike the list form, this takes an RDCCheck object, so no XML is parsed and the
            // batch always holds exactly one deposit.
            ProcessBatch(paymentData, check, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Requests events for the depositor in paymentData through the first RDC service.
        /// </summary>
        public static void ProcessEvents(RDCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessEvents(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }
        /// <summary>
        /// Function to perform a QUERY transaction of the specified RDC transaction
        /// </summary>
        /// <param name="serializedTransaction"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessQueryTxn(string serializedTransaction, string socketTxnId, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // serializedTransaction must deserialize to an RDCCheck. socketTxnId becomes the new
            // query's own ID, while the target ID is taken from the original check.
            ProcessQueryTxn(serializedTransaction, socketTxnId, secureSessionToken, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessQueryBatch(string serializedTransaction, string socketTxnId, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Same contract as ProcessQueryTxn, except the serialized transaction must be an
            // RDCBatch.
            ProcessQueryBatch(serializedTransaction, socketTxnId, secureSessionToken, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessResubmit(string serializedTransaction, string socketTxnId, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // The serialized transaction must be an RDCCheck; which of its IDs is targeted comes
            // from the service's ResubmitByTxnId setting.
            ProcessResubmit(serializedTransaction, socketTxnId, secureSessionToken, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        public static RDCCheck BuildCheck(RDCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs)
        {
            // Builds a check without sending it; the returned SuccessArgs describe the unsent
            // check and mark it as needing settlement.
            return BuildCheck(paymentData, null, paymentSolution, "", 0, out successArgs);
        }

        /// <summary>
        /// Function to perform a VOID BATCH transaction of the specified RDC BATCH transaction
        /// </summary>
        /// <param name="serializedTransaction"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessVoidBatch(string serializedTransaction, string socketTxnId, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Neither form of the void takes a session token, so unlike queries and resubmits the
            // void request gets no credential addendum from this class.
            ProcessVoidBatch(serializedTransaction, socketTxnId, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Processes a FETCH
        /// </summary>
        /// <param name="paymentData"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="ippfServiceId"></param> 
        /// <param name="DepositorID"></param>
        /// <param name="DepositorMessage"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessFetch(
            RDCPaymentData paymentData,
            RDCFETCHMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out List<string> DepositorID,
            out string DepositorMessage,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // confirm the fetch is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "FETCH"))
            {
                // An unsupported type throws before any request is built or any out parameter is
                // set.
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC FETCH is not supported by this service provider");
            }

            DepositorID = new List<string>();
            DepositorMessage = "";

            // TransactionTypeSupported resolves an empty ID on its own, so the ID is resolved
            // again here. Both resolutions pick the first RDC service, so the support check and
            // the request refer to the same service.
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            // The request gets paymentData.TransactionId as its SocketTxnId and, when a logon
            // token is present, a credential addendum.
            RDCFetch transaction = BuildFetchTransaction(paymentData, paymentSolution, ippfServiceId);
            // Supplied merchant data replaces the builder's whole MerchantData object rather than
            // being merged field by field.
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            // Zero means the builder's sequence number is kept; any other value overrides it, so a
            // sequence number of 0 can never be requested explicitly.
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // paymentData.TransactionId is the SocketTxnId reported back; it is the same value
            // BuildFetchTransaction wrote into the request.
            ProcessTransaction(transaction, paymentData.TransactionId, paymentSolution, out successArgs, out serviceProviderErrors);

            // Each depositor config adds six "label : value" lines ending in CRLF, followed by two
            // extra CRLFs. The depositor IDs are also collected in order. A failed fetch leaves both
            // empty; the host's error is in serviceProviderErrors.
            if (successArgs != null)
            for (int i = 0; i < transaction.Response.SuccessRespData.DepositorIdCfgs.Count; i++)
            {
                // The response is read from the same object that was sent, since
                // ProcessTransaction reads IsResponseOk from it after SendTxn. Example: one config
                // with ID D1 gives a DepositorID list of D1 and a message starting "Depositor ID :
                // D1" followed by CRLF.
                DepositorID.Add(transaction.Response.SuccessRespData.DepositorIdCfgs[i].DepositorId);
                DepositorMessage = DepositorMessage + "Depositor ID : " + transaction.Response.SuccessRespData.DepositorIdCfgs[i].DepositorId + "\r\n";
                DepositorMessage = DepositorMessage + "Depositor Name : " + transaction.Response.SuccessRespData.DepositorIdCfgs[i].DepositorIdName + "\r\n";
                DepositorMessage = DepositorMessage + "Depositor Bank Name : " + transaction.Response.SuccessRespData.DepositorIdCfgs[i].DepositorBankName + "\r\n";
                DepositorMessage = DepositorMessage + "Depositor Bank Address : " + transaction.Response.SuccessRespData.DepositorIdCfgs[i].DepositorBankAddr + "\r\n";
                DepositorMessage = DepositorMessage + "Depositor Max Batch Size : " + transaction.Response.SuccessRespData.DepositorIdCfgs[i].MaxBatchSize + "\r\n";
                // A bool concatenated into a string prints as True or False, so this line reads
                // "... Specified : False" when the size was not given.
                DepositorMessage = DepositorMessage + "Depositor Max Batch Size Specified : " + transaction.Response.SuccessRespData.DepositorIdCfgs[i].MaxBatchSizeSpecified + "\r\n";
                DepositorMessage = DepositorMessage + "\r\n\r\n";
            }
        }

        public static void ProcessAcctVal(
            RDCPaymentData paymentData,
            RDCACCTVALMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            // Runs the same sequence as ProcessFetch: argument check, support check, service
            // resolution, build, optional overrides, then send.
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // confirm the account validation is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "ACCTVAL"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC ACCTVAL is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            // The depositor ID is copied from paymentData even when it is empty, unlike the batch
            // methods, which only set it when present.
            RDCAccountValidation transaction = BuildAcctValTransaction(paymentData, paymentSolution, ippfServiceId);
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // The reported SocketTxnId is read back from the request, where
            // BuildAcctValTransaction placed paymentData.TransactionId.
            ProcessTransaction(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Process a list of checks as a batch
        /// </summary>
        /// <param name="paymentData"></param>
        /// <param name="serializedChecks"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="ippfServiceId"></param> 
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessBatch(
            RDCPaymentData paymentData,
            List<string> serializedChecks,
            RDCBATCHMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // confirm the batch is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC BATCH is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            // The batch starts from the builder's template for this service; its MerchantData,
            // TxnData and BatchSummary are written below without null checks, so the template must
            // supply them.
            RDCBatch rdcBatch = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildBatch();
            // The depositor ID is overwritten only when paymentData has one; otherwise the
            // template's value stays.
            if (!string.IsNullOrEmpty(paymentData.DepositerId))
                rdcBatch.Request.MerchantData.DepositorId = paymentData.DepositerId;
            rdcBatch.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            List<RDCCheck> checks = new List<RDCCheck>();
            decimal batchAmt = 0;
            // Each entry is parsed into its own XmlDocument; a malformed entry throws straight out
            // of this method, because this loop has no catch, unlike the query methods.
            foreach (String serializedCheck in serializedChecks)
            {
                XmlDocument checkXml = new XmlDocument();
                // With XmlResolver set to null the parser does not fetch external resources
                // referenced by the XML.
                checkXml.XmlResolver = null;
                checkXml.LoadXml(serializedCheck);
                ActionBase deserializedTransaction = ActionBase.Deserialize(checkXml);

                // Entries that deserialize to anything other than an RDCCheck are dropped without
                // error and add nothing to the total.
                if (deserializedTransaction is RDCCheck)
                {
                    // The check image is cast to CTypeCheck to read its amount. Example: checks of
                    // 100.00 and 25.50 give batchAmt 125.50 and Cnt 2; an empty list gives 0, 0
                    // and an empty deposit list.
                    batchAmt += ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeCheck)(((RDCCheck)deserializedTransaction).Request.TenderData.Deposit.CheckImg)).Amt;
                    checks.Add((RDCCheck)deserializedTransaction);
                }
            }

            rdcBatch.Request.TxnData.BatchSummary.TotalAmt = batchAmt;
            // Cnt is the number of checks sent, the entries skipped above left out.
            rdcBatch.Request.TxnData.BatchSummary.Cnt = checks.Count;
            // BatchName is copied as given; BuildQueryBatchTransaction later copies it from the
            // serialized batch into a batch query.
            rdcBatch.Request.TxnData.BatchName = paymentData.BatchName;
            // DepositDate is the local clock at build time, not a date taken from any check.
            rdcBatch.Request.TxnData.DepositDate = DateTime.Now;

            // A logon token replaces any addendum the template had with one holding only the user
            // credential.
            if (!string.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                rdcBatch.Request.Addendum = new Addendum();
                rdcBatch.Request.Addendum.UserCred = new UserCred();
                rdcBatch.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                rdcBatch.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit> deposits = new List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit>();
            // Each check goes through Protector.UnsecureObject before BuildDeposit copies from it,
            // and BuildDeposit makes the same call on entry.
            foreach (RDCCheck transaction in checks)
            {
                Protector.UnsecureObject(transaction, paymentSolution.ApplicationSession);
                deposits.Add(BuildDeposit(transaction, paymentSolution));
            }

            // Deposits keep the order of serializedChecks, minus the skipped entries.
            BuildBatch(rdcBatch, deposits);

            // Merchant data is applied after the depositor ID was set above, so a supplied
            // merchantData object replaces that depositor ID along with everything else.
            if (merchantData != null)
                rdcBatch.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                rdcBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // The outcome is reported under paymentData.TransactionId, which was copied into the
            // request above.
            ProcessTransaction(rdcBatch, rdcBatch.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Process a single check as a batch
        /// </summary>
        /// <param name="paymentData"></param>
        /// <param name="transaction"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="ippfServiceId"></param> 
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessBatch(
            RDCPaymentData paymentData,
            RDCCheck transaction,
            RDCBATCHMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // confirm the batch is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC BATCH is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            // Unlike the list form, the check is used as given: it is not parsed, not
            // type-filtered and only unsecured inside BuildDeposit.
            RDCBatch rdcBatch = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildBatch();
            if (!string.IsNullOrEmpty(paymentData.DepositerId))
                rdcBatch.Request.MerchantData.DepositorId = paymentData.DepositerId;
            rdcBatch.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            // Total and count come straight from the one check; a 42.10 check gives TotalAmt 42.10
            // and Cnt 1.
            rdcBatch.Request.TxnData.BatchSummary.TotalAmt = ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeCheck)(transaction.Request.TenderData.Deposit.CheckImg)).Amt;
            rdcBatch.Request.TxnData.BatchSummary.Cnt = 1;
            rdcBatch.Request.TxnData.BatchName = paymentData.BatchName;
            rdcBatch.Request.TxnData.DepositDate = DateTime.Now;

            if (!string.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                rdcBatch.Request.Addendum = new Addendum();
                rdcBatch.Request.Addendum.UserCred = new UserCred();
                rdcBatch.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                rdcBatch.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit> deposits = new List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit>();
            // The single deposit's DepositId ends up as the check's SocketTxnId, because
            // BuildDeposit overwrites it last.
            deposits.Add(BuildDeposit(transaction, paymentSolution));

            BuildBatch(rdcBatch, deposits);

            if (merchantData != null)
                rdcBatch.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                rdcBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            ProcessTransaction(rdcBatch, rdcBatch.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessEvents(
            RDCPaymentData paymentData,
            RDCEVENTSMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // confirm the events is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "EVENTS"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC EVENTS is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            // BuildEventsTransaction sets the depositor ID from paymentData unconditionally and
            // the socket ID from paymentData.TransactionId.
            RDCEvents transaction = BuildEventsTransaction(paymentData, paymentSolution, ippfServiceId);
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            ProcessTransaction(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }
        /// <summary>
        /// Function to perform a QUERY transaction of the specified RDC transaction
        /// </summary>
        /// <param name="serializedTransaction"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="ippfServiceId"></param> 
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessQueryTxn(
            string serializedTransaction,
            string socketTxnId,
            string secureSessionToken,
            RDCQUERYTXNMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            // Only serializedTransaction, socketTxnId and paymentSolution are verified;
            // secureSessionToken may be empty, in which case no credential addendum is added.
            Utilities.VerifyArgs(serializedTransaction, socketTxnId, paymentSolution);

            // confirm the query transaction is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYTXN"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC QUERYTXN is not supported by this service provider");
            }

            ActionBase deserializedTransaction = null;
            try
            {
                XmlDocument transactionXml = new XmlDocument();
                transactionXml.XmlResolver = null;
                transactionXml.LoadXml(serializedTransaction);
                deserializedTransaction = ActionBase.Deserialize(transactionXml);
            }
            catch
            {
                // Any failure while parsing or deserializing, malformed XML included, becomes a
                // SecurePaymentsDeserializationException and the original exception is not
                // attached.
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // The type is tested after the service ID is resolved, so a non-check input fails with
            // SecurePaymentsInvalidTxnTypeException only once an RDC service has been found.
            if (deserializedTransaction is RDCCheck)
            {
                // The builder wraps the query around the original check; QueryByTxnId decides
                // whether the target ID comes from the check's response or its request.
                RDCQueryTransactionFromRDCCheck queryTransaction = BuildQueryTxnTransaction((RDCCheck)deserializedTransaction, socketTxnId, secureSessionToken, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    queryTransaction.RDCQueryTransaction.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    queryTransaction.RDCQueryTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // The inner RDCQueryTransaction is what is sent and reported, under the new
                // socketTxnId rather than the original check's ID.
                ProcessTransaction(queryTransaction.RDCQueryTransaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process QUERYTXN as this transaction type is not a CHECK.");
            }
        }

        public static void ProcessQueryBatch(
            string serializedTransaction,
            string socketTxnId,
            string secureSessionToken,
            RDCQUERYBATCHMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, socketTxnId, paymentSolution);

            // confirm the query batch is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYBATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC QUERYBATCH is not supported by this service provider");
            }

            ActionBase deserializedTransaction = null;
            try
            {
                XmlDocument transactionXml = new XmlDocument();
                transactionXml.XmlResolver = null;
                transactionXml.LoadXml(serializedTransaction);
                deserializedTransaction = ActionBase.Deserialize(transactionXml);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Only an RDCBatch, such as the Transaction text ProcessBatch returns in SuccessArgs,
            // can be queried here.
            if (deserializedTransaction is RDCBatch)
            {
                // BuildQueryBatchTransaction also carries over the original batch's depositor ID
                // and batch name.
                RDCQueryBatchFromRDCBatch queryTransaction = BuildQueryBatchTransaction((RDCBatch)deserializedTransaction, socketTxnId, secureSessionToken, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    queryTransaction.RDCQueryBatch.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    queryTransaction.RDCQueryBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(queryTransaction.RDCQueryBatch, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process QUERYBATCH as this transaction type is not a BATCH.");
            }
        }

        public static void ProcessResubmit(
            string serializedTransaction,
            string socketTxnId,
            string secureSessionToken,
            RDCRESUBMITMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, socketTxnId, paymentSolution);

            // confirm the resubmit is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "RESUBMIT"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC RESUBMIT is not supported by this service provider");
            }

            ActionBase deserializedTransaction = null;
            try
            {
                XmlDocument transactionXml = new XmlDocument();
                transactionXml.XmlResolver = null;
                transactionXml.LoadXml(serializedTransaction);
                deserializedTransaction = ActionBase.Deserialize(transactionXml);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (deserializedTransaction is RDCCheck)
            {
                // The resubmit is stamped with the current local time in BuildResubmitTransaction
                // and targets the check by the ID that ResubmitByTxnId selects.
                RDCResubmitFromRDCCheck resubmitTransaction = BuildResubmitTransaction((RDCCheck)deserializedTransaction, socketTxnId, secureSessionToken, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    resubmitTransaction.RDCResubmit.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    resubmitTransaction.RDCResubmit.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(resubmitTransaction.RDCResubmit, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process RESUBMIT as this transaction type is not a CHECK.");
            }
        }

        public static RDCCheck BuildCheck(RDCPaymentData paymentData, RDCCHECKMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long ptlsSequenceNumber, out SuccessArgs successArgs)
        {
            // Only argument validation runs here: there is no support check, and nothing is sent.
            Utilities.VerifyArgs(paymentData, paymentSolution);

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            // Fields are filled into the builder's template; its Request, TenderData, Deposit,
            // CheckImg and TxnData must already exist.
            RDCCheck transaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildCheck();
            transaction.Request.TenderData.Deposit.DepositId = paymentData.DepositID;
            // Business name is optional and stays at the template's value when paymentData has
            // none.
            if (!string.IsNullOrEmpty(paymentData.BusinessName))
                transaction.Request.TenderData.Deposit.CheckImg.BusinessName = paymentData.BusinessName;
            // A Name is created by whichever of first or last name is present first. Only LastName
            // set gives a Name with just LastName; both set share one Name object.
            if (!string.IsNullOrEmpty(paymentData.FirstName))
            {
                transaction.Request.TenderData.Deposit.CheckImg.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name();
                transaction.Request.TenderData.Deposit.CheckImg.Name.FirstName = paymentData.FirstName;
            }
            if (!string.IsNullOrEmpty(paymentData.LastName))
            {
                if (transaction.Request.TenderData.Deposit.CheckImg.Name == null)
                    transaction.Request.TenderData.Deposit.CheckImg.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name();
                transaction.Request.TenderData.Deposit.CheckImg.Name.LastName = paymentData.LastName;
            }
            // MICR lines and fields are always replaced with new objects, so empty paymentData
            // values overwrite anything the template held.
            transaction.Request.TenderData.Deposit.CheckImg.MICRLines = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRLines();
            transaction.Request.TenderData.Deposit.CheckImg.MICRLines.RawMICRLine = paymentData.RawMICRLine;
            transaction.Request.TenderData.Deposit.CheckImg.MICRFields = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRFields();
            transaction.Request.TenderData.Deposit.CheckImg.MICRFields.AccountNumber = paymentData.AccountNumber;
            transaction.Request.TenderData.Deposit.CheckImg.MICRFields.RoutingNumber = paymentData.RoutingNumber;
            transaction.Request.TenderData.Deposit.CheckImg.MICRFields.OnUs = paymentData.OnUs;
            transaction.Request.TenderData.Deposit.CheckImg.MICRFields.AuxOnUs = paymentData.AuxOnUs;
            transaction.Request.TenderData.Deposit.CheckImg.MICRFields.CheckNumber = paymentData.CheckNumber;
            // This amount is what ProcessBatch later sums into BatchSummary.TotalAmt and what
            // GetSuccessArgs reports as Amt.
            transaction.Request.TenderData.Deposit.CheckImg.Amt = paymentData.Amount;
            transaction.Request.TenderData.Deposit.CheckImg.Date = paymentData.CheckDate;
            // Front and back images share DocType, FormatType and compression type from
            // paymentData; only the image data and its size differ.
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ImgViews();
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Front = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeImg();
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Front.DocType = paymentData.DocType;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Front.FormatType = paymentData.FormatType;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Front.CompressionType = paymentData.ImgCompressionType;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Front.ImgData = paymentData.FrontImgData;
            // ImgSize is the Length of the image data, so FrontImgData and BackImgData must be
            // non-null here.
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Front.ImgSize = paymentData.FrontImgData.Length;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Back = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeImg();
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Back.DocType = paymentData.DocType;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Back.FormatType = paymentData.FormatType;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Back.CompressionType = paymentData.ImgCompressionType;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Back.ImgData = paymentData.BackImgData;
            transaction.Request.TenderData.Deposit.CheckImg.ImgViews.Back.ImgSize = paymentData.BackImgData.Length;
            transaction.Request.TenderData.Deposit.DepositInfo = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.DepositInfo();
            transaction.Request.TenderData.Deposit.DepositInfo.Type = paymentData.DepositType;
            transaction.Request.TenderData.Deposit.DepositInfo.Window = paymentData.DepositWindow;
            // This SocketTxnId later becomes the deposit's DepositId in BuildDeposit and is the ID
            // a query or resubmit targets when the service uses SocketTxnId mode.
            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // GetSuccessArgs takes its RDCCheck branch: status code "000", the offline message,
            // RequiresSettlement true and the current time. The object it may pass to
            // Protector.SecureObject is the same one returned.
            successArgs = GetSuccessArgs(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution);
            return transaction;
        }
        /// <summary>
        /// Function to perform a VOID BATCH transaction of the specified RDC BATCH transaction
        /// </summary>
        /// <param name="serializedTransaction"></param>
        /// <param name="paymentSolution"></param>
        /// <param name="ippfServiceId"></param>
        /// <param name="successArgs"></param>
        /// <param name="serviceProviderErrors"></param>
        public static void ProcessVoidBatch(
            string serializedTransaction,
            string socketTxnId,
            RDCVOIDBATCHMerchantData merchantData,
            PaymentSolution paymentSolution,
            string ippfServiceId,
            long ptlsSequenceNumber,
            out SuccessArgs successArgs,
            out SPErrorArgs serviceProviderErrors)
        {
            // This is the only processing method that also initializes the out parameters, and it
            // does so before the support check.
            Utilities.VerifyArgs(serializedTransaction, socketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // confirm the void batch is supported
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "VOIDBATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("RDC VOIDBATCH is not supported by this service provider");
            }

            ActionBase deserializedTransaction = null;
            try
            {
                XmlDocument transactionXml = new XmlDocument();
                transactionXml.XmlResolver = null;
                transactionXml.LoadXml(serializedTransaction);
                deserializedTransaction = ActionBase.Deserialize(transactionXml);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (deserializedTransaction is RDCBatch)
            {
                // The void is built from the deserialized batch, then gets the caller's
                // socketTxnId as its own ID, while TargetTxnId is set further down.
                RDCVoidBatchFromRDCBatch voidBatchTransactionFromRDCBatch = paymentSolution.ApplicationSession
                    .GetRDCActionBuilder(ippfServiceId).BuildRDCVoidBatch((RDCBatch)deserializedTransaction);
                voidBatchTransactionFromRDCBatch.SocketTxnId = socketTxnId;

                // DO Necessary Modifications to the transaction
                
                // Check if AddtlDataColl is empty, if it is, pass null
                if (voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.AddtlDataColl != null)
                {
                    if (voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.AddtlDataColl.Count == 0)
                        voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.AddtlDataColl = null;
                }
                // Imgs and Msgs follow the same rule as AddtlDataColl: an empty collection becomes
                // null and a null one is left alone. Request.Addendum itself is read without a
                // check, so the builder must supply it.
                if (voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.Imgs != null)
                {
                    if (voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.Imgs.Count == 0)
                        voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.Imgs = null;
                }
                if (voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.Msgs != null)
                {
                    if (voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.Msgs.Count == 0)
                        voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.Addendum.Msgs = null;
                }
                if (merchantData != null)
                    voidBatchTransactionFromRDCBatch.RDCVoidBatch.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    voidBatchTransactionFromRDCBatch.RDCVoidBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // The first service with this ID decides the target ID; the void reads
                // QueryByTxnId, the same setting the queries use, not ResubmitByTxnId.
                SecurePayments.Framework.Configuration.Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(
                    ippfServiceId)[0];

                switch (service.ElectronicCheckingConfiguration.RDC.QueryByTxnId)
                {
                    // ProcTxnId mode reads the original batch's success response, so the
                    // serialized batch must include a response with SuccessRespData.
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcTxnId:
                        voidBatchTransactionFromRDCBatch.TargetTxnId = ((RDCBatch)deserializedTransaction).Response.SuccessRespData.ProcTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketTxnId:
                        voidBatchTransactionFromRDCBatch.TargetTxnId = ((RDCBatch)deserializedTransaction).Request.TxnData.SocketTxnId;
                        break;
                    // None and BothMustMatch stop the void with
                    // SecurePaymentsTxnTypeNotSupportedException here, while the query and
                    // resubmit builders raise SecurePaymentsInvalidServiceConfigException for the
                    // same settings.
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.None:
                        throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.BothMustMatch:
                        throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
                    // Any other setting leaves TargetTxnId as BuildRDCVoidBatch set it.
                    default:
                        break;
                }
                // ProcessTransaction overwrites the out parameters that were initialized at the
                // top.
                ProcessTransaction(voidBatchTransactionFromRDCBatch.RDCVoidBatch, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOIDBATCH as this transaction type is not a BATCH.");
            }
        }

        /// <summary>
        /// Fetch requests carry only the socket transaction ID and an optional credential; no
        /// depositor ID or amount is taken from paymentData.
        /// </summary>
        private static RDCFetch BuildFetchTransaction(RDCPaymentData paymentData,PaymentSolution paymentSolution, string ippfServiceId)
        {
             RDCFetch transaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildFetch();

            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                transaction.Request.Addendum = new Addendum();
                transaction.Request.Addendum.UserCred = new UserCred();
                transaction.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                transaction.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            return transaction;
        }

        /// <summary>
        /// The template must supply TenderData.Check with a MICRLines object, since only MICRFields
        /// is created here.
        /// </summary>
        private static RDCAccountValidation BuildAcctValTransaction(RDCPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            RDCAccountValidation transaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildAccountValidation();

            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            transaction.Request.TenderData.Check.Amt = paymentData.Amount;
            transaction.Request.TenderData.Check.MICRLines.RawMICRLine = paymentData.RawMICRLine;
            // MICRFields is built from positional arguments: routing number, account number,
            // ItemChoiceType1.b, three empty strings, then the check number.
            transaction.Request.TenderData.Check.MICRFields = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRFields(
                paymentData.RoutingNumber, paymentData.AccountNumber, ItemChoiceType1.b, "", "", "", paymentData.CheckNumber);
            transaction.Request.MerchantData.DepositorId = paymentData.DepositerId;

            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                transaction.Request.Addendum = new Addendum();
                transaction.Request.Addendum.UserCred = new UserCred();
                transaction.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                transaction.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            return transaction;
        }

        /// <summary>
        /// Events requests use the depositor ID, the socket transaction ID and an optional
        /// credential from paymentData.
        /// </summary>
        private static RDCEvents BuildEventsTransaction(RDCPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            RDCEvents transaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildEvents();

            transaction.Request.MerchantData.DepositorId = paymentData.DepositerId;
            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            // The event ID is the literal string "0" in every events request built here; callers
            // cannot supply another.
            transaction.Request.TxnData.EventId = "0";
            
            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                transaction.Request.Addendum = new Addendum();
                transaction.Request.Addendum.UserCred = new UserCred();
                transaction.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                transaction.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            return transaction;
        }

        /// <summary>
        /// The depositor ID is copied from the original check's request, not from any current
        /// payment data.
        /// </summary>
        private static RDCQueryTransactionFromRDCCheck BuildQueryTxnTransaction(RDCCheck check, string socketTxnId,string secureSessionToken, PaymentSolution paymentSolution, string ippfServiceId)
        {
            RDCQueryTransactionFromRDCCheck transaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildRDCQueryTransaction(check);

            transaction.SendImgViews = false;
            transaction.RDCQueryTransaction.Request.MerchantData.DepositorId = check.Request.MerchantData.DepositorId;
            SecurePayments.Framework.Configuration.Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(
                ippfServiceId)[0];
            // A service with no explicit mode for TargetTxnId cannot be queried: None and
            // BothMustMatch both throw SecurePaymentsInvalidServiceConfigException, and ProcTxnId
            // mode needs the check's success response.
            switch (service.ElectronicCheckingConfiguration.RDC.QueryByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcTxnId:
                    transaction.TargetTxnId = check.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketTxnId:
                    transaction.TargetTxnId = check.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.None:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.BothMustMatch:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                default:
                    break;
            }

            // The wrapper's SocketTxnId is the caller's new ID for this query, while TargetTxnId
            // above identifies the check being queried.
            transaction.SocketTxnId = socketTxnId;

            // A token replaces any builder addendum with a credential-only one; an empty token
            // leaves the addendum untouched.
            if (!string.IsNullOrEmpty(secureSessionToken))
            {
                transaction.RDCQueryTransaction.Request.Addendum = new Addendum();
                transaction.RDCQueryTransaction.Request.Addendum.UserCred = new UserCred();
                transaction.RDCQueryTransaction.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                transaction.RDCQueryTransaction.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
            }            
            return transaction;
        }

        /// <summary>
        /// Mirrors BuildQueryTxnTransaction for batches and additionally copies BatchName from the
        /// original batch.
        /// </summary>
        private static RDCQueryBatchFromRDCBatch BuildQueryBatchTransaction(RDCBatch batch, string socketTxnId,string secureSessionToken, PaymentSolution paymentSolution, string ippfServiceId)
        {
            RDCQueryBatchFromRDCBatch transaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildRDCQueryBatch(batch);

            transaction.RDCQueryBatch.Request.MerchantData.DepositorId = batch.Request.MerchantData.DepositorId;
            transaction.RDCQueryBatch.Request.TxnData.BatchName = batch.Request.TxnData.BatchName;
            SecurePayments.Framework.Configuration.Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(
                ippfServiceId)[0];
            // QueryByTxnId selects between the batch's ProcTxnId from its success response and the
            // SocketTxnId of its request.
            switch (service.ElectronicCheckingConfiguration.RDC.QueryByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcTxnId:
                    transaction.TargetTxnId = batch.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketTxnId:
                    transaction.TargetTxnId = batch.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.None:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.BothMustMatch:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                default:
                    break;
            }

            transaction.SocketTxnId = socketTxnId;

            if (!string.IsNullOrEmpty(secureSessionToken))
            {
                transaction.RDCQueryBatch.Request.Addendum = new Addendum();
                transaction.RDCQueryBatch.Request.Addendum.UserCred = new UserCred();
                transaction.RDCQueryBatch.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                transaction.RDCQueryBatch.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
            }            
            return transaction;
        }

        /// <summary>
        /// ResubmitDateTime is the local clock at the moment the resubmit is built.
        /// </summary>
        private static RDCResubmitFromRDCCheck BuildResubmitTransaction(RDCCheck check, string socketTxnId,string secureSessionToken, PaymentSolution paymentSolution, string ippfServiceId)
        {
            RDCResubmitFromRDCCheck resubmitTransaction = paymentSolution.ApplicationSession
                .GetRDCActionBuilder(ippfServiceId).BuildRDCResubmit(check);

            resubmitTransaction.RDCResubmit.Request.MerchantData.DepositorId = check.Request.MerchantData.DepositorId;
            resubmitTransaction.ResubmitDateTime = DateTime.Now;
            // Resubmit follows ResubmitByTxnId rather than QueryByTxnId.
            SecurePayments.Framework.Configuration.Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(
                ippfServiceId)[0];
            switch (service.ElectronicCheckingConfiguration.RDC.ResubmitByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcTxnId:
                    resubmitTransaction.TargetTxnId = check.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketTxnId:
                    resubmitTransaction.TargetTxnId = check.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.None:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.BothMustMatch:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                default:
                    break;
            }

            resubmitTransaction.SocketTxnId = socketTxnId;

            if (!string.IsNullOrEmpty(secureSessionToken))
            {
                resubmitTransaction.RDCResubmit.Request.Addendum = new Addendum();
                resubmitTransaction.RDCResubmit.Request.Addendum.UserCred = new UserCred();
                resubmitTransaction.RDCResubmit.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                resubmitTransaction.RDCResubmit.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
            }
            
            return resubmitTransaction;
        }

        /// <summary>
        /// A new Deposits list replaces anything the template held, so a second call discards
        /// earlier deposits; input order is kept.
        /// </summary>
        private static void BuildBatch(RDCBatch rdcBatchTransaction, List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit> deposits)
        {
            rdcBatchTransaction.Request.TenderData.Deposits = new List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit>();

            foreach (SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit deposit in deposits)
            {
                rdcBatchTransaction.Request.TenderData.Deposits.Add(deposit);
            }
        }

        /// <summary>
        /// Creates a new Deposit and copies each field from the check's request into it; the check
        /// itself is not added to the batch.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit BuildDeposit(RDCCheck check, PaymentSolution paymentSolution)
        {
            Protector.UnsecureObject(check, paymentSolution.ApplicationSession);
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit deposit = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Deposit();
            deposit.DepositId = check.Request.TenderData.Deposit.DepositId;
            deposit.CheckImg = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CheckImg();
            // The business name and the customer name are both copied. Failures in either step
            // leave the deposit without that data and do not stop the build.
            try
            {
                if (!string.IsNullOrEmpty(check.Request.TenderData.Deposit.CheckImg.BusinessName))
                    deposit.CheckImg.BusinessName = check.Request.TenderData.Deposit.CheckImg.BusinessName;
            }
            catch
            {
            }
                try
                {

                    if (check.Request.TenderData.Deposit.CheckImg.Name != null)
                    {
                        deposit.CheckImg.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name();
                        deposit.CheckImg.Name.FirstName = check.Request.TenderData.Deposit.CheckImg.Name.FirstName;
                        deposit.CheckImg.Name.LastName = check.Request.TenderData.Deposit.CheckImg.Name.LastName;
                    }
                }
                catch
                {
                }
            // From here on fields are copied without guards, so a check lacking MICRLines,
            // MICRFields, either image view or DepositInfo throws a NullReferenceException.
            deposit.CheckImg.MICRLines = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRLines();
            deposit.CheckImg.MICRLines.RawMICRLine = check.Request.TenderData.Deposit.CheckImg.MICRLines.RawMICRLine;
            deposit.CheckImg.MICRFields = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRFields();
            deposit.CheckImg.MICRFields.AccountNumber = check.Request.TenderData.Deposit.CheckImg.MICRFields.AccountNumber;
            deposit.CheckImg.MICRFields.RoutingNumber = check.Request.TenderData.Deposit.CheckImg.MICRFields.RoutingNumber;
            deposit.CheckImg.MICRFields.OnUs = check.Request.TenderData.Deposit.CheckImg.MICRFields.OnUs;
            deposit.CheckImg.MICRFields.AuxOnUs = check.Request.TenderData.Deposit.CheckImg.MICRFields.AuxOnUs;
            deposit.CheckImg.MICRFields.CheckNumber = check.Request.TenderData.Deposit.CheckImg.MICRFields.CheckNumber;
            deposit.CheckImg.Amt = check.Request.TenderData.Deposit.CheckImg.Amt;
            deposit.CheckImg.Date = check.Request.TenderData.Deposit.CheckImg.Date;
            deposit.CheckImg.ImgViews = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ImgViews();
            deposit.CheckImg.ImgViews.Front = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeImg();
            deposit.CheckImg.ImgViews.Front.DocType = check.Request.TenderData.Deposit.CheckImg.ImgViews.Front.DocType;
            deposit.CheckImg.ImgViews.Front.FormatType = check.Request.TenderData.Deposit.CheckImg.ImgViews.Front.FormatType;
            deposit.CheckImg.ImgViews.Front.CompressionType = check.Request.TenderData.Deposit.CheckImg.ImgViews.Front.CompressionType;
            deposit.CheckImg.ImgViews.Front.ImgData = check.Request.TenderData.Deposit.CheckImg.ImgViews.Front.ImgData;
            deposit.CheckImg.ImgViews.Front.ImgSize = check.Request.TenderData.Deposit.CheckImg.ImgViews.Front.ImgSize;
            deposit.CheckImg.ImgViews.Back = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeImg();
            deposit.CheckImg.ImgViews.Back.DocType = check.Request.TenderData.Deposit.CheckImg.ImgViews.Back.DocType;
            deposit.CheckImg.ImgViews.Back.FormatType = check.Request.TenderData.Deposit.CheckImg.ImgViews.Back.FormatType;
            deposit.CheckImg.ImgViews.Back.CompressionType = check.Request.TenderData.Deposit.CheckImg.ImgViews.Back.CompressionType;
            deposit.CheckImg.ImgViews.Back.ImgData = check.Request.TenderData.Deposit.CheckImg.ImgViews.Back.ImgData;
            deposit.CheckImg.ImgViews.Back.ImgSize = check.Request.TenderData.Deposit.CheckImg.ImgViews.Back.ImgSize;
            deposit.DepositInfo = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.DepositInfo();
            deposit.DepositInfo.Type = check.Request.TenderData.Deposit.DepositInfo.Type;
            deposit.DepositInfo.Window = check.Request.TenderData.Deposit.DepositInfo.Window;
            // DepositId is overwritten with the check's SocketTxnId, so the value copied at the
            // top does not survive; a check built with TransactionId T yields a deposit whose
            // DepositId is T.
            deposit.DepositId = check.Request.TxnData.SocketTxnId;

            return deposit;
        }

        /// <summary>
        /// Both outputs start null, and after a send that returns, exactly one of them is filled,
        /// chosen by IsResponseOk.
        /// </summary>
        private static void ProcessTransaction(ActionBase transaction, string socketTxnId, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            successArgs = null;
            serviceProviderErrors = null;

            // Exceptions from SendTxn are not caught here and propagate to the calling processing
            // method.
            paymentSolution.ApplicationSession.SendTxn(transaction);

            if (transaction.IsResponseOk)
            {
                successArgs = GetSuccessArgs(transaction, socketTxnId, paymentSolution);
            }
            else
            {
                serviceProviderErrors = new SPErrorArgs();
                serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                serviceProviderErrors.Key = transaction.Key;
                serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                // The error carries the whole serialized transaction, along with status, key and
                // GUID.
                serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;
                try
                {
                    // Response and ErrorRespData are read by reflection so one path serves every
                    // concrete transaction type; a type without them throws, and the outer catch
                    // leaves both IDs unset.
                    object response = transaction.GetType().InvokeMember("Response", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, transaction, null);
                    if (response != null)
                    {
                        object errorRespData = response.GetType().InvokeMember("ErrorRespData", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, response, null);
                        try
                        {
                            if (errorRespData != null)
                            {
                                object tranId = errorRespData.GetType().InvokeMember("SocketTxnId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, errorRespData, null);
                                if (tranId != null)
                                    serviceProviderErrors.SocketTxnId = tranId.ToString();
                            }
                        }
                        catch
                        {
                        }
                        
                        try
                        {
                            // If errorRespData is null this call throws and the empty catch leaves
                            // ProcTxnId unset; the SocketTxnId lookup above tests for null first.
                            object procTxnId = errorRespData.GetType().InvokeMember("ProcTxnId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, errorRespData, null);
                            if (procTxnId != null)
                                serviceProviderErrors.ProcTxnId = procTxnId.ToString();
                        }
                        catch 
                        {
                        }
                        
                    }
                }
                catch
                {                        
                }
            }
        }

        /// <summary>
        /// Serialization happens after the optional securing step, so Transaction holds the secured
        /// form when SecureTransactionAfterSend is on.
        /// </summary>
        private static SuccessArgs GetSuccessArgs(ActionBase transaction, string socketTxnId, PaymentSolution paymentSolution)
        {
            SuccessArgs successArgs = new SuccessArgs();
            if (paymentSolution.ApplicationSession.SecureTransactionAfterSend)
                Protector.SecureObject(transaction, paymentSolution.ApplicationSession);
            successArgs.Transaction = transaction.Serialize().InnerXml;
            successArgs.Key = transaction.Key;
            successArgs.ParentKey = transaction.ParentKey;
            successArgs.TxnClass = transaction.TxnClass;
            successArgs.TxnType = transaction.TxnType;
            successArgs.EncryptionKey = transaction.EncryptionKeyId;
            // Within this class an RDCCheck reaches this method only from BuildCheck, which does
            // not send it, so status, message and time are set here instead of read from a
            // response.
            if (transaction is RDCCheck)
            {
                successArgs.Amt = ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeCheck)((RDCCheck)transaction).Request.TenderData.Deposit.CheckImg).Amt;
                successArgs.TxnStatusCode = "000";
                successArgs.TxnStatusMessage = "OFFLINE - Send in BATCH";
                successArgs.RequiresSettlement = true;
                successArgs.TxnDateTime = DateTime.Now;
            }
            else
            {
                // Batches report the total computed when the batch was built, not any amount from
                // the response.
                if (transaction is RDCBatch)
                    successArgs.Amt = ((RDCBatch)transaction).Request.TxnData.BatchSummary.TotalAmt;
                else
                {
                    // Other types try Response.SuccessRespData.Amt by reflection. A missing member
                    // or a non-decimal value throws and falls back to the request header's
                    // TxnMeta.Amt; a null response, success data or amount leaves Amt at its
                    // default.
                    try
                    {
                        object response = transaction.GetType().InvokeMember("Response", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, transaction, null);
                        if (response != null)
                        {
                            object successRespData = response.GetType().InvokeMember("SuccessRespData", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, response, null);
                            if (successRespData != null)
                            {
                                object amt = successRespData.GetType().InvokeMember("Amt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, successRespData, null);
                                if (amt != null)
                                    successArgs.Amt = (decimal)amt;
                            }
                        }
                    }
                    catch
                    {
                        successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                    }
                }
                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                successArgs.TxnGUID = transaction.TxnGUID;
                // This branch requires a response header with a PtlsHeader socket time.
                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;
            }
            
            // ProcTxnId is looked up for every type, checks included; any failure or null along
            // the path leaves it unset.
            try
            {
                object response = transaction.GetType().InvokeMember("Response", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, transaction, null);
                if (response != null)
                {
                    object successRespData = response.GetType().InvokeMember("SuccessRespData", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, response, null);
                    if (successRespData != null)
                    {
                        object procTxnId = successRespData.GetType().InvokeMember("ProcTxnId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, successRespData, null);
                        if (procTxnId != null)
                            successArgs.ProcTxnId = procTxnId.ToString();
                    }
                }
            }
            catch
            {
            }

            // The caller's socketTxnId is reported, not one read from the response.
            successArgs.SocketTxnId = socketTxnId;

            return successArgs;
        }
        /// <summary>
        /// This method the first service id on the ppfp
        /// </summary>
        /// <param name="paymentSolution"></param>
        /// <returns></returns>
        private static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            // GetServices is called up to three times; a null or empty result raises a plain
            // Exception, which GetDataRules catches and the processing methods let through.
            if (paymentSolution.ApplicationSession.Settings.GetServices("RDC") != null &&
                paymentSolution.ApplicationSession.Settings.GetServices("RDC").Count > 0)
                return paymentSolution.ApplicationSession.Settings.GetServices("RDC")[0].IppfServiceId;
            else
                throw new Exception("RDC transaction class not supported by this IPPF Socket Id.");
        }

        /// <summary>
        /// An empty ID resolves to the first RDC service; then the first service with that ID
        /// answers IsSupported for class RDC and the given type name.
        /// </summary>
        public static bool TransactionTypeSupported(PaymentSolution paymentSolution, string ippfServiceId, string transactionType)
        {
            string serviceId = ippfServiceId;
            if (string.IsNullOrEmpty(ippfServiceId))
            {
                serviceId = GetFirstServiceId(paymentSolution);
            }
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].IsSupported("RDC", transactionType);
        }
        #endregion

        #region PSDK Validation Methods
        /// <summary>
        /// This method checks for the RDC data rules from PSDK
        /// </summary>
        /// <param name="txnType"></param>
        /// <param name="industryType"></param>
        /// <param name="paymentSolution"></param>
        /// <returns></returns>
        public static Dictionary<string, DataRule> GetDataRules(string txnType, string industryType, PaymentSolution paymentSolution)
        {
            // Returns an empty dictionary instead of throwing when there is no payment solution or
            // no RDC service.
            Dictionary<string, DataRule> dRules = new Dictionary<string, DataRule>();
            if (paymentSolution == null)
                return dRules;

            string serviceId;
            try
            {
                serviceId = GetFirstServiceId(paymentSolution);
            }
            catch
            {
                return dRules;
            }

            // Rules always come from the first RDC service, since no service ID can be passed in.
            Dictionary<string, DataRule> rdcDataRules = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(
                serviceId)[0].GetClassTypeDataRules("RDC", txnType);
            
            RDCPaymentData paymentdata = new RDCPaymentData();
            // A new RDCPaymentData serves only to reach its property metadata; its values are
            // never read.
            System.Reflection.PropertyInfo[] properties = paymentdata.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in properties)
            {
                object[] attributes = pi.GetCustomAttributes(false);
                foreach (object pa in attributes)
                {
                    if (pa is PaymentAttribute)
                    {
                        string txnTypeScope = ((PaymentAttribute)pa).TxnTypeScope;
                        // The scope is a pipe-separated list whose whole entries match. txnType
                        // "BATCH" matches a scope of "CHECK|BATCH|", but not an entry such as
                        // "VOIDBATCH".
                        if (("|" + txnTypeScope + "|").Contains("|" + txnType + "|"))
                        {
                            // Rules are keyed by RootAggregate followed directly by XPath with no
                            // separator; attributes with no matching rule add nothing.
                            if (rdcDataRules.ContainsKey(((PaymentAttribute)pa).RootAggregate + ((PaymentAttribute)pa).XPath))
                            {
                                DataRule dr = rdcDataRules[((PaymentAttribute)pa).RootAggregate + ((PaymentAttribute)pa).XPath];
                                // An attribute with an industry type applies only when it equals
                                // industryType exactly, while an empty one applies to every
                                // industry. A mismatch skips just this attribute, not the whole
                                // property.
                                if (!string.IsNullOrEmpty(((PaymentAttribute)pa).IndustryType))
                                {
                                    if (((PaymentAttribute)pa).IndustryType != industryType)
                                        continue;
                                }

                                // The key is the property name, or PropertyName.Field when the
                                // attribute names a field; Dictionary.Add throws ArgumentException
                                // if two attributes produce the same key.
                                if (string.IsNullOrEmpty(((PaymentAttribute)pa).Field))
                                    dRules.Add(pi.Name, dr);
                                else
                                    dRules.Add(pi.Name + "." + ((PaymentAttribute)pa).Field, dr);
                            }
                        }
                    }
                }
            }
            return dRules;
        }
        /// <summary>
        /// This method should publish a list of properties with their validation errors
        /// </summary>
        /// <param name="errors"></param>
        /// <returns></returns>
        public static Dictionary<string, List<ValidationError>> CreateValidationDictionary(ValidationResult errors)
        {
            // Groups validator errors by the RDCPaymentData property whose attribute XPath matches
            // the error location, or by the rebuilt XPath when none matches; errors without a
            // RuleLocationKey are dropped.
            Dictionary<string, List<ValidationError>> dictionary = new Dictionary<string, List<ValidationError>>();
            if (errors != null)
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    bool isRDC = false;
                    if (errors[i].RuleLocationKey != null)
                    {
                        Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = errors[i].RuleLocationKey.ToArray();
                        // A colon in the first node's element selects the RDC path form. Nodes
                        // a:Root, Req, X, Y skip two and give /X/Y; nodes Root, A, B skip one and
                        // give /ppeck:A/ppeck:B.
                        if (nodes[0].Element.Contains(":"))
                            isRDC = true;

                        string xPath = "";
                        int index = 1;
                        if (isRDC)
                            index = 2;

                        for (int j = index; j < nodes.Length; j++)
                        {
                            if (!isRDC)
                                xPath += "/ppeck:" + nodes[j].Element;
                            else
                                xPath += "/" + nodes[j].Element;
                        }

                        string propertyName = "";
                        RDCPaymentData paymentdata = new RDCPaymentData();
                        System.Reflection.PropertyInfo[] properties = paymentdata.GetType().GetProperties();
                        // The break leaves only the attribute loop, so scanning continues and the
                        // last property whose attribute XPath equals the path, by exact string
                        // comparison, wins.
                        foreach (System.Reflection.PropertyInfo pi in properties)
                        {
                            object[] attributes = pi.GetCustomAttributes(false);
                            foreach (object pa in attributes)
                            {
                                if (pa is PaymentAttribute)
                                {
                                    if (((PaymentAttribute)pa).XPath.Equals(xPath))
                                    {
                                        propertyName = pi.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        // Errors are appended in input order under their key, so one property or
                        // path can collect several errors.
                        if (!string.IsNullOrEmpty(propertyName))
                        {
                            if (dictionary.ContainsKey(propertyName))
                                dictionary[propertyName].Add(errors[i]);
                            else
                            {
                                List<ValidationError> ves = new List<ValidationError>();
                                ves.Add(errors[i]);
                                dictionary.Add(propertyName, ves);
                            } 
                        }
                        else
                        {
                            if (dictionary.ContainsKey(xPath))
                            {
                                dictionary[xPath].Add(errors[i]);
                            }
                            else
                            {
                                List<ValidationError> ves = new List<ValidationError>();
                                ves.Add(errors[i]);
                                dictionary.Add(xPath, ves);
                            }
                        }
                    }
                }
            }
            return dictionary;
        }
        #endregion

        /// <summary>
        /// Unlike the processing methods, parse and deserialization errors are not wrapped here and
        /// reach the caller as thrown.
        /// </summary>
        public static ResponseBase GetResponseBase(string serializedTransaction)
        { 
            // Attempt to retrieve an Action Base object from the entire request transaction
            XmlDocument responseXml = new XmlDocument();
            responseXml.XmlResolver = null;
            responseXml.LoadXml(serializedTransaction);
            ActionBase deserializedTransactionResponse = ActionBase.Deserialize(responseXml);
            
            // Retrieve a ResponseBase from the Action Base object.
            object responseBase = null;
            // The Response property is read by reflection and cast; a null Response returns null,
            // and one that is not a ResponseBase throws InvalidCastException.
            responseBase = deserializedTransactionResponse.GetType().InvokeMember("Response", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, deserializedTransactionResponse, null);
            return (ResponseBase)responseBase;
        }

        /// <summary>
        /// Checks if RDC is supported
        /// </summary>
        /// <param name="paymentSolution"></param>
        /// <returns></returns>
        public static bool IsRDCSupported(PaymentSolution paymentSolution)
        {
            // Returns true when at least one RDC service is configured, the same count
            // GetFirstServiceId needs in order to succeed.
            if (paymentSolution.ApplicationSession.Settings.GetServices("RDC").Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
