/*
 * Builds electronic-check messages, then either sends them through the payment solution's
 * application session or answers them offline, and reports the outcome as SuccessArgs or
 * SPErrorArgs. Short public overloads forward to full ones with null merchant data, an empty
 * service id and sequence number 0. Each full overload verifies its arguments and rejects types
 * the service does not support. It then falls back to the first ECK service when no id is given,
 * builds the message (from a deserialized earlier transaction where one is given), applies
 * merchant data and sequence number, and calls ProcessTransaction. Public helpers read ECK
 * configuration and map data rules and validation errors onto ECKPaymentData properties.
 */
using System;
using System.Collections.Generic;

using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
    /// <summary>
    /// Holds no fields: every call gets its configuration, action builders and send channel from
    /// the PaymentSolution argument, so results depend only on that session's settings and the
    /// inputs. Public Process methods come in pairs, a short form and a full form, and the private
    /// Build methods are reached only through the full forms.
    /// </summary>
    public static class ECKProcessor
    {
        /// <summary>
        /// Runs an account validation with default options: no merchant data, an empty service id
        /// that the full overload replaces with the first ECK service's id, and sequence number 0,
        /// which keeps the sequence number the action builder assigned.
        /// </summary>
        public static void ProcessAcctVal(ECKPaymentData paymentData,
                                          SecurePayments.Framework.PaymentSolution paymentSolution,
                                          out SuccessArgs successArgs,
                                          out SPErrorArgs serviceProviderErrors)
        {
            ProcessAcctVal(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Runs a standalone CHECK built from payment data with the same defaults. It throws when
        /// the chosen service requires the CHECK to follow an ACCTVAL; in that case the overload
        /// taking a serialized ACCTVAL has to be used.
        /// </summary>
        public static void ProcessCheck(ECKPaymentData paymentData,
                                        SecurePayments.Framework.PaymentSolution paymentSolution,
                                        out SuccessArgs successArgs,
                                        out SPErrorArgs serviceProviderErrors)
        {
            ProcessCheck(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Turns an earlier ACCTVAL, given as its serialized XML, into a CHECK; diffObject supplies
        /// only what changes, such as the new socket transaction id, check images and echo-back
        /// text.
        /// </summary>
        public static void ProcessCheck(string serializedTransaction,
                                        ECKCheckFromAcctVal diffObject,
                                        SecurePayments.Framework.PaymentSolution paymentSolution,
                                        out SuccessArgs successArgs,
                                        out SPErrorArgs serviceProviderErrors)
        {
            ProcessCheck(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Voids an earlier ACCTVAL or CHECK given as serialized XML; a nonzero diffObject amount
        /// asks for a partial void, which the service must allow.
        /// </summary>
        public static void ProcessVoid(string serializedTransaction,
                                       ECKVoidDiff diffObject,
                                       SecurePayments.Framework.PaymentSolution paymentSolution,
                                       out SuccessArgs successArgs,
                                       out SPErrorArgs serviceProviderErrors)
        {
            ProcessVoid(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Reverses an earlier CHECK given as serialized XML, with the same defaults; a nonzero
        /// diffObject amount asks for a partial reversal.
        /// </summary>
        public static void ProcessReversal(string serializedTransaction,
                                           ECKReversalFromCheck diffObject,
                                           SecurePayments.Framework.PaymentSolution paymentSolution,
                                           out SuccessArgs successArgs,
                                           out SPErrorArgs serviceProviderErrors)
        {
            ProcessReversal(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Sends a batch of checks; each string in checks must be the serialized XML of an
        /// ECKCheck, whose tender data is copied into the batch.
        /// </summary>
        public static void ProcessBatch(ECKPaymentData paymentData,
                                        List<string> checks,
                                        SecurePayments.Framework.PaymentSolution paymentSolution,
                                        out SuccessArgs successArgs,
                                        out SPErrorArgs serviceProviderErrors)
        {
            ProcessBatch(paymentData, null, checks, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Voids an earlier BATCH given as serialized XML, with default merchant data, service and
        /// sequence number.
        /// </summary>
        public static void ProcessVoidBatch(string serializedTransaction,
                                            ECKVoidBatchFromBatch diffObject,
                                            SecurePayments.Framework.PaymentSolution paymentSolution,
                                            out SuccessArgs successArgs,
                                            out SPErrorArgs serviceProviderErrors)
        {
            ProcessVoidBatch(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Queries events either by event id or by date range, as chosen by
        /// paymentData.SearchByEventId.
        /// </summary>
        public static void ProcessEvents(ECKPaymentData paymentData,
                                         SecurePayments.Framework.PaymentSolution paymentSolution,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            ProcessEvents(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Queries the status of one earlier CHECK given as serialized XML.
        /// </summary>
        public static void ProcessQueryTxn(string serializedTransaction,
                                           ECKQueryDiff diffObject,
                                           SecurePayments.Framework.PaymentSolution paymentSolution,
                                           out SuccessArgs successArgs,
                                           out SPErrorArgs serviceProviderErrors)
        {
            ProcessQueryTxn(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Queries transactions in the date range held by paymentData.
        /// </summary>
        public static void ProcessQueryTxns(ECKPaymentData paymentData,
                                            SecurePayments.Framework.PaymentSolution paymentSolution,
                                            out SuccessArgs successArgs,
                                            out SPErrorArgs serviceProviderErrors)
        {
            ProcessQueryTxns(paymentData, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Queries an earlier BATCH given as serialized XML.
        /// </summary>
        public static void ProcessQueryBatch(string serializedTransaction,
                                             ECKQueryBatchFromBatch diffObject,
                                             SecurePayments.Framework.PaymentSolution paymentSolution,
                                             out SuccessArgs successArgs,
                                             out SPErrorArgs serviceProviderErrors)
        {
            ProcessQueryBatch(serializedTransaction, diffObject, null, paymentSolution, "", 0, out successArgs, out serviceProviderErrors);
        }
        #region overloads

        /// <summary>
        /// Full ACCTVAL path: verify inputs, reset the out parameters, confirm the service supports
        /// ACCTVAL, build the message, apply the optional overrides and send. The support check
        /// runs before the empty service id is resolved. It still ends on the same service, because
        /// TransactionTypeSupported makes the same fallback to the first ECK service.
        /// </summary>
        public static void ProcessAcctVal(ECKPaymentData paymentData,
                                          SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKACCTVALMerchantData merchantData,
                                          SecurePayments.Framework.PaymentSolution paymentSolution,
                                          string ippfServiceId,
                                          long ptlsSequenceNumber,
                                          out SuccessArgs successArgs,
                                          out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);
            // ProcessTransaction assigns both out parameters again, so these starting values
            // matter only until it runs.
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // The transaction type is passed as the plain ECK type name to the service's
            // IsSupported check; every type in this class uses the same string form.
            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "ACCTVAL");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK ACCTVAL is not supported by this service provider");

            // An empty id is replaced with the first ECK service's id, so the builder and the
            // configuration lookups in BuildAcctVal all work against one concrete service.
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // BuildAcctVal throws SecurePaymentsAdditionalDataRequiredException when the service
            // demands consumer data that paymentData does not supply.
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation transaction = BuildAcctVal(paymentData, paymentSolution, ippfServiceId);
            // Caller-supplied merchant data replaces whatever the builder put in the request; null
            // keeps the builder's value.
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            // Sequence number 0 means keep the builder's SeqNum; any other value overrides it, so
            // 0 itself can never be forced through this parameter.
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // The socket transaction id handed to ProcessTransaction is the one BuildAcctVal
            // copied from paymentData.TransactionId; it is echoed into the success or error
            // arguments.
            ProcessTransaction(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Full standalone CHECK path. Unlike the ACCTVAL overload, it resolves the service id
        /// before the support check. Both orders end on the same service, because the support check
        /// uses the same fallback.
        /// </summary>
        public static void ProcessCheck(ECKPaymentData paymentData,
                                        SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCHECKMerchantData merchantData,
                                        SecurePayments.Framework.PaymentSolution paymentSolution,
                                        string ippfServiceId,
                                        long ptlsSequenceNumber,
                                        out SuccessArgs successArgs,
                                        out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "CHECK");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK CHECK is not supported by this service provider");

            // BuildCheck throws SecurePaymentsInvalidTxnTypeException when the service sets
            // AcctValRequired. It throws a plain Exception when the raw MICR format is not among
            // the service's accepted formats.
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck transaction = BuildCheck(paymentData, paymentSolution, ippfServiceId);
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;
            
            // Depending on the service's BatchType, ProcessTransaction either sends this CHECK in
            // real time or returns an offline success that still needs settlement.
            ProcessTransaction(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// CHECK built from a serialized ACCTVAL. The action builder derives the CHECK from the
        /// earlier request; this method then copies MICR characters, check images, merchant data,
        /// sequence number and echo-back onto it.
        /// </summary>
        public static void ProcessCheck(string serializedTransaction,
                                        ECKCheckFromAcctVal diffObject,
                                        SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCHECKMerchantData merchantData, 
                                        SecurePayments.Framework.PaymentSolution paymentSolution,
                                        string ippfServiceId,
                                        long ptlsSequenceNumber, 
                                        out SuccessArgs successArgs,
                                        out SPErrorArgs serviceProviderErrors)
        {
            // Unlike the payment-data overloads, the new socket transaction id comes from
            // diffObject, and it is part of the verified arguments.
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // The empty service id is passed straight to the support check, which falls back to
            // the first ECK service on its own.
            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "CHECK");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK CHECK is not supported by this service provider");

            System.Xml.XmlDocument xdoc;
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction;
            try
            {
                xdoc = new System.Xml.XmlDocument();
                // With no XmlResolver, LoadXml does not fetch external resources, such as a DTD,
                // that the serialized text refers to.
                xdoc.XmlResolver = null;
                xdoc.LoadXml(serializedTransaction);
                // ActionBase.Deserialize returns the concrete message type; the type tests below
                // use it to decide what the earlier transaction was.
                originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            }
            catch
            {
                // Any failure, whether malformed XML or an unrecognized message, surfaces as this
                // one exception; the original exception is not kept.
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);


            // Only an ACCTVAL can be turned into a CHECK; any other deserialized type ends in
            // SecurePaymentsInvalidTxnTypeException.
            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)
            {
                // BuildECKCheck returns a diff wrapper around a new ECKCheck. SocketTxnId and
                // TxnDateTime are set on the wrapper, and the wrapped ECKCheck is the message
                // passed to ProcessTransaction.
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKCheckFromECKAccountValidation check = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKCheck((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)originalAction);
                check.SocketTxnId = diffObject.SocketTxnId;
                check.TxnDateTime = DateTime.Now;

                #region MICR

                // The raw MICR characters are carried over only when the ACCTVAL holds MICR lines
                // whose raw format item is MICRCharacters and the derived check has no raw format
                // of its own. Each level of the ACCTVAL is tested for null before the next is
                // read. The derived check's MICRLines is read without a test, so it must be
                // present.
                if (((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)originalAction).Request.TenderData.ECheck.MICRLines != null)
                {
                    if (((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)originalAction).Request.TenderData.ECheck.MICRLines.RawMICRFormat != null)
                    {
                        if (((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)originalAction).Request.TenderData.ECheck.MICRLines.RawMICRFormat.Item is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRCharacters)
                        {
                            if (check.ECKCheck.Request.TenderData.ECheck.MICRLines.RawMICRFormat == null)
                            {
                                check.ECKCheck.Request.TenderData.ECheck.MICRLines.RawMICRFormat = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.RawMICRFormat();
                                check.ECKCheck.Request.TenderData.ECheck.MICRLines.RawMICRFormat.MICRCharacters = ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)originalAction).Request.TenderData.ECheck.MICRLines.RawMICRFormat.MICRCharacters;
                            }
                        }
                    }
                }

                #endregion


                // A front image view is created only when FrontImgData holds at least one element,
                // and ImgSize is its length. Compression, document and format types come from the
                // same diffObject fields for both sides.
                if (diffObject.FrontImgData != null && diffObject.FrontImgData.Length > 0)
                {
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ImgViews();
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Front = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeImg();
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Front.CompressionType = diffObject.ImgCompressionType;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Front.DocType = diffObject.DocType;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Front.FormatType = diffObject.FormatType;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Front.ImgData = diffObject.FrontImgData;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Front.ImgSize = diffObject.FrontImgData.Length;
                }
                // The back image reuses the ImgViews created for the front, or makes one when only
                // a back image was given, so either side can be sent alone. Example: only
                // BackImgData with 2048 elements gives an ImgViews with Back set and ImgSize 2048,
                // and no Front created here.
                if (diffObject.BackImgData != null && diffObject.BackImgData.Length > 0)
                {
                    if (check.ECKCheck.Request.TenderData.ECheck.ImgViews == null)
                        check.ECKCheck.Request.TenderData.ECheck.ImgViews = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ImgViews();
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Back = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeImg();
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Back.CompressionType = diffObject.ImgCompressionType;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Back.DocType = diffObject.DocType;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Back.FormatType = diffObject.FormatType;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Back.ImgData = diffObject.BackImgData;
                    check.ECKCheck.Request.TenderData.ECheck.ImgViews.Back.ImgSize = diffObject.BackImgData.Length;
                }
                // Merchant data and sequence number go on the wrapped ECKCheck, the message
                // actually processed, not on the wrapper.
                if (merchantData != null)
                    check.ECKCheck.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    check.ECKCheck.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // An empty echo-back leaves the wrapper's EchoBack as the builder set it.
                if (!string.IsNullOrEmpty(diffObject.EchoBack))
                    check.EchoBack = diffObject.EchoBack;

                // The socket transaction id is read back from the built check's request rather
                // than taken from diffObject.
                ProcessTransaction(check.ECKCheck, check.ECKCheck.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process CHECK as the original transaction type is not an ACCTVAL.");
            }
        }

        /// <summary>
        /// Full VOID path. The earlier transaction decides which BuildVoid overload runs, and the
        /// two differ in how they pick the target id and the amount.
        /// </summary>
        public static void ProcessVoid(string serializedTransaction,
                                       ECKVoidDiff diffObject,
                                       SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVOIDMerchantData merchantData,
                                       SecurePayments.Framework.PaymentSolution paymentSolution,
                                       string ippfServiceId,
                                       long ptlsSequenceNumber,
                                       out SuccessArgs successArgs,
                                       out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "VOID");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK VOID is not supported by this service provider");

            System.Xml.XmlDocument xdoc;
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction;
            try
            {
                xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(serializedTransaction);
                originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // The cast selects the ACCTVAL overload of BuildVoid at compile time. That overload
            // ignores reference ids and, without a partial amount, leaves the void amount as the
            // builder set it.
            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)
            {
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidFromECKAccountValidation txn = 
                    BuildVoid((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation)originalAction, diffObject, paymentSolution, ippfServiceId);
                
                if (merchantData != null)
                    txn.ECKVoid.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    txn.ECKVoid.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(txn.ECKVoid, txn.ECKVoid.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)
            {
                // The CHECK overload may target reference ids carried in the check, and it fills
                // in the full check amount when no partial amount is given.
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidFromECKCheck txn =
                    BuildVoid((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)originalAction, diffObject, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    txn.ECKVoid.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    txn.ECKVoid.RequestHeaderData.SeqNum = ptlsSequenceNumber;


                ProcessTransaction(txn.ECKVoid, txn.ECKVoid.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                
            }
            else
            {
                // Any other earlier type, a BATCH for example, cannot be voided through this
                // method.
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOID as this transaction type is not an ACCTVAL or CHECK.");
            }
        }

        /// <summary>
        /// Full REVERSAL path; only a CHECK can be reversed, and BuildReversal chooses the target
        /// id and the amount.
        /// </summary>
        public static void ProcessReversal(string serializedTransaction,
                                           ECKReversalFromCheck diffObject,
                                           SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKREVERSALMerchantData merchantData,
                                           SecurePayments.Framework.PaymentSolution paymentSolution,
                                           string ippfServiceId,
                                           long ptlsSequenceNumber,
                                           out SuccessArgs successArgs,
                                           out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);
            // The support flag is computed before the empty service id is resolved; the check
            // itself falls back to the first ECK service.
            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "REVERSAL");

            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK REVERSAL is not supported by this service provider");

            System.Xml.XmlDocument xdoc;
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction;
            try
            {
                xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(serializedTransaction);
                originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)
            {
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKReversalFromECKCheck txn =
                    BuildReversal((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)originalAction, paymentSolution, diffObject, ippfServiceId);
                if (merchantData != null)
                    txn.ECKReversal.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    txn.ECKReversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(txn.ECKReversal, txn.ECKReversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);  
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process REVERSAL as this transaction type is not an ECK CHECK.");
            }
        }

        /// <summary>
        /// Full BATCH path. paymentData contributes only the batch description and transaction id;
        /// the checks themselves come from the serialized CHECK messages in checks.
        /// </summary>
        public static void ProcessBatch(ECKPaymentData paymentData,
                                        SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBATCHMerchantData merchantData,
                                        List<string> checks,
                                        SecurePayments.Framework.PaymentSolution paymentSolution,
                                        string ippfServiceId,
                                        long ptlsSequenceNumber,
                                        out SuccessArgs successArgs,
                                        out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);
            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "BATCH");

            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK BATCH is not supported by this service provider");

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // BuildBatch parses each check without the deserialization wrapper used by the other
            // overloads, so malformed XML or a non-CHECK message throws the underlying exception.
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch transaction = BuildBatch(paymentData, checks, paymentSolution, ippfServiceId);
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // For a BATCH, ProcessTransaction reports the summary total computed in BuildBatch as
            // the amount, not a value from the reply.
            ProcessTransaction(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Full VOIDBATCH path: the earlier message must deserialize to an ECKBatch.
        /// </summary>
        public static void ProcessVoidBatch(string serializedTransaction,
                                            ECKVoidBatchFromBatch diffObject,
                                            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVOIDBATCHMerchantData merchantData,
                                            SecurePayments.Framework.PaymentSolution paymentSolution,
                                            string ippfServiceId,
                                            long ptlsSequenceNumber,
                                            out SuccessArgs successArgs,
                                            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "VOIDBATCH");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK VOIDBATCH is not supported by this service provider");

            System.Xml.XmlDocument xdoc;
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction;
            try
            {
                xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(serializedTransaction);
                originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // BuildVoidBatch picks the target id with the VOID setting's RequestByTxnId, as single
            // voids do.
            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)
            {
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidBatchFromECKBatch txn =
                    BuildVoidBatch((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)originalAction, diffObject, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    txn.ECKVoidBatch.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    txn.ECKVoidBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(txn.ECKVoidBatch, txn.ECKVoidBatch.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOIDBATCH as the original transaction type is not a BATCH.");
            }

        }

        /// <summary>
        /// Full EVENTS path. This overload does not reset the out parameters itself;
        /// ProcessTransaction assigns them.
        /// </summary>
        public static void ProcessEvents(ECKPaymentData paymentData,
                                         SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKEVENTSMerchantData merchantData,
                                         SecurePayments.Framework.PaymentSolution paymentSolution,
                                         string ippfServiceId,
                                         long ptlsSequenceNumber,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "EVENTS");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK EVENTS is not supported by this service provider");

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // BuildEvents sets the socket transaction id but, unlike the other builders, no
            // transaction date and time.
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKEvents transaction = BuildEvents(paymentData, paymentSolution, ippfServiceId);
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            ProcessTransaction(transaction, transaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Full QUERYTXN path: the earlier message must deserialize to an ECKCheck, whose ids
        /// BuildQueryTxn uses as the query target.
        /// </summary>
        public static void ProcessQueryTxn(string serializedTransaction,
                                       ECKQueryDiff diffObject,
                                       SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKQUERYTXNMerchantData merchantData,
                                       SecurePayments.Framework.PaymentSolution paymentSolution,
                                       string ippfServiceId,
                                       long ptlsSequenceNumber,
                                       out SuccessArgs successArgs,
                                       out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYTXN");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK QUERYTXN is not supported by this service provider");

            System.Xml.XmlDocument xdoc;
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction;
            try
            {
                xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(serializedTransaction);
                originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Only a CHECK can be queried here; any other type throws
            // SecurePaymentsInvalidTxnTypeException.
            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)
            {
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKQueryTransactionFromECKCheck transaction =
                    BuildQueryTxn((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)originalAction, diffObject, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    transaction.ECKQueryTransaction.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    transaction.ECKQueryTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(transaction.ECKQueryTransaction, transaction.ECKQueryTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process QUERYTXN as the original transaction type is not a BATCH.");
            }
        }

        /// <summary>
        /// Full QUERYTXNS path; like the EVENTS path, it leaves the out parameters to
        /// ProcessTransaction.
        /// </summary>
        public static void ProcessQueryTxns(ECKPaymentData paymentData,
                                            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKQUERYTXNSMerchantData merchantData,
                                            SecurePayments.Framework.PaymentSolution paymentSolution,
                                            string ippfServiceId,
                                            long ptlsSequenceNumber,
                                            out SuccessArgs successArgs,
                                            out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYTXNS");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK QUERYTXNS is not supported by this service provider");

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKQueryTransactions transaction = BuildQueryTxns(paymentData, paymentSolution, ippfServiceId);
            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;
            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // paymentData.TransactionId is passed directly; it is the same value BuildQueryTxns
            // writes into the request's socket transaction id.
            ProcessTransaction(transaction, paymentData.TransactionId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Full QUERYBATCH path: the earlier message must deserialize to an ECKBatch.
        /// </summary>
        public static void ProcessQueryBatch(string serializedTransaction,
                                             ECKQueryBatchFromBatch diffObject,
                                             SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKQUERYBATCHMerchantData merchantData,
                                             SecurePayments.Framework.PaymentSolution paymentSolution,
                                             string ippfServiceId,
                                             long ptlsSequenceNumber,
                                             out SuccessArgs successArgs,
                                             out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);
            // Declared before the try so the variable exists after it; a failed parse throws, so
            // the null value is never read.
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction = null;

            bool txnTypeSupported = TransactionTypeSupported(paymentSolution, ippfServiceId, "QUERYBATCH");
            if (!txnTypeSupported)
                throw new SecurePaymentsTxnTypeNotSupportedException("ECK QUERYBATCH is not supported by this service provider");

            System.Xml.XmlDocument xdoc;
            try
            {
                xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(serializedTransaction);
                originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)
            {
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKQueryBatchFromECKBatch txn =
                    BuildQueryBatch((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)originalAction, diffObject, paymentSolution, ippfServiceId);
                if (merchantData != null)
                    txn.ECKQueryBatch.Request.MerchantData = merchantData;
                if (ptlsSequenceNumber != 0)
                    txn.ECKQueryBatch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // Here the socket transaction id comes from diffObject rather than being read back
                // from the built request.
                ProcessTransaction(txn.ECKQueryBatch, diffObject.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process QUERYBATCH as the original transaction type is not a BATCH.");
            }

        }
        #endregion overloads

        #region build methods
        /// <summary>
        /// Builds a fresh ACCTVAL from payment data. The tender's ECheck is always a new object, so
        /// nothing the builder put there survives. Optional MICR parts are attached only when their
        /// key field is present, and consumer information is added when any consumer field is
        /// given.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation BuildAcctVal(ECKPaymentData paymentData, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildAccountValidation();
            #region create the check object
            transaction.Request.TenderData.ECheck = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ECheck();
            transaction.Request.TenderData.ECheck.Amt = paymentData.Amt;
            transaction.Request.TenderData.ECheck.CheckCntryCode = paymentData.CheckCntryCode;
            // MICR fields are attached only with a routing number and MICR lines only with a raw
            // line; with neither, the check carries no MICR data.
            if (paymentData.MICRFields != null && !string.IsNullOrEmpty(paymentData.MICRFields.RoutingNumber))
                transaction.Request.TenderData.ECheck.MICRFields = paymentData.MICRFields;
            if (paymentData.MICRLines != null && !string.IsNullOrEmpty(paymentData.MICRLines.RawMICRLine))
                transaction.Request.TenderData.ECheck.MICRLines = paymentData.MICRLines;
            // The account type is built from both the owner type and the use type in paymentData.
            transaction.Request.TenderData.ECheck.AcctType = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeAccountType(paymentData.OwnerType, paymentData.UseType);
            transaction.Request.TenderData.ECheck.CheckNumber = paymentData.CheckNumber;
            // A structured Name wins. Otherwise a name is built from the flat first and last
            // names, with empty prefix, middle name and suffix; with neither, no name is set.
            // Example: Name null, FirstName "F", LastName "L" gives Name("", "F", "", "L", "").
            if (paymentData.Name != null)
                transaction.Request.TenderData.ECheck.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name(paymentData.Name.Prefix, paymentData.Name.FirstName, paymentData.Name.MiddleName, paymentData.Name.LastName, paymentData.Name.Suffix);
            else if (!string.IsNullOrEmpty(paymentData.FirstName))
                transaction.Request.TenderData.ECheck.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name("", paymentData.FirstName, "", paymentData.LastName, "");

            // Echo-back is copied only when non-empty, so an empty string leaves the builder's
            // value in place.
            if (!string.IsNullOrEmpty(paymentData.EchoBack))
            {
                transaction.Request.TxnData.EchoBack = paymentData.EchoBack;
            }

            // TransactionId becomes the socket transaction id that ProcessTransaction reports
            // back; TxnDateTime is the local time of building.
            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            transaction.Request.TxnData.TxnDateTime = DateTime.Now;

            transaction.Request.TxnData.InvNum = paymentData.InvoiceNumber;

            // Consumer information is created when any consumer field is given, including a flat
            // first or last name. Example: only LastName set gives a ConsumerInfo with no consumer
            // name, because the name below is built only when a first name exists.
            if (paymentData.Address != null || paymentData.Name != null || paymentData.ContactInfo != null || 
                paymentData.PersonalInfo != null || paymentData.NetworkInfo != null || !string.IsNullOrEmpty(paymentData.ConsumerId) ||
                !string.IsNullOrEmpty(paymentData.FirstName) || !string.IsNullOrEmpty(paymentData.LastName))
            {
                transaction.Request.TenderData.ECheck.ConsumerInfo = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ConsumerInfo();
                transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ConsumerData();
                transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerId = paymentData.ConsumerId;
                // The structured Name object is stored here as it is, while the ECheck name above
                // is a new Name built from its parts.
                if (paymentData.Name != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Name = paymentData.Name;
                else if (!string.IsNullOrEmpty(paymentData.FirstName))
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name("", paymentData.FirstName, "", paymentData.LastName, "");
                if (paymentData.Address != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Address = paymentData.Address;
                if (paymentData.ContactInfo != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.ContactInfo = paymentData.ContactInfo;
                if (paymentData.PersonalInfo != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.PersonalInfo = paymentData.PersonalInfo;
                if (paymentData.NetworkInfo != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.NetworkInfo = paymentData.NetworkInfo;
            }
            // The first service registered under the id supplies the configuration; an empty
            // service list makes the index throw.
            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            // When the service sets AddtlConsumerInfo, an ACCTVAL without any consumer field is
            // refused. Example: payment data with only an amount and MICR fields throws
            // SecurePaymentsAdditionalDataRequiredException.
            if (service.ElectronicCheckingConfiguration.ECK.AddtlConsumerInfo)
            {
                if (transaction.Request.TenderData.ECheck.ConsumerInfo == null)
                    throw new SecurePaymentsAdditionalDataRequiredException("This service requires additional consumer data.");


            }

            #endregion create the check object

            return transaction;

        }

        /// <summary>
        /// Builds a standalone CHECK. Compared with BuildAcctVal, it first refuses services that
        /// require an ACCTVAL and checks the raw MICR format against the service's accepted list.
        /// It also always sets a name and applies a stricter consumer-data test.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck BuildCheck(ECKPaymentData paymentData, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            // IsAcctValRequired runs before the builder is asked for a message, so a refused CHECK
            // creates nothing.
            if (IsAcctValRequired(paymentSolution, ippfServiceId))
                throw new SecurePaymentsInvalidTxnTypeException("This service provider requires the CHECK transaction to be created from an ACCTVAL transaction.");

            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildCheck();
            #region create the check object
            transaction.Request.TenderData.ECheck = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ECheck();
            transaction.Request.TenderData.ECheck.Amt = paymentData.Amt;

            if (paymentData.MICRFields != null && !string.IsNullOrEmpty(paymentData.MICRFields.RoutingNumber))
                transaction.Request.TenderData.ECheck.MICRFields = paymentData.MICRFields;
            if (paymentData.MICRLines != null && !string.IsNullOrEmpty(paymentData.MICRLines.RawMICRLine))
            {
                transaction.Request.TenderData.ECheck.MICRLines = paymentData.MICRLines;

                #region validate that the MICR format is acceptable by the service provier
                // When the service lists accepted raw MICR formats, the text of paymentData's MICR
                // characters must equal the text of one listed format; with no list, any format
                // passes. In that case paymentData.MICRLines.RawMICRFormat must be set, because it
                // is read without a null check.
                if (service.ElectronicCheckingConfiguration.RawMICRFormat != null)
                {
                    System.Collections.Generic.List<SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigRawMICRFormatFormat> acceptedFormat = service.ElectronicCheckingConfiguration.RawMICRFormat.Format;
                    bool tFormatOk = false;
                    foreach (SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigRawMICRFormatFormat acceptableFormat in acceptedFormat)
                    {
                        // The loop keeps going after a match, but tFormatOk only ever changes from
                        // false to true, so any single match is enough.
                        if (paymentData.MICRLines.RawMICRFormat.MICRCharacters.ToString() == acceptableFormat.ToString())
                            tFormatOk = true;
                    }
                    // A mismatch throws a plain Exception, not one of the SecurePayments exception
                    // types.
                    if (!tFormatOk)
                        throw new Exception("This format is not accepted by the service provider.");
                }
                #endregion
            }

            transaction.Request.TenderData.ECheck.AcctType = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeAccountType(paymentData.OwnerType, paymentData.UseType);
            transaction.Request.TenderData.ECheck.CheckNumber = paymentData.CheckNumber;

            if (!string.IsNullOrEmpty(paymentData.EchoBack))
            {
                transaction.Request.TxnData.EchoBack = paymentData.EchoBack;
            }


            // A name is always set here. The structured Name is used only when it has a first
            // name; otherwise a name is built from the flat fields, which may themselves be empty.
            // Example: Name with an empty FirstName, plus flat FirstName "F" and LastName "L",
            // gives Name("", "F", "", "L", ""), dropping the structured prefix and suffix.
            if (paymentData.Name != null && !string.IsNullOrEmpty(paymentData.Name.FirstName))
                transaction.Request.TenderData.ECheck.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name(paymentData.Name.Prefix, paymentData.Name.FirstName, paymentData.Name.MiddleName, paymentData.Name.LastName, paymentData.Name.Suffix);
            else
                transaction.Request.TenderData.ECheck.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name("", paymentData.FirstName, "", paymentData.LastName, "");

            transaction.Request.TenderData.ECheck.CheckCntryCode = paymentData.CheckCntryCode;


            // Unlike BuildAcctVal, flat first and last names alone do not create ConsumerInfo
            // here. A Name, address, contact, personal or network object, or a consumer id, is
            // needed.
            if (paymentData.Address != null || paymentData.Name != null || paymentData.ContactInfo != null ||
                paymentData.PersonalInfo != null || paymentData.NetworkInfo != null || !string.IsNullOrEmpty(paymentData.ConsumerId))
            {
                transaction.Request.TenderData.ECheck.ConsumerInfo = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ConsumerInfo();
                transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ConsumerData();
                transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerId = paymentData.ConsumerId;
                if (paymentData.Name != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Name = paymentData.Name;
                else if (!string.IsNullOrEmpty(paymentData.FirstName))
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Name = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name("", paymentData.FirstName, "", paymentData.LastName, "");
                if (paymentData.Address != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Address = paymentData.Address;
                if (paymentData.ContactInfo != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.ContactInfo = paymentData.ContactInfo;
                if (paymentData.PersonalInfo != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.PersonalInfo = paymentData.PersonalInfo;
                if (paymentData.NetworkInfo != null)
                    transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.NetworkInfo = paymentData.NetworkInfo;
            }


            // With AddtlConsumerInfo set, the CHECK needs ConsumerInfo carrying either a consumer
            // id or a consumer name with a first name. Example: an empty ConsumerId and a Name
            // with an empty FirstName throws; the same with ConsumerId set passes. ConsumerData is
            // always created with ConsumerInfo, so reading its Name does not hit a null.
            if (service.ElectronicCheckingConfiguration.ECK.AddtlConsumerInfo)
            {
                if (transaction.Request.TenderData.ECheck.ConsumerInfo == null ||
                    (string.IsNullOrEmpty(transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerId) &&
                    (transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Name == null || string.IsNullOrEmpty(transaction.Request.TenderData.ECheck.ConsumerInfo.ConsumerData.Name.FirstName))))
                    throw new SecurePaymentsAdditionalDataRequiredException("This service requires additional consumer data.");


            }

            #endregion create the check object
            // The socket transaction id and build time are set last, after every check that can
            // throw.
            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            transaction.Request.TxnData.TxnDateTime = DateTime.Now;
            return transaction;
        }

        /// <summary>
        /// Builds a VOID of a CHECK. The target id depends on two service settings: whether
        /// reference ids are used, and whether the provider identifies transactions by socket id or
        /// processor id. The amount is either the partial amount from diffObject or the full check
        /// amount.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidFromECKCheck BuildVoid(SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck check, ECKVoidDiff diffObject, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidFromECKCheck transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKVoid(check);

            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            // The reference branch is taken only when UseReferenceId is set and the check carries
            // at least one non-empty reference id, socket or processor. ReferenceTxnIds is read
            // whenever UseReferenceId is set, so it must then be present.
            if (service.ElectronicCheckingConfiguration.ECK.Void.UseReferenceId && !(string.IsNullOrEmpty(check.Request.TxnData.ReferenceTxnIds.SocketTxnId) && string.IsNullOrEmpty(check.Request.TxnData.ReferenceTxnIds.ProcTxnId)))
            {
                // SocketOnly uses the reference socket id as stored. ProcId throws a plain
                // Exception when the reference processor id is empty. Unsupported and Undefined
                // throw SecurePaymentsInvalidServiceConfigException.
                switch (service.ElectronicCheckingConfiguration.ECK.Void.RequestByTxnId)
                {
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                        transaction.TargetTxnId = check.Request.TxnData.ReferenceTxnIds.SocketTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                        if (string.IsNullOrEmpty(check.Request.TxnData.ReferenceTxnIds.ProcTxnId))
                            throw new Exception("A reference ProcTxnId is required to void, but none were provided");
                        transaction.TargetTxnId = check.Request.TxnData.ReferenceTxnIds.ProcTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK VOID is not supported by the service provider");
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Undefined:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK VOID is not supported by the service provider");
                }
            }
            else
            {
                // Without reference ids, the void targets the check itself: its own request socket
                // id, or the processor id from its response's success data. A RequestByTxnId value
                // not listed in the switch leaves TargetTxnId as BuildECKVoid set it.
                switch (service.ElectronicCheckingConfiguration.ECK.Void.RequestByTxnId)
                {
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                        transaction.TargetTxnId = check.Request.TxnData.SocketTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                        transaction.TargetTxnId = check.Response.SuccessRespData.ProcTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK VOID is not supported by the service provider");
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Undefined:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK VOID is not supported by the service provider");

                }
            }

            // A nonzero amount is a partial void and needs Void.Partial; zero voids the full check
            // amount. Example: a check of 100.00 with diff amount 0 gives a void of 100.00, while
            // diff amount 40.00 on a service without Partial throws.
            if (diffObject.Amount != 0)
            {
                if (service.ElectronicCheckingConfiguration.ECK.Void.Partial)
                    transaction.ECKVoid.Request.TxnData.Amt = diffObject.Amount;
                else
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service provider for this socket does not accept partial amounts on VOIDs.");
                }
            }
            else
            {
                transaction.ECKVoid.Request.TxnData.Amt = check.Request.TenderData.ECheck.Amt;
            }
            
            // The new socket transaction id, time and echo-back go on the wrapper, after the
            // amount checks that can throw.
            transaction.SocketTxnId = diffObject.SocketTxnId;
            transaction.TxnDateTime = DateTime.Now;
            if (!string.IsNullOrEmpty(diffObject.EchoBack))
                transaction.EchoBack = diffObject.EchoBack;
            return transaction;
        }

        /// <summary>
        /// Builds a VOID of an ACCTVAL. It never looks at reference ids. A zero amount leaves the
        /// void amount as BuildECKVoid set it, rather than copying one from the ACCTVAL.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidFromECKAccountValidation BuildVoid(SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKAccountValidation eCKAccountValidation, ECKVoidDiff diffObject, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidFromECKAccountValidation transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKVoid(eCKAccountValidation);
            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            // SocketOnly targets the ACCTVAL's request socket id and ProcId the processor id from
            // its successful response. Unsupported and Undefined throw, because no target can be
            // chosen.
            switch (service.ElectronicCheckingConfiguration.ECK.Void.RequestByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                    transaction.TargetTxnId = eCKAccountValidation.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                    transaction.TargetTxnId = eCKAccountValidation.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Undefined:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");

            }
            transaction.SocketTxnId = diffObject.SocketTxnId;
            transaction.TxnDateTime = DateTime.Now;
            // A nonzero partial amount still needs Void.Partial, even though the message being
            // voided is an account validation.
            if (diffObject.Amount != 0)
            {
                if (service.ElectronicCheckingConfiguration.ECK.Void.Partial)
                    transaction.ECKVoid.Request.TxnData.Amt = diffObject.Amount;
                else
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service provider for this socket does not accept partial amounts on VOIDs.");
                }
            }
            if (!string.IsNullOrEmpty(diffObject.EchoBack))
                transaction.EchoBack = diffObject.EchoBack;
            return transaction;
        }

        /// <summary>
        /// Builds a REVERSAL of a CHECK. Whether reference ids are used and whether partial amounts
        /// are allowed come from the Reversal settings. The socket-versus-processor choice comes
        /// from the VOID setting's RequestByTxnId, so that one setting governs voids, void batches
        /// and reversals.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKReversalFromECKCheck BuildReversal(SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck check, SecurePayments.Framework.PaymentSolution paymentSolution, ECKReversalFromCheck diffObject, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKReversalFromECKCheck transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKReversal(check);
            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            if (service.ElectronicCheckingConfiguration.ECK.Reversal.UseReferenceId && !(string.IsNullOrEmpty(check.Request.TxnData.ReferenceTxnIds.SocketTxnId) && string.IsNullOrEmpty(check.Request.TxnData.ReferenceTxnIds.ProcTxnId)))
            {
                // Same rules as the reference branch for voids: SocketOnly uses the reference
                // socket id as stored, ProcId needs a non-empty reference processor id, and
                // Unsupported or Undefined throw.
                switch (service.ElectronicCheckingConfiguration.ECK.Void.RequestByTxnId)
                {
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                        transaction.TargetTxnId = check.Request.TxnData.ReferenceTxnIds.SocketTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                        if (string.IsNullOrEmpty(check.Request.TxnData.ReferenceTxnIds.ProcTxnId))
                            throw new Exception("A reference ProcTxnId is required to reverse, but none were provided");
                        transaction.TargetTxnId = check.Request.TxnData.ReferenceTxnIds.ProcTxnId;
                        break;

                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK REVERSAL is not supported by the service provider");
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Undefined:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK REVERSAL is not supported by the service provider");

                }
            }
            else
            {
                // Without reference ids, the reversal targets the check's own request socket id or
                // its response's processor id.
                switch (service.ElectronicCheckingConfiguration.ECK.Void.RequestByTxnId)
                {
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                        transaction.TargetTxnId = check.Request.TxnData.SocketTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                        transaction.TargetTxnId = check.Response.SuccessRespData.ProcTxnId;
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK REVERSAL is not supported by the service provider");
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Undefined:
                        throw new SecurePaymentsInvalidServiceConfigException("ECK REVERSAL is not supported by the service provider");

                }
            }

            // A nonzero amount is a partial reversal and needs Reversal.Partial; zero reverses the
            // full check amount. Example: a check of 250.00 with diff amount 0 gives 250.00; diff
            // amount 50.00 with Partial set gives 50.00.
            if (diffObject.Amount != 0)
            {
                if (service.ElectronicCheckingConfiguration.ECK.Reversal.Partial)
                    transaction.ECKReversal.Request.TxnData.Amt = diffObject.Amount;
                else
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service provider for this socket does not accept partial return amounts on REVERSALs.");
                }
            }
            else
            {
                transaction.ECKReversal.Request.TxnData.Amt = check.Request.TenderData.ECheck.Amt;
            }

            // Socket transaction id, time and echo-back are applied to the wrapper last, after the
            // steps that can throw.
            transaction.SocketTxnId = diffObject.SocketTxnId;
            transaction.TxnDateTime = DateTime.Now;
            if (!string.IsNullOrEmpty(diffObject.EchoBack))
                transaction.EchoBack = diffObject.EchoBack;
            return transaction;
        }

        /// <summary>
        /// Builds a BATCH from serialized CHECK messages. Only each check's ECheck tender is kept.
        /// The batch carries today's date as both submit and effective date, paymentData's
        /// description, and a summary whose count and total are derived from the checks.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch BuildBatch(ECKPaymentData paymentData, List<string> checks, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildBatch();

            List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ECheck> lChecks = new List<SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ECheck>();
            // Each string is parsed and cast straight to ECKCheck. Malformed XML throws
            // XmlException and another message type throws InvalidCastException; neither is
            // wrapped, unlike in the Process methods. A null list makes the foreach throw.
            foreach (string st in checks)
            {
                System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.LoadXml(st);
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck check = (SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
                lChecks.Add(check.Request.TenderData.ECheck);
            }
            // The tenders keep the order of the strings in checks.
            transaction.Request.TenderData.EChecks = lChecks;
            transaction.Request.TxnData.BatchInfo = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.BatchInfo();
            // DateTime.Today is the local date at midnight, used for both the submit date and the
            // effective date.
            transaction.Request.TxnData.BatchInfo.SubmitDate = DateTime.Today;
            transaction.Request.TxnData.BatchInfo.EffectiveDate = DateTime.Today;
            transaction.Request.TxnData.BatchInfo.Description = paymentData.BatchDescription;
            transaction.Request.TxnData.BatchSummary = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeSummary();
            // The count is checks.Count. It equals the number of tenders, because every string
            // adds exactly one tender or the method has already thrown.
            transaction.Request.TxnData.BatchSummary.Cnt = checks.Count;
            // The total is the decimal sum of the tender amounts, so two-place amounts add
            // exactly. Example: amounts 10.00, 25.50 and 4.50 give a total of 40.00 and a count of
            // 3; an empty list gives a total of 0 and a count of 0.
            decimal TotalAmount = 0;
            foreach (SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ECheck eCheck in lChecks)
            {
                TotalAmount += eCheck.Amt;
            }
            transaction.Request.TxnData.BatchSummary.TotalAmt = TotalAmount;

            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            transaction.Request.TxnData.TxnDateTime = DateTime.Now;
            
            return transaction;

        }

        /// <summary>
        /// Builds a VOIDBATCH from the earlier BATCH. The wrapper's socket id, time and echo-back
        /// are set before the target id, so a configuration that throws discards a partly filled
        /// wrapper.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidBatchFromECKBatch BuildVoidBatch(SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch batch, ECKVoidBatchFromBatch diffObject, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKVoidBatchFromECKBatch transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKVoidBatch(batch);

            transaction.SocketTxnId = diffObject.SocketTxnId;
            transaction.TxnDateTime = DateTime.Now;
            if (!string.IsNullOrEmpty(diffObject.EchoBack))
                transaction.EchoBack = diffObject.EchoBack;

            // The target is the batch's request socket id or its response's processor id, chosen
            // by the VOID setting's RequestByTxnId; Unsupported and Undefined throw.
            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            switch (service.ElectronicCheckingConfiguration.ECK.Void.RequestByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                    transaction.TargetTxnId = batch.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                    transaction.TargetTxnId = batch.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Undefined:
                    throw new SecurePaymentsInvalidServiceConfigException("The service configuration does not specify how to set TargetTxnId");

            }
            return transaction;
        }

        /// <summary>
        /// Builds an EVENTS query. SearchByEventId chooses between an event id and a date range,
        /// and only one of the two is filled.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKEvents BuildEvents(ECKPaymentData paymentData, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKEvents transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildEvents();
            if (paymentData.SearchByEventId)
            {
                transaction.Request.TxnData.EventId = paymentData.EventId;

            }
            else
            {
                // StartDate and EndDate are copied as given, with no ordering check between them.
                transaction.Request.TxnData.DateRange = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CTypeDateRange();
                transaction.Request.TxnData.DateRange.StartDate = paymentData.StartDate;
                transaction.Request.TxnData.DateRange.EndDate = paymentData.EndDate;
            }

            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            return transaction;
        }

        /// <summary>
        /// Builds a QUERYTXN for an earlier CHECK. The kind of target id comes from QueryByTxnId;
        /// any value other than SocketOnly or ProcId, including Undefined, throws
        /// SecurePaymentsTxnTypeNotSupportedException.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKQueryTransactionFromECKCheck BuildQueryTxn(SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck check, ECKQueryDiff diffObject, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKQueryTransactionFromECKCheck transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKQueryTransaction(check);


            // Socket id and echo-back are set on the wrapper before the target lookup, which may
            // still throw.
            transaction.SocketTxnId = diffObject.SocketTxnId;
            if (!string.IsNullOrEmpty(diffObject.EchoBack))
                transaction.EchoBack = diffObject.EchoBack;

            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            switch (service.ElectronicCheckingConfiguration.ECK.QueryByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                    transaction.TargetTxnId = check.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                    transaction.TargetTxnId = check.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not support QUERYTXN");
                default:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not support QUERYTXN");
            }
            return transaction;
        }

        /// <summary>
        /// Builds a QUERYTXNS for a date range. The builder's request must already contain
        /// DateRange and ControlParams, because both are written here without being created.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKQueryTransactions BuildQueryTxns(ECKPaymentData paymentData, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKQueryTransactions transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildQueryTransactions();

            transaction.Request.TxnData.DateRange.StartDate = paymentData.StartDate;
            transaction.Request.TxnData.DateRange.EndDate = paymentData.EndDate;
            transaction.Request.ControlParams.SendImgViews = paymentData.SendImgViews;
            transaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            return transaction;
        }

        /// <summary>
        /// Builds a QUERYBATCH for an earlier BATCH. QueryByTxnId picks either the batch's request
        /// socket id or its response processor id as the target. Unsupported sends the batch id
        /// from the earlier response instead, and any other value throws.
        /// </summary>
        private static SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKQueryBatchFromECKBatch BuildQueryBatch(SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch batch, ECKQueryBatchFromBatch diffObject, SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff.ECKQueryBatchFromECKBatch transaction = paymentSolution.ApplicationSession.GetECKActionBuilder(ippfServiceId).BuildECKQueryBatch(batch);

            transaction.SocketTxnId = diffObject.SocketTxnId;
            if (!string.IsNullOrEmpty(diffObject.EchoBack))
                transaction.EchoBack = diffObject.EchoBack;

            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            switch (service.ElectronicCheckingConfiguration.ECK.QueryByTxnId)
            {
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.SocketOnly:
                    transaction.TargetTxnId = batch.Request.TxnData.SocketTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.ProcId:
                    transaction.TargetTxnId = batch.Response.SuccessRespData.ProcTxnId;
                    break;
                case SecurePayments.Schema.Messaging.Service.PTLSDom.TypeTxnIdSupport.Unsupported:
                    // Unsupported sets BatchId, not TargetTxnId, so the query names the batch by
                    // the id carried in its successful response.
                    transaction.BatchId = batch.Response.SuccessRespData.BatchId;
                    break;
                default:
                    throw new SecurePaymentsTxnTypeNotSupportedException("The service configuration does not support QUERYBATCH");
            }
            return transaction;
        }


            #endregion build methods

        #region helper methods
        /// <summary>
        /// Sends or answers one built message and fills one of the out parameters: successArgs on
        /// success, serviceProviderErrors on a declined reply. The route depends on the message
        /// type and on the BatchType of the first configured service. Successful replies then get
        /// an approval code and processor id copied by reflection.
        /// </summary>
        private static void ProcessTransaction(SecurePayments.Schema.Messaging.Service.ActionBase transaction, string socketTxnId, SecurePayments.Framework.PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Both start null; each route below replaces at most one of them.
            serviceProviderErrors = null;
            successArgs = null;
            // If the service requires batch then generate an offline response.
            List<SecurePayments.Framework.Configuration.Service> services = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(transaction.IppfServiceId);

            #region reversal and voids
            // VOID and REVERSAL messages under Offline_full, Real_time_with_offline_back_up or
            // Store_and_forward are not sent. They get an offline success and return before the
            // common post processing. Under any other BatchType they fall through to the generic
            // send below.
            if (transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal || 
                transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)
            {
                // services[0] is the first service registered under the IppfServiceId stored in
                // the message; an empty list makes the index throw.
                switch (services[0].ElectronicCheckingConfiguration.BatchType)
                {
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Offline_full:
                        CreateOfflineResponse(transaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                        return;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Real_time_with_offline_back_up:
                        CreateOfflineResponse(transaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                        return;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Store_and_forward:
                        CreateOfflineResponse(transaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                        return;
                }
            }
            #endregion
            #region check

            // For a CHECK, successArgs is filled with the identifying fields before BatchType
            // decides whether the check is sent.
            if (transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)
            {
                successArgs = new SuccessArgs();
                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.SocketTxnId = socketTxnId;
                switch (services[0].ElectronicCheckingConfiguration.BatchType)
                {
                    // Realtime: the check is sent and the reply is read back; a declined reply
                    // replaces successArgs with error arguments and returns.
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Realtime:
                        paymentSolution.ApplicationSession.SendTxn(transaction);
                        if (transaction.IsResponseOk)
                        {
                            successArgs.EncryptionKey = transaction.EncryptionKeyId;
                            try
                            {
                                // The reply's Response.SuccessRespData.Amt is read by reflection
                                // on the runtime type. If any step throws, for example because a
                                // member is missing or Amt is not a decimal, the amount falls back
                                // to the request header's TxnMeta.Amt. A null at any step leaves
                                // Amt unset.
                                object Response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                                if (Response != null)
                                {
                                    object SuccessRespData = Response.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, Response, null);
                                    if (SuccessRespData != null)
                                    {
                                        object Amt = SuccessRespData.GetType().InvokeMember("Amt", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, SuccessRespData, null);
                                        if (Amt != null)
                                            successArgs.Amt = (decimal)Amt;
                                    }
                                }
                            }
                            catch
                            {
                                successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                            }
                            successArgs.TxnStatusCode = transaction.TxnStatusCode;
                            successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                            // The XML is serialized after sending, so it reflects the message as
                            // it stands once the reply has been received.
                            successArgs.Transaction = transaction.Serialize().InnerXml;
                            successArgs.TxnGUID = transaction.TxnGUID;
                            // RequiresSettlement is false for a check sent in real time and true
                            // on every offline route.
                            successArgs.RequiresSettlement = false;
                            // TxnDateTime is the socket time from the reply header; the cast
                            // throws if that value is missing.
                            successArgs.TxnDateTime = (DateTime)transaction.ResponseHeaderData.PtlsHeader.SocketTime;
                        }
                        else
                        {
                            // A check the host declined is reported as the other transactions are.
                            successArgs = null;
                            serviceProviderErrors = new SPErrorArgs();
                            serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                            serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                            serviceProviderErrors.Key = transaction.Key;
                            serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                            serviceProviderErrors.SocketTxnId = socketTxnId;
                            serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;
                            return;
                        }
                        break;
                    // Store_and_forward, Offline_full and Real_time_with_offline_back_up never
                    // send the check. CreateOfflineResponse replaces the pre-filled successArgs
                    // with an offline success, and the method goes on to the common post
                    // processing.
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Store_and_forward:
                        CreateOfflineResponse(transaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                        break;

                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Offline_full:
                        CreateOfflineResponse(transaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                        break;
                    case SecurePayments.Schema.Messaging.Service.PTLSDom.ECKConfigBatchType.Real_time_with_offline_back_up:
                        CreateOfflineResponse(transaction, socketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
                        break;
                }

            }
            #endregion

            
            else
            {
                // Every message other than CHECK that reaches here is sent as it is: ACCTVAL,
                // BATCH, VOIDBATCH, EVENTS, the queries, and VOID or REVERSAL when BatchType is
                // not one of the three offline values.
                paymentSolution.ApplicationSession.SendTxn(transaction);
                if (transaction.IsResponseOk)
                {
                    successArgs = new SuccessArgs();
                    successArgs.Key = transaction.Key;
                    successArgs.ParentKey = transaction.ParentKey;
                    successArgs.TxnClass = transaction.TxnClass;
                    successArgs.TxnType = transaction.TxnType;
                    successArgs.SocketTxnId = socketTxnId;
                    successArgs.EncryptionKey = transaction.EncryptionKeyId;
                    // A BATCH reports the total computed in BuildBatch; other types read Amt from
                    // the reply. A null Amt throws on the decimal cast and is caught, so the
                    // request header amount is used instead.
                    if (transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)
                        successArgs.Amt = ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)transaction).Request.TxnData.BatchSummary.TotalAmt;
                    else
                    {
                        try
                        {
                            object Response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                            if (Response != null)
                            {
                                object SuccessRespData = Response.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, Response, null);
                                if (SuccessRespData != null)
                                {
                                    object Amt = SuccessRespData.GetType().InvokeMember("Amt", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, SuccessRespData, null);
                                    successArgs.Amt = (decimal)Amt;
                                }
                            }
                        }
                        catch
                        {
                            successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                        }
                    }
                    // Unlike the CHECK route, RequiresSettlement is not set on this path.
                    successArgs.TxnStatusCode = transaction.TxnStatusCode;
                    successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                    successArgs.TxnGUID = transaction.TxnGUID;
                    successArgs.Transaction = transaction.Serialize().InnerXml;
                    successArgs.TxnDateTime = (DateTime)transaction.ResponseHeaderData.PtlsHeader.SocketTime;
                }
                else
                {
                    // On a declined reply, the errors carry the status and the serialized message.
                    // The socket and processor ids come from the reply's ErrorRespData, not from
                    // the socketTxnId argument that the CHECK decline route uses.
                    serviceProviderErrors = new SPErrorArgs();
                    serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                    serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                    serviceProviderErrors.Key = transaction.Key;
                    serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                    serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;
                    try
                    {

                        object Response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                        if (Response != null)
                        {
                            // SocketTxnId and ProcTxnId are read in separate try blocks, so a
                            // missing member for one still lets the other be copied; the outer try
                            // covers a missing Response.
                            object ErrorRespData = Response.GetType().InvokeMember("ErrorRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, Response, null);
                            try
                            {
                                if (ErrorRespData != null)
                                {
                                    object SocketTxnId = ErrorRespData.GetType().InvokeMember("SocketTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ErrorRespData, null);
                                    if (SocketTxnId != null)
                                        serviceProviderErrors.SocketTxnId = SocketTxnId.ToString();
                                }
                            }
                            catch { }
                            try
                            {
                                object ProcTxnId = ErrorRespData.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, ErrorRespData, null);
                                if (ProcTxnId != null)
                                        serviceProviderErrors.ProcTxnId = ProcTxnId.ToString();
                            }
                            catch { }
                        }
                    }
                    catch { }
                    // Returning here skips the common post processing, which reads only success
                    // data.
                    return;
                }
            }
            
            #region Common post processing
            // Reached by every success except offline VOID and REVERSAL. ApprovalCode and
            // ProcTxnId are copied from the reply's success data when present, and any reflection
            // failure is ignored, leaving them unset. For an offline CHECK, the success data read
            // here is the one CreateOfflineResponse attached.
            try
            {
                    object Response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (Response != null)
                    {
                        object SuccessRespData = Response.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, Response, null);
                        if (SuccessRespData != null)
                        {
                            object ApprovalCode = SuccessRespData.GetType().InvokeMember("ApprovalCode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, SuccessRespData, null);
                            object ProcTxnId = SuccessRespData.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, SuccessRespData, null);
                            if (ApprovalCode != null)
                                successArgs.ApprovalCode = ApprovalCode.ToString();
                            if (ProcTxnId != null)
                                successArgs.ProcTxnId = ProcTxnId.ToString();
                        }
                    }
            }
            catch { }
            #endregion Common post processing
        }

        /// <summary>
        /// Fabricates a success for a message that is not sent now: status "000", an offline
        /// message text, the local time, and RequiresSettlement set to true. For CHECK, REVERSAL
        /// and VOID, a response with status "0" and the socket id is also attached to the message
        /// itself.
        /// </summary>
        private static void CreateOfflineResponse(SecurePayments.Schema.Messaging.Service.ActionBase transaction, string socketTxnId, SecurePayments.Framework.PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            serviceProviderErrors = null;
            successArgs = new SuccessArgs();
            successArgs.Key = transaction.Key;
            successArgs.ParentKey = transaction.ParentKey;
            successArgs.TxnClass = transaction.TxnClass;
            successArgs.TxnType = transaction.TxnType;
            successArgs.SocketTxnId = socketTxnId;
            successArgs.EncryptionKey = transaction.EncryptionKeyId;
            successArgs.RequiresSettlement = true;
            // This serialization is replaced at the end, once the fabricated response has been
            // attached and the message possibly secured.
            successArgs.Transaction = transaction.Serialize().InnerXml;

            successArgs.TxnStatusCode = "000";
            successArgs.TxnStatusMessage = "OFFLINE - Send in BATCH";
            successArgs.TxnDateTime = DateTime.Now;
            // Only a CHECK gets an amount here, taken from its tender; offline VOID and REVERSAL
            // successes carry no Amt.
            if (transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)
            {
                successArgs.Amt = ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)transaction).Request.TenderData.ECheck.Amt;
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)transaction).Response = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheckResponse();
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)transaction).Response.StatusCode = "0";
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)transaction).Response.StatusMsg = "SUCCESS: OFL";
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)transaction).Response.SuccessRespData = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCHECKSuccessRespData();
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKCheck)transaction).Response.SuccessRespData.SocketTxnId = socketTxnId;
            }
            else if (transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal)
            {
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal)transaction).Response = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversalResponse();
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal)transaction).Response.StatusCode = "0";
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal)transaction).Response.StatusMsg = "SUCCESS: OFL";
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal)transaction).Response.SuccessRespData = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKREVERSALSuccessRespData();
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKReversal)transaction).Response.SuccessRespData.SocketTxnId = socketTxnId;

            }
            else if (transaction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)
            {
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)transaction).Response = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoidResponse();
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)transaction).Response.StatusCode = "0";
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)transaction).Response.StatusMsg = "SUCCESS: OFL";
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)transaction).Response.SuccessRespData = new SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVOIDSuccessRespData();
                ((SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKVoid)transaction).Response.SuccessRespData.SocketTxnId = socketTxnId;
            }
            // Securing happens before the final serialization, so the stored XML is the secured
            // form whenever the session asks for it.
            if (paymentSolution.ApplicationSession.SecureTransactionAfterSend)
                SecurePayments.Schema.Messaging.Service.Protector.SecureObject(transaction, paymentSolution.ApplicationSession);


            successArgs.Transaction = transaction.Serialize().InnerXml;
        }

        /// <summary>
        /// Returns the id of the first service listed for the ECK class; a null or empty list
        /// throws a plain Exception. The list is fetched a second time to read the id.
        /// </summary>
        private static string GetFirstServiceId(SecurePayments.Framework.PaymentSolution paymentSolution)
        {
            List<SecurePayments.Framework.Configuration.Service> serviceList = paymentSolution.ApplicationSession.Settings.GetServices("ECK");
            if (serviceList != null && serviceList.Count > 0)
                return paymentSolution.ApplicationSession.Settings.GetServices("ECK")[0].IppfServiceId;
            else
                throw new Exception("ECK transaction class not supported by this IPPF Socket Id.");

        }

        #endregion helper methods

        #region value add methods
        /// <summary>
        /// Parses a serialized ECK message and returns its Response property cast to ResponseBase.
        /// Parse errors are not wrapped. A null Response returns null, and a Response of another
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        public static SecurePayments.Schema.Messaging.Service.ResponseBase GetResponseBase(string serializedTransaction)
        {
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.LoadXml(serializedTransaction);
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            object Response = null;
            // All ECK messages will have recognizable Response
            Response = originalAction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, originalAction, null);
            return (SecurePayments.Schema.Messaging.Service.ResponseBase)Response;
        }

        public static string GetEventsQueryType(SecurePayments.Framework.PaymentSolution paymentSolution)
        {
            // Reads the setting from the first ECK service and returns the enum member's name;
            // with no ECK service, the index throws.
            List<SecurePayments.Framework.Configuration.Service> serviceList = paymentSolution.ApplicationSession.Settings.GetServices("ECK");

            return serviceList[0].ElectronicCheckingConfiguration.EventsQueryType.ToString();
        }
        /// <summary>
        /// Maps ECKPaymentData property names to the data rules the first ECK service defines for
        /// txnType. A public property's PaymentAttribute is kept only when three things hold: its
        /// scope lists txnType, the service has a rule under RootAggregate plus XPath, and its
        /// industry type is empty or equals industryType.
        /// </summary>
        public static Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> GetDataRules(string txnType, string industryType, SecurePayments.Framework.PaymentSolution paymentSolution)
        {
            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> eckDataRules = new Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule>();
            // A null solution, or a solution without ECK services, yields an empty dictionary
            // rather than an exception.
            if (paymentSolution == null)
                return eckDataRules;
            
            string serviceId;
            try
            {
                serviceId = GetFirstServiceId(paymentSolution);
            }
            catch
            {
                return eckDataRules;
            }
            
            // Rules are looked up below by the attribute's RootAggregate followed directly by its
            // XPath, with no separator.
            Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> servicedataRules = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].GetClassTypeDataRules("ECK", txnType);
            ECKPaymentData eckPaymentData = new ECKPaymentData();
            System.Reflection.PropertyInfo[] pinfos = eckPaymentData.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pinfo in pinfos)
            {
                object[] attrs = pinfo.GetCustomAttributes(false);
                foreach (object attr in attrs)
                {
                    if (attr is QuavaNor.Common.PaymentAttribute)
                    {
                        string scope = ((QuavaNor.Common.PaymentAttribute)attr).TxnTypeScope;
                        // The scope is a pipe-delimited list. For example, "ACCTVAL|CHECK"
                        // matches txnType "CHECK"; only a whole entry matches.
                        if (("|" + scope + "|").Contains("|" + txnType + "|"))
                        {
                            if (servicedataRules.ContainsKey(((QuavaNor.Common.PaymentAttribute)attr).RootAggregate + ((QuavaNor.Common.PaymentAttribute)attr).XPath))
                            {
                                SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule dr = servicedataRules[((QuavaNor.Common.PaymentAttribute)attr).RootAggregate + ((QuavaNor.Common.PaymentAttribute)attr).XPath];
                                // An attribute bound to an industry type applies only to that
                                // industry; continue moves on to the property's next attribute.
                                // Example: IndustryType "X" with industryType "Y" is skipped,
                                // while an empty IndustryType applies to every industry.
                                if (!string.IsNullOrEmpty(((QuavaNor.Common.PaymentAttribute)attr).IndustryType))
                                {
                                    if (((QuavaNor.Common.PaymentAttribute)attr).IndustryType != industryType)
                                        continue;
                                }
                                // The key is the property name, or the property name plus a dot
                                // and Field when the attribute targets part of the property.
                                // Dictionary.Add throws on a repeated key, so two matching
                                // attributes with the same Field on one property would throw.
                                if (string.IsNullOrEmpty(((QuavaNor.Common.PaymentAttribute)attr).Field))
                                    eckDataRules.Add(pinfo.Name, dr);
                                else
                                    eckDataRules.Add(pinfo.Name + "." + ((QuavaNor.Common.PaymentAttribute)attr).Field, dr);
                            }
                        }
                    }
                }
            }
            return eckDataRules;
        }
        /// <summary>
        /// Groups validation errors by field. For each error with a location key, it rebuilds an
        /// XPath from the key's nodes and looks for an ECKPaymentData property whose
        /// PaymentAttribute has that XPath. The error is filed under that property name, or under
        /// the XPath itself when none matches. Errors without a location key are left out.
        /// </summary>
        public static Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>> CreateValidationDictionary(Ptls.XmlDataValidator.Engine.ValidationResult errors)
        {
            Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>> dirErrors = new Dictionary<string, List<Ptls.XmlDataValidator.Engine.ValidationError>>();
            if (errors != null)
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    bool hasNamespace = false;
                    if (errors[i].RuleLocationKey != null)
                    {
                        // arr[0] is read without a length test, so a location key must hold at
                        // least one node.
                        Ptls.XmlDataValidator.Common.LocationKey.Node[] arr = errors[i].RuleLocationKey.ToArray();
                        // A colon in the first node's element marks a namespaced path: the first
                        // two nodes are skipped and each remaining element gets the "ppeck:"
                        // prefix; otherwise only the first node is skipped. Example: Root,
                        // Request, TxnData gives "/Request/TxnData", while p:Root, p:Request,
                        // TxnData gives "/ppeck:TxnData".
                        if (arr[0].Element.Contains(":"))
                            hasNamespace = true;
                        string xpath = "";
                        int counter = 1;
                        if (hasNamespace)
                            counter = 2;
                        for (int x = counter; x < arr.Length; x++)
                        {
                            if (hasNamespace)
                                xpath = xpath + "/ppeck:" + arr[x].Element;
                            else
                                xpath = xpath + "/" + arr[x].Element;
                        }
                        string fieldName = "";
                        ECKPaymentData eckPaymentData = new ECKPaymentData();
                        System.Reflection.PropertyInfo[] pinfos = eckPaymentData.GetType().GetProperties();
                        // The break leaves only the attribute loop, so the property loop goes on,
                        // and the last property with a matching XPath supplies the name.
                        foreach (System.Reflection.PropertyInfo pinfo in pinfos)
                        {
                            object[] attrs = pinfo.GetCustomAttributes(false);
                            foreach (object attr in attrs)
                            {
                                if (attr is QuavaNor.Common.PaymentAttribute)
                                {
                                    if (((QuavaNor.Common.PaymentAttribute)attr).XPath.Equals(xpath))
                                    {
                                        fieldName = pinfo.Name;
                                        break;
                                    }
                                }
                            }
                        }

                        // Errors for the same field or XPath share one list, kept in the order
                        // they appear in errors.
                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            if (dirErrors.ContainsKey(fieldName))
                                dirErrors[fieldName].Add(errors[i]);
                            else
                            {
                                List<Ptls.XmlDataValidator.Engine.ValidationError> nlist = new List<Ptls.XmlDataValidator.Engine.ValidationError>();
                                nlist.Add(errors[i]);
                                dirErrors.Add(fieldName, nlist);
                            }
                        }
                        else
                        {
                            if (dirErrors.ContainsKey(xpath))
                            {
                                dirErrors[xpath].Add(errors[i]);
                            }
                            else
                            {
                                List<Ptls.XmlDataValidator.Engine.ValidationError> nlist = new List<Ptls.XmlDataValidator.Engine.ValidationError>();
                                nlist.Add(errors[i]);
                                dirErrors.Add(xpath, nlist);
                            }
                        }
                    }
                }
            }
            return dirErrors;
        }

        /// <summary>
        /// True when at least one service is listed for the ECK class, false for an empty list.
        /// </summary>
        public static bool IsECKSupported(SecurePayments.Framework.PaymentSolution paymentSolution)
        {
            List<SecurePayments.Framework.Configuration.Service> serviceList = paymentSolution.ApplicationSession.Settings.GetServices("ECK");
            if (serviceList.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads AcctValRequired from the first service registered under the id, after the same
        /// empty-id fallback the Process methods use; when it is true, BuildCheck refuses a
        /// standalone CHECK.
        /// </summary>
        public static bool IsAcctValRequired(SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId)
        {
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);
            var service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            return service.ElectronicCheckingConfiguration.ECK.AcctValRequired;
        }

        /// <summary>
        /// Resolves an empty id to the first ECK service without changing the caller's value. It
        /// then asks the first service under that id whether the ECK class supports
        /// transactionType, such as "CHECK" or "VOIDBATCH".
        /// </summary>
        public static bool TransactionTypeSupported(SecurePayments.Framework.PaymentSolution paymentSolution, string ippfServiceId, string transactionType)
        {
            string serviceId = ippfServiceId;
            if (string.IsNullOrEmpty(ippfServiceId))
            {
                serviceId = GetFirstServiceId(paymentSolution);
            }
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].IsSupported("ECK", transactionType);
        }

        //Set the payment data that can be found in a ECKBatch only
        public static ECKPaymentData SetBATCHPaymentDataFields(string serializedTransaction)
        {
            // Parses the serialized message and returns new payment data. For a BATCH only
            // BatchDescription is filled, and any other type yields an empty ECKPaymentData; parse
            // errors are not wrapped.
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.LoadXml(serializedTransaction);
            SecurePayments.Schema.Messaging.Service.ActionBase originalAction = SecurePayments.Schema.Messaging.Service.ActionBase.Deserialize(xdoc);
            ECKPaymentData paymentData = new ECKPaymentData();
            if (originalAction is SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)
            {
                SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch batch = (SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKBatch)originalAction;
                paymentData.BatchDescription = batch.Request.TxnData.BatchInfo.Description;
            }
            return paymentData;
        }
        #endregion value add methods
    }
}
