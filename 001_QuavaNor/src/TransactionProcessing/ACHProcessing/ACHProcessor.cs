/*
 * Maps application ACH payment data onto electronic-check request objects, sends them through the
 * payment session, and turns the outcome into SuccessArgs or SPErrorArgs. Each public Process
 * method follows the same pipeline. It checks its arguments and confirms the transaction type is
 * supported, then resolves an empty service id to the first configured ACH service. Next it builds
 * the request with a private Build method, optionally overrides the merchant data and sequence
 * number, and hands the request to ProcessTransaction. Follow-up operations first deserialize the
 * earlier transaction's XML and take the target id from it. The class keeps no state of its own;
 * all configuration and sending go through PaymentSolution.ApplicationSession.
 */
using System;
using System.Collections.Generic;
using SecurePayments.Framework;
using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse.Diff;
using System.Xml;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse.ACHChild;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKConstants;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKPayload;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Framework.Configuration;
using Ptls.XmlDataValidator.Engine;
using Crypto = SecurePayments.Framework.Crypto;

namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// This is a helper class that serves the sole purpose of Processing an ACH transaction.  It performs all of the transaction processing logic of Building and 
    /// sending of the transaction.  It also performs the data mapping functions from the application to the appropriate values in the secure payment transaction.
    /// </summary>

    public static class ACHProcessor
    {

        #region Public Methods

        //wrapper method for the overloaded ones below
        public static void ProcessAcctVal(ACHPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Passes null merchant data so the builder's defaults stay, an empty service id so the
            // first configured ACH service is chosen, and sequence number 0, which the overload
            // treats as no override.
            ProcessAcctVal(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessCheck(ACHPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Same defaults as the other wrappers; whether the check is then sent or only recorded
            // is decided later by the service's BatchType.
            ProcessCheck(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessVoid(string serializedTransaction, ReversalOrVoidFromCheck diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // The serialized transaction must be an ACH check; diffObject supplies the SocketTxnId
            // given to the new void request.
            ProcessVoid(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessReversal(string serializedTransaction, ReversalOrVoidFromCheck diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Like the void wrapper, but the overload builds a reversal whose target id follows
            // the service's ReverseByTxnId setting.
            ProcessReversal(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessEvents(ACHPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Event lookups are by event id or by date range, chosen from paymentData inside
            // BuildEvents.
            ProcessEvents(paymentData,null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessQueryTxn(string serializedTransaction, QueryTxnFromCheck diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // The earlier transaction may be of any type here; its ids are read by reflection in
            // BuildQueryTxn.
            ProcessQueryTxn(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessQueryTxns(ACHPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Queries transactions over the StartDate to EndDate range held in paymentData.
            ProcessQueryTxns(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessVoidBatch(string serializedTransaction, VoidBatchFromBatch diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // The serialized transaction must be an ACH batch, not a single check.
            ProcessVoidBatch(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessRevBatch(string serializedTransaction, RevBatchFromBatch diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Reverses a whole earlier batch; the target id follows the service-level batch id
            // setting.
            ProcessRevBatch(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        //wrapper method for the overloaded ones below
        public static void ProcessBatch(ACHPaymentData paymentData, List<string> checks, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Each entry of checks is parsed as the XML of one ACH check; the checks are regrouped
            // into a debit batch and a credit batch.
            ProcessBatch(paymentData, checks, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        #endregion

        #region Overloaded Public Methods

        /// <summary>
        /// Builds and sends an account validation. The steps run in a fixed order: support check,
        /// service id resolution, building, caller overrides, and finally sending. Nothing goes out
        /// if any earlier step throws.
        /// </summary>
        public static void ProcessAcctVal(ACHPaymentData paymentData,
                                          ACHACCTVALMerchantData merchantData,
                                          PaymentSolution paymentSolution, 
                                          string ippfServiceId,
                                          long ptlsSequenceNumber,
                                          out SuccessArgs successArgs, 
                                          out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // When ippfServiceId is empty, TransactionTypeSupported resolves it through
            // GetFirstServiceId itself, the same service that is picked below, so the check and
            // the build refer to one service.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "ACCTVAL"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH ACCTVAL is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                // GetFirstServiceId throws a plain Exception when settings list no ACH service;
                // with an empty id, TransactionTypeSupported above would already have thrown for
                // the same reason.
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // BuildAcctVal may throw SecurePaymentsAdditionalDataRequiredException when the
            // service demands consumer data that paymentData lacks.
            ACHAccountValidation newTransaction = BuildAcctVal(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
            {
                // Caller-supplied merchant data replaces whatever the builder put in the request;
                // null keeps the builder's value.
                newTransaction.Request.MerchantData = merchantData;
            }

            if (ptlsSequenceNumber != 0)
            {
                // Zero means no override. Example: 0 leaves the builder's SeqNum; 57 writes 57,
                // and so would any other nonzero value, negatives included.
                newTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;
            }

            // The id passed along is the SocketTxnId that BuildAcctVal copied from
            // paymentData.TransactionId; ProcessTransaction echoes it into the result objects.
            ProcessTransaction(newTransaction, newTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Builds one debit or one credit check from paymentData and passes it to
        /// ProcessTransaction. Unlike every other type in this class, a check may be kept from
        /// being sent there, depending on the service's BatchType.
        /// </summary>
        public static void ProcessCheck(ACHPaymentData paymentData,
                                        ACHCHECKMerchantData merchantData, 
                                        PaymentSolution paymentSolution,
                                        string ippfServiceId,
                                        long ptlsSequenceNumber,
                                        out SuccessArgs successArgs, 
                                        out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "CHECK"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH CHECK is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // BuildCheck fills either the Debit or the Credit tender, never both, according to
            // paymentData.IsCredit.
            ACHCheck newTransaction = BuildCheck(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
            {
                newTransaction.Request.MerchantData = merchantData;
            }

            if (ptlsSequenceNumber != 0)
            {
                newTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;
            }

            // For checks, successArgs may be filled even when nothing was sent; see the BatchType
            // switch in ProcessTransaction.
            ProcessTransaction(newTransaction, newTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Voids an earlier check. serializedTransaction is that check's XML, which must include
        /// its response when the target id comes from the processor. diffObject carries the new
        /// request's own SocketTxnId.
        /// </summary>
        public static void ProcessVoid(string serializedTransaction, 
                                       ReversalOrVoidFromCheck diffObject,
                                       ACHVOIDMerchantData merchantData, 
                                       PaymentSolution paymentSolution,
                                       string ippfServiceId,
                                       long ptlsSequenceNumber,
                                       out SuccessArgs successArgs, 
                                       out SPErrorArgs serviceProviderErrors)
        {
            // Out parameters get their start values before any check that can throw.
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "VOID"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH VOID is not supported by this service provider");
            }

            ActionBase serializedTransactionBase;

            try
            {
                XmlDocument serializedTransactionDoc = new XmlDocument();
                // Any failure while parsing or deserializing, malformed XML included, is reported
                // as SecurePaymentsDeserializationException; the original exception is not kept.
                serializedTransactionDoc.LoadXml(serializedTransaction);
                // Deserialize yields the concrete action type recorded in the XML, and the type
                // test below relies on that.
                serializedTransactionBase = ActionBase.Deserialize(serializedTransactionDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // Only a check can be voided; any other deserialized type, such as a batch, is
            // rejected with SecurePaymentsInvalidTxnTypeException.
            if (serializedTransactionBase is ACHCheck)
            {
                // BuildVoid works on the deserialized check and throws when the service's
                // VoidByTxnId setting is NotSupported or BothAccepted.
                ACHVoidFromACHCheck newTransaction = BuildVoid((ACHCheck)serializedTransactionBase, diffObject.SocketTxnId, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    newTransaction.ACHVoid.Request.MerchantData = merchantData;
                }

                if (ptlsSequenceNumber != 0)
                {
                    newTransaction.ACHVoid.RequestHeaderData.SeqNum = ptlsSequenceNumber;
                }

                // Only the inner ACHVoid action is sent; the ACHVoidFromACHCheck wrapper just
                // carries it out of the builder.
                ProcessTransaction(newTransaction.ACHVoid, newTransaction.ACHVoid.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOID as this transaction type is not a ACH CHECK.");
            }
        }

        /// <summary>
        /// Same shape as ProcessVoid, except that the service id is resolved only after the check
        /// type test passes, and the target id follows ReverseByTxnId.
        /// </summary>
        public static void ProcessReversal(string serializedTransaction, 
                                           ReversalOrVoidFromCheck diffObject,
                                           ACHREVERSALMerchantData merchantData,
                                           PaymentSolution paymentSolution,
                                           string ippfServiceId,
                                           long ptlsSequenceNumber,
                                           out SuccessArgs successArgs, 
                                           out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "REVERSAL"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH REVERSAL is not supported by this service provider");
            }

            ActionBase serializedTransactionBase;

            try
            {
                XmlDocument serializedTransactionDoc = new XmlDocument();
                serializedTransactionDoc.LoadXml(serializedTransaction);
                serializedTransactionBase = ActionBase.Deserialize(serializedTransactionDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (serializedTransactionBase is ACHCheck)
            {
                if (string.IsNullOrEmpty(ippfServiceId))
                {
                    ippfServiceId = GetFirstServiceId(paymentSolution);
                }

                // The original check supplies the target id; diffObject.SocketTxnId becomes the
                // reversal's own id.
                ACHReversalFromACHCheck newTransaction = BuildReversal((ACHCheck)serializedTransactionBase, diffObject.SocketTxnId, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    newTransaction.ACHReversal.Request.MerchantData = merchantData;
                }

                if (ptlsSequenceNumber != 0)
                {
                    newTransaction.ACHReversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;
                }

                // As with the void, only the inner ACHReversal action is passed on.
                ProcessTransaction(newTransaction.ACHReversal, newTransaction.ACHReversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process Reversal as this transaction type is not a ACH Check.");
            }
        }

        /// <summary>
        /// Regroups serialized checks into one debit batch and one credit batch, since BuildBatch
        /// fills either Debits or Credits, never both. Each batch that has entries is sent as its
        /// own transaction.
        /// </summary>
        public static void ProcessBatch(ACHPaymentData paymentData, 
                                        List<string> checks,
                                        ACHBATCHMerchantData merchantData,
                                        PaymentSolution paymentSolution,
                                        string ippfServiceId,
                                        long ptlsSequenceNumber,
                                        out SuccessArgs successArgs, 
                                        out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(paymentData, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH BATCH is not supported by this serivce provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // These lists hold the Debit or Credit objects taken from the deserialized checks
            // themselves, and BuildBatch later alters them.
            List<Credit> credits = new List<Credit>();
            List<Debit> debits = new List<Debit>();

            // An empty list builds no batch and sends nothing, so the out parameters keep the
            // values InitializeOutParams gave them.
            foreach(string txn in checks)
            {
                XmlDocument serializedTransactionDoc = new XmlDocument();
                // Unlike the single-transaction methods, parse errors are not wrapped here.
                // Malformed XML surfaces as XmlException, and XML of another action type fails the
                // ACHCheck cast with InvalidCastException.
                serializedTransactionDoc.LoadXml(txn);
                ACHCheck check = (ACHCheck)ACHCheck.Deserialize(serializedTransactionDoc);

                // The side is chosen by whether reading Debit throws: a check that yields its
                // Debit value goes to debits, and any exception sends it to credits instead.
                // ProcessTransaction uses the same try/catch test.
                try
                {
                    debits.Add(check.Request.TenderData.Debit);
                }
                catch
                {
                    credits.Add(check.Request.TenderData.Credit);
                }
            }

            // Either batch stays null when its list is empty, and the send step below uses that to
            // skip it.
            ACHBatch debitBatch = null;
            ACHBatch creditBatch = null;

            if (debits.Count > 0)
            {
                // Passing null for credits selects BuildBatch's debit branch.
                debitBatch = BuildBatch(paymentData, debits, null, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    debitBatch.Request.MerchantData = merchantData;
                }

                if (ptlsSequenceNumber != 0)
                {
                    // Both batches receive the same sequence number when one is given.
                    debitBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;
                }
            }

            if (credits.Count > 0)
            {
                // Passing null for debits selects BuildBatch's credit branch; both batches share
                // paymentData's SECCode and TransactionId.
                creditBatch = BuildBatch(paymentData, null, credits, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    creditBatch.Request.MerchantData = merchantData;
                }

                if (ptlsSequenceNumber != 0)
                {
                    creditBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;
                }
            }

            // Debits are sent before credits, each as its own transaction. A debit failure is
            // kept in the out parameters; otherwise the credit result is returned.
            if (debitBatch != null)
                ProcessTransaction(debitBatch, debitBatch.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            // The credit batch is sent even when the debit batch failed.
            if (creditBatch != null)
            {
                // Separate locals hold the credit outcome, so the debit outcome is still available
                // when choosing what to return.
                SuccessArgs creditSuccessArgs;
                SPErrorArgs creditErrors;
                ProcessTransaction(creditBatch, creditBatch.Request.TxnData.SocketTxnId, paymentSolution, out creditSuccessArgs, out creditErrors);
                // Example: if the debit batch is OK and the credit batch is OK, the credit's
                // SuccessArgs is returned and the debit's is dropped. If the debit is declined and
                // the credit is OK, the debit's SPErrorArgs stays and the credit result is
                // dropped. With credits only, the credit result is returned as is.
                if (debitBatch == null || serviceProviderErrors == null)
                {
                    successArgs = creditSuccessArgs;
                    serviceProviderErrors = creditErrors;
                }
            }
        }

        /// <summary>
        /// Builds an event query by event id or by date range and sends it; there is no earlier
        /// transaction to deserialize.
        /// </summary>
        public static void ProcessEvents(ACHPaymentData paymentData,
                                         ACHEVENTSMerchantData merchantData,
                                         PaymentSolution paymentSolution,
                                         string ippfServiceId,
                                         long ptlsSequenceNumber,
                                         out SuccessArgs successArgs, 
                                         out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(paymentData, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "EVENTS"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH EVENTS is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            ACHEvents newTransaction = BuildEvents(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
            {
                newTransaction.Request.MerchantData = merchantData;
            }

            if (ptlsSequenceNumber != 0)
            {
                newTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;
            }

            ProcessTransaction(newTransaction, newTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Queries the status of an earlier transaction of any type. No type test is made;
        /// BuildQueryTxn reads the target id by reflection from whatever type was deserialized.
        /// </summary>
        public static void ProcessQueryTxn(string serializedTransaction, 
                                           QueryTxnFromCheck diffObject,
                                           ACHQUERYTXNMerchantData merchantData,
                                           PaymentSolution paymentSolution,
                                           string ippfServiceId,
                                           long ptlsSequenceNumber, 
                                           out SuccessArgs successArgs, 
                                           out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);

            ActionBase serializedTransactionBase = null;

            // Support is checked again inside BuildQueryTxn, there with the resolved service id.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYTXN"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH QUERYTXN is not supported by this service provider");
            }

            try
            {
                XmlDocument serializedTransactionDoc = new XmlDocument();
                serializedTransactionDoc.LoadXml(serializedTransaction);
                serializedTransactionBase = ActionBase.Deserialize(serializedTransactionDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            ACHQueryTransaction newTransaction = BuildQueryTxn(serializedTransactionBase, diffObject, paymentSolution, ippfServiceId);

            if (merchantData != null)
            {
                newTransaction.Request.MerchantData = merchantData;
            }

            if (ptlsSequenceNumber != 0)
            {
                newTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;
            }

            ProcessTransaction(newTransaction, newTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Builds a date-range transaction query from paymentData and sends it.
        /// </summary>
        public static void ProcessQueryTxns(ACHPaymentData paymentData,
                                            ACHQUERYTXNSMerchantData merchantData,
                                            PaymentSolution paymentSolution,
                                            string ippfServiceId,
                                            long ptlsSequenceNumber,
                                            out SuccessArgs successArgs, 
                                            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(paymentData, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYTXNS"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH QUERYTXNS is not supported by this service provider");
            }

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            ACHQueryTransactions newTransaction = BuildQueryTxns(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
            {
                newTransaction.Request.MerchantData = merchantData;
            }

            if (ptlsSequenceNumber != 0)
            {
                newTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;
            }

            ProcessTransaction(newTransaction, newTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Voids an earlier batch. The XML must deserialize to an ACHBatch, and the target id
        /// follows the service-level BatchByTxnId setting rather than an ACH-specific one.
        /// </summary>
        public static void ProcessVoidBatch(string serializedTransaction, 
                                            VoidBatchFromBatch diffObject,
                                            ACHVOIDBATCHMerchantData merchantData,
                                            PaymentSolution paymentSolution,
                                            string ippfServiceId,
                                            long ptlsSequenceNumber,
                                            out SuccessArgs successArgs, 
                                            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);

            ActionBase serializedTransactionBase = null;

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "VOIDBATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH VOIDBATCH is not supported by this service provider");
            }

            try
            {
                XmlDocument serializedTransactionDoc = new XmlDocument();
                serializedTransactionDoc.LoadXml(serializedTransaction);
                serializedTransactionBase = ActionBase.Deserialize(serializedTransactionDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (serializedTransactionBase is ACHBatch)
            {
                if (string.IsNullOrEmpty(ippfServiceId))
                {
                    ippfServiceId = GetFirstServiceId(paymentSolution);
                }

                // BuildVoidBatch throws when BatchByTxnId is NotSupported or BothAccepted.
                ACHVoidBatchFromACHBatch newTransaction = BuildVoidBatch((ACHBatch)serializedTransactionBase, diffObject, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    newTransaction.ACHVoidBatch.Request.MerchantData = merchantData;
                }

                if (ptlsSequenceNumber != 0)
                {
                    newTransaction.ACHVoidBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;
                }

                // Only the inner ACHVoidBatch action is sent.
                ProcessTransaction(newTransaction.ACHVoidBatch, newTransaction.ACHVoidBatch.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOIDBATCH as this transaction type is not an ACH BATCH.");
            }
        }

        /// <summary>
        /// Reverses an earlier batch with the same checks and order as ProcessVoidBatch; void batch
        /// and reversal batch read the same BatchByTxnId setting.
        /// </summary>
        public static void ProcessRevBatch(string serializedTransaction, 
                                           RevBatchFromBatch diffObject,
                                           ACHREVBATCHMerchantData merchantData,
                                           PaymentSolution paymentSolution,
                                           string ippfServiceId,
                                           long ptlsSequenceNumber,
                                           out SuccessArgs successArgs, 
                                           out SPErrorArgs serviceProviderErrors)
        {
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);

            ActionBase serializedTransactionBase = null;

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "REVBATCH"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH REVBATCH is not supported by this service provider");
            }

            try
            {
                XmlDocument serializedTransactionDoc = new XmlDocument();
                serializedTransactionDoc.LoadXml(serializedTransaction);
                serializedTransactionBase = ActionBase.Deserialize(serializedTransactionDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (serializedTransactionBase is ACHBatch)
            {
                if (string.IsNullOrEmpty(ippfServiceId))
                {
                    ippfServiceId = GetFirstServiceId(paymentSolution);
                }

                ACHReversalBatchFromACHBatch newTransaction = BuildRevBatch((ACHBatch)serializedTransactionBase, diffObject, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    newTransaction.ACHReversalBatch.Request.MerchantData = merchantData;
                }

                if (ptlsSequenceNumber != 0)
                {
                    newTransaction.ACHReversalBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;
                }

                ProcessTransaction(newTransaction.ACHReversalBatch, newTransaction.ACHReversalBatch.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process REVBATCH as this transaction type is not an ACH BATCH.");
            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Starts from the template request that the session's ACH action builder produces for this
        /// service and writes paymentData into it. The service settings are read too, to enforce
        /// the AddtlConsumerData rule.
        /// </summary>
        private static ACHAccountValidation BuildAcctVal(ACHPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            ACHAccountValidation serializedTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildAccountValidation();

            // GetServicesByServiceId returns a List<Service>; only its first entry is used, and an
            // empty list makes the index throw ArgumentOutOfRangeException.
            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            // Customer data is created only when at least one structured object or flat customer
            // field is present. Otherwise CustomerData stays as the template left it, and the rule
            // check below treats a null CustomerData as missing data.
            if (paymentData.Address != null
                || paymentData.Name != null
                || paymentData.ContactInfo != null
                || paymentData.PersonalInfo != null
                || paymentData.NetworkInfo != null
                || !string.IsNullOrEmpty(paymentData.ConsumerId)
                || !string.IsNullOrEmpty(paymentData.CustomerFirstName)
                || !string.IsNullOrEmpty(paymentData.Address1)
                || !string.IsNullOrEmpty(paymentData.Telephone))
            {
                serializedTransaction.Request.CustomerData = new ACHACCTVALCustomerData();
                serializedTransaction.Request.CustomerData.ConsumerInfo = new ConsumerInfo();
                serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData = new ConsumerData();

                // ConsumerId is copied as is, null or empty included.
                serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerId = paymentData.ConsumerId;

                // A ready-made Name object wins over the flat name fields. Example: with Name null
                // and a non-empty CustomerFirstName, a new Name is built from CustomerFirstName
                // and CustomerLastName, and the last name may be null.
                if (paymentData.Name != null)
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.Name = paymentData.Name;
                else if (!string.IsNullOrEmpty(paymentData.CustomerFirstName))
                {
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.Name = new Name();
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.Name.FirstName = paymentData.CustomerFirstName;
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.Name.LastName = paymentData.CustomerLastName;
                }

                // Address follows the same rule: the Address object wins. Otherwise a non-empty
                // Address1 builds one with an empty second line plus the city, state, postal and
                // country fields.
                if (paymentData.Address != null)
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.Address = paymentData.Address;
                else if (!string.IsNullOrEmpty(paymentData.Address1))
                {
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.Address =
                        new Address(paymentData.Address1, "", paymentData.City, paymentData.State, paymentData.PostalCode, paymentData.CntryCode);
                }

                // A ContactInfo object wins; otherwise a non-empty Telephone builds one with an
                // empty second value.
                if (paymentData.ContactInfo != null)
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.ContactInfo = paymentData.ContactInfo;
                else if (!string.IsNullOrEmpty(paymentData.Telephone))
                {
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.ContactInfo = new ContactInfo(paymentData.Telephone, "");
                }

                // PersonalInfo and NetworkInfo have no flat counterparts and are copied only when
                // present.
                if (paymentData.PersonalInfo != null)
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.PersonalInfo = paymentData.PersonalInfo;
                if (paymentData.NetworkInfo != null)
                    serializedTransaction.Request.CustomerData.ConsumerInfo.ConsumerData.NetworkInfo = paymentData.NetworkInfo;
            }

            // The AddtlConsumerData requirement is met by either a consumer id or a first name.
            if (socketInfo.ElectronicCheckingConfiguration.ACH.AddtlConsumerData == true)
            {
                // Example: ConsumerId "C1" with no name passes, and an empty ConsumerId with
                // FirstName "A" passes. Both empty, or CustomerData null, throws before any tender
                // data is written.
                ConsumerInfo consumerInfo = serializedTransaction.Request.CustomerData == null ? null : serializedTransaction.Request.CustomerData.ConsumerInfo;
                if (consumerInfo == null
                    || (string.IsNullOrEmpty(consumerInfo.ConsumerId)
                        && (consumerInfo.ConsumerData == null || consumerInfo.ConsumerData.Name == null
                            || string.IsNullOrEmpty(consumerInfo.ConsumerData.Name.FirstName))))
                {
                    throw new SecurePaymentsAdditionalDataRequiredException("This service requires additional consumer data.");
                }
            }

            // TenderData and its ReceiverAcctInfo come from the builder's template and are written
            // into, not created here.
            serializedTransaction.Request.TenderData.CheckCntryCode = paymentData.CheckCntryCode;
            serializedTransaction.Request.TenderData.CheckNumber = paymentData.CheckNumber;
            serializedTransaction.Request.TenderData.ReceiverAcctInfo.RoutingNum = paymentData.RoutingNumber;
            serializedTransaction.Request.TenderData.ReceiverAcctInfo.AcctNum = paymentData.AccountNumber;

            // ProcessTransaction reads back the UseType placed in this account type to fill
            // OCDSData.AcctType after a successful validation.
            serializedTransaction.Request.TenderData.ReceiverAcctInfo.AcctType = new CTypeAccountType(paymentData.OwnerType, paymentData.UseType);

            serializedTransaction.Request.TxnData.Amt = paymentData.Amount;
            // SocketTxnId is the caller's transaction id; ProcessAcctVal passes this same value to
            // ProcessTransaction.
            serializedTransaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            // Local time from DateTime.Now, not UTC.
            serializedTransaction.Request.TxnData.TxnDateTime = DateTime.Now;

            return serializedTransaction;
        }

        /// <summary>
        /// Fills exactly one tender side of the template check: a Debit with MICR data when
        /// IsCredit is false, otherwise a Credit with receiver account data. Consumer data goes
        /// under that tender rather than under Request.CustomerData as in BuildAcctVal, and the
        /// AddtlConsumerData rule is applied to it.
        /// </summary>
        private static ACHCheck BuildCheck(ACHPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            ACHCheck serializedTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildCheck();

            // The SEC code applies to both sides and is set before the tender is chosen.
            serializedTransaction.Request.ControlParams.SECCode = paymentData.SECCode;

            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            if (paymentData.IsCredit == false)
            {
                serializedTransaction.Request.TenderData.Debit = new Debit();
                serializedTransaction.Request.TenderData.Debit.Amt = paymentData.Amount;
                serializedTransaction.Request.TenderData.Debit.RecurringInd = paymentData.RecurringInd;
                serializedTransaction.Request.TenderData.Debit.CheckCntryCode = paymentData.CheckCntryCode;

                serializedTransaction.Request.TenderData.Debit.EffectiveDate = paymentData.EffectiveDate;

                serializedTransaction.Request.TenderData.Debit.ConsumerAcctType = new CTypeAccountType(paymentData.OwnerType, paymentData.UseType);

                // CheckNumber is used twice, as the check's number and as the last MICR field.
                // Routing and account numbers go into MICRFields, the three middle MICR strings
                // are empty, and ItemChoiceType1.Tag18 is passed as the choice value.
                serializedTransaction.Request.TenderData.Debit.Check = new CTypeBaseCheck(paymentData.CheckNumber, null,
                                                                            new MICRFields(paymentData.RoutingNumber, paymentData.AccountNumber,
                                                                                        ItemChoiceType1.Tag18, "", "", "", paymentData.CheckNumber));
                // Same presence test and precedence rules as in BuildAcctVal, applied to
                // Debit.ConsumerInfo.
                if (paymentData.Address != null
                    || paymentData.Name != null
                    || paymentData.ContactInfo != null
                    || paymentData.PersonalInfo != null
                    || paymentData.NetworkInfo != null
                    || !string.IsNullOrEmpty(paymentData.ConsumerId)
                    || !string.IsNullOrEmpty(paymentData.CustomerFirstName)
                    || !string.IsNullOrEmpty(paymentData.Address1)
                    || !string.IsNullOrEmpty(paymentData.Telephone))
                {
                    serializedTransaction.Request.TenderData.Debit.ConsumerInfo = new ConsumerInfo();
                    serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData = new ConsumerData();

                    serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerId = paymentData.ConsumerId;

                    if (paymentData.Name != null)
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.Name = paymentData.Name;
                    else if (!string.IsNullOrEmpty(paymentData.CustomerFirstName))
                    {
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.Name = new Name();
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.Name.FirstName = paymentData.CustomerFirstName;
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.Name.LastName = paymentData.CustomerLastName;
                    }

                    if (paymentData.Address != null)
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.Address = paymentData.Address;
                    else if (!string.IsNullOrEmpty(paymentData.Address1))
                    {
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.Address =
                            new Address(paymentData.Address1, "", paymentData.City, paymentData.State, paymentData.PostalCode, paymentData.CntryCode);
                    }
                    if (paymentData.ContactInfo != null)
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.ContactInfo = paymentData.ContactInfo;
                    else if (!string.IsNullOrEmpty(paymentData.Telephone))
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.ContactInfo = new ContactInfo(paymentData.Telephone, "");

                    if (paymentData.PersonalInfo != null)
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.PersonalInfo = paymentData.PersonalInfo;
                    if (paymentData.NetworkInfo != null)
                        serializedTransaction.Request.TenderData.Debit.ConsumerInfo.ConsumerData.NetworkInfo = paymentData.NetworkInfo;
                }

                // Checked against Debit.ConsumerInfo only: a null ConsumerInfo, or an empty
                // ConsumerId with no non-empty first name, throws.
                if (socketInfo.ElectronicCheckingConfiguration.ACH.AddtlConsumerData == true)
                {
                    ConsumerInfo debitConsumerInfo = serializedTransaction.Request.TenderData.Debit.ConsumerInfo;
                    if (debitConsumerInfo == null
                        || (string.IsNullOrEmpty(debitConsumerInfo.ConsumerId)
                            && (debitConsumerInfo.ConsumerData == null || debitConsumerInfo.ConsumerData.Name == null
                                || string.IsNullOrEmpty(debitConsumerInfo.ConsumerData.Name.FirstName))))
                    {
                        throw new SecurePaymentsAdditionalDataRequiredException("This service requires additional consumer data.");
                    }
                }
            }
            else
            {
                // A credit is addressed by its receiver account: account number,
                // ItemChoiceType.Tag1, routing number and account type. This side sets no check
                // number and no recurring flag.
                serializedTransaction.Request.TenderData.Credit = new Credit(new ReceiverAcctInfo(paymentData.AccountNumber, ItemChoiceType.Tag1, paymentData.RoutingNumber,
                                                            new CTypeAccountType(paymentData.OwnerType, paymentData.UseType)));
                serializedTransaction.Request.TenderData.Credit.Amt = paymentData.Amount;
                serializedTransaction.Request.TenderData.Credit.CheckCntryCode = paymentData.CheckCntryCode;

                serializedTransaction.Request.TenderData.Credit.EffectiveDate = paymentData.EffectiveDate;

                // The presence test and precedence match the debit branch, writing to
                // Credit.ConsumerInfo.
                if (paymentData.Address != null
                    || paymentData.Name != null
                    || paymentData.ContactInfo != null
                    || paymentData.PersonalInfo != null
                    || paymentData.NetworkInfo != null
                    || !string.IsNullOrEmpty(paymentData.ConsumerId)
                    || !string.IsNullOrEmpty(paymentData.CustomerFirstName)
                    || !string.IsNullOrEmpty(paymentData.Address1)
                    || !string.IsNullOrEmpty(paymentData.Telephone))
                {
                    serializedTransaction.Request.TenderData.Credit.ConsumerInfo = new ConsumerInfo();
                    serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData = new ConsumerData();

                    serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerId = paymentData.ConsumerId;

                    if (paymentData.Name != null)
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.Name = paymentData.Name;
                    else if (!string.IsNullOrEmpty(paymentData.CustomerFirstName))
                    {
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.Name = new Name();
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.Name.FirstName = paymentData.CustomerFirstName;
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.Name.LastName = paymentData.CustomerLastName;
                    }

                    if (paymentData.Address != null)
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.Address = paymentData.Address;
                    else if (!string.IsNullOrEmpty(paymentData.Address1))
                    {
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.Address =
                            new Address(paymentData.Address1, "", paymentData.City, paymentData.State, paymentData.PostalCode, paymentData.CntryCode);
                    }
                    if (paymentData.ContactInfo != null)
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.ContactInfo = paymentData.ContactInfo;
                    else if (!string.IsNullOrEmpty(paymentData.Telephone))
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.ContactInfo = new ContactInfo(paymentData.Telephone, "");

                    if (paymentData.PersonalInfo != null)
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.PersonalInfo = paymentData.PersonalInfo;
                    if (paymentData.NetworkInfo != null)
                        serializedTransaction.Request.TenderData.Credit.ConsumerInfo.ConsumerData.NetworkInfo = paymentData.NetworkInfo;
                }

                // Same rule as the debit branch, checked on Credit.ConsumerInfo.
                if (socketInfo.ElectronicCheckingConfiguration.ACH.AddtlConsumerData == true)
                {
                    ConsumerInfo creditConsumerInfo = serializedTransaction.Request.TenderData.Credit.ConsumerInfo;
                    if (creditConsumerInfo == null
                        || (string.IsNullOrEmpty(creditConsumerInfo.ConsumerId)
                            && (creditConsumerInfo.ConsumerData == null || creditConsumerInfo.ConsumerData.Name == null
                                || string.IsNullOrEmpty(creditConsumerInfo.ConsumerData.Name.FirstName))))
                    {
                        throw new SecurePaymentsAdditionalDataRequiredException("This service requires additional consumer data.");
                    }
                }
            }

            // Set last for both sides; this is the id ProcessCheck passes on to
            // ProcessTransaction.
            serializedTransaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            return serializedTransaction;
        }

        /// <summary>
        /// Creates the reversal from the original check through the action builder, then sets
        /// TargetTxnId according to the service's ReverseByTxnId setting. Example: MerchantTxnId
        /// copies the check's request SocketTxnId, while IppfId copies ProcTxnId from the check's
        /// stored success response, so that XML must include the response.
        /// </summary>
        private static ACHReversalFromACHCheck BuildReversal(ACHCheck checkTxn, string socketTxnId, PaymentSolution paymentSolution, string ippfServiceId)
        {
            ACHReversalFromACHCheck newTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildACHReversal(checkTxn);

            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            // NotSupported and BothAccepted both throw; a value not listed leaves TargetTxnId as
            // the builder set it.
            switch (socketInfo.ElectronicCheckingConfiguration.ACH.ReverseByTxnId)
            {
                case TypeTxnIdSupport.MerchantTxnId:
                    newTransaction.ACHReversal.Request.TxnData.TargetTxnId = checkTxn.Request.TxnData.SocketTxnId;
                    break;
                case TypeTxnIdSupport.IppfId:
                    newTransaction.ACHReversal.Request.TxnData.TargetTxnId = checkTxn.Response.SuccessRespData.ProcTxnId;
                    break;
                case TypeTxnIdSupport.NotSupported:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
                case TypeTxnIdSupport.BothAccepted:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
            }

            // The new request gets its own SocketTxnId from diffObject, separate from the
            // TargetTxnId that points at the check.
            newTransaction.ACHReversal.Request.TxnData.SocketTxnId = socketTxnId;

            return newTransaction;
        }

        /// <summary>
        /// Mirrors BuildReversal, reading VoidByTxnId instead of ReverseByTxnId.
        /// </summary>
        private static ACHVoidFromACHCheck BuildVoid(ACHCheck checkTxn, string socketTxnId, PaymentSolution paymentSolution, string ippfServiceId)
        {
            ACHVoidFromACHCheck newTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildACHVoid(checkTxn);

            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            switch (socketInfo.ElectronicCheckingConfiguration.ACH.VoidByTxnId)
            {
                case TypeTxnIdSupport.MerchantTxnId:
                    newTransaction.ACHVoid.Request.TxnData.TargetTxnId = checkTxn.Request.TxnData.SocketTxnId;
                    break;
                case TypeTxnIdSupport.IppfId:
                    newTransaction.ACHVoid.Request.TxnData.TargetTxnId = checkTxn.Response.SuccessRespData.ProcTxnId;
                    break;
                case TypeTxnIdSupport.NotSupported:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
                case TypeTxnIdSupport.BothAccepted:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
            }

            newTransaction.ACHVoid.Request.TxnData.SocketTxnId = socketTxnId;

            return newTransaction;
        }

        /// <summary>
        /// Wraps one tender list into a template batch. A non-null debits list is used and credits
        /// ignored; otherwise credits is used. Cnt and TotalAmt summarize whichever list was used.
        /// </summary>
        private static ACHBatch BuildBatch(ACHPaymentData paymentData,
                                           List<Debit> debits,
                                           List<Credit> credits,
                                           PaymentSolution paymentSolution,
                                           string ippfServiceId)
        {
            ACHBatch newTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildBatch();

            newTransaction.Request.ControlParams.SECCode = paymentData.SECCode;
            int count;
            decimal totalAmt = 0;
            if (debits != null)
            {
                foreach (Debit d in debits)
                {
                    // Each tender whose AddendumRecords list is empty gets null instead, so only
                    // non-empty addendum lists go into the batch. This changes the Debit and
                    // Credit objects taken from the checks.
                    if (d.AddendumRecords.Count == 0)
                        d.AddendumRecords = null;
                }

                newTransaction.Request.TenderData.Debits = new Debits(debits);

                count = debits.Count;

                // Example: debits of 10.00 and 25.50 give Cnt 2 and TotalAmt 35.50, with decimal
                // keeping the cents exact.
                for (int i = 0; i < count; i++)
                {
                    totalAmt += debits[i].Amt;
                }
            }
            else
            {
                foreach (Credit c in credits)
                {
                    if (c.AddendumRecords.Count == 0)
                        c.AddendumRecords = null;
                }

                newTransaction.Request.TenderData.Credits = new Credits(credits);

                count = credits.Count;

                for (int i = 0; i < count; i++)
                {
                    totalAmt += credits[i].Amt;
                }
            }

            newTransaction.Request.TxnData.BatchSummary.Cnt = count;
            newTransaction.Request.TxnData.BatchSummary.TotalAmt = totalAmt;
            // SubmitDate and the batch EffectiveDate are both the current local time; the tenders'
            // own EffectiveDate values are not consulted.
            newTransaction.Request.TxnData.BatchInfo.SubmitDate = DateTime.Now;
            // Example: TransactionId "T7" gives Description "BATCHT7". Debit and credit batches
            // built from one call share this description and the SocketTxnId below.
            newTransaction.Request.TxnData.BatchInfo.Description = "BATCH" + paymentData.TransactionId;
            newTransaction.Request.TxnData.BatchInfo.EffectiveDate = DateTime.Now;

            newTransaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            return newTransaction;
        }

        /// <summary>
        /// SearchByEventId chooses the search key: true sends EventId only, false sends a new date
        /// range from StartDate and EndDate.
        /// </summary>
        private static ACHEvents BuildEvents(ACHPaymentData paymentData, 
                                             PaymentSolution paymentSolution,
                                             string ippfServiceId)
        {
            ACHEvents events = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildEvents();

            if (paymentData.SearchByEventId)
            {
                events.Request.TxnData.EventId = paymentData.EventId;
            }
            else
            {
                events.Request.TxnData.DateRange = new CTypeDateRange();

                events.Request.TxnData.DateRange.StartDate = paymentData.StartDate;
                events.Request.TxnData.DateRange.EndDate = paymentData.EndDate;
            }

            events.Request.TxnData.SocketTxnId = paymentData.TransactionId;

            return events;
        }

        /// <summary>
        /// Builds a query pointing at an earlier transaction whose concrete type is not known here.
        /// The target id is read by reflection, along Request.TxnData.SocketTxnId or
        /// Response.SuccessRespData.ProcTxnId according to QueryByTxnId.
        /// </summary>
        private static ACHQueryTransaction BuildQueryTxn(ActionBase queryForThisTxn, QueryTxnFromCheck diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            // Repeats the support check, now with a resolved service id.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYTXN"))
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("ACH QUERYTXN is not supported by this service provider");
            }

            ACHQueryTransaction newTransaction =
                   paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildQueryTransaction();

            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            // Unlike the void and reversal builders, this switch does not reject BothAccepted; it
            // and any other unlisted value leave TargetTxnId as the builder set it.
            switch (socketInfo.ElectronicCheckingConfiguration.ACH.QueryByTxnId)
            {
                case TypeTxnIdSupport.MerchantTxnId:
                    {
                        // A null anywhere along the chain leaves requestObj null and so
                        // TargetTxnId null. A missing member makes InvokeMember throw, and a
                        // SocketTxnId that is not a string fails the cast.
                        object requestObj = queryForThisTxn.GetType().InvokeMember("Request", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, queryForThisTxn, null);
                        if (requestObj != null)
                            requestObj = requestObj.GetType().InvokeMember("TxnData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, requestObj, null);
                        if (requestObj != null)
                            requestObj = requestObj.GetType().InvokeMember("SocketTxnId", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, requestObj, null);
                        newTransaction.Request.TxnData.TargetTxnId = (string)requestObj;
                        break;
                    }
                case TypeTxnIdSupport.IppfId:
                    {
                        // Reads ProcTxnId from the stored success response, so the earlier
                        // transaction's XML must carry its response for this branch to find an id.
                        object requestObj = queryForThisTxn.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, queryForThisTxn, null);
                        if (requestObj != null)
                            requestObj = requestObj.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, requestObj, null);
                        if (requestObj != null)
                            requestObj = requestObj.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, requestObj, null);
                        newTransaction.Request.TxnData.TargetTxnId = (string)requestObj;
                        break;
                    }
                case TypeTxnIdSupport.NotSupported:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not accept QUERYTXN transactions ");
            }

            // The query's own id comes from diffObject, not from the earlier transaction.
            newTransaction.Request.TxnData.SocketTxnId = diffObject.SocketTxnId;

            return newTransaction;
        }

        /// <summary>
        /// The date range is written into the template's existing DateRange; unlike BuildEvents, no
        /// new range object is created.
        /// </summary>
        private static ACHQueryTransactions BuildQueryTxns(ACHPaymentData paymentData,
                                                           PaymentSolution paymentSolution,
                                                           string ippfServiceId)
        {
            ACHQueryTransactions newTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(ippfServiceId).BuildQueryTransactions();

            newTransaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            newTransaction.Request.TxnData.DateRange.StartDate = paymentData.StartDate;
            newTransaction.Request.TxnData.DateRange.EndDate = paymentData.EndDate;

            return newTransaction;
        }

        /// <summary>
        /// Like BuildVoid but for a batch, with the target chosen by the service-level BatchByTxnId
        /// setting.
        /// </summary>
        private static ACHVoidBatchFromACHBatch BuildVoidBatch(ACHBatch batchTxn,
                                                               VoidBatchFromBatch diffObject,
                                                               PaymentSolution paymentSolution,
                                                               string serviceId)
        {
            ACHVoidBatchFromACHBatch newTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(serviceId).BuildACHVoidBatch(batchTxn);

            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0];

            switch (socketInfo.ElectronicCheckingConfiguration.BatchByTxnId)
            {
                case TypeTxnIdSupport.MerchantTxnId:
                    newTransaction.ACHVoidBatch.Request.TxnData.TargetTxnId = batchTxn.Request.TxnData.SocketTxnId;
                    break;
                case TypeTxnIdSupport.IppfId:
                    newTransaction.ACHVoidBatch.Request.TxnData.TargetTxnId = batchTxn.Response.SuccessRespData.ProcTxnId;
                    break;
                case TypeTxnIdSupport.NotSupported:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
                case TypeTxnIdSupport.BothAccepted:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
            }

            newTransaction.ACHVoidBatch.Request.TxnData.SocketTxnId = diffObject.SocketTxnId;

            return newTransaction;
        }

        /// <summary>
        /// Same as BuildVoidBatch, for reversal batches; BatchByTxnId is read for both.
        /// </summary>
        private static ACHReversalBatchFromACHBatch BuildRevBatch(ACHBatch batchTxn,
                                                                  RevBatchFromBatch diffObject,
                                                                  PaymentSolution paymentSolution,
                                                                  string serviceId)
        {
            if (string.IsNullOrEmpty(serviceId))
                serviceId = GetFirstServiceId(paymentSolution);

            ACHReversalBatchFromACHBatch newTransaction = paymentSolution.ApplicationSession.GetACHActionBuilder(serviceId).BuildACHReversalBatch(batchTxn);

            Service socketInfo = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0];

            switch (socketInfo.ElectronicCheckingConfiguration.BatchByTxnId)
            {
                case TypeTxnIdSupport.MerchantTxnId:
                    newTransaction.ACHReversalBatch.Request.TxnData.TargetTxnId = batchTxn.Request.TxnData.SocketTxnId;
                    break;
                case TypeTxnIdSupport.IppfId:
                    newTransaction.ACHReversalBatch.Request.TxnData.TargetTxnId = batchTxn.Response.SuccessRespData.ProcTxnId;
                    break;
                case TypeTxnIdSupport.NotSupported:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
                case TypeTxnIdSupport.BothAccepted:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not specify how to set TargetTxnId");
            }

            newTransaction.ACHReversalBatch.Request.TxnData.SocketTxnId = diffObject.SocketTxnId;

            return newTransaction;
        }

        /// <summary>
        /// Either sends the transaction or, for checks in offline batch mode, only records it. A
        /// failed send fills serviceProviderErrors and leaves successArgs null.
        /// </summary>
        private static void ProcessTransaction(ActionBase transaction, string socketTxnId, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Both results start null, and each path below leaves exactly one of them non-null.
            successArgs = null;
            serviceProviderErrors = null;

            // Settings are looked up by the IppfServiceId stamped on the transaction, and only the
            // first matching service is consulted.
            List<Service> servicesList = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(transaction.IppfServiceId);

            // For checks, a SuccessArgs holding the identity fields is created before the outcome
            // is known, since BatchType modes that never send still return it.
            if (transaction is ACHCheck)
            {
                successArgs = new SuccessArgs();

                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.SocketTxnId = socketTxnId;

                // Check handling is chosen by the BatchType of the service that built the
                // transaction.
                switch (servicesList[0].ElectronicCheckingConfiguration.BatchType)
                {
                    // Sockets: the check is sent now, and successArgs is filled only when the
                    // response is OK, marked as needing no settlement.
                    case ECKConfigBatchType.Sockets:
                        {
                            paymentSolution.ApplicationSession.SendTxn(transaction);

                            if (transaction.IsResponseOk)
                            {
                                successArgs.EncryptionKey = transaction.EncryptionKeyId;

                                // Amt comes from the response's SuccessRespData by reflection. If
                                // that reflection throws, the request header's TxnMeta.Amt is used
                                // instead; if the response amount is simply null, Amt stays unset.
                                try
                                {
                                    object obj = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                                    if (obj != null)
                                    {
                                        object obj1 = obj.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, obj, null);

                                        if (obj1 != null)
                                        {
                                            object obj2 = obj1.GetType().InvokeMember("Amt", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, obj1, null);

                                            if (obj2 != null)
                                                successArgs.Amt = (decimal)obj2;
                                        }

                                    }
                                }
                                catch
                                {
                                    successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                                }

                                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                                successArgs.Transaction = transaction.Serialize().InnerXml;
                                successArgs.TxnGUID = transaction.TxnGUID;

                                successArgs.RequiresSettlement = false;
                                // SocketTime is nullable, so .Value throws
                                // InvalidOperationException when the response header has no socket
                                // time.
                                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;
                            }

                            break;
                        }
                    // Both: nothing is sent. The check is recorded as offline with
                    // RequiresSettlement true, status "000" and the current local time, and its
                    // XML goes back in successArgs.Transaction.
                    case ECKConfigBatchType.Both:
                        {
                            successArgs.EncryptionKey = transaction.EncryptionKeyId;

                            // The amount is taken from the Debit; if reading it throws, the Credit
                            // amount is used, the same tender test as in ProcessBatch.
                            try
                            {
                                successArgs.Amt = ((ACHCheck)transaction).Request.TenderData.Debit.Amt;
                            }
                            catch
                            {
                                successArgs.Amt = ((ACHCheck)transaction).Request.TenderData.Credit.Amt;
                            }

                            successArgs.RequiresSettlement = true;
                            successArgs.Transaction = transaction.Serialize().InnerXml;

                            successArgs.TxnStatusCode = "000";
                            successArgs.TxnStatusMessage = "OFFLINE - Send in BATCH";
                            successArgs.TxnDateTime = DateTime.Now;

                            break;
                        }
                    // BatchOnly, and any BatchType value not listed, sends nothing. It returns a
                    // SuccessArgs holding only Key, ParentKey, TxnClass, TxnType and SocketTxnId,
                    // with no Transaction XML or status.
                    case ECKConfigBatchType.BatchOnly:
                        break;
                    // SocketsOnly: like Sockets, but the amount comes straight from
                    // ResponseHeaderData.ServiceHeader.TxnMeta.Amt, with no reflection and no
                    // fallback.
                    case ECKConfigBatchType.SocketsOnly:
                        {
                            paymentSolution.ApplicationSession.SendTxn(transaction);

                            if (transaction.IsResponseOk)
                            {
                                successArgs.EncryptionKey = transaction.EncryptionKeyId;
                                successArgs.Amt = transaction.ResponseHeaderData.ServiceHeader.TxnMeta.Amt;
                                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                                successArgs.Transaction = transaction.Serialize().InnerXml;
                                successArgs.TxnGUID = transaction.TxnGUID;

                                successArgs.RequiresSettlement = false;
                                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;
                            }

                            break;
                        }
                }

                // A check the host declined is reported as the other transactions are.
                if (transaction.TxnStatusCode != null && !transaction.IsResponseOk)
                {
                    // The partly filled SuccessArgs is discarded. This error carries the caller's
                    // socketTxnId, whereas the non-check error path reads it from the response's
                    // ErrorRespData.
                    successArgs = null;
                    serviceProviderErrors = new SPErrorArgs();
                    serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                    serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                    serviceProviderErrors.Key = transaction.Key;
                    serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                    serviceProviderErrors.SocketTxnId = socketTxnId;
                    serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;
                    // Returning here skips the approval code and OCDS step.
                    return;
                }
            }
            else
            {

                // Every non-check transaction is sent immediately, whatever the BatchType.
                paymentSolution.ApplicationSession.SendTxn(transaction);

                if (transaction.IsResponseOk)
                {
                    successArgs = new SuccessArgs();
                    successArgs.Transaction = transaction.Serialize().InnerXml;

                    successArgs.Key = transaction.Key;
                    successArgs.ParentKey = transaction.ParentKey;
                    successArgs.TxnClass = transaction.TxnClass;
                    successArgs.TxnType = transaction.TxnType;
                    successArgs.EncryptionKey = transaction.EncryptionKeyId;

                    // The amount fallback differs from the check path: a null response amount
                    // falls back to the request header's TxnMeta.Amt, while a reflection exception
                    // leaves Amt unset.
                    try
                    {
                        object obj = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                        if (obj != null)
                        {
                            object obj1 = obj.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, obj, null);

                            if (obj1 != null)
                            {
                                object obj2 = obj1.GetType().InvokeMember("Amt", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, obj1, null);

                                if (obj2 != null)
                                    successArgs.Amt = (decimal)obj2;
                                else
                                    successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                            }
                        }

                    }
                    catch
                    { }

                    successArgs.SocketTxnId = socketTxnId;
                    successArgs.TxnStatusCode = transaction.TxnStatusCode;
                    successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                    successArgs.TxnGUID = transaction.TxnGUID;
                    successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;
                }
                else
                {
                    // Fields read directly from the transaction are set first, so they survive
                    // even if the reflective reads below fail.
                    serviceProviderErrors = new SPErrorArgs();

                    serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                    serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                    serviceProviderErrors.Key = transaction.Key;
                    serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                    serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;

                    // SocketTxnId and ProcTxnId are read from ErrorRespData in separate try
                    // blocks, so a missing member for one still lets the other be tried. Failures
                    // are swallowed and leave the field unset.
                    try
                    {
                        object obj = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                        if (obj != null)
                        {
                            object obj1 = obj.GetType().InvokeMember("ErrorRespData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj, null);

                            try
                            {
                                if (obj1 != null)
                                {
                                    object scoketTxnId = obj1.GetType().InvokeMember("SocketTxnId", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj1, null);

                                    if (scoketTxnId != null)
                                        serviceProviderErrors.SocketTxnId = scoketTxnId.ToString();
                                }
                            }
                            catch
                            { }

                            try
                            {
                                // If ErrorRespData was null, obj1.GetType() throws here and the
                                // catch leaves ProcTxnId unset.
                                object procTxnId = obj1.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj1, null);

                                if (procTxnId != null)
                                    serviceProviderErrors.ProcTxnId = procTxnId.ToString();
                            }
                            catch
                            { }
                        }
                    }
                    catch
                    { }

                    // Errors skip the success-only step below.
                    return;
                }
            }

            // This runs only when the response is OK, and for checks only when it is present. It
            // copies the approval code and ProcTxnId, then fills OCDSData.
            if ((!(transaction is ACHCheck) || ((ACHCheck)transaction).Response != null) && transaction.IsResponseOk && successArgs != null)
            {
                //if the txn was successful, the response will have a ProcTxnId field 
                try
                {
                    // ApprovalCode and ProcTxnId are read in separate try blocks, so a response
                    // type lacking one still yields the other.
                    object obj = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                    if (obj != null)
                    {
                        object obj1 = obj.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj, null);

                        if (obj1 != null)
                        {
                            try
                            {
                                object approvalCode = obj1.GetType().InvokeMember("ApprovalCode", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj1, null);

                                if (approvalCode != null)
                                    successArgs.ApprovalCode = approvalCode.ToString();
                            }
                            catch
                            { }

                            try
                            {
                                object procTxnId = obj1.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj1, null);

                                if (procTxnId != null)
                                    successArgs.ProcTxnId = procTxnId.ToString();
                            }
                            catch
                            { }
                        }

                    }
                }
                catch
                { }

                // If Successful add OCDS for ACCTVAL, CHECK and REVERSAL
                if (successArgs.TxnType == "ACCTVAL" || successArgs.TxnType == "CHECK" || successArgs.TxnType == "REVERSAL")
                {
                    // Unlike the reads above, this chain has no try block of its own. Token is set
                    // from CheckToken only when every link along Response, SuccessRespData and
                    // CheckToken is non-null.
                    object obj = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                    if (obj != null)
                        obj = obj.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj, null);

                    if (obj != null)
                        obj = obj.GetType().InvokeMember("CheckToken", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, obj, null);

                    if (obj != null)
                        successArgs.OCDSData.Token = obj.ToString();

                    // AcctType is the UseType that BuildAcctVal wrote into ReceiverAcctInfo, read
                    // back from the request rather than the response.
                    if (successArgs.TxnType == "ACCTVAL")
                    {
                        object payload = null;
                        payload = transaction.GetType().InvokeMember("Request", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                        if (payload != null)
                            payload = payload.GetType().InvokeMember("TenderData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);

                        if (payload != null)
                        {
                            payload = payload.GetType().InvokeMember("ReceiverAcctInfo", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                        }

                        if (payload != null)
                        {
                            payload = payload.GetType().InvokeMember("AcctType", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                        }

                        if (payload != null)
                        {
                            payload = payload.GetType().InvokeMember("UseType", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                        }

                        if (payload != null)
                            successArgs.OCDSData.AcctType = payload.ToString();
                    }

                    // MaskedAcctNum is copied from the request as stored. For ACCTVAL it comes
                    // from ReceiverAcctInfo.AcctNum; for CHECK it comes from the Debit's MICR
                    // AccountNumber or the Credit's ReceiverAcctInfo.AcctNum.
                    if (successArgs.TxnType == "ACCTVAL" || successArgs.TxnType == "CHECK")
                    {
                        object payload = null;
                        payload = transaction.GetType().InvokeMember("Request", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, transaction, null);

                        if (payload != null)
                            payload = payload.GetType().InvokeMember("TenderData", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);

                        if (successArgs.TxnType == "ACCTVAL")
                        {
                            if (payload != null)
                            {
                                payload = payload.GetType().InvokeMember("ReceiverAcctInfo", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                            }

                            if (payload != null)
                            {
                                payload = payload.GetType().InvokeMember("AcctNum", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                            }
                        }
                        else if (successArgs.TxnType == "CHECK")
                        {
                            if (payload != null)
                            {
                                // The side is chosen by the runtime type of TenderData.Item; the
                                // cast treats TxnType "CHECK" as meaning the transaction is an
                                // ACHCheck.
                                if (((ACHCheck)transaction).Request.TenderData.Item is Debit)
                                {
                                    payload = payload.GetType().InvokeMember("Debit", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);

                                    if (payload != null)
                                    {
                                        payload = payload.GetType().InvokeMember("Check", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                                    }

                                    if (payload != null)
                                    {
                                        payload = payload.GetType().InvokeMember("MICRFields", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                                    }

                                    if (payload != null)
                                    {
                                        payload = payload.GetType().InvokeMember("AccountNumber", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                                    }
                                }
                                else
                                {
                                    payload = payload.GetType().InvokeMember("Credit", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);

                                    if (payload != null)
                                    {
                                        payload = payload.GetType().InvokeMember("ReceiverAcctInfo", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                                    }

                                    if (payload != null)
                                    {
                                        payload = payload.GetType().InvokeMember("AcctNum", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, payload, null);
                                    }
                                }
                            }
                        }

                        if (payload != null)
                            successArgs.OCDSData.MaskedAcctNum = payload.ToString();
                    }
                }
            }

        }

        /// <summary>
        /// Returns the IppfServiceId of the first entry in the settings' ACH service list, in the
        /// order the settings return them. A null or empty list throws System.Exception rather than
        /// one of the specific exceptions used elsewhere.
        /// </summary>
        private static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            if (paymentSolution.ApplicationSession.Settings.GetServices("ACH") != null
                && paymentSolution.ApplicationSession.Settings.GetServices("ACH").Count > 0)
                return paymentSolution.ApplicationSession.Settings.GetServices("ACH")[0].IppfServiceId;
            else
                throw new Exception("ACH transaction class not supported by this IPPF Socket Id.");
        }

        /// <summary>
        /// Resolves an empty id the same way the Process methods do, then asks the first service
        /// with that id whether it supports the given ACH type. Example: an empty id with "VOID"
        /// checks whether the first ACH service supports VOID.
        /// </summary>
        public static bool TransactionTypeSupported(PaymentSolution paymentSolution, string ippfServiceId, string transactionType)
        {
            string serviceId = ippfServiceId;

            if (string.IsNullOrEmpty(ippfServiceId))
            {
                serviceId = GetFirstServiceId(paymentSolution);
            }

            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].IsSupported("ACH", transactionType);
        }

        /// <summary>
        /// Deserializes stored transaction XML and returns its Response property through
        /// reflection, so it works for any action type with a public Response. Parse errors are not
        /// wrapped here, a null Response comes back as null, and a value that is not a ResponseBase
        /// fails the cast.
        /// </summary>
        public static ResponseBase GetResponseBase(string serializedTransaction)
        {
            XmlDocument serializedTransactionDoc = new XmlDocument();
            serializedTransactionDoc.LoadXml(serializedTransaction);
            ActionBase serializedTransactionBase = ActionBase.Deserialize(serializedTransactionDoc);

            object responseObj = null;
            responseObj = serializedTransactionBase.GetType().InvokeMember("Response", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, serializedTransactionBase, null);

            return (ResponseBase)responseObj;
        }

        /// <summary>
        /// Maps ACHPaymentData property names to the service's data rules for one ACH transaction
        /// type. Returns an empty dictionary when paymentSolution is null or no ACH service exists.
        /// </summary>
        public static Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> GetDataRules(string txnType, string checkType, PaymentSolution paymentSolution)
        {

            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> dicRules = new Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule>();


            if (paymentSolution == null)
                return dicRules;

            string serviceId;
            try
            {
                // Any exception from GetFirstServiceId, such as the no-ACH-service case, yields an
                // empty result instead of propagating.
                serviceId = GetFirstServiceId(paymentSolution);
            }
            catch
            {
                return dicRules;
            }

            // Rules are looked up below by a key made of RootAggregate immediately followed by
            // XPath, with no separator between them.
            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> socketRules = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].GetClassTypeDataRules("ACH", txnType);
            // A fresh instance serves only to reach the public properties of ACHPaymentData.
            ACHPaymentData payment = new ACHPaymentData();
            System.Reflection.PropertyInfo[] propInfo = payment.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo prop in propInfo)
            {
                object[] attribArray = prop.GetCustomAttributes(false);
                //find the attribute you want set
                foreach (object attrib in attribArray)
                {
                    if (attrib is QuavaNor.Common.PaymentAttribute)
                    {
                        string scope = ((QuavaNor.Common.PaymentAttribute)attrib).TxnTypeScope;
                        // TxnTypeScope is a list of types separated by bars. For example,
                        // "CHECK|ACCTVAL|" matches txnType "CHECK" and "ACCTVAL", and "CHECK"
                        // matches "CHECK". Only a whole entry matches.
                        if (("|" + scope + "|").Contains("|" + txnType + "|"))
                        {
                            // Only attributes whose combined key exists in the service's rules
                            // yield an entry. The entry key is the property name, or the property
                            // name, a dot and Field. Dictionary.Add throws ArgumentException if
                            // two matching attributes produce the same key.
                            if (socketRules.ContainsKey(((QuavaNor.Common.PaymentAttribute)attrib).RootAggregate + ((QuavaNor.Common.PaymentAttribute)attrib).XPath))
                            {
                                SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule socketRule = socketRules[((QuavaNor.Common.PaymentAttribute)attrib).RootAggregate + ((QuavaNor.Common.PaymentAttribute)attrib).XPath];

                                // An attribute with a CheckType applies only when it equals
                                // checkType exactly, while an empty CheckType applies to every
                                // check type. The continue moves on to the property's next
                                // attribute.
                                if (!string.IsNullOrEmpty(((QuavaNor.Common.PaymentAttribute)attrib).CheckType))
                                {
                                    if (((QuavaNor.Common.PaymentAttribute)attrib).CheckType != checkType)
                                        continue;
                                }

                                //if no inner object add 
                                if (string.IsNullOrEmpty(((QuavaNor.Common.PaymentAttribute)attrib).Field))
                                    dicRules.Add(prop.Name, socketRule);
                                else
                                    dicRules.Add(prop.Name + "." + ((QuavaNor.Common.PaymentAttribute)attrib).Field, socketRule);
                            }
                        }
                    }
                }
            }
            return dicRules;
        }

        /// <summary>
        /// Groups validator errors under the ACHPaymentData property whose PaymentAttribute XPath
        /// matches the error's location, or under the rebuilt XPath itself when no property
        /// matches. Errors without a RuleLocationKey are left out, and a null errors argument gives
        /// an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>> CreateValidationDictionary(ValidationResult errors)
        {
            Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>> dicErrors = new Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>>();
            if (errors is ValidationResult)
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    bool isACH = false;
                    if (errors[i].RuleLocationKey != null)
                    {
                        Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = errors[i].RuleLocationKey.ToArray();

                        // A colon in the root element's name marks a path whose elements already
                        // carry prefixes. Such paths skip two leading nodes; others skip only the
                        // root and get the ppeck: prefix added to each element.
                        if (nodes[0].Element.Contains(":"))
                            isACH = true;

                        string raisedError = errors[i].ErrorType + ":  " + errors[i].RuleMessage;
                        string xpath = "";

                        int startPos = 1; //skip the root

                        if (isACH)
                            startPos = 2;

                        // Example: nodes Root, TxnData, Amt with no colon give
                        // "/ppeck:TxnData/ppeck:Amt", while nodes p:Root, p:Req, p:TxnData give
                        // "/p:TxnData".
                        for (int m = startPos; m < nodes.Length; m++)
                        {
                            if (isACH)
                                xpath = xpath + "/" + nodes[m].Element;
                            else
                                xpath = xpath + "/ppeck:" + nodes[m].Element;
                        }

                        string propName = "";
                        ACHPaymentData payment = new ACHPaymentData();
                        System.Reflection.PropertyInfo[] propInfo = payment.GetType().GetProperties();
                        // The break leaves only the attribute loop, so the property loop keeps
                        // going and a later property with the same XPath replaces propName; the
                        // last match wins. The XPath comparison is exact and case-sensitive.
                        foreach (System.Reflection.PropertyInfo prop in propInfo)
                        {
                            object[] attribArray = prop.GetCustomAttributes(false);
                            //find the attribute you want set
                            foreach (object attrib in attribArray)
                            {
                                if (attrib is QuavaNor.Common.PaymentAttribute)
                                {
                                    if (((QuavaNor.Common.PaymentAttribute)attrib).XPath.Equals(xpath))
                                    {
                                        propName = prop.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        //Found field mapping.
                        if (!string.IsNullOrEmpty(propName))
                        {
                            // Several errors on one field accumulate in one list, in the order the
                            // validator reported them.
                            if (dicErrors.ContainsKey(propName))
                                dicErrors[propName].Add(errors[i]);
                            else
                            {
                                List<Ptls.XmlDataValidator.Engine.ValidationError> newList = new List<Ptls.XmlDataValidator.Engine.ValidationError>();
                                newList.Add(errors[i]);
                                dicErrors.Add(propName, newList);
                            }

                        }
                        //Field not mapped
                        else
                        {
                            // The rebuilt XPath starts with a slash, or is empty when no nodes
                            // follow the skipped ones, so it never equals a property name.
                            if (dicErrors.ContainsKey(xpath))
                            {
                                dicErrors[xpath].Add(errors[i]);
                            }
                            else
                            {
                                List<Ptls.XmlDataValidator.Engine.ValidationError> newList = new List<Ptls.XmlDataValidator.Engine.ValidationError>();
                                newList.Add(errors[i]);
                                dicErrors.Add(xpath, newList);
                            }
                        }
                    }
                }
            }
            return dicErrors;
        }

        /// <summary>
        /// Rebuilds an ACHPaymentData from a stored check's XML, reversing BuildCheck for the
        /// tender fields. Parse errors are not wrapped, and XML of another action type fails the
        /// ACHCheck cast.
        /// </summary>
        public static ACHPaymentData SetPaymentDataFields(string serializedTransaction)
        {
            XmlDocument serializedTransactionDoc = new XmlDocument();
            serializedTransactionDoc.LoadXml(serializedTransaction);
            ACHCheck checkTxn = (ACHCheck)ACHCheck.Deserialize(serializedTransactionDoc);

            ACHPaymentData paymentData = new ACHPaymentData();

            bool isCredit = false;
            // Credit is tested inside a try: a non-null value marks a credit, and either null or
            // an exception while reading it leads to the debit branch.
            try
            {
                if (checkTxn.Request.TenderData.Credit != null)
                    isCredit = true;
            }
            catch
            {
                isCredit = false;
            }

            if (!isCredit)
            {
                paymentData.AccountNumber = checkTxn.Request.TenderData.Debit.Check.MICRFields.AccountNumber;
                paymentData.Amount = checkTxn.Request.TenderData.Debit.Amt;
                paymentData.CheckCntryCode = checkTxn.Request.TenderData.Debit.CheckCntryCode;
                paymentData.CheckNumber = checkTxn.Request.TenderData.Debit.Check.MICRFields.CheckNumber;
                paymentData.EffectiveDate = checkTxn.Request.TenderData.Debit.EffectiveDate;
                paymentData.IsCredit = false;

                // On the debit side, a missing ConsumerAcctType makes this throw; the exception is
                // swallowed, and OwnerType and UseType keep their defaults.
                try
                {
                    paymentData.OwnerType = checkTxn.Request.TenderData.Debit.ConsumerAcctType.OwnerType;
                    paymentData.UseType = checkTxn.Request.TenderData.Debit.ConsumerAcctType.UseType;
                }
                catch
                {
                    ;
                }
                paymentData.RecurringInd = checkTxn.Request.TenderData.Debit.RecurringInd;
                paymentData.RoutingNumber = checkTxn.Request.TenderData.Debit.Check.MICRFields.RoutingNumber;
            }
            else
            {
                paymentData.AccountNumber = checkTxn.Request.TenderData.Credit.ReceiverAcctInfo.AcctNum;
                paymentData.Amount = checkTxn.Request.TenderData.Credit.Amt;
                paymentData.CheckCntryCode = checkTxn.Request.TenderData.Credit.CheckCntryCode;
                // Credits carry no check number, so an empty string is stored.
                paymentData.CheckNumber = "";
                paymentData.EffectiveDate = checkTxn.Request.TenderData.Credit.EffectiveDate;
                paymentData.IsCredit = true;
                paymentData.OwnerType = checkTxn.Request.TenderData.Credit.ReceiverAcctInfo.AcctType.OwnerType;
                paymentData.RoutingNumber = checkTxn.Request.TenderData.Credit.ReceiverAcctInfo.RoutingNum;
                paymentData.UseType = checkTxn.Request.TenderData.Credit.ReceiverAcctInfo.AcctType.UseType;
            }

            //Other fields that are not nessary to be filled on Submission, but on decline only
            if (checkTxn.Request.CustomerData != null)
            {
                // Names are read only from Request.CustomerData. BuildCheck places consumer data
                // under the Debit or Credit tender, so for checks built by this class these fields
                // stay unset here.
                if (checkTxn.Request.CustomerData.ConsumerInfo != null)
                {
                    if (checkTxn.Request.CustomerData.ConsumerInfo.ConsumerId != null)
                        paymentData.ConsumerId = checkTxn.Request.CustomerData.ConsumerInfo.ConsumerId;
                    if (checkTxn.Request.CustomerData.ConsumerInfo.ConsumerData != null)
                    {
                        paymentData.CustomerFirstName = checkTxn.Request.CustomerData.ConsumerInfo.ConsumerData.Name.FirstName;
                        paymentData.CustomerLastName = checkTxn.Request.CustomerData.ConsumerInfo.ConsumerData.Name.LastName;
                    }
                }
            }
            // SECCode and TransactionId are copied for both sides; TransactionId takes the check's
            // SocketTxnId, the value BuildCheck wrote from paymentData.TransactionId.
            paymentData.SECCode = checkTxn.Request.ControlParams.SECCode;
            paymentData.TransactionId = checkTxn.Request.TxnData.SocketTxnId;
            return paymentData;
        }

        /// <summary>
        /// True when settings list at least one ACH service, the same list GetFirstServiceId draws
        /// from.
        /// </summary>
        public static bool IsACHSupported(PaymentSolution paymentSolution)
        {
            List<Service> servicesList = paymentSolution.ApplicationSession.Settings.GetServices("ACH");

            if (servicesList.Count == 0)
            {
                return false;
            }
            else
                return true;
        }

        #endregion

    }
}
