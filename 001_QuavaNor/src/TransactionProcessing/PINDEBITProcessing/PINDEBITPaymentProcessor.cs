/*
 * Builds PIN debit requests (authorization, reversal, return and balance inquiry), sends them
 * through the PaymentSolution's application session, and turns the outcome into either SuccessArgs
 * or SPErrorArgs; it also opens bankcard batches and answers configuration questions. Each public
 * Process method checks its inputs and whether the selected service supports the transaction type.
 * It then resolves an empty service id to the first PINDEBIT service and has a private builder
 * fill the request. Non-zero sequence or item numbers from the caller replace the built ones, and
 * ProcessTransaction sends the request and reads the reply. Reversals and the diff-based return
 * first deserialize an earlier, serialized authorization, which must be a PinDebitAuth. The class
 * keeps no state of its own: service settings, item numbers and sending all go through
 * paymentSolution.ApplicationSession.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.BankCard.PinDebit;
using SecurePayments.Schema.Messaging.Service.BankCard.PinDebit.Diff;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;
using SecurePayments.Schema.Messaging.Service.BankCard;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.Net;
using Ptls.XmlDataValidator.Common;
using Ptls.XmlDataValidator.Engine;

namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    /// <summary>
    /// This class provides the external interface for the BRANELOR Express Lane for
    /// payment processing of PINDEBIT transactions.
    /// </summary>
    public static class PINDEBITPaymentProcessor
    {
        /// <summary>
        /// Performs a PINDEBIT AUTH transaction
        /// </summary>
        /// <param name="paymentData">PINDEBIT payment instructions</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessAuth(PINDEBITPaymentData paymentData,
                                       PaymentSolution paymentSolution,
                                       out SuccessArgs successArgs,
                                       out SPErrorArgs serviceProviderErrors)
        {
            // Null merchant data, an empty service id and zero numbers all mean "use the defaults"
            // in the full overload. The empty id becomes the first PINDEBIT service, and each zero
            // leaves the builder's own value in place.
            ProcessAuth(paymentData, null, paymentSolution, "", 0, 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT REVERSAL transaction
        /// </summary>
        /// <param name="serializedTransaction">Serialized transaction that is being reversed</param>
        /// <param name="diffObject">Top-level data for the transaction that is being reversed</param>
        /// <param name="secureSessionToken">Token returned by the SP for the current secure session</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessReversal(string serializedTransaction,
                                           PinDebitReversalFromAuth diffObject,
                                           string secureSessionToken,
                                           PaymentSolution paymentSolution,
                                           out SuccessArgs successArgs,
                                           out SPErrorArgs serviceProviderErrors
                                           )
        {
            // Forwards with no merchant data, an empty service id and zero numbers, so the
            // reversal keeps what BuildReversalTransaction and the action builder set. The secure
            // session token is still passed on and is attached only when it is not empty.
            ProcessReversal(serializedTransaction, diffObject, secureSessionToken, null, paymentSolution, "", 0, 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT RETURN transaction
        /// </summary>
        /// <param name="paymentData">PINDEBIT payment instructions</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessReturn(PINDEBITPaymentData paymentData,
                                         PaymentSolution paymentSolution,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // Forwards to the full RETURN overload that builds a fresh return from payment data.
            // It is not tied to an earlier authorization.
            ProcessReturn(paymentData, null, paymentSolution, "", 0, 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT RETURN transaction
        /// </summary>
        /// <param name="serializedTransaction">Serialized transaction the DIFF is for</param>
        /// <param name="diffObject">Top-level data for the transaction that is being returned</param>
        /// <param name="secureSessionToken">Token returned by the SP for the current secure session</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessReturn(string serializedTransaction,
                                         PinDebitReturnFromAuth diffObject,
                                         string secureSessionToken,
                                         PaymentSolution paymentSolution,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors
                                         )
        {
            // Forwards to the full diff-based RETURN overload, which needs the serialized original
            // authorization. Zeros and an empty service id keep the built defaults.
            ProcessReturn(serializedTransaction, diffObject, secureSessionToken, null, paymentSolution, "", 0, 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT BalInq transaction
        /// </summary>
        /// <param name="paymentData">PINDEBIT payment instructions</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessBalInq(PINDEBITPaymentData paymentData,
                                         PaymentSolution paymentSolution,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // The balance inquiry overload takes no debit item number, so only two zero sequence
            // numbers are passed here, not three.
            ProcessBalInq(paymentData, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT AUTH transaction
        /// </summary>
        /// <param name="paymentData">PINDEBIT payment instructions</param>
        /// <param name="merchantData">Merchant instruction data</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="ippfServiceId">SocketId associated with the PMI application.</param>
        /// <param name="txnSequenceNumber">Transaction Sequence Number</param>
        /// <param name="ptlsSequenceNumber">PTLS Header Sequence Number</param>
        /// <param name="debitItemNum">Debit Item Number to use for this transaction</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessAuth(PINDEBITPaymentData paymentData,
                                       PINDEBITAUTHMerchantData merchantData,
                                       PaymentSolution paymentSolution,
                                       string ippfServiceId,
                                       long txnSequenceNumber,
                                       long ptlsSequenceNumber,
                                       long debitItemNum,
                                       out SuccessArgs successArgs,
                                       out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(paymentData, paymentSolution);
            // The out parameters get values here so that they are assigned on every path.
            // ProcessTransaction sets them again, first to null and then to a filled success or
            // error object.
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // Only ECOMMERCE and MOTO are rejected. An IndustryType of NOT_SET passes, and the
            // builder then keeps the merchant data's own industry type.
            if (!IsIndustryTypeSupported(paymentData)) throw new SecurePaymentsIndustryTypeNotSupportedException("PINDEBIT does not support Ecommerce or MOTO Industry types");
            // The support check may run with an empty ippfServiceId. TransactionTypeSupported
            // resolves it to the first PINDEBIT service in the same way as the next step, so both
            // look at the same service.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "AUTH")) throw new SecurePaymentsTxnTypeNotSupportedException("PINDEBIT AUTH is not supported by this service provider");

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                // GetFirstServiceId throws a plain Exception when no PINDEBIT service is
                // configured, so the request is never built in that case.
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // The builder already consumed a debit item number from settings and stamped the
            // transaction time. It also applied the batch id rules, which can throw
            // ArgumentNullException for a missing BatchId.
            PinDebitAuth pindebitAuth = BuildAuthTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);

            // Zero means "not supplied". Any other value replaces the transaction sequence number
            // the action builder put into TxnData.
            if (txnSequenceNumber != 0)
                pindebitAuth.Request.TxnData.SeqNum = txnSequenceNumber;

            // This is the PTLS header sequence number, which is separate from the TxnData sequence
            // number above. It is replaced only when the caller passes a non-zero value.
            if (ptlsSequenceNumber != 0)
                pindebitAuth.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // DebitItemNum is a string in the request. For example, debitItemNum 42 replaces the
            // value drawn from GetNextItemNumber with "42", but the settings call has already been
            // made.
            if (debitItemNum != 0)
                pindebitAuth.Request.TxnData.DebitItemNum = debitItemNum.ToString();

            // The socket transaction id passed on is the caller's TransactionId, which
            // BuildAuthTransaction copied into TxnData. It ends up in SuccessArgs.SocketTxnId.
            ProcessTransaction(pindebitAuth, pindebitAuth.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT REVERSAL transaction
        /// </summary>
        /// <param name="serializedTransaction">Serialized transaction that is being reversed</param>
        /// <param name="diffObject">Top-level data for the transaction that is being reversed</param>
        /// <param name="secureSessionToken">Token returned by the SP for the current secure session</param>
        /// <param name="merchantData">Merchant instruction data</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="ippfServiceId">SocketId associated with the PMI application.</param>
        /// <param name="txnSequenceNumber">Transaction Sequence Number</param>
        /// <param name="ptlsSequenceNumber">PTLS Header Sequence Number</param>
        /// <param name="debitItemNum">Debit Item Number to use for this transaction</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessReversal(string serializedTransaction,
                                           PinDebitReversalFromAuth diffObject,
                                           string secureSessionToken,
                                           PINDEBITREVERSALMerchantData merchantData,
                                           PaymentSolution paymentSolution,
                                           string ippfServiceId,
                                           long txnSequenceNumber,
                                           long ptlsSequenceNumber,
                                           long debitItemNum,
                                           out SuccessArgs successArgs,
                                           out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // Declared outside the try block so that the deserialized transaction is still in
            // scope after the catch.
            ActionBase transaction = null;

            // Support is checked before parsing, so a provider that does not allow reversals fails
            // without touching serializedTransaction.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "REVERSAL")) throw new SecurePaymentsTxnTypeNotSupportedException("PINDEBIT REVERSAL is not supported by this service provider");

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml and Deserialize both run inside the try. Malformed XML and an
                // unrecognised document end in the same exception below.
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                // Every failure from parsing or deserializing is replaced by
                // SecurePaymentsDeserializationException, and the original exception is not
                // attached.
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // Only an authorization can be reversed here. Any other deserialized transaction type
            // is rejected after parsing, in the else branch.
            if (transaction is PinDebitAuth)
            {
                // The builder derives the reversal from the original authorization.
                // BuildReversalTransaction then decides, from the service configuration, whether
                // to target the original by id or to resend card details.
                PinDebitReversalFromPinDebitAuth pindebitReversal = BuildReversalTransaction((PinDebitAuth)transaction, diffObject, paymentSolution, ippfServiceId);

                // When given, merchantData replaces the whole MerchantData object that the builder
                // produced, not single fields of it.
                if (merchantData != null)
                {
                    pindebitReversal.PinDebitReversal.Request.MerchantData = merchantData;
                }

                // The request that is finally sent is the nested PinDebitReversal, so overrides go
                // there rather than onto the wrapper.
                if (txnSequenceNumber != 0)
                    pindebitReversal.PinDebitReversal.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    pindebitReversal.PinDebitReversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                if (debitItemNum != 0)
                    pindebitReversal.PinDebitReversal.Request.TxnData.DebitItemNum = debitItemNum.ToString();

                // A non-empty token becomes a new Addendum carrying an unencrypted UserCred token.
                // This replaces any Addendum the builder may have created.
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    pindebitReversal.PinDebitReversal.Request.Addendum = new Addendum();
                    pindebitReversal.PinDebitReversal.Request.Addendum.UserCred = new UserCred();
                    pindebitReversal.PinDebitReversal.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    pindebitReversal.PinDebitReversal.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }

                // The socket transaction id passed on comes from the nested request's TxnData,
                // which is the value that is reported back in SuccessArgs.
                ProcessTransaction(pindebitReversal.PinDebitReversal, pindebitReversal.PinDebitReversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process REVERSAL as this transaction type is not a PinDebit AUTH.");
            }
        }


        /// <summary>
        /// Performs a PINDEBIT RETURN transaction
        /// </summary>
        /// <param name="paymentData">PINDEBIT payment instructions</param>
        /// <param name="merchantData">Merchant instruction data</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="ippfServiceId">SocketId associated with the PMI application.</param>
        /// <param name="txnSequenceNumber">Transaction Sequence Number</param>
        /// <param name="ptlsSequenceNumber">PTLS Header Sequence Number</param>
        /// <param name="debitItemNum">Debit Item Number to use for this transaction</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessReturn(PINDEBITPaymentData paymentData,
                                         PINDEBITRETURNMerchantData merchantData,
                                         PaymentSolution paymentSolution,
                                         string ippfServiceId,
                                         long txnSequenceNumber,
                                         long ptlsSequenceNumber,
                                         long debitItemNum,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // Same checks as the authorization path. This overload builds a stand-alone return
            // from payment data instead of deriving it from an earlier authorization.
            Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!IsIndustryTypeSupported(paymentData)) throw new SecurePaymentsIndustryTypeNotSupportedException("PINDEBIT does not support Ecommerce or MOTO Industry types");
            // The RETURN support check uses the same service resolution as the authorization path.
            // An empty id means the first PINDEBIT service.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "RETURN")) throw new SecurePaymentsTxnTypeNotSupportedException("PINDEBIT RETURN is not supported by this service provider");

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // BuildReturnTransaction draws a debit item number from settings and applies the batch
            // id rules before the overrides below.
            PinDebitReturn pindebitReturn = BuildReturnTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);

            if (txnSequenceNumber != 0)
                pindebitReturn.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                pindebitReturn.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // For example, a caller value of 7 sets DebitItemNum to "7", replacing the number that
            // was drawn from settings during the build.
            if (debitItemNum != 0)
                pindebitReturn.Request.TxnData.DebitItemNum = debitItemNum.ToString();

            // The fresh return travels through the same send-and-read path as an authorization.
            // This includes the card data token extraction, which ProcessTransaction does for
            // PinDebitReturn.
            ProcessTransaction(pindebitReturn, pindebitReturn.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs a PINDEBIT RETURN transaction
        /// </summary>
        /// <param name="serializedTransaction">Serialized transaction the DIFF is for</param>
        /// <param name="diffObject">Top-level data for the transaction that is being returned</param>
        /// <param name="secureSessionToken">Token returned by the SP for the current secure session</param>
        /// <param name="merchantData">Merchant instruction data</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="ippfServiceId">SocketId associated with the PMI application.</param>
        /// <param name="txnSequenceNumber">Transaction Sequence Number</param>
        /// <param name="ptlsSequenceNumber">PTLS Header Sequence Number</param>
        /// <param name="debitItemNum">Debit Item Number to use for this transaction</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessReturn(string serializedTransaction,
                                         PinDebitReturnFromAuth diffObject,
                                         string secureSessionToken,
                                         PINDEBITRETURNMerchantData merchantData,
                                         PaymentSolution paymentSolution,
                                         string ippfServiceId,
                                         long txnSequenceNumber,
                                         long ptlsSequenceNumber,
                                         long debitItemNum,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // This mirrors the reversal overload but uses PinDebitReturnFromAuth data and the
            // return-specific configuration checks inside BuildReturnTransaction.
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            ActionBase transaction = null;

            // This check happens before deserializing. BuildReturnTransaction can still refuse
            // later when the service requires returns to be offline transactions.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "RETURN")) throw new SecurePaymentsTxnTypeNotSupportedException("PINDEBIT RETURN is not supported by this service provider");

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                // Parsing or deserialization failures of any kind surface as
                // SecurePaymentsDeserializationException from the catch below.
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // A return can only be derived from a PinDebitAuth. For example, a serialized balance
            // inquiry is parsed successfully and then rejected here.
            if (transaction is PinDebitAuth)
            {
                // The builder works from the deserialized authorization. Its request and, for
                // ALTERNATIVE id support, its response data are read inside
                // BuildReturnTransaction.
                PinDebitReturnFromPinDebitAuth pindebitReturn = BuildReturnTransaction((PinDebitAuth)transaction, diffObject, paymentSolution, ippfServiceId);

                if (merchantData != null)
                {
                    // merchantData replaces the entire MerchantData of the nested return request
                    // only when it is supplied.
                    pindebitReturn.PinDebitReturn.Request.MerchantData = merchantData;
                }

                if (txnSequenceNumber != 0)
                    pindebitReturn.PinDebitReturn.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    pindebitReturn.PinDebitReturn.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                if (debitItemNum != 0)
                    pindebitReturn.PinDebitReturn.Request.TxnData.DebitItemNum = debitItemNum.ToString();

                // The session token is attached the same way as for reversals, as a fresh Addendum
                // with an unencrypted UserCred token.
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    pindebitReturn.PinDebitReturn.Request.Addendum = new Addendum();
                    pindebitReturn.PinDebitReturn.Request.Addendum.UserCred = new UserCred();
                    pindebitReturn.PinDebitReturn.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    pindebitReturn.PinDebitReturn.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }

                // The nested PinDebitReturn is what is sent and reported. Its TxnData.SocketTxnId
                // is the diff object's id, set by BuildReturnTransaction.
                ProcessTransaction(pindebitReturn.PinDebitReturn, pindebitReturn.PinDebitReturn.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process RETURN as this transaction type is not a PinDebit AUTH.");
            }
        }


        /// <summary>
        /// Performs a PINDEBIT BalInq transaction
        /// </summary>
        /// <param name="paymentData">PINDEBIT payment instructions</param>
        /// <param name="merchantData">Merchant instruction data</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="ippfServiceId">SocketId associated with the PMI application.</param>
        /// <param name="txnSequenceNumber">Transaction Sequence Number</param>
        /// <param name="ptlsSequenceNumber">PTLS Header Sequence Number</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessBalInq(PINDEBITPaymentData paymentData,
                                         PINDEBITBALINQMerchantData merchantData,
                                         PaymentSolution paymentSolution,
                                         string ippfServiceId,
                                         long txnSequenceNumber,
                                         long ptlsSequenceNumber,
                                         out SuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // Same validation as AUTH and RETURN, but this path has no debit item number parameter
            // and its builder does not set DebitItemNum.
            Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!IsIndustryTypeSupported(paymentData)) throw new SecurePaymentsIndustryTypeNotSupportedException("PINDEBIT does not support Ecommerce or MOTO Industry types");
            // The type string passed to the service is "BALINQ", which differs from the method's
            // BalInq spelling.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BALINQ")) throw new SecurePaymentsTxnTypeNotSupportedException("PINDEBIT BALINQ is not supported by this service provider");

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            // The balance inquiry request sets no amount. It carries card, tender, batch and
            // currency data.
            PinDebitBalanceInquiry balInqTransaction = BuildBalInqTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);

            if (txnSequenceNumber != 0)
                balInqTransaction.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                balInqTransaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // Balance inquiries also get a card data token and card type extracted in
            // ProcessTransaction, but not the PAN or expiration.
            ProcessTransaction(balInqTransaction, balInqTransaction.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }



        /// <summary>
        /// Returns a boolean value as to whether the specified IPPF SocketId supports a given transaction type.
        /// </summary>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="ippfServiceId">SocketID to inspect</param>
        /// <param name="transactionType">PINDEBIT transaction type to evaluate</param>
        /// <returns>True or False</returns>
        public static bool TransactionTypeSupported(PaymentSolution paymentSolution, string ippfServiceId, string transactionType)
        {
            // The parameter is copied into a local so that an empty id can be resolved without
            // changing what the caller passed.
            string macServiceId = ippfServiceId;

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                macServiceId = GetFirstServiceId(paymentSolution);
            }

            // Only the first service returned for the id is consulted. If none matches, indexing
            // the empty List throws ArgumentOutOfRangeException instead of returning false.
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(macServiceId)[0].IsSupported("PINDEBIT", transactionType);
        }

        /// <summary>
        /// Returns data rules keyed by PINDEBITPaymentData property name, or "Property.Field" when
        /// the attribute names a Field, for one transaction type and industry type. A null
        /// paymentSolution, or no PINDEBIT service, gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, DataRule> GetDataRules(string txnType, string industryType, PaymentSolution paymentSolution)
        {
            Dictionary<string, DataRule> dataRulesDictionary = new Dictionary<string, DataRule>();

            if (paymentSolution != null)
            {
                string ippfServiceId;

                try
                {
                    // When no PINDEBIT service exists, GetFirstServiceId throws. The empty catch
                    // turns that into an empty result instead of an error.
                    ippfServiceId = GetFirstServiceId(paymentSolution);
                }
                catch { return dataRulesDictionary; }

                // The service's rules are keyed by an attribute's RootAggregate concatenated with
                // its XPath, so the lookup below builds the key the same way.
                Dictionary<string, DataRule> dataRules = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].GetClassTypeDataRules("PINDEBIT", txnType);

                // The instance exists only so that its type can be reflected over. Its property
                // values are never read.
                PINDEBITPaymentData paymentData = new PINDEBITPaymentData();
                System.Reflection.PropertyInfo[] props = paymentData.GetType().GetProperties();

                foreach (System.Reflection.PropertyInfo prop in props)
                {
                    // A property can carry several PaymentAttribute instances, for example one per
                    // industry type, and each is considered on its own.
                    object[] attrs = prop.GetCustomAttributes(false);
                    foreach (object attr in attrs)
                    {
                        if (attr is PaymentAttribute)
                        {
                            string txnTypeScope = ((PaymentAttribute)attr).TxnTypeScope;
                            // TxnTypeScope is a pipe-separated list whose whole entries match.
                            // For example, the scope "AUTH|RETURN|" matches the txnType "RETURN".
                            if (("|" + txnTypeScope + "|").Contains("|" + txnType + "|"))
                            {
                                // Attributes whose combined key has no rule in the service
                                // configuration are skipped, so the result only holds rules the
                                // service defines.
                                if (dataRules.ContainsKey(((PaymentAttribute)attr).RootAggregate + ((PaymentAttribute)attr).XPath))
                                {
                                    DataRule dataRule = dataRules[((PaymentAttribute)attr).RootAggregate + ((PaymentAttribute)attr).XPath];
                                    // An attribute with an empty IndustryType applies to every
                                    // industry. A non-empty one must equal the requested
                                    // industryType exactly, or the attribute is skipped.
                                    if (!string.IsNullOrEmpty(((PaymentAttribute)attr).IndustryType))
                                    {
                                        if (((PaymentAttribute)attr).IndustryType != industryType)
                                            continue;
                                    }

                                    // Dictionary.Add throws ArgumentException on a duplicate key.
                                    // Two matching attributes on one property with the same Field,
                                    // or both without a Field, would therefore end the call with
                                    // an exception.
                                    if (string.IsNullOrEmpty(((PaymentAttribute)attr).Field))
                                        dataRulesDictionary.Add(prop.Name, dataRule);
                                    else
                                        dataRulesDictionary.Add(prop.Name + "." + ((PaymentAttribute)attr).Field, dataRule);
                                }
                            }
                        }
                    }
                }
            }

            return dataRulesDictionary;
        }

        /// <summary>
        /// Groups validation errors by the PINDEBITPaymentData property whose PaymentAttribute
        /// XPath matches the error's location. When no property matches, the errors are grouped by
        /// the rebuilt XPath text itself. A null result gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<ValidationError>> CreateValidationDictionary(ValidationResult errors)
        {
            Dictionary<string, List<ValidationError>> validationDictionary = new Dictionary<string, List<ValidationError>>();

            if (errors != null)
            {
                for (int x = 0; x < errors.Count; x++)
                {
                    bool foundNamespace = false;
                    // Errors with no RuleLocationKey are dropped, because they cannot be mapped to
                    // a field or a path.
                    if (errors[x].RuleLocationKey != null)
                    {
                        LocationKey.Node[] nodes = errors[x].RuleLocationKey.ToArray();

                        // A colon in the first node's element name is taken to mean the names
                        // already carry a namespace prefix. This decides both the starting node
                        // and whether "ppbcp:" is added.
                        if (nodes[0].Element.Contains(":"))
                            foundNamespace = true;


                        string xpath = "";

                        // Unprefixed paths skip one leading node and prefixed paths skip two. For
                        // example, unprefixed nodes X, TxnData, Amt give
                        // "/ppbcp:TxnData/ppbcp:Amt", while prefixed nodes a:X, a:Y, a:TxnData
                        // give "/a:TxnData".
                        int startFrom = 1;
                        if (foundNamespace)
                            startFrom = 2;

                        for (int i = startFrom; i < nodes.Length; i++)
                        {
                            if (!foundNamespace)
                                xpath = xpath + "/ppbcp:" + nodes[i].Element;
                            else
                                xpath = xpath + "/" + nodes[i].Element;
                        }

                        string fieldName = "";
                        // Reflection over the payment data type finds which property declares the
                        // rebuilt XPath. Only XPath is compared; RootAggregate plays no part in
                        // this match.
                        PINDEBITPaymentData paymentData = new PINDEBITPaymentData();
                        System.Reflection.PropertyInfo[] props = paymentData.GetType().GetProperties();

                        foreach (System.Reflection.PropertyInfo prop in props)
                        {
                            object[] attrs = prop.GetCustomAttributes(false);
                            foreach (object attr in attrs)
                            {
                                if (attr is PaymentAttribute)
                                {
                                    if (((PaymentAttribute)attr).XPath.Equals(xpath))
                                    {
                                        fieldName = prop.Name;
                                        // The break leaves only the attribute loop. The property
                                        // loop goes on, so if several properties declare the same
                                        // XPath, the last one found names the group.
                                        break;
                                    }
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            // Errors for the same field accumulate in one list, in the order they
                            // appear in the ValidationResult.
                            if (validationDictionary.ContainsKey(fieldName))
                                validationDictionary[fieldName].Add(errors[x]);
                            else
                            {
                                List<ValidationError> validationErrors = new List<ValidationError>();
                                validationErrors.Add(errors[x]);
                                validationDictionary.Add(fieldName, validationErrors);
                            }
                        }
                        else
                        {
                            // Unmatched errors are keyed by the rebuilt path, so callers can see
                            // both property names and raw XPath strings as keys.
                            if (validationDictionary.ContainsKey(xpath))
                            {
                                validationDictionary[xpath].Add(errors[x]);
                            }
                            else
                            {
                                List<ValidationError> validationErrors = new List<ValidationError>();
                                validationErrors.Add(errors[x]);
                                validationDictionary.Add(xpath, validationErrors);
                            }
                        }
                    }
                }
            }

            return validationDictionary;
        }

        /// <summary>
        /// Rebuilds a PINDEBITPaymentData from a serialized authorization. It copies industry type,
        /// entry mode, card fields, transaction id, amount, currency, ACI and retail or restaurant
        /// data. Track data, batch id, key serial number and tokens are not copied back.
        /// </summary>
        public static PINDEBITPaymentData SetPaymentDataFields(string serializedTransaction)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serializedTransaction);
            // The direct cast throws InvalidCastException when the serialized transaction is not a
            // PinDebitAuth. LoadXml errors are not caught here either.
            PinDebitAuth loadedTransaction = (PinDebitAuth)ActionBase.Deserialize(xmlDoc);

            PINDEBITPaymentData paymentData = new PINDEBITPaymentData();
            paymentData.IndustryType = loadedTransaction.Request.MerchantData.IndustryType;
            paymentData.POSEntryMode = loadedTransaction.Request.TenderData.POSEntryMode;

            // Card fields are copied only when the request held CardData. Otherwise CardType, PAN
            // and Expiration stay at their defaults.
            if (loadedTransaction.Request.TenderData.CardData != null)
            {
                paymentData.CardType = loadedTransaction.Request.TenderData.CardData.CardType;
                paymentData.PAN = loadedTransaction.Request.TenderData.CardData.PAN;
                paymentData.Expiration = loadedTransaction.Request.TenderData.CardData.Expire;
            }

            paymentData.TransactionId = loadedTransaction.Request.TxnData.SocketTxnId;
            paymentData.Amt = loadedTransaction.Request.TxnData.Amt;
            paymentData.CurrencyCode = loadedTransaction.Request.TxnData.CurrencyCode;
            paymentData.ReqACI = loadedTransaction.Request.TxnData.ReqACI;

            // TxnData.Item holds at most one industry block. Its runtime type decides whether
            // RetailData or RestaurantData is filled, and any other type leaves both empty.
            if (loadedTransaction.Request.TxnData.Item is RetailData)
            {
                paymentData.RetailData = loadedTransaction.Request.TxnData.RetailData;
            }
            else if (loadedTransaction.Request.TxnData.Item is RestaurantData)
            {
                paymentData.RestaurantData = loadedTransaction.Request.TxnData.RestaurantData;
            }
            return paymentData;
        }

        public static string GetBINLookup(string strPAN, PaymentSolution paymentSolution)
        {
            // A pass-through to Utilities.GetBINLookup, which takes the payment solution first and
            // the PAN second.
            return Utilities.GetBINLookup(paymentSolution, strPAN);
        }

        public static ResponseBase GetResponseBase(string serializedTransaction)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serializedTransaction);
            // Any serialized transaction type is accepted here, unlike SetPaymentDataFields, which
            // insists on an authorization.
            ActionBase loadedTransaction = ActionBase.Deserialize(xmlDoc);
            object response = null;

            // ActionBase does not expose Response, so the public instance property is read by name
            // through reflection. A type without that property makes InvokeMember throw, and a
            // non-ResponseBase value makes the cast throw.
            response = loadedTransaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, loadedTransaction, null);

            return (ResponseBase)response;
        }

        public static bool IsPinDebitSupported(PaymentSolution paymentSolution)
        {
            // PIN debit counts as supported as soon as at least one PINDEBIT service is
            // configured, whatever transaction types it allows.
            List<Service> macService = paymentSolution.ApplicationSession.Settings.GetServices("PINDEBIT");

            if (macService.Count == 0)
            {
                return false;
            }
            else
                return true;
        }

        #region Private Methods

        /// <summary>
        /// The order of steps matters. Caller merchantData replaces the builder's first, then a set
        /// IndustryType overrides it, and the final MerchantData.IndustryType decides which
        /// industry block is attached further down.
        /// </summary>
        private static PinDebitAuth BuildAuthTransaction(PINDEBITPaymentData paymentData, PINDEBITAUTHMerchantData merchantData,
                                                         PaymentSolution paymentSolution, string ippfServiceId)
        {
            PinDebitAuth pindebitAuth = paymentSolution.ApplicationSession.GetPinDebitActionBuilder(ippfServiceId).BuildAuth();

            if (merchantData != null)
                pindebitAuth.Request.MerchantData = merchantData;

            if (paymentData.IndustryType != IndustryType.NOT_SET)
                pindebitAuth.Request.MerchantData.IndustryType = paymentData.IndustryType;

            // Card data is always rebuilt from the payment data with the CVDATAPROVIDED indicator,
            // replacing any CardData the builder produced.
            pindebitAuth.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.CardHolderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, CVDataInd.CVDATAPROVIDED, false, null);

            pindebitAuth.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;
            pindebitAuth.Request.TenderData.AcctType = paymentData.AcctType;
            pindebitAuth.Request.TenderData.CardholderId = paymentData.CardholderId;
            pindebitAuth.Request.TenderData.KeySerialNum = paymentData.KeySerialNum;
            pindebitAuth.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            pindebitAuth.Request.TxnData.TxnCode = TypeTxnCode.AUTH;
            // The transaction time is the local clock at build time, not a value supplied by the
            // caller.
            pindebitAuth.Request.TxnData.TxnDateTime = DateTime.Now;
            pindebitAuth.Request.TxnData.Amt = paymentData.Amt;
            pindebitAuth.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;
            pindebitAuth.Request.TxnData.ReqACI = paymentData.ReqACI;

            // When the service needs batch ids, an empty BatchId throws ArgumentNullException. The
            // message points to the BATCHOPEN response when batches are opened explicitly, and to
            // GetNextBatchId otherwise. When no batch id is needed, BatchId is not sent.
            if (IsBatchIdRequired(paymentSolution, ippfServiceId))
            {
                if (IsBatchOpenRequired(paymentSolution, ippfServiceId))
                {
                    if (String.IsNullOrEmpty(paymentData.BatchId))
                        throw new ArgumentNullException(paymentData.BatchId, "Batch ID cannot be null.  Batch ID should be obtained from response of BATCHOPEN transaction");
                }
                else
                {
                    if (String.IsNullOrEmpty(paymentData.BatchId))
                        throw new ArgumentNullException(paymentData.BatchId, "Batch ID cannot be null.  Batch ID should be obtained from GetNextBatchId() ");
                }
                pindebitAuth.Request.TxnData.BatchId = paymentData.BatchId;
            }

            pindebitAuth.Request.TxnData.InvNum = paymentData.InvNum;
            // GetNextItemNumber is called on every build, even when ProcessAuth later replaces
            // DebitItemNum with a non-zero caller value.
            pindebitAuth.Request.TxnData.DebitItemNum = paymentSolution.ApplicationSession.Settings.GetNextItemNumber(ippfServiceId).ToString();

            // Only RETAIL and RESTAURANT attach industry data and mark the customer as present.
            // Any other industry type sends neither.
            if (pindebitAuth.Request.MerchantData.IndustryType == IndustryType.RETAIL)
            {
                pindebitAuth.Request.TxnData.RetailData = paymentData.RetailData;
                pindebitAuth.Request.TxnData.CustPresentFlag = CustPresentFlag.PRESENT;
            }
            else if (pindebitAuth.Request.MerchantData.IndustryType == IndustryType.RESTAURANT)
            {
                pindebitAuth.Request.TxnData.RestaurantData = paymentData.RestaurantData;
                pindebitAuth.Request.TxnData.CustPresentFlag = CustPresentFlag.PRESENT;
            }

            if (paymentData.ReportingData != null)
            {
                // ReportingData is copied into a new instance from its Comment, Desc and Ref, so
                // the request does not share the caller's object.
                pindebitAuth.Request.TxnData.ReportingData = new ReportingData(paymentData.ReportingData.Comment, paymentData.ReportingData.Desc, paymentData.ReportingData.Ref);
            }

            // A logon token from the payment data is sent as an unencrypted UserCred token in a
            // new Addendum.
            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                pindebitAuth.Request.Addendum = new Addendum();
                pindebitAuth.Request.Addendum.UserCred = new UserCred();
                pindebitAuth.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                pindebitAuth.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            if (!String.IsNullOrEmpty(paymentData.OrderId))
            {
                // Here the Order is created with false as its second argument, while the other
                // builders pass true.
                pindebitAuth.Request.TxnData.Order = new Order(paymentData.OrderId, false);
            }

            return pindebitAuth;
        }

        /// <summary>
        /// Derives a reversal from an authorization. How the original is identified follows the
        /// service's Reversal transaction id support: by socket id, by processor id, or by
        /// resending card details.
        /// </summary>
        private static PinDebitReversalFromPinDebitAuth BuildReversalTransaction(PinDebitAuth pindebitAuth, PinDebitReversalFromAuth diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            PinDebitReversalFromPinDebitAuth pindebitReversal = paymentSolution.ApplicationSession.GetPinDebitActionBuilder(ippfServiceId).BuildPinDebitReversal(pindebitAuth);

            // The reversal gets its own socket id from the diff object. The original's id is used
            // only as TargetTxnId in the id-based cases.
            pindebitReversal.SocketTxnId = diffObject.SocketTxnId;
            pindebitReversal.TxnDateTime = DateTime.Now;

            // Only the first service matching ippfServiceId supplies the configuration. An empty
            // match list throws on the index.
            Service macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            switch (macService.BankcardConfiguration.TransactionSupport.TransactionTypes.Reversal)
            {
                // In the id-based cases the original is targeted by id, and card data is blanked:
                // the token is cleared, CardData is emptied and the entry mode is set to NOT_SET.
                case TypeTxnIdSupport.REQUIRED:
                    pindebitReversal.TargetTxnId = pindebitAuth.Request.TxnData.SocketTxnId;
                    pindebitReversal.PinDebitReversal.Request.TenderData.CardDataToken = null;
                    pindebitReversal.PinDebitReversal.Request.TenderData.CardData = new CardData();
                    pindebitReversal.PinDebitReversal.Request.TenderData.POSEntryMode = POSEntryMode.NOT_SET;
                    break;
                case TypeTxnIdSupport.ALTERNATIVE:
                    // ALTERNATIVE targets the processor's ProcTxnId from the original's success
                    // response, so the serialized authorization must include that response data.
                    pindebitReversal.TargetTxnId = pindebitAuth.Response.SuccessRespData.ProcTxnId;
                    pindebitReversal.PinDebitReversal.Request.TenderData.CardDataToken = null;
                    pindebitReversal.PinDebitReversal.Request.TenderData.CardData = new CardData();
                    pindebitReversal.PinDebitReversal.Request.TenderData.POSEntryMode = POSEntryMode.NOT_SET;
                    break;
                // Without id support no TargetTxnId is set. Card details, entry mode, cardholder
                // id and key serial number are taken from the diff object instead.
                case TypeTxnIdSupport.NOT_SUPPORTED:
                    pindebitReversal.PinDebitReversal.Request.TenderData.CardDataToken = null;
                    pindebitReversal.PinDebitReversal.Request.TenderData.CardData = new CardData(diffObject.CardType, diffObject.CardHolderName, diffObject.TrackData, diffObject.PAN, diffObject.Expiration, CVDataInd.CVDATAPROVIDED, false, null);
                    pindebitReversal.PinDebitReversal.Request.TenderData.POSEntryMode = diffObject.POSEntryMode;
                    pindebitReversal.CardholderId = diffObject.CardholderId;
                    pindebitReversal.KeySerialNum = diffObject.KeySerialNum;
                    break;
            }

            // An order on the original authorization is carried over by its Id, created with true
            // as the second argument.
            if (pindebitAuth.Request.TxnData.Order != null)
            {
                pindebitReversal.PinDebitReversal.Request.TxnData.Order = new Order(pindebitAuth.Request.TxnData.Order.Id, true);
            }

            pindebitReversal.ReversalReason = diffObject.ReversalReason;
            return pindebitReversal;
        }

        /// <summary>
        /// Builds a stand-alone return from payment data with the same merchant and industry
        /// override order as the authorization builder. Card data, tender details, batch id, item
        /// number, amount and optional token and order are filled in.
        /// </summary>
        private static PinDebitReturn BuildReturnTransaction(PINDEBITPaymentData paymentData,
                                                             PINDEBITRETURNMerchantData merchantData,
                                                             PaymentSolution paymentSolution, string ippfServiceId)
        {
            PinDebitReturn pindebitReturn = paymentSolution.ApplicationSession.GetPinDebitActionBuilder(ippfServiceId).BuildReturn();

            if (merchantData != null)
                pindebitReturn.Request.MerchantData = merchantData;

            if (paymentData.IndustryType != IndustryType.NOT_SET)
                pindebitReturn.Request.MerchantData.IndustryType = paymentData.IndustryType;

            pindebitReturn.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;
            pindebitReturn.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.CardHolderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, CVDataInd.CVDATAPROVIDED, false, null);
            pindebitReturn.Request.TenderData.AcctType = paymentData.AcctType;
            pindebitReturn.Request.TenderData.KeySerialNum = paymentData.KeySerialNum;
            pindebitReturn.Request.TenderData.CardholderId = paymentData.CardholderId;
            pindebitReturn.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            pindebitReturn.Request.TxnData.TxnCode = TypeTxnCode.RETURN;
            pindebitReturn.Request.TxnData.TxnDateTime = DateTime.Now;

            // Same batch rule as for authorizations: a required batch id must be present, and the
            // message tells the caller where it should come from.
            if (IsBatchIdRequired(paymentSolution, ippfServiceId))
            {
                if (IsBatchOpenRequired(paymentSolution, ippfServiceId))
                {
                    if (String.IsNullOrEmpty(paymentData.BatchId))
                        throw new ArgumentNullException(paymentData.BatchId, "Batch ID cannot be null.  Batch ID should be obtained from response of BATCHOPEN transaction");
                }
                else
                {
                    if (String.IsNullOrEmpty(paymentData.BatchId))
                        throw new ArgumentNullException(paymentData.BatchId, "Batch ID cannot be null.  Batch ID should be obtained from GetNextBatchId() ");
                }

                pindebitReturn.Request.TxnData.BatchId = paymentData.BatchId;
            }

            pindebitReturn.Request.TxnData.DebitItemNum = paymentSolution.ApplicationSession.Settings.GetNextItemNumber(ippfServiceId).ToString();
            // Customer presence is set for every return, so the later RESTAURANT branch does not
            // need to set it again.
            pindebitReturn.Request.TxnData.CustPresentFlag = CustPresentFlag.PRESENT;
            pindebitReturn.Request.TxnData.InvNum = paymentData.InvNum;

            if (paymentData.ReportingData != null)
            {
                pindebitReturn.Request.TxnData.ReportingData = new ReportingData(paymentData.ReportingData.Comment, paymentData.ReportingData.Desc, paymentData.ReportingData.Ref);
            }

            pindebitReturn.Request.TxnData.Amt = paymentData.Amt;
            pindebitReturn.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;
            pindebitReturn.Request.TxnData.ReqACI = paymentData.ReqACI;

            // RETAIL attaches RetailData and RESTAURANT attaches RestaurantData. Other industry
            // types send no industry block.
            if (pindebitReturn.Request.MerchantData.IndustryType == IndustryType.RETAIL)
            {
                pindebitReturn.Request.TxnData.RetailData = paymentData.RetailData;
                pindebitReturn.Request.TxnData.CustPresentFlag = CustPresentFlag.PRESENT;
            }
            else if (pindebitReturn.Request.MerchantData.IndustryType == IndustryType.RESTAURANT)
            {
                pindebitReturn.Request.TxnData.RestaurantData = paymentData.RestaurantData;
            }

            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                pindebitReturn.Request.Addendum = new Addendum();
                pindebitReturn.Request.Addendum.UserCred = new UserCred();
                pindebitReturn.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                pindebitReturn.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            if (!String.IsNullOrEmpty(paymentData.OrderId))
            {
                // Unlike the authorization builder, a return's Order is created with true as its
                // second argument.
                pindebitReturn.Request.TxnData.Order = new Order(paymentData.OrderId, true);
            }

            return pindebitReturn;
        }

        /// <summary>
        /// Derives a return from an authorization. It refuses services whose returns must be
        /// offline transactions, then applies the diff's amount and entry mode and picks how to
        /// identify the original from Return.RequestByTxnId.
        /// </summary>
        private static PinDebitReturnFromPinDebitAuth BuildReturnTransaction(PinDebitAuth pindebitAuth, PinDebitReturnFromAuth diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            PinDebitReturnFromPinDebitAuth pindebitReturn = paymentSolution.ApplicationSession.GetPinDebitActionBuilder(ippfServiceId).BuildPinDebitReturn(pindebitAuth);

            Service macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            // Check return support
            if (macService.BankcardConfiguration.TransactionSupport.TransactionTypes.Return.OfflineTxn == TypeTxnSupport.REQUIRED)
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept RETURN transactions.");
            }

            pindebitReturn.SocketTxnId = diffObject.SocketTxnId;
            pindebitReturn.TxnDateTime = DateTime.Now;

            if (pindebitAuth.Request.TxnData.Order != null)
            {
                pindebitReturn.PinDebitReturn.Request.TxnData.Order = new Order(pindebitAuth.Request.TxnData.Order.Id, true);
            }

            // Only a positive amount replaces the one the builder carried over. For example, Amt 0
            // keeps it, while Amt 25.00 turns the return into a 25.00 return.
            if (diffObject.Amt > 0)
                pindebitReturn.Amt = diffObject.Amt;

            // An entry mode of NOT_SET in the diff leaves the builder's entry mode untouched.
            if (diffObject.POSEntryMode != POSEntryMode.NOT_SET)
                pindebitReturn.POSEntryMode = diffObject.POSEntryMode;

            // Determine by request/response support whether transaction requires tracking/card date stripped or not.
            switch (macService.BankcardConfiguration.TransactionSupport.TransactionTypes.Return.RequestByTxnId)
            {
                // The switch runs after the overrides above, so its assignments to the request's
                // tender data are the last ones made before sending.
                case TypeTxnIdSupport.REQUIRED:
                    pindebitReturn.TargetTxnId = pindebitAuth.Request.TxnData.SocketTxnId;
                    pindebitReturn.PinDebitReturn.Request.TenderData.CardDataToken = null;
                    pindebitReturn.PinDebitReturn.Request.TenderData.CardData = new CardData();
                    pindebitReturn.PinDebitReturn.Request.TenderData.POSEntryMode = POSEntryMode.NOT_SET;
                    break;

                case TypeTxnIdSupport.ALTERNATIVE:
                    pindebitReturn.TargetTxnId = pindebitAuth.Response.SuccessRespData.ProcTxnId;
                    pindebitReturn.PinDebitReturn.Request.TenderData.CardDataToken = null;
                    pindebitReturn.PinDebitReturn.Request.TenderData.CardData = new CardData();
                    pindebitReturn.PinDebitReturn.Request.TenderData.POSEntryMode = POSEntryMode.NOT_SET;
                    break;

                // Without id support the built CardData is kept and only its TrackData is replaced
                // from the diff. This differs from reversal, which builds a whole new CardData.
                case TypeTxnIdSupport.NOT_SUPPORTED:
                    pindebitReturn.PinDebitReturn.Request.TenderData.CardData.TrackData = diffObject.TrackData;
                    break;
            }

            // Cardholder id and key serial number always come from the diff object, whichever id
            // support case was taken.
            pindebitReturn.CardholderId = diffObject.CardholderId;
            pindebitReturn.KeySerialNum = diffObject.KeySerialNum;
            pindebitReturn.TxnCode = TypeTxnCode.RETURN;

            return pindebitReturn;
        }

        /// <summary>
        /// Builds a balance inquiry. It takes card and tender data, batch id, currency and ACI from
        /// the payment data, and it sets no amount and no debit item number.
        /// </summary>
        private static PinDebitBalanceInquiry BuildBalInqTransaction(PINDEBITPaymentData paymentData,
                                                                     PINDEBITBALINQMerchantData merchantData,
                                                                     PaymentSolution paymentSolution, string ippfServiceId)
        {
            PinDebitBalanceInquiry balInqTransaction = paymentSolution.ApplicationSession.GetPinDebitActionBuilder(ippfServiceId).BuildBalanceInquiry();

            if (merchantData != null)
                balInqTransaction.Request.MerchantData = merchantData;

            if (paymentData.IndustryType != IndustryType.NOT_SET)
                balInqTransaction.Request.MerchantData.IndustryType = paymentData.IndustryType;

            balInqTransaction.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;
            balInqTransaction.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.CardHolderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, CVDataInd.CVDATAPROVIDED, false, null);
            // TrackData was already passed to the CardData constructor. Assigning it again here
            // leaves the same value.
            balInqTransaction.Request.TenderData.CardData.TrackData = paymentData.TrackData;
            balInqTransaction.Request.TenderData.KeySerialNum = paymentData.KeySerialNum;
            balInqTransaction.Request.TenderData.CardholderId = paymentData.CardholderId;
            balInqTransaction.Request.TenderData.AcctType = paymentData.AcctType;
            // Same batch rules as for authorizations and returns: a missing BatchId throws before
            // any transaction fields are set.
            if (IsBatchIdRequired(paymentSolution, ippfServiceId))
            {
                if (IsBatchOpenRequired(paymentSolution, ippfServiceId))
                {
                    if (String.IsNullOrEmpty(paymentData.BatchId))
                        throw new ArgumentNullException(paymentData.BatchId, "Batch ID cannot be null.  Batch ID should be obtained from response of BATCHOPEN transaction");
                }
                else
                {
                    if (String.IsNullOrEmpty(paymentData.BatchId))
                        throw new ArgumentNullException(paymentData.BatchId, "Batch ID cannot be null.  Batch ID should be obtained from GetNextBatchId() ");
                }
                balInqTransaction.Request.TxnData.BatchId = paymentData.BatchId;
            }

            balInqTransaction.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            balInqTransaction.Request.TxnData.TxnCode = TypeTxnCode.BALINQ;
            balInqTransaction.Request.TxnData.TxnDateTime = DateTime.Now;
            balInqTransaction.Request.TxnData.CustPresentFlag = CustPresentFlag.PRESENT;
            balInqTransaction.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;
            balInqTransaction.Request.TxnData.ReqACI = paymentData.ReqACI;

            if (paymentData.ReportingData != null)
            {
                // Unlike the auth and return builders, this assigns the caller's ReportingData
                // object itself instead of a copy.
                balInqTransaction.Request.TxnData.ReportingData = paymentData.ReportingData;
            }

            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                balInqTransaction.Request.Addendum = new Addendum();
                balInqTransaction.Request.Addendum.UserCred = new UserCred();
                balInqTransaction.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                balInqTransaction.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }

            if (!String.IsNullOrEmpty(paymentData.OrderId))
            {
                balInqTransaction.Request.TxnData.Order = new Order(paymentData.OrderId, true);
            }

            return balInqTransaction;
        }

        /// <summary>
        /// Sends the built transaction and reads back the result. On an OK response it fills
        /// SuccessArgs; otherwise it fills SPErrorArgs. The other out parameter stays null in both
        /// cases.
        /// </summary>
        private static void ProcessTransaction(ActionBase transaction, string socketTxnId, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            successArgs = null;
            serviceProviderErrors = null;
            // SendTxn runs synchronously from this method's point of view: the response flags and
            // data are read right after it returns.
            paymentSolution.ApplicationSession.SendTxn(transaction);

            if (transaction.IsResponseOk)
            {
                successArgs = new SuccessArgs();
                // The serialized XML holds the whole transaction after sending. Callers can later
                // pass it to ProcessReversal, ProcessReturn, SetPaymentDataFields or
                // GetResponseBase.
                successArgs.Transaction = transaction.Serialize().InnerXml;
                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.EncryptionKey = transaction.EncryptionKeyId;
                successArgs.SocketTxnId = socketTxnId;
                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                successArgs.TxnGUID = transaction.TxnGUID;
                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;

                // Response and SuccessRespData are reached through reflection because ActionBase
                // does not expose them. Each field has its own try, so a missing member skips only
                // that field.
                try
                {
                    object response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (response != null)
                    {
                        object favs = response.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, response, null);
                        if (favs != null)
                        {
                            object approvalCode = favs.GetType().InvokeMember("ApprovalCode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, favs, null);
                            if (approvalCode != null)
                                successArgs.ApprovalCode = approvalCode.ToString();
                        }
                    }
                }
                catch
                {
                }
                // ProcTxnId is read the same way as ApprovalCode. The empty catch leaves ProcTxnId
                // unset when any member in the chain is missing.
                try
                {
                    object response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (response != null)
                    {
                        object favs = response.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, response, null);
                        if (favs != null)
                        {
                            object procTxnId = favs.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, favs, null);
                            if (procTxnId != null)
                                successArgs.ProcTxnId = procTxnId.ToString();
                        }
                    }

                }
                catch
                {
                }
                // A response amount that is not a boxed decimal fails the unboxing cast, and the
                // catch then falls back to the request header's TxnMeta.Amt. A null amount leaves
                // Amt unset without using the fallback.
                try
                {
                    object response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (response != null)
                    {
                        object favs = response.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, response, null);
                        if (favs != null)
                        {
                            object amt = favs.GetType().InvokeMember("Amt", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, favs, null);
                            if (amt != null)
                                successArgs.Amt = (decimal)amt;
                        }
                    }
                }
                catch
                {
                    successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                }

                // The card data token is read only for authorizations, fresh returns and balance
                // inquiries; reversal responses are not searched for one.
                object cardDataToken = null;
                if (transaction is PinDebitAuth || transaction is PinDebitReturn || transaction is PinDebitBalanceInquiry)
                {
                    cardDataToken = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (cardDataToken != null)
                        cardDataToken = cardDataToken.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, cardDataToken, null);
                    if (cardDataToken != null)
                        cardDataToken = cardDataToken.GetType().InvokeMember("CardDataToken", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, cardDataToken, null);
                }
                if (cardDataToken != null)
                    successArgs.OCDSData.Token = cardDataToken.ToString();

                // Card type comes from the request that was sent, not from the response, and it
                // also covers reversals.
                object cardType = null;
                if (transaction is PinDebitAuth || transaction is PinDebitReturn || transaction is PinDebitBalanceInquiry || transaction is PinDebitReversal)
                {
                    cardType = transaction.GetType().InvokeMember("Request", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (cardType != null)
                        cardType = cardType.GetType().InvokeMember("TenderData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, cardType, null);
                    if (cardType != null)
                        cardType = cardType.GetType().InvokeMember("CardData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, cardType, null);
                    if (cardType != null)
                        cardType = cardType.GetType().InvokeMember("CardType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, cardType, null);
                }
                if (cardType != null)
                    successArgs.OCDSData.CardType = cardType.ToString();

                // The PAN text is copied as it stands in the request's CardData into MaskedPAN,
                // for authorizations, reversals and returns but not balance inquiries.
                object pan = null;
                if (transaction is PinDebitAuth || transaction is PinDebitReversal || transaction is PinDebitReturn)
                {
                    pan = transaction.GetType().InvokeMember("Request", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (pan != null)
                        pan = pan.GetType().InvokeMember("TenderData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, pan, null);
                    if (pan != null)
                        pan = pan.GetType().InvokeMember("CardData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, pan, null);
                    if (pan != null)
                        pan = pan.GetType().InvokeMember("PAN", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, pan, null);
                }
                if (pan != null)
                    successArgs.OCDSData.MaskedPAN = pan.ToString();

                // The expiration is read from the request's CardData.Expire for the same three
                // transaction types as the PAN.
                object expirationDate = null;
                if (transaction is PinDebitAuth || transaction is PinDebitReversal || transaction is PinDebitReturn)
                {
                    expirationDate = transaction.GetType().InvokeMember("Request", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (expirationDate != null)
                        expirationDate = expirationDate.GetType().InvokeMember("TenderData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, expirationDate, null);
                    if (expirationDate != null)
                        expirationDate = expirationDate.GetType().InvokeMember("CardData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, expirationDate, null);
                    if (expirationDate != null)
                        expirationDate = expirationDate.GetType().InvokeMember("Expire", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, expirationDate, null);
                }
                if (expirationDate != null)
                    successArgs.OCDSData.ExpirationDate = expirationDate.ToString();
            }
            else
            {
                // On failure the status text, code, key and GUID come from the transaction itself,
                // and the serialized transaction is kept for the caller.
                serviceProviderErrors = new SPErrorArgs();
                serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                serviceProviderErrors.Key = transaction.Key;
                serviceProviderErrors.TxnGuid = transaction.TxnGUID;

                serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;

                try
                {
                    object response = transaction.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, transaction, null);
                    if (response != null)
                    {
                        // ErrorRespData may be null. The socket id read checks for that, but the
                        // ProcTxnId read below does not, and its exception is absorbed by its own
                        // empty catch.
                        object favs = response.GetType().InvokeMember("ErrorRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, response, null);

                        try
                        {
                            if (favs != null)
                            {
                                object socketTxnId2 = favs.GetType().InvokeMember("SocketTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, favs, null);
                                if (socketTxnId2 != null)
                                    serviceProviderErrors.SocketTxnId = socketTxnId2.ToString();
                            }
                        }
                        catch { }

                        try
                        {
                            object processingTxnId = favs.GetType().InvokeMember("ProcTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, favs, null);
                            if (processingTxnId != null)
                                serviceProviderErrors.ProcTxnId = processingTxnId.ToString();
                        }
                        catch { }
                    }

                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns the IppfServiceId of the first configured PINDEBIT service as a string. With
        /// none configured it throws a plain Exception, which callers such as GetDataRules catch.
        /// </summary>
        private static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            List<Service> macServices = paymentSolution.ApplicationSession.Settings.GetServices("PINDEBIT");
            if (macServices != null && macServices.Count > 0)
                return paymentSolution.ApplicationSession.Settings.GetServices("PINDEBIT")[0].IppfServiceId.ToString();
            throw new Exception("PINDEBIT transaction class not supported by this IPPF Socket Id.");
        }

        private static bool IsIndustryTypeSupported(PINDEBITPaymentData paymentData)
        {
            // Any industry type other than ECOMMERCE or MOTO, including NOT_SET, counts as
            // supported.
            if ((paymentData.IndustryType == IndustryType.ECOMMERCE) || (paymentData.IndustryType == IndustryType.MOTO)) return false;
            return true;
        }

        #endregion

        /// <summary>
        /// Performs BATCHOPEN transaction
        /// </summary>
        /// <param name="paymentData">BATCHOPEN payment instructions</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessBatchOpen(BatchOpenPaymentData paymentData,
                                         PaymentSolution paymentSolution,
                                         out BatchOpenSuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // Forwards with no merchant data, an empty service id, which becomes the first
            // PINDEBIT service, and no PTLS sequence number.
            ProcessBatchOpen(paymentData, paymentSolution, null, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Performs BATCHOPEN transaction
        /// </summary>
        /// <param name="paymentData">BATCHOPEN payment instructions</param>
        /// <param name="paymentSolution">Reference to an initialized Payment Solution</param>
        /// <param name="merchantData">Merchant instruction data</param>
        /// <param name="ippfServiceId">The IPPF (Service ID) provided by Secure Payments</param>
        /// <param name="ptlsSequenceNumber">Optional parameter to include a PTLS Sequence Number in the transaction header</param>
        /// <param name="successArgs">Returned success response arguments</param>
        /// <param name="serviceProviderErrors">Returned error response arguments</param>
        public static void ProcessBatchOpen(BatchOpenPaymentData paymentData,
                                         PaymentSolution paymentSolution,
                                         BANKCARDBATCHOPENMerchantData merchantData,
                                         string ippfServiceId,
                                         long ptlsSequenceNumber,
                                         out BatchOpenSuccessArgs successArgs,
                                         out SPErrorArgs serviceProviderErrors)
        {
            // Both out parameters start as null. Exactly one of them is replaced below, depending
            // on IsResponseOk.
            successArgs = null;
            serviceProviderErrors = null;

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }
            // Configuration and builder both come from the first service matching the resolved id.
            // Batch open uses the bankcard action builder, not the PIN debit one.
            BCPConfig configuration = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration;
            BankCardActionBuilder actionBuilder = paymentSolution.ApplicationSession.GetBankCardActionBuilder(ippfServiceId);
            BankCardBatchOpen transaction = actionBuilder.BuildBatchOpen();

            if (merchantData != null)
                transaction.Request.MerchantData = merchantData;

            // The batch date is today's local date with no time part.
            transaction.Request.TxnData.BatchDate = DateTime.Today;
            transaction.Request.TxnData.SocketTxnId = paymentData.SocketTxnId;

            // AcquirerId is sent only when the service's settlement control expects one and the
            // caller supplied a non-empty value. Otherwise the builder's value is kept.
            if (configuration.SettlementControl.AcquirerId != BCPConfigSettlementControlAcquirerId.NOT_SET)
            {
                if (!string.IsNullOrEmpty(paymentData.AcquirerId))
                    transaction.Request.TxnData.AcquirerId = paymentData.AcquirerId;
            }

            if (ptlsSequenceNumber != 0)
                transaction.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            paymentSolution.ApplicationSession.SendTxn(transaction, new TxnControlParameters(), false, true, null);
            
            if (transaction.IsResponseOk)
            {
                successArgs = new BatchOpenSuccessArgs();
                
                // Each level of the response addendum is checked for null before the token is
                // read, so a response without an addendum simply leaves Token unset.
                if(transaction.Response.Addendum != null) {
                    if (transaction.Response.Addendum.UserCred != null)
                    {
                        if (transaction.Response.Addendum.UserCred.UnencryptedData != null)
                            successArgs.Token = transaction.Response.Addendum.UserCred.UnencryptedData.Token;
                    }
                }

                // This BatchId is what BuildAuthTransaction, BuildReturnTransaction and
                // BuildBalInqTransaction expect in PINDEBITPaymentData.BatchId when
                // IsBatchOpenRequired is true.
                successArgs.BatchId = transaction.Response.SuccessRespData.BatchId;
            }
            else
            {
                // Unlike ProcessTransaction, the error path reads ErrorRespData directly, without
                // reflection or try blocks.
                serviceProviderErrors = new SPErrorArgs();
                serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                serviceProviderErrors.Key = transaction.Key;
                serviceProviderErrors.SocketTxnId = transaction.Response.ErrorRespData.SocketTxnId;
                serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;
                serviceProviderErrors.TxnGuid = transaction.TxnGUID;
            }
        }

        /// <summary>
        /// Returns true for every BatchIdMgt setting except NOT_REQUIRED. It returns false when no
        /// service matches the id, where TransactionTypeSupported would throw instead.
        /// </summary>
        public static bool IsBatchIdRequired(PaymentSolution paymentSolution, string ippfServiceId)
        {
            string macServiceId = ippfServiceId;
            List<Service> macService;
            
            if (String.IsNullOrEmpty(ippfServiceId))
            {
                macServiceId = GetFirstServiceId(paymentSolution);
            }

            macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(macServiceId);

            if (macService.Count == 0)
                return false;

            if (macService[0].BankcardConfiguration.SettlementControl.BatchIdMgt != BCPConfigSettlementControlBatchIdMgt.NOT_REQUIRED)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true only for EXPLICIT batch id management. That setting without BatchOpen
        /// allowed is treated as a broken configuration and throws
        /// SecurePaymentsInvalidServiceConfigException.
        /// </summary>
        public static bool IsBatchOpenRequired(PaymentSolution paymentSolution, string ippfServiceId)
        {
            List<Service> macService;
            
            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }

            macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId);
            if (macService.Count == 0)
                return false;

            if (macService[0].BankcardConfiguration.SettlementControl.BatchIdMgt == BCPConfigSettlementControlBatchIdMgt.EXPLICIT)
            {
                if (!(macService[0].BankcardConfiguration.SettlementControl.BatchOpen)) throw new SecurePaymentsInvalidServiceConfigException("Invalid service configuration - this service must allow BatchOpen in the SettlementControl.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the configured DebitItemNumRange for the service and returns 0 when no service
        /// matches the id.
        /// </summary>
        public static long GetStartingDebitItemNum(PaymentSolution paymentSolution, string ippfServiceId)
        {
            string macServiceId = ippfServiceId;
            List<Service> macService;

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                macServiceId = GetFirstServiceId(paymentSolution);
            }

            macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(macServiceId);
            
            if (macService.Count == 0)
                return 0;

            return macService[0].BankcardConfiguration.NumberRanges.DebitItemNumRange;
        }

        /// <summary>
        /// Returns true for every AutoBatch setting except NOT_REQUIRED, and false when no service
        /// matches the id.
        /// </summary>
        public static bool IsSettlementRequired(PaymentSolution paymentSolution, string ippfServiceId)
        {
            List<Service> macService;

            if (String.IsNullOrEmpty(ippfServiceId))
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }
            macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId);
            if (macService.Count == 0)
                return false;

            if (macService[0].BankcardConfiguration.SettlementControl.AutoBatch != BCPConfigSettlementControlAutoBatch.NOT_REQUIRED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the configured BatchNumRange, or 0 when no service matches the id.
        /// </summary>
        public static long GetMaxBatchId(PaymentSolution paymentSolution, string ippfServiceId)
        {
            string macServiceId = ippfServiceId;
            List<Service> macService;
            
            if (String.IsNullOrEmpty(ippfServiceId))
            {
                macServiceId = GetFirstServiceId(paymentSolution);
            }

            macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(macServiceId);
            
            if (macService.Count == 0)
                return 0;

            return macService[0].BankcardConfiguration.NumberRanges.BatchNumRange;
        }

        /// <summary>
        /// Returns the configured BatchMaxItems, or 0 when no service matches the id.
        /// </summary>
        public static long GetMaxBatchItems(PaymentSolution paymentSolution, string ippfServiceId)
        {
            string macServiceId = ippfServiceId;
            List<Service> macService;
            
            if (String.IsNullOrEmpty(ippfServiceId))
            {
                macServiceId = GetFirstServiceId(paymentSolution);
            }

            macService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(macServiceId);
            
            if (macService.Count == 0)
                return 0;

            return macService[0].BankcardConfiguration.NumberRanges.BatchMaxItems;
        }
    }
}
