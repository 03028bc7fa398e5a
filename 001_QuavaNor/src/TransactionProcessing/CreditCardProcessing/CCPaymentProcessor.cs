/*
 * Builds, sends and interprets CREDIT bank-card transactions for a PaymentSolution, whose
 * ApplicationSession supplies per-service settings, action builders and SendTxn. New AUTH,
 * AUTHONLY, RETURN and AVSONLY requests are put together from a CCPaymentData by the private Build
 * methods. Follow-up AUTH, VOID, RETURN, REVAUTH and INCAUTH requests start from an earlier
 * transaction passed back in as XML, plus a small diff object. Each of these paths checks support,
 * falls back to the first CREDIT service when no id is given, applies optional sequence numbers
 * and hands the request to ProcessTransaction, which fills either a SuccessArgs or an SPErrorArgs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SecurePayments.Framework;
using SecurePayments.Framework.Support;
using SecurePayments.Framework.Configuration;
using SecurePayments.Schema.Messaging;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit.Diff;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.DatacipherDom;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;
using SecurePayments.Framework.Net;
using System.Reflection;
using QuavaNor.Common;
using Ptls.XmlDataValidator.Engine;
using Ptls.XmlDataValidator.Common.Exceptions;
using System.Xml;


namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    /// <summary>
    /// Has no fields, so every call works only from its arguments and from the settings reachable
    /// through paymentSolution.ApplicationSession. Where a service id is optional, a null or empty
    /// value is replaced by the id of the first CREDIT service. Service lookups index the returned
    /// List with [0], so an id with no matching service throws ArgumentOutOfRangeException instead
    /// of yielding a default.
    /// </summary>
    public static class CCPaymentProcessor
    {


        // Added below procedures for external processing (Persistent Storage) of "Diff" Void,Return,etc. transactions, 
        // because in these cases the SDK cannot retrieve some settings data (specifically related to and defined with SocketIPPFService.xml)
        #region ProcessAuth/ProcessReturn/ProcessVoid/ProcessRevAuth/ProcessIncAuth externally
        public static void ProcessAuthOnly(CCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Short form for callers without merchant data or sequence numbers. The typed null
            // cast picks the CREDITAUTHONLYMerchantData overload. The empty string makes the full
            // overload fall back to the first CREDIT service. The two zeros leave the builder's
            // sequence numbers untouched, because the full overload assigns SeqNum only for
            // non-zero values.
            ProcessAuthOnly(paymentData, (CREDITAUTHONLYMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessAuth(CCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Same defaults as the AUTHONLY short form: no merchant data override, the first
            // CREDIT service, and the builder's transaction and header sequence numbers.
            ProcessAuth(paymentData, (CREDITAUTHMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessReturn(CCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // A standalone RETURN built from fresh payment data with no link to an earlier AUTH.
            // The overloads that take a serialized transaction handle returns that point back at
            // one.
            ProcessReturn(paymentData, (CREDITRETURNMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }
        public static void ProcessAuth(string serializedTransaction, AuthFromAuthOnly diffObject, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Completes an earlier AUTHONLY. serializedTransaction must hold that AUTHONLY as XML,
            // and diffObject carries the new SocketTxnId plus any amount, entry mode, print or
            // multi-partial-capture changes. secureSessionToken is passed through unchanged; when
            // non-empty it goes into the request's UserCred addendum.
            ProcessAuth(serializedTransaction, diffObject, secureSessionToken, (CREDITAUTHMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessReturn(string serializedTransaction, ReturnFromAuth diffObject, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Return against a stored CreditAuth; how the original is targeted is decided later
            // from the service's Return settings.
            ProcessReturn(serializedTransaction, diffObject, secureSessionToken, (CREDITRETURNMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessVoid(string serializedTransaction, VoidFromAuth diffObject, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // VoidFromAuth pairs with a stored CreditAuth and VoidFromAuthOnly with a stored
            // AUTHONLY. The diff type alone decides which full overload runs.
            ProcessVoid(serializedTransaction, diffObject, secureSessionToken, (CREDITVOIDMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessVoid(string serializedTransaction, VoidFromAuthOnly diffObject, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Void of a stored AUTHONLY, with the same defaults as the other short forms.
            ProcessVoid(serializedTransaction, diffObject, secureSessionToken, (CREDITVOIDMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessRevAuth(string serializedTransaction, RevAuthFromAuth diffObject, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Reversal of a stored CreditAuth. BuildRevAuthTransaction takes the amount to send
            // from diffObject.Amt.
            ProcessRevAuth(serializedTransaction, diffObject, secureSessionToken, (CREDITREVAUTHMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessIncAuth(string serializedTransaction, IncAuthFromAuth diffObject, string secureSessionToken, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Incremental authorization on a stored CreditAuth. diffObject.Amt becomes the request
            // amount, and for restaurant originals a positive TipAmt is applied as well.
            ProcessIncAuth(serializedTransaction, diffObject, secureSessionToken, (CREDITINCAUTHMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        public static void ProcessAvsOnly(CCPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // AVS check with the same defaults as the other short forms. The builder it reaches
            // assigns no amount.
            ProcessAvsOnly(paymentData, (CREDITAVSONLYMerchantData)null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Entry point for a new AUTHONLY built from CCPaymentData. A non-null merchantData
        /// replaces the builder's merchant block. txnSequenceNumber targets the transaction body
        /// and ptlsSequenceNumber the request header; either one is left to the builder when it is
        /// 0.
        /// </summary>
        public static void ProcessAuthOnly(CCPaymentData paymentData, CREDITAUTHONLYMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // Throws SecurePaymentsTxnTypeNotSupportedException before any request is built, so an
            // unsupported service never reaches the builder. When ippfServiceId is empty,
            // TransactionTypeSupported falls back to the first CREDIT service itself, which is the
            // same service chosen a few lines below.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "AUTHONLY"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT AUTHONLY is not supported by this service provider");

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            CreditAuthOnly request = null;

            // BuildAuthOnlyTransaction can throw in its own right. It raises
            // SecurePaymentsTxnTypeNotSupportedException for an industry type the service refuses
            // for AUTHONLY, and SecurePaymentsExtendedDataNotSupportedException when extended data
            // asks for Level 2 or recurring support that the service lacks.
            request = BuildAuthOnlyTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);


            // Applied after the build so a caller-supplied number wins over whatever the builder
            // assigned. For example, 42 replaces the builder's value, while 0 keeps it.
            if (txnSequenceNumber != 0)
                request.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                request.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            // The SocketTxnId is passed on its own because ProcessTransaction copies it into
            // SuccessArgs exactly as given, instead of reading it back from the transaction after
            // sending.
            ProcessTransaction(request, request.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);

        }

        /// <summary>
        /// Same order of steps as ProcessAuthOnly. Here the support check uses AUTH, and
        /// BuildAuthTransaction also chooses between a Normal and a Store_And_Forward TxnCode from
        /// paymentData.ApprovalCode.
        /// </summary>
        public static void ProcessAuth(CCPaymentData paymentData, CREDITAUTHMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "AUTH"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT AUTH is not supported by this service provider");

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            CreditAuth request = null;
            // Any exception from BuildAuthTransaction propagates before anything is sent. An
            // example is the ArgumentNullException raised when a required restaurant BatchId is
            // missing.
            request = BuildAuthTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);


            if (txnSequenceNumber != 0)
                request.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                request.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            ProcessTransaction(request, request.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);

        }

        /// <summary>
        /// New RETURN from payment data. There is no earlier transaction to reference, so card,
        /// amount and industry data all come from paymentData.
        /// </summary>
        public static void ProcessReturn(CCPaymentData paymentData, CREDITRETURNMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "RETURN"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT RETURN is not supported by this service provider");

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            CreditReturn request = null;
            // BuildReturnTransaction sets TxnCode Return and picks an initial CustPresentFlag from
            // the industry type. Extended and industry-specific data are added on top of that.
            request = BuildReturnTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);

            if (txnSequenceNumber != 0)
                request.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                request.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            ProcessTransaction(request, request.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Turns a stored AUTHONLY into a completing AUTH. The earlier request is rebuilt from XML,
        /// adjusted with diffObject and the optional overrides, then sent. The outputs describe the
        /// new AUTH, not the AUTHONLY.
        /// </summary>
        public static void ProcessAuth(string serializedTransaction, AuthFromAuthOnly diffObject, string secureSessionToken, CREDITAUTHMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // diffObject.SocketTxnId is evaluated as an argument, so a null diffObject raises
            // NullReferenceException here before VerifyArgs can report it.
            QuavaNor.Common.Utilities.VerifyArgs(serializedTransaction, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "AUTH"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT AUTH is not supported by this service provider");

            ActionBase transaction = null;

            try
            {
                // Failures from both LoadXml and ActionBase.Deserialize end up in the bare catch
                // below. Malformed XML and well-formed XML that cannot be deserialized are
                // reported the same way.
                XmlDocument serializedDoc = new XmlDocument();
                serializedDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(serializedDoc);
            }
            catch
            {
                // The replacement exception carries only this fixed text and no inner exception,
                // so the caller cannot see which step failed.
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Only an AUTHONLY can be completed. A stored AUTH, RETURN or any other type takes the
            // else branch and throws SecurePaymentsInvalidTxnTypeException.
            if (transaction is CreditAuthOnly)
            {
                // The credit action builder for the resolved service produces a
                // CreditAuthFromCreditAuthOnly. Its CreditAuth property holds the request that is
                // actually sent. MultiPartialCaptureInd, TxnDateTime, SocketTxnId and Amt below
                // are set on the wrapper, not on that inner request.
                CreditAuthFromCreditAuthOnly request = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildCreditAuth((CreditAuthOnly)transaction);
                // Takes the first service registered under the resolved id; its settlement control
                // decides the next step.
                Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
                // MultiPartialCaptureInd is copied from the diff only when the service enables
                // multi-partial capture. Otherwise the builder's value stays.
                if (currentService.BankcardConfiguration.SettlementControl.MultiPartialCapture)
                    request.MultiPartialCaptureInd = diffObject.MultiPartialCaptureInd;
                // The completion is stamped with the current local time, not the AUTHONLY's time.
                request.TxnDateTime = System.DateTime.Now;
                // A new SocketTxnId identifies the completion. In the overrides that follow, 0
                // means keep: Amt 0 leaves the AUTHONLY amount, Amt 25.00 replaces it, and
                // POSEntryMode 0 keeps the original entry mode.
                request.SocketTxnId = diffObject.SocketTxnId;

                // Check for updated amount in the command request
                if (diffObject.Amt > 0)
                    request.Amt = diffObject.Amt;

                // Check for updated pos entry mode in the command request
                if (diffObject.POSEntryMode != 0)
                    request.CreditAuth.Request.TenderData.POSEntryMode = diffObject.POSEntryMode;

                // The AUTHONLY's order id is carried into a new Order built with true as its
                // second argument. The VOID, RETURN, REVAUTH and INCAUTH builders use the same
                // form for follow-ups, while new AUTH and AUTHONLY requests use false.
                if (((CreditAuthOnly)transaction).Request.TxnData.Order != null)
                {
                    request.CreditAuth.Request.TxnData.Order = new Order(((CreditAuthOnly)transaction).Request.TxnData.Order.Id, true);
                }

                // Caller merchant data replaces the block copied from the AUTHONLY, and then two
                // fields are blanked by industry type. MerchPhone survives only for Ecommerce and
                // Moto; CustServiceInternet survives only for Ecommerce. So Retail ends with both
                // empty, Moto keeps MerchPhone but loses CustServiceInternet, and Ecommerce keeps
                // both.
                if (merchantData != null)
                {
                    request.CreditAuth.Request.MerchantData = merchantData;
                    if ((request.CreditAuth.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (request.CreditAuth.Request.MerchantData.IndustryType != IndustryType.Moto))
                    {
                        request.CreditAuth.Request.MerchantData.MerchPhone = "";
                    }
                    if (request.CreditAuth.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
                    {
                        request.CreditAuth.Request.MerchantData.CustServiceInternet = "";
                    }
                }

                // Sequence overrides follow the same rule as the new-transaction paths: non-zero
                // replaces, zero keeps. They are written on the inner CreditAuth because that is
                // the object ProcessTransaction sends.
                if (txnSequenceNumber != 0)
                    request.CreditAuth.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    request.CreditAuth.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // MOTO
                if (request.CreditAuth.Request.MerchantData.IndustryType == IndustryType.Moto)
                {
                    // For MOTO, a fresh CREDITAUTHControlParams replaces any control parameters
                    // carried over from the AUTHONLY, and only PrintInd from the diff is set on
                    // it. The industry type is read after any merchantData override, so caller
                    // merchant data decides whether this branch runs.
                    request.CreditAuth.Request.ControlParams = new CREDITAUTHControlParams();
                    request.CreditAuth.Request.ControlParams.PrintInd = diffObject.PrintInd;
                }

                #region reserved for uSecureToken/userName/userKey usage - do not use at this time because sdk requires adding these settings to SocketService node
                // A null or empty token leaves the Addendum as rebuilt from the XML. A non-empty
                // one replaces the whole Addendum with a new one that holds only the token.
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    //Now we need to add back in the credentials that were removed when serialized
                    request.CreditAuth.Request.Addendum = new Addendum();
                    request.CreditAuth.Request.Addendum.UserCred = new UserCred();
                    request.CreditAuth.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    request.CreditAuth.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }
                #endregion

                // Only the inner CreditAuth is sent, and it is the object that receives the
                // response read by ProcessTransaction.
                ProcessTransaction(request.CreditAuth, request.CreditAuth.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process AUTH as this transaction type is not an AUTHONLY.");
            }

        }

        /// <summary>
        /// Builds a RETURN against a stored CreditAuth. Targeting, amount, print indicator and tax
        /// tidying are left to BuildReturnTransaction. This method adds merchant data, sequence
        /// numbers, an entry mode override and the token.
        /// </summary>
        public static void ProcessReturn(string serializedTransaction, ReturnFromAuth diffObject, string secureSessionToken, CREDITRETURNMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // The argument list reads diffObject.SocketTxnId before VerifyArgs runs. Passing
            // diffObject itself therefore does not turn a null diffObject into a VerifyArgs error;
            // it still throws NullReferenceException first.
            QuavaNor.Common.Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            QuavaNor.Common.Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "RETURN"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT RETURN is not supported by this service provider");

            ActionBase transaction = null;
            try
            {
                XmlDocument serializedDoc = new XmlDocument();
                serializedDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(serializedDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Returns are built only from a stored CreditAuth. A stored AUTHONLY is rejected here
            // even though it holds card data.
            if (transaction is CreditAuth)
            {
                // Depending on how the service wants the original identified,
                // BuildReturnTransaction may already have replaced the card data with an empty
                // CardData and set POSEntryMode to NotSpecified.
                CreditReturnFromCreditAuth request = BuildReturnTransaction((CreditAuth)transaction, diffObject, paymentSolution, ippfServiceId);

                // Same industry-based blanking of MerchPhone and CustServiceInternet as in the
                // AUTH completion.
                if (merchantData != null)
                {
                    request.CreditReturn.Request.MerchantData = merchantData;
                    if ((request.CreditReturn.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (request.CreditReturn.Request.MerchantData.IndustryType != IndustryType.Moto))
                    {
                        request.CreditReturn.Request.MerchantData.MerchPhone = "";
                    }
                    if (request.CreditReturn.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
                    {
                        request.CreditReturn.Request.MerchantData.CustServiceInternet = "";
                    }
                }

                if (txnSequenceNumber != 0)
                    request.CreditReturn.Request.TxnData.SeqNum = txnSequenceNumber;

                // Header sequence override. The POSEntryMode check that follows runs after
                // BuildReturnTransaction, so a non-zero diff value replaces even the NotSpecified
                // that the builder sets in the NoSocketTransactionId and UseProcTxnId cases.
                if (ptlsSequenceNumber != 0)
                    request.CreditReturn.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // Check for updated pos entry mode in the command request
                if (diffObject.POSEntryMode != 0)
                    request.CreditReturn.Request.TenderData.POSEntryMode = diffObject.POSEntryMode;

                #region reserved for uSecureToken/userName/userKey usage - do not use at this time because sdk requires adding these settings to SocketService node
                // Token handling matches the AUTH completion: a token replaces the Addendum, and
                // no token keeps the deserialized one.
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    //Now we need to add back in the credentials that were removed when serialized
                    request.CreditReturn.Request.Addendum = new Addendum();
                    request.CreditReturn.Request.Addendum.UserCred = new UserCred();
                    request.CreditReturn.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    request.CreditReturn.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }
                #endregion

                // Sends the inner CreditReturn; the wrapper exists only to build it from the
                // original.
                ProcessTransaction(request.CreditReturn, request.CreditReturn.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process RETURN as this transaction type is not a Credit AUTH.");
            }

        }

        /// <summary>
        /// Voids a stored CreditAuth. The token is attached before the merchant data here, but the
        /// two write separate parts of the request, so this order does not change the result.
        /// </summary>
        public static void ProcessVoid(string serializedTransaction, VoidFromAuth diffObject, string secureSessionToken, CREDITVOIDMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "VOID"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT VOID is not supported by this service provider");

            ActionBase transaction = null;
            try
            {
                XmlDocument serializedDoc = new XmlDocument();
                serializedDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(serializedDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (transaction is CreditAuth)
            {
                // BuildVoid chooses how the original is identified from the service's
                // Void.RequestByTxnId setting. It copies PrintInd only when the original carried
                // MOTO data.
                CreditVoidFromCreditAuth request = BuildVoid((CreditAuth)transaction, diffObject, paymentSolution, ippfServiceId);

                #region reserved for uSecureToken/userName/userKey usage - do not use at this time because sdk requires adding these settings to SocketService node
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    //Now we need to add back in the credentials that were removed when serialized
                    request.CreditVoid.Request.Addendum = new Addendum();
                    request.CreditVoid.Request.Addendum.UserCred = new UserCred();
                    request.CreditVoid.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    request.CreditVoid.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }
                #endregion

                // Merchant data override and industry blanking, the same as in the other follow-up
                // paths.
                if (merchantData != null)
                {
                    request.CreditVoid.Request.MerchantData = merchantData;
                    if ((request.CreditVoid.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (request.CreditVoid.Request.MerchantData.IndustryType != IndustryType.Moto))
                    {
                        request.CreditVoid.Request.MerchantData.MerchPhone = "";
                    }
                    if (request.CreditVoid.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
                    {
                        request.CreditVoid.Request.MerchantData.CustServiceInternet = "";
                    }
                }

                // Sequence overrides are written on the inner CreditVoid, which is the object
                // sent.
                if (txnSequenceNumber != 0)
                    request.CreditVoid.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    request.CreditVoid.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(request.CreditVoid, request.CreditVoid.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOID as this transaction type is not a Credit AUTH.");
            }

        }

        /// <summary>
        /// Voids a stored AUTHONLY. The steps match the CreditAuth void, but with the
        /// VoidFromAuthOnly diff and the AUTHONLY overload of BuildVoid.
        /// </summary>
        public static void ProcessVoid(string serializedTransaction, VoidFromAuthOnly diffObject, string secureSessionToken, CREDITVOIDMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "VOID"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT VOID is not supported by this service provider");

            ActionBase transaction = null;
            try
            {
                XmlDocument serializedDoc = new XmlDocument();
                serializedDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(serializedDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // This type test is what separates this path from the CreditAuth void. A stored AUTH
            // deserialized here throws and has to go through the VoidFromAuth overload instead.
            if (transaction is CreditAuthOnly)
            {
                // Same target-id rules as the CreditAuth void, except that the target goes onto
                // the inner request's TxnData.
                CreditVoidFromCreditAuthOnly request = BuildVoid((CreditAuthOnly)transaction, diffObject, paymentSolution, ippfServiceId);

                #region reserved for uSecureToken/userName/userKey usage - do not use at this time because sdk requires adding these settings to SocketService node
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    //Now we need to add back in the credentials that were removed when serialized
                    request.CreditVoid.Request.Addendum = new Addendum();
                    request.CreditVoid.Request.Addendum.UserCred = new UserCred();
                    request.CreditVoid.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    request.CreditVoid.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }
                #endregion

                if (merchantData != null)
                {
                    request.CreditVoid.Request.MerchantData = merchantData;
                    if ((request.CreditVoid.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (request.CreditVoid.Request.MerchantData.IndustryType != IndustryType.Moto))
                    {
                        request.CreditVoid.Request.MerchantData.MerchPhone = "";
                    }
                    if (request.CreditVoid.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
                    {
                        request.CreditVoid.Request.MerchantData.CustServiceInternet = "";
                    }
                }

                if (txnSequenceNumber != 0)
                    request.CreditVoid.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    request.CreditVoid.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                ProcessTransaction(request.CreditVoid, request.CreditVoid.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOID as this transaction type is not a Credit AUTH.");
            }

        }

        /// <summary>
        /// Reverses a stored CreditAuth. Besides the generic REVAUTH support check,
        /// BuildRevAuthTransaction throws when the service's RevAuth support is None, so both
        /// settings must allow the reversal.
        /// </summary>
        public static void ProcessRevAuth(string serializedTransaction, RevAuthFromAuth diffObject, string secureSessionToken, CREDITREVAUTHMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "REVAUTH"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT REVAUTH is not supported by this service provider");

            ActionBase transaction = null;
            try
            {
                XmlDocument serializedDoc = new XmlDocument();
                serializedDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(serializedDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (transaction is CreditAuth)
            {
                // The amount sent is diffObject.Amt, which the builder assigns without a positive
                // check. A diff with Amt 0 therefore sends 0 instead of keeping the original
                // amount.
                CreditReversalAuthFromCreditAuth request = BuildRevAuthTransaction((CreditAuth)transaction, diffObject, paymentSolution, ippfServiceId);

                #region reserved for uSecureToken/userName/userKey usage - do not use at this time because sdk requires adding these settings to SocketService node
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    //Now we need to add back in the credentials that were removed when serialized
                    request.CreditReversalAuth.Request.Addendum = new Addendum();
                    request.CreditReversalAuth.Request.Addendum.UserCred = new UserCred();
                    request.CreditReversalAuth.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    request.CreditReversalAuth.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }
                #endregion

                // Merchant data override with the usual phone and internet blanking.
                if (merchantData != null)
                {
                    request.CreditReversalAuth.Request.MerchantData = merchantData;
                    if ((request.CreditReversalAuth.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (request.CreditReversalAuth.Request.MerchantData.IndustryType != IndustryType.Moto))
                    {
                        request.CreditReversalAuth.Request.MerchantData.MerchPhone = "";
                    }
                    if (request.CreditReversalAuth.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
                    {
                        request.CreditReversalAuth.Request.MerchantData.CustServiceInternet = "";
                    }
                }

                if (txnSequenceNumber != 0)
                    request.CreditReversalAuth.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    request.CreditReversalAuth.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // Sends the inner reversal request and fills the outputs from its response.
                ProcessTransaction(request.CreditReversalAuth, request.CreditReversalAuth.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process REVAUTH as this transaction type is not a Credit AUTH");
            }
        }

        /// <summary>
        /// Adds to the authorization of a stored CreditAuth. The steps mirror ProcessRevAuth.
        /// BuildIncAuth also applies a positive TipAmt when the original carried restaurant data.
        /// </summary>
        public static void ProcessIncAuth(string serializedTransaction, IncAuthFromAuth diffObject, string secureSessionToken, CREDITINCAUTHMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.SocketTxnId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "INCAUTH"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT INCAUTH is not supported by this service provider");

            ActionBase transaction = null;
            try
            {
                XmlDocument serializedDoc = new XmlDocument();
                serializedDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(serializedDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (transaction is CreditAuth)
            {
                // The builder throws when the service's IncAuth support is None, even after the
                // generic INCAUTH check above has passed.
                CreditIncAuthFromCreditAuth request = BuildIncAuth((CreditAuth)transaction, diffObject, paymentSolution, ippfServiceId);

                #region reserved for uSecureToken/userName/userKey usage - do not use at this time because sdk requires adding these settings to SocketService node
                if (!string.IsNullOrEmpty(secureSessionToken))
                {
                    //Now we need to add back in the credentials that were removed when serialized
                    request.CreditIncAuth.Request.Addendum = new Addendum();
                    request.CreditIncAuth.Request.Addendum.UserCred = new UserCred();
                    request.CreditIncAuth.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                    request.CreditIncAuth.Request.Addendum.UserCred.UnencryptedData.Token = secureSessionToken;
                }
                #endregion

                if (merchantData != null)
                {
                    request.CreditIncAuth.Request.MerchantData = merchantData;
                    if ((request.CreditIncAuth.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (request.CreditIncAuth.Request.MerchantData.IndustryType != IndustryType.Moto))
                    {
                        request.CreditIncAuth.Request.MerchantData.MerchPhone = "";
                    }
                    if (request.CreditIncAuth.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
                    {
                        request.CreditIncAuth.Request.MerchantData.CustServiceInternet = "";
                    }
                }

                if (txnSequenceNumber != 0)
                    request.CreditIncAuth.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    request.CreditIncAuth.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                // Sends the inner incremental request.
                ProcessTransaction(request.CreditIncAuth, request.CreditIncAuth.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process INCAUTH as this transaction type is not a Credit AUTH");
            }
        }

        /// <summary>
        /// New AVSONLY from payment data. Only card, AVS, industry, reporting and token fields are
        /// read; no amount, order or extended data is used.
        /// </summary>
        public static void ProcessAvsOnly(CCPaymentData paymentData, CREDITAVSONLYMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            QuavaNor.Common.Utilities.VerifyArgs(paymentData, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "AVSONLY"))
                throw new SecurePaymentsTxnTypeNotSupportedException("CREDIT AVSONLY is not supported by this service provider");

            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            //AVSONLY
            CreditAvsOnly request = BuildAvsOnlyTransaction(paymentData, merchantData, paymentSolution, ippfServiceId);

            // Sequence overrides as in the other new-transaction paths.
            if (txnSequenceNumber != 0)
                request.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                request.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            ProcessTransaction(request, request.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        #endregion

        /// <summary>
        /// Determines if a given transaction type (AUTH, RETURN, etc.) is supported for a service provider.
        /// </summary>
        /// <param name="paymentSolution">An initialized instance of the PaymentSolution class.</param>
        /// <param name="ippfServiceId">The IPPFServiceId of the service the transaction should be sent to.</param>
        /// <param name="transactionType">The transaction type to check (e.g. AUTH, AUTHONLY, RETURN, etc.).</param>
        /// <returns>true if the transaction type is supported; false if it isn't.</returns>
        public static bool TransactionTypeSupported(PaymentSolution paymentSolution, string ippfServiceId, string transactionType)
        {
            // Infer ippfServiceId if not specified
            string tempIppfServiceId = ippfServiceId;
            // A null or empty id is never passed on; the first CREDIT service stands in, and
            // GetFirstServiceId throws when there is none.
            if (string.IsNullOrEmpty(ippfServiceId))
            {
                tempIppfServiceId = GetFirstServiceId(paymentSolution);
            }

            // Asks the first service registered under the id whether the CREDIT class supports the
            // given type string. The string must match the names the callers pass, such as
            // AUTHONLY or INCAUTH, and an unknown id throws from the [0] index.
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(tempIppfServiceId)[0].IsSupported("CREDIT", transactionType);
        }

        /// <summary>
        /// Returns the configured data rules for one CREDIT transaction type that apply to
        /// CCPaymentData properties. The service holds the rules keyed by xpath. Each
        /// PaymentAttribute on a property names a rule's xpath. The result is keyed either by
        /// property name, optionally with .Field, or by that xpath.
        /// </summary>
        public static Dictionary<string, DataRule> GetDataRules(String txnType, String industryType, PaymentSolution paymentSolution, bool keyByXpath)
        {
            Dictionary<string, DataRule> dataRulesByPropName = new Dictionary<String, DataRule>();
            // A null PaymentSolution, or one with no CREDIT service, yields an empty dictionary
            // instead of an exception.
            if (paymentSolution != null)
            {
                // Get the correct service from the PaymentSolution
                string ippfServiceId;
                try
                {
                    // GetFirstServiceId throws when no CREDIT service exists, and the catch turns
                    // that into the empty result. The rules always come from the first CREDIT
                    // service, since this method takes no service id.
                    ippfServiceId = GetFirstServiceId(paymentSolution);
                }
                catch
                {
                    return dataRulesByPropName;
                }
                // The keys here are xpaths of the same form as the one tested in
                // IsBatchIdRequired. An attribute matches when its RootAggregate followed directly
                // by its XPath equals a key.
                Dictionary<string, DataRule> dataRulesByXpath = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].GetClassTypeDataRules("CREDIT", txnType);

                // Get all the attributes in the BRANELORLight PaymentData sub-class
                CCPaymentData paymentData = new CCPaymentData();
                // The new instance serves only to get the runtime type; the loop walks its public
                // instance properties.
                PropertyInfo[] properties = paymentData.GetType().GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    // With inherit false, only attributes declared on each property itself are
                    // returned; attributes on overridden base members are not searched.
                    object[] attributes = property.GetCustomAttributes(false);
                    foreach (object attribute in attributes)
                    {
                        // This is the attribute I've put on the BRANELORLight sub-class's properties
                        if (attribute is PaymentAttribute)
                        {
                            String txnTypeScope = ((PaymentAttribute)attribute).TxnTypeScope;
                            // TxnTypeScope is a bar-separated list whose whole entries match.
                            // Example: scopes "AUTH|RETURN|" and "AUTH|RETURN" match "RETURN",
                            // while "INCAUTH|" does not match "AUTH".
                            if (("|" + txnTypeScope + "|").Contains("|" + txnType + "|"))
                            {
                                // A property whose attribute xpath has no configured rule for this
                                // transaction type adds nothing.
                                if (dataRulesByXpath.ContainsKey(((PaymentAttribute)attribute).RootAggregate + ((PaymentAttribute)attribute).XPath))
                                {
                                    DataRule dataRule = dataRulesByXpath[((PaymentAttribute)attribute).RootAggregate + ((PaymentAttribute)attribute).XPath];

                                    // Don't include the data rule in the results if the industry type doesn't match up
                                    if (!String.IsNullOrEmpty(((PaymentAttribute)attribute).IndustryType))
                                    {
                                        // An attribute tied to another industry type is skipped
                                        // with continue, which moves to the property's next
                                        // attribute, not to the next property. An attribute with
                                        // an empty IndustryType applies to every industry.
                                        if (((PaymentAttribute)attribute).IndustryType != industryType)
                                            continue;
                                    }

                                    // If there's no Field being used, then we can use the whole string.  Otherwise we need to annotate it with the field
                                    // Also if we're doing this based on xpath, things are cleaned up
                                    if (String.IsNullOrEmpty(((PaymentAttribute)attribute).Field))
                                    {
                                        // With keyByXpath the key is RootAggregate plus XPath in
                                        // both branches. Otherwise it is the property name,
                                        // suffixed with a dot and the Field when the attribute
                                        // names one; for example property P with Field F gives
                                        // P.F. Dictionary.Add throws ArgumentException if two
                                        // attributes produce the same key.
                                        if (!keyByXpath)
                                            dataRulesByPropName.Add(property.Name, dataRule);
                                        else
                                            dataRulesByPropName.Add(((PaymentAttribute)attribute).RootAggregate + ((PaymentAttribute)attribute).XPath, dataRule);
                                    }
                                    else
                                    {
                                        if (!keyByXpath)
                                            dataRulesByPropName.Add(property.Name + "." + ((PaymentAttribute)attribute).Field, dataRule);
                                        else
                                            dataRulesByPropName.Add(((PaymentAttribute)attribute).RootAggregate + ((PaymentAttribute)attribute).XPath, dataRule);
                                    }
                                }
                            }
                        }
                    }
                }                                                        
            }

            // Empty when no attribute matched a configured rule.
            return dataRulesByPropName;
        }

        /// <summary>
        /// Files validation errors under the CCPaymentData property whose PaymentAttribute XPath
        /// equals the xpath rebuilt from the error's location. When no property matches, the error
        /// is filed under the xpath itself, so callers can attach messages to fields.
        /// </summary>
        public static Dictionary<string, List<ValidationError>> CreateValidationDictionary(ValidationResult errors)
        {
            Dictionary<string, List<ValidationError>> validationDictionary = new Dictionary<String, List<ValidationError>>();

            // A null result gives an empty dictionary, and any error without a RuleLocationKey is
            // left out.
            if (errors != null)
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    bool extendedType = false;
                    if (errors[i].RuleLocationKey != null)
                    {
                        // The location key is read as an array of nodes from the root down.
                        // nodes[0] is read without a length check, so a key must hold at least one
                        // node.
                        Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = errors[i].RuleLocationKey.ToArray();

                        // Extended Type?
                        if (nodes[0].Element.Contains(":")) // has namespace
                            extendedType = true;

                        // Construct xpath prefix manually (because for some reason it's inconsistently structured for the different types)
                        string xpath = "";
                        // The root node is left out of the rebuilt xpath, and for an extended type
                        // whose root element has a namespace prefix, the next node is left out
                        // too. For example, nodes Root, TxnData, Amt give
                        // /ppbcp:TxnData/ppbcp:Amt. Extended nodes x:Root, Ext, A, B give /A/B,
                        // because extended elements keep their own names with no ppbcp: prefix.
                        int startIndex = extendedType ? 2 : 1;
                        for (int k = startIndex; k < nodes.Length; k++)
                        {
                            if (!extendedType)
                                xpath += "/" + "ppbcp:" + nodes[k].Element;
                            else
                                xpath += "/" + nodes[k].Element;
                        }

                        // Find the xpath prefix in the PaymentData class
                        string propName = "";
                        CCPaymentData paymentData = new CCPaymentData();
                        PropertyInfo[] properties = paymentData.GetType().GetProperties();
                        foreach (PropertyInfo property in properties)
                        {
                            object[] attributes = property.GetCustomAttributes(false);
                            foreach (object attribute in attributes)
                            {
                                // This is the attribute I've put on the BRANELORLight sub-class's properties
                                if (attribute is PaymentAttribute)
                                {
                                    // An exact, case-sensitive comparison that includes the
                                    // leading slash, so an attribute's XPath must be written in
                                    // the same rebuilt form to match.
                                    if (((PaymentAttribute)attribute).XPath.Equals(xpath))
                                    {
                                        propName = property.Name;
                                        // break leaves only the attribute loop and the property
                                        // loop goes on, so when several properties share the
                                        // xpath, the last one found wins.
                                        break;
                                    }
                                }
                            }
                        }

                        // With no matching property the error is filed under the xpath, so keys in
                        // the result can be either property names or xpaths.
                        if (String.IsNullOrEmpty(propName))
                        {
                            if (validationDictionary.ContainsKey(xpath))
                            {
                                validationDictionary[xpath].Add(errors[i]);
                            }
                            else
                            {
                                List<ValidationError> validationErrorList = new List<ValidationError>();
                                validationErrorList.Add(errors[i]);
                                validationDictionary.Add(xpath, validationErrorList);
                            }
                        }
                        else
                        {
                            // Several errors for the same key collect in one list, in the order
                            // they appear in the validation result.
                            if (validationDictionary.ContainsKey(propName))
                            {
                                validationDictionary[propName].Add(errors[i]);
                            }
                            else
                            {
                                List<ValidationError> validationErrorList = new List<ValidationError>();
                                validationErrorList.Add(errors[i]);
                                validationDictionary.Add(propName, validationErrorList);
                            }
                        }
                    }
                }

            }
            return validationDictionary;
        }

        /// <summary>
        /// Maps a stored CreditAuth back into a CCPaymentData_Extended. It reverses
        /// BuildAuthTransaction for card, amount, Level 2, installment, bill-pay and retail or
        /// restaurant data. The cast throws InvalidCastException for any other stored type,
        /// including an AUTHONLY.
        /// </summary>
        public static CCPaymentData_Extended SetPaymentDataFields_Extended(String serializedTransaction)
        {
            XmlDocument serializedDoc = new XmlDocument();
            serializedDoc.LoadXml(serializedTransaction);
            CreditAuth transaction = (CreditAuth)ActionBase.Deserialize(serializedDoc);

            CCPaymentData_Extended paymentData = new CCPaymentData_Extended();

            // Entry mode is copied in every case. The card fields are copied only when CardData
            // exists, so a request without CardData leaves them at their defaults.
            paymentData.POSEntryMode = transaction.Request.TenderData.POSEntryMode;
            if (transaction.Request.TenderData.CardData != null)
            {
                paymentData.CardType = transaction.Request.TenderData.CardData.CardType;
                paymentData.AVSData.CardholderName = transaction.Request.TenderData.CardData.CardholderName;
                paymentData.PAN = transaction.Request.TenderData.CardData.PAN;
                paymentData.Expiration = transaction.Request.TenderData.CardData.Expire;
            }
            // TransactionId is filled from the original SocketTxnId and TxnDateTime from the
            // original request time.
            paymentData.TransactionId = transaction.Request.TxnData.SocketTxnId;
            paymentData.TxnDateTime = transaction.Request.TxnData.TxnDateTime;
            // The schema amount is cast to decimal, and the same cast is applied to each Level 2
            // amount below.
            paymentData.Amt = (decimal)transaction.Request.TxnData.Amt;
            paymentData.CurrencyCode = transaction.Request.TxnData.CurrencyCode;
            paymentData.ReqACI = transaction.Request.TxnData.ReqACI;
            paymentData.SigCaptured = transaction.Request.TxnData.SigCaptured;

            // Level 2 fields are copied one for one whatever their value. BuildAuthTransaction, by
            // contrast, skips empty or zero optional fields when building.
            if (transaction.Request.TxnData.Level2Data != null)
            {
                paymentData.Level2Data = new Level2Data();
                paymentData.Level2Data.BaseAmt = (decimal)transaction.Request.TxnData.Level2Data.BaseAmt;
                paymentData.Level2Data.CommodityCode = transaction.Request.TxnData.Level2Data.CommodityCode;
                paymentData.Level2Data.CompanyName = transaction.Request.TxnData.Level2Data.CompanyName;
                paymentData.Level2Data.CustCode = transaction.Request.TxnData.Level2Data.CustCode;
                paymentData.Level2Data.DestinationCntryCode = transaction.Request.TxnData.Level2Data.DestinationCntryCode;
                paymentData.Level2Data.DestinationPostal = transaction.Request.TxnData.Level2Data.DestinationPostal;
                paymentData.Level2Data.Desc = transaction.Request.TxnData.Level2Data.Desc;
                paymentData.Level2Data.DutyAmt = (decimal)transaction.Request.TxnData.Level2Data.DutyAmt;
                paymentData.Level2Data.FreightAmt = (decimal)transaction.Request.TxnData.Level2Data.FreightAmt;
                paymentData.Level2Data.MiscHandlingAmt = (decimal)transaction.Request.TxnData.Level2Data.MiscHandlingAmt;
                paymentData.Level2Data.OrderDate = transaction.Request.TxnData.Level2Data.OrderDate;
                paymentData.Level2Data.OrderNum = transaction.Request.TxnData.Level2Data.OrderNum;
                paymentData.Level2Data.RequesterName = transaction.Request.TxnData.Level2Data.RequesterName;
                paymentData.Level2Data.ShipFromPostalCode = transaction.Request.TxnData.Level2Data.ShipFromPostalCode;
                paymentData.Level2Data.ShipmentId = transaction.Request.TxnData.Level2Data.ShipmentId;
                // The tax-exempt and tax blocks are created only when the stored request has them,
                // so a missing block stays null.
                if (transaction.Request.TxnData.Level2Data.TaxExempt != null)
                {
                    paymentData.Level2Data.TaxExempt = new TaxExempt();
                    paymentData.Level2Data.TaxExempt.TaxExemptInd = transaction.Request.TxnData.Level2Data.TaxExempt.TaxExemptInd;
                    paymentData.Level2Data.TaxExempt.TaxExemptNum = transaction.Request.TxnData.Level2Data.TaxExempt.TaxExemptNum;
                }
                if (transaction.Request.TxnData.Level2Data.Tax != null)
                {
                    paymentData.Level2Data.Tax = new Tax();
                    paymentData.Level2Data.Tax.Amt = (decimal)transaction.Request.TxnData.Level2Data.Tax.Amt;
                    paymentData.Level2Data.Tax.Rate = (decimal)transaction.Request.TxnData.Level2Data.Tax.Rate;
                    paymentData.Level2Data.Tax.InvNum = transaction.Request.TxnData.Level2Data.Tax.InvNum;
                    if (transaction.Request.TxnData.Level2Data.Tax.ItemizedTaxes != null)
                    {
                        paymentData.Level2Data.Tax.ItemizedTaxes = new List<ItemizedTax>();
                        paymentData.Level2Data.Tax.ItemizedTaxes = transaction.Request.TxnData.Level2Data.Tax.ItemizedTaxes;
                    }
                }
            }

            // The installment setup is mapped back field by field: DownPayment, Installments.Amt,
            // Installments.Cnt, Interval, Period and StartDate go to the matching Setup_
            // properties.
            if (transaction.Request.ControlParams != null)
            {
                if (transaction.Request.ControlParams.InstallmentConfig != null)
                {
                    paymentData.RecurringPayment = new RecurringPayment();
                    paymentData.RecurringPayment.Setup_DownPayment = transaction.Request.ControlParams.InstallmentConfig.DownPayment;
                    paymentData.RecurringPayment.Setup_AmtPerInstallment = transaction.Request.ControlParams.InstallmentConfig.Installments.Amt;
                    paymentData.RecurringPayment.Setup_NumberOfPayments = transaction.Request.ControlParams.InstallmentConfig.Installments.Cnt;
                    paymentData.RecurringPayment.Setup_Interval = transaction.Request.ControlParams.InstallmentConfig.Interval;
                    paymentData.RecurringPayment.Setup_Period = transaction.Request.ControlParams.InstallmentConfig.Period;
                    paymentData.RecurringPayment.Setup_StartDate = transaction.Request.ControlParams.InstallmentConfig.StartDate;
                }
            }
            // Without an installment setup, a bill-pay indicator brings a RecurringPayment of its own.
            if (paymentData.RecurringPayment == null && transaction.Request.TxnData.BillPayInd != BillPayInd.NotPayment)
                paymentData.RecurringPayment = new RecurringPayment();
            // However RecurringPayment was created, its per-payment fields come from TxnData.
            // MultiClearSeqNum becomes InstallmentNumber and MultiClearSeqCnt becomes
            // NumberOfPayments, the reverse of the assignment in BuildAuthTransaction.
            if (paymentData.RecurringPayment != null)
            {
                paymentData.RecurringPayment.BillPayInd = transaction.Request.TxnData.BillPayInd;
                paymentData.RecurringPayment.ExistingDebt = transaction.Request.TxnData.ExistingDebt;
                paymentData.RecurringPayment.InstallmentNumber = transaction.Request.TxnData.MultiClearSeqNum;
                paymentData.RecurringPayment.NumberOfPayments = transaction.Request.TxnData.MultiClearSeqCnt;
            }

            // Retail vs. Restaurant
            if (transaction.Request.TxnData.Item is RetailData)
            {
                // TxnData.Item holds the industry-specific payload. Only retail and restaurant
                // payloads are copied back; MOTO and ecommerce data are not restored here.
                paymentData.RetailData = transaction.Request.TxnData.RetailData;
            }
            else if (transaction.Request.TxnData.Item is RestaurantData)
            {
                paymentData.RestaurantData = transaction.Request.TxnData.RestaurantData;
            }

            // RecurringPayment stays null when the stored AUTH had neither an installment plan nor
            // a bill-pay indicator.
            return paymentData;
        }



        /// <summary>
        /// Reads the basic card, amount and industry fields from a stored CreditAuth or
        /// CreditAuthOnly into a plain CCPaymentData. Any other stored type returns a new
        /// CCPaymentData with nothing copied from the XML. No Level 2 or recurring data is read for
        /// either type.
        /// </summary>
        public static CCPaymentData SetPaymentDataFields(String serializedTransaction)
        {
            XmlDocument serializedDoc = new XmlDocument();
            serializedDoc.LoadXml(serializedTransaction);
            object transaction = ActionBase.Deserialize(serializedDoc);

            CCPaymentData paymentData = new CCPaymentData();
            if (transaction is CreditAuth)
            {
                // The CreditAuth and CreditAuthOnly branches copy the same fields in the same
                // order; only the cast differs.
                paymentData.POSEntryMode = ((CreditAuth)transaction).Request.TenderData.POSEntryMode;
                if (((CreditAuth)transaction).Request.TenderData.CardData != null)
                {
                    paymentData.CardType = ((CreditAuth)transaction).Request.TenderData.CardData.CardType;
                    paymentData.AVSData.CardholderName = ((CreditAuth)transaction).Request.TenderData.CardData.CardholderName;
                    paymentData.PAN = ((CreditAuth)transaction).Request.TenderData.CardData.PAN;
                    paymentData.Expiration = ((CreditAuth)transaction).Request.TenderData.CardData.Expire;
                }
                paymentData.TransactionId = ((CreditAuth)transaction).Request.TxnData.SocketTxnId;
                paymentData.TxnDateTime = ((CreditAuth)transaction).Request.TxnData.TxnDateTime;
                paymentData.Amt = (decimal)((CreditAuth)transaction).Request.TxnData.Amt;
                paymentData.CurrencyCode = ((CreditAuth)transaction).Request.TxnData.CurrencyCode;
                paymentData.ReqACI = ((CreditAuth)transaction).Request.TxnData.ReqACI;
                paymentData.SigCaptured = ((CreditAuth)transaction).Request.TxnData.SigCaptured;

                // Retail vs. Restaurant
                if (((CreditAuth)transaction).Request.TxnData.Item is RetailData)
                {
                    paymentData.RetailData = ((CreditAuth)transaction).Request.TxnData.RetailData;
                }
                else if (((CreditAuth)transaction).Request.TxnData.Item is RestaurantData)
                {
                    paymentData.RestaurantData = ((CreditAuth)transaction).Request.TxnData.RestaurantData;
                }
            }
            else if (transaction is CreditAuthOnly)
            {
                paymentData.POSEntryMode = ((CreditAuthOnly)transaction).Request.TenderData.POSEntryMode;
                if (((CreditAuthOnly)transaction).Request.TenderData.CardData != null)
                {
                    paymentData.CardType = ((CreditAuthOnly)transaction).Request.TenderData.CardData.CardType;
                    paymentData.AVSData.CardholderName = ((CreditAuthOnly)transaction).Request.TenderData.CardData.CardholderName;
                    paymentData.PAN = ((CreditAuthOnly)transaction).Request.TenderData.CardData.PAN;
                    paymentData.Expiration = ((CreditAuthOnly)transaction).Request.TenderData.CardData.Expire;
                }
                paymentData.TransactionId = ((CreditAuthOnly)transaction).Request.TxnData.SocketTxnId;
                paymentData.TxnDateTime = ((CreditAuthOnly)transaction).Request.TxnData.TxnDateTime;
                paymentData.Amt = (decimal)((CreditAuthOnly)transaction).Request.TxnData.Amt;
                paymentData.CurrencyCode = ((CreditAuthOnly)transaction).Request.TxnData.CurrencyCode;
                paymentData.ReqACI = ((CreditAuthOnly)transaction).Request.TxnData.ReqACI;
                paymentData.SigCaptured = ((CreditAuthOnly)transaction).Request.TxnData.SigCaptured;

                // Retail vs. Restaurant
                if (((CreditAuthOnly)transaction).Request.TxnData.Item is RetailData)
                {
                    paymentData.RetailData = ((CreditAuthOnly)transaction).Request.TxnData.RetailData;
                }
                else if (((CreditAuthOnly)transaction).Request.TxnData.Item is RestaurantData)
                {
                    paymentData.RestaurantData = ((CreditAuthOnly)transaction).Request.TxnData.RestaurantData;
                }
            }

            // Callers cannot tell an unsupported stored type from an AUTH with empty fields,
            // except by checking the values.
            return paymentData;
        }

        /// <summary>
        /// This is a very important method because it implements business logic as defined by the client.  It determines
        /// whether the risk indicators demand that the transaction be voided.
        /// </summary>
        /// <param name="serializedTransaction"></param>
        /// <param name="paymentRiskIndicators"></param>
        /// <returns>true if the transaction fails risk assessment</returns>
        public static bool FailsRiskAssessment(String serializedTransaction, PaymentRiskIndicators paymentRiskIndicators, PaymentSolution paymentSolution)
        {
            XmlDocument serializedDoc = new XmlDocument();
            serializedDoc.LoadXml(serializedTransaction);
            ActionBase tx = ActionBase.Deserialize(serializedDoc);

            if (tx is CreditAuth)
            {
                if (paymentRiskIndicators != null)
                {
                    // Host capture is tested first, so outside a server-side batch environment the
                    // response data is never looked at.
                    if ((IsHostCaptureEnvironment(paymentSolution)) &&(!TransactionShouldBeSettled((CreditAuth)tx, paymentRiskIndicators)))
                    {
                        return true;
                    }
                }
            }
            else if (tx is CreditAuthOnly)
            {
                if (paymentRiskIndicators != null)
                {
                    if ((IsHostCaptureEnvironment(paymentSolution)) && (!TransactionShouldBeSettled((CreditAuthOnly)tx, paymentRiskIndicators)))
                    {
                        return true;
                    }
                }
            }

            // Reached when no rule asked for the transaction to be voided.
            return false;
        }

        public static String GetBINLookup(String strPAN, PaymentSolution paymentSolution)
        {
            // Delegates to Utilities.GetBINLookup with the two arguments in reverse order.
            return Utilities.GetBINLookup(paymentSolution, strPAN);
        }

        /// <summary>
        /// Deserializes the stored transaction and reads its Response through reflection on the
        /// runtime type, so any transaction type with a public instance Response property works.
        /// InvokeMember throws when the type has no such property, and the cast throws when the
        /// value is not a ResponseBase.
        /// </summary>
        public static ResponseBase GetResponseBase(String serializedTransaction)
        {
            XmlDocument serializedDoc = new XmlDocument();
            serializedDoc.LoadXml(serializedTransaction);
            ActionBase transaction = ActionBase.Deserialize(serializedDoc);

            object txResponse = null;
            txResponse = transaction.GetType().InvokeMember(
                                                                "Response",
                                                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                                                null,
                                                                transaction,
                                                                null);

            return (ResponseBase)txResponse;
        }

        public static bool IsCreditSupported(PaymentSolution paymentSolution)
        {
            // True when at least one CREDIT service is configured. GetFirstServiceId draws from
            // the same list, so when this is true the methods that fall back to the first service
            // can resolve an id.
            List<Service> paymentServices = paymentSolution.ApplicationSession.Settings.GetServices("CREDIT");
            if (paymentServices.Count == 0)
            {
                return false;
            }

            return true;
        }

        public static bool IsRecurringPaymentSupported(PaymentSolution paymentSolution, string ippfServiceId)
        {
            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // The first service with the id decides. An id with no service returns false here
            // instead of throwing, unlike the [0] lookups elsewhere.
            List<Service> paymentServices = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId);
            if (paymentServices.Count > 0)
            {
                return paymentServices[0].BankcardConfiguration.ManagedBilling;
            }
            return false;
        }

        public static bool IsLevel2Supported(PaymentSolution paymentSolution, string ippfServiceId)
        {
            //based on the received data set service id accordingly
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            List<Service> paymentServices = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId);
            if (paymentServices.Count > 0)
            {
                // Only a purchase card level that is both specified and not None counts. A
                // specified level of None returns false, as does a level that was never specified.
                if (paymentServices[0].BankcardConfiguration.PurchaseCardLevelSpecified)
                {
                    if (paymentServices[0].BankcardConfiguration.PurchaseCardLevel != BCPConfigPurchaseCardLevel.None)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Builds a new CreditAuth from CCPaymentData on top of the defaults the credit action
        /// builder provides for the service. The merchant block and industry type are settled
        /// first, because the field blanking and the card, customer-present, MOTO and restaurant
        /// decisions below all read the resulting industry type.
        /// </summary>
        private static CreditAuth BuildAuthTransaction(CCPaymentData paymentData, CREDITAUTHMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditAuth tx = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildAuth();

            // Caller merchant data replaces the builder's block as a whole; null keeps the
            // configured one.
            if (merchantData != null)
                tx.Request.MerchantData = merchantData;


            //Override field(s) if passed in from BRANELOR Client Layer
            if (paymentData.IndustryType != IndustryType.Unspecified)
                tx.Request.MerchantData.IndustryType = paymentData.IndustryType;


            // An IndustryType other than Unspecified in paymentData has just overridden the
            // merchant block, so it also wins over the industry in the caller's merchant data. For
            // example, merchant data says Retail and paymentData says Moto: the request is treated
            // as Moto, MerchPhone is kept and CustServiceInternet is blanked.
            if ((tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (tx.Request.MerchantData.IndustryType != IndustryType.Moto))
            {
                tx.Request.MerchantData.MerchPhone = "";
            }
            if (tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
            {
                tx.Request.MerchantData.CustServiceInternet = "";
            }

            // A token sends CardDataToken instead of the full card data; without one, CardData is
            // built from track data, PAN and expiry.
            if (!String.IsNullOrEmpty(paymentData.Token))
            {
                #region reserved for credential on file usage - do not use at this time because sdk requires adding these settings to SocketService node
                // There's a token present in the case where we're doing credential on file.
                // In other cases we're depending on the caller to pass in track data, etc.
                tx.Request.TenderData.CardDataToken = paymentData.Token;

                // With a token, CardData is attached only when CVDataInd is not NoCVDataPresent.
                // It then carries the CV value, expiry, card type and PAN; otherwise the token
                // alone identifies the card.
                if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                {
                    tx.Request.TenderData.CardData = new CardData();
                    tx.Request.TenderData.CardData.CVDataInd = paymentData.CVDataInd;
                    tx.Request.TenderData.CardData.CVData = paymentData.CVData;
                    tx.Request.TenderData.CardData.Expire = paymentData.Expiration;
                    tx.Request.TenderData.CardData.CardType = paymentData.CardType;
                    tx.Request.TenderData.CardData.PAN = paymentData.PAN;
                }
                #endregion
            }
            else
            {
                // The boolean constructor argument is true exactly when CVDataInd is anything
                // other than NoCVDataPresent; all other arguments are the same in both calls.
                if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                    tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, true, paymentData.CVData);
                else
                    tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, false, paymentData.CVData);
            }
            // POSEntryMode is copied unconditionally. In the AVS step that follows, one non-empty
            // field among name, street, city, state, postal code, country and phone is enough to
            // send all seven. When all seven are empty, CustomerData.AVSData keeps what the
            // builder set.
            tx.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;

            // Qualify submitting AVS
            if (!String.IsNullOrEmpty(paymentData.AVSData.CardholderName) ||
                !String.IsNullOrEmpty(paymentData.AVSData.City) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Country) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Phone) ||
                !String.IsNullOrEmpty(paymentData.AVSData.PostalCode) ||
                !String.IsNullOrEmpty(paymentData.AVSData.State) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Street))
                tx.Request.CustomerData.AVSData = new AVSData(paymentData.AVSData.CardholderName, paymentData.AVSData.Street, paymentData.AVSData.City,
                    paymentData.AVSData.State, paymentData.AVSData.PostalCode, paymentData.AVSData.Country, paymentData.AVSData.Phone);

            // The caller's TransactionId becomes the request's SocketTxnId, which ProcessAuth then
            // passes to ProcessTransaction.
            tx.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            // A null or empty ApprovalCode gives TxnCode Normal. Any other value goes out as
            // Store_And_Forward.
            if (!String.IsNullOrEmpty(paymentData.ApprovalCode)) // don't submit blank AIC/Approval Code
            {
                tx.Request.TxnData.ApprovalCode = paymentData.ApprovalCode;
                tx.Request.TxnData.TxnCode = TypeTxnCode.Store_And_Forward;
            }
            else
            {
                tx.Request.TxnData.TxnCode = TypeTxnCode.Normal;
            }

            // These five TxnData fields are always copied, so any values the caller leaves unset
            // reach the request as paymentData's defaults.
            tx.Request.TxnData.TxnDateTime = paymentData.TxnDateTime;
            tx.Request.TxnData.Amt = paymentData.Amt;
            tx.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;
            tx.Request.TxnData.ReqACI = paymentData.ReqACI;
            tx.Request.TxnData.SigCaptured = paymentData.SigCaptured;

            // Level 2 and recurring data are read only from the extended subclass, so a plain
            // CCPaymentData never triggers the support checks below.
            if (paymentData is CCPaymentData_Extended)
            {
                CCPaymentData_Extended extendedPaymentData = (CCPaymentData_Extended)paymentData;

                // Level2Data data
                if (extendedPaymentData.Level2Data != null)
                {
                    // Support is checked before any Level 2 field is written, so an unsupported
                    // service throws before the Level2Data block is created.
                    if (!IsLevel2Supported(paymentSolution, ippfServiceId))
                        throw new SecurePaymentsExtendedDataNotSupportedException("Level 2 data is not supported by this service provider");
                    // BaseAmt, CommodityCode, CompanyName, CustCode and OrderNum are always
                    // copied. Every other field is copied only when it differs from its empty
                    // value: a non-default country code, a non-empty string, an amount above 0 or
                    // an OrderDate other than DateTime.MinValue. For example, FreightAmt 0 and a
                    // null Desc leave those request fields unset.
                    tx.Request.TxnData.Level2Data = new SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.Level2Data();
                    tx.Request.TxnData.Level2Data.BaseAmt = extendedPaymentData.Level2Data.BaseAmt;
                    tx.Request.TxnData.Level2Data.CommodityCode = extendedPaymentData.Level2Data.CommodityCode;
                    tx.Request.TxnData.Level2Data.CompanyName = extendedPaymentData.Level2Data.CompanyName;
                    tx.Request.TxnData.Level2Data.CustCode = extendedPaymentData.Level2Data.CustCode;
                    if (extendedPaymentData.Level2Data.DestinationCntryCode != default(TypeISOCountryCode_A3))
                        tx.Request.TxnData.Level2Data.DestinationCntryCode = extendedPaymentData.Level2Data.DestinationCntryCode;
                    if (!String.IsNullOrEmpty(extendedPaymentData.Level2Data.DestinationPostal))
                        tx.Request.TxnData.Level2Data.DestinationPostal = extendedPaymentData.Level2Data.DestinationPostal;
                    if (!String.IsNullOrEmpty(extendedPaymentData.Level2Data.Desc))
                        tx.Request.TxnData.Level2Data.Desc = extendedPaymentData.Level2Data.Desc;
                    if (extendedPaymentData.Level2Data.DutyAmt > 0)
                        tx.Request.TxnData.Level2Data.DutyAmt = extendedPaymentData.Level2Data.DutyAmt;
                    if (extendedPaymentData.Level2Data.FreightAmt > 0)
                        tx.Request.TxnData.Level2Data.FreightAmt = extendedPaymentData.Level2Data.FreightAmt;
                    if (extendedPaymentData.Level2Data.MiscHandlingAmt > 0)
                        tx.Request.TxnData.Level2Data.MiscHandlingAmt = extendedPaymentData.Level2Data.MiscHandlingAmt;
                    if (extendedPaymentData.Level2Data.OrderDate.CompareTo(DateTime.MinValue) != 0)
                        tx.Request.TxnData.Level2Data.OrderDate = extendedPaymentData.Level2Data.OrderDate;
                    tx.Request.TxnData.Level2Data.OrderNum = extendedPaymentData.Level2Data.OrderNum;
                    if (!String.IsNullOrEmpty(extendedPaymentData.Level2Data.RequesterName))
                        tx.Request.TxnData.Level2Data.RequesterName = extendedPaymentData.Level2Data.RequesterName;
                    if (!String.IsNullOrEmpty(extendedPaymentData.Level2Data.ShipFromPostalCode))
                        tx.Request.TxnData.Level2Data.ShipFromPostalCode = extendedPaymentData.Level2Data.ShipFromPostalCode;
                    if (!String.IsNullOrEmpty(extendedPaymentData.Level2Data.ShipmentId))
                        tx.Request.TxnData.Level2Data.ShipmentId = extendedPaymentData.Level2Data.ShipmentId;
                    // The tax-exempt and tax blocks are created only when supplied. Once a Tax
                    // exists its Amt is always copied, while Rate is copied only above 0 and
                    // InvNum only when non-empty.
                    if (extendedPaymentData.Level2Data.TaxExempt != null)
                    {
                        tx.Request.TxnData.Level2Data.TaxExempt = new TaxExempt();
                        tx.Request.TxnData.Level2Data.TaxExempt.TaxExemptInd = extendedPaymentData.Level2Data.TaxExempt.TaxExemptInd;
                        tx.Request.TxnData.Level2Data.TaxExempt.TaxExemptNum = extendedPaymentData.Level2Data.TaxExempt.TaxExemptNum;
                    }
                    if (extendedPaymentData.Level2Data.Tax != null)
                    {
                        tx.Request.TxnData.Level2Data.Tax = new Tax();
                        tx.Request.TxnData.Level2Data.Tax.Amt = extendedPaymentData.Level2Data.Tax.Amt;
                        if (extendedPaymentData.Level2Data.Tax.Rate > 0)
                            tx.Request.TxnData.Level2Data.Tax.Rate = extendedPaymentData.Level2Data.Tax.Rate;
                        if (!String.IsNullOrEmpty(extendedPaymentData.Level2Data.Tax.InvNum))
                            tx.Request.TxnData.Level2Data.Tax.InvNum = extendedPaymentData.Level2Data.Tax.InvNum;
                        if (extendedPaymentData.Level2Data.Tax.ItemizedTaxes != null)
                            tx.Request.TxnData.Level2Data.Tax.ItemizedTaxes = extendedPaymentData.Level2Data.Tax.ItemizedTaxes;
                    }
                }

                // Recurring payment (managed billing) data
                if (extendedPaymentData.RecurringPayment != null)
                {
                    // Checked before either recurring block is written, so an unsupported service
                    // throws with nothing recurring applied.
                    if (!IsRecurringPaymentSupported(paymentSolution, ippfServiceId))
                        throw new SecurePaymentsExtendedDataNotSupportedException("Recurring payment is not supported by this service provider");
                    // An installment plan is sent only when the amount per installment is above 0.
                    // The CREDITAUTHControlParams created here is reused by the MOTO branch below,
                    // which creates one only when ControlParams is null.
                    if (extendedPaymentData.RecurringPayment.Setup_AmtPerInstallment > 0)
                    {
                        tx.Request.ControlParams = new CREDITAUTHControlParams();
                        tx.Request.ControlParams.InstallmentConfig = new InstallmentConfig();
                        tx.Request.ControlParams.InstallmentConfig.DownPayment = extendedPaymentData.RecurringPayment.Setup_DownPayment;
                        // The installment count passed is RecurringPayment.Setup_NumberOfPayments,
                        // the setup count read back from Installments.Cnt.
                        tx.Request.ControlParams.InstallmentConfig.Installments = new InstallmentConfigInstallments(extendedPaymentData.RecurringPayment.Setup_AmtPerInstallment, extendedPaymentData.RecurringPayment.Setup_NumberOfPayments);
                        tx.Request.ControlParams.InstallmentConfig.Interval = extendedPaymentData.RecurringPayment.Setup_Interval;
                        tx.Request.ControlParams.InstallmentConfig.Period = extendedPaymentData.RecurringPayment.Setup_Period;
                        tx.Request.ControlParams.InstallmentConfig.StartDate = extendedPaymentData.RecurringPayment.Setup_StartDate;
                    }
                    // Bill-pay fields are sent only for a BillPayInd other than NotPayment, and
                    // ExistingDebt only when it is not NoDebt. For example, NumberOfPayments 12
                    // and InstallmentNumber 3 become MultiClearSeqCnt 12 and MultiClearSeqNum 3.
                    if (extendedPaymentData.RecurringPayment.BillPayInd != BillPayInd.NotPayment)
                    {
                        tx.Request.TxnData.BillPayInd = extendedPaymentData.RecurringPayment.BillPayInd;
                        tx.Request.TxnData.MultiClearSeqCnt = extendedPaymentData.RecurringPayment.NumberOfPayments;
                        tx.Request.TxnData.MultiClearSeqNum = extendedPaymentData.RecurringPayment.InstallmentNumber;
                        if (extendedPaymentData.RecurringPayment.ExistingDebt != ExistingDebt.NoDebt)
                            tx.Request.TxnData.ExistingDebt = extendedPaymentData.RecurringPayment.ExistingDebt;
                    }
                }

            }

            // Industry data is applied last, after the extended data. Industry types other than
            // Retail, Restaurant, Moto and Ecommerce get no industry payload and no
            // CustPresentFlag from this method.
            if (tx.Request.MerchantData.IndustryType == IndustryType.Retail)
            {
                // Retail data
                if (paymentData.RetailData != null)
                    tx.Request.TxnData.RetailData = paymentData.RetailData;
                else if (!String.IsNullOrEmpty(paymentData.EmployeeId))
                    tx.Request.TxnData.RetailData = new RetailData(paymentData.EmployeeId, "", 0, false);

                // Retail transactions are flagged customer present. RetailData came from
                // paymentData.RetailData when supplied, or was built from EmployeeId alone; with
                // neither, the builder's value stays.
                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Restaurant)
            {
                // Restaurant data
                if (paymentData.RestaurantData != null)
                    tx.Request.TxnData.RestaurantData = paymentData.RestaurantData;
                else if (!String.IsNullOrEmpty(paymentData.EmployeeId))
                {
                    // Without supplied RestaurantData, an employee id becomes the ServerId of a
                    // new RestaurantData. With neither, no restaurant payload is set, and a
                    // required BatchId check below will then throw.
                    tx.Request.TxnData.RestaurantData = new RestaurantData();
                    tx.Request.TxnData.RestaurantData.ServerId = paymentData.EmployeeId;
                }

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;

                // If the service provider is configured to require BatchIds do validation here
                if (IsBatchIdRequired(paymentSolution, ippfServiceId, "AUTH"))
                {
                    // Both branches read paymentData.RestaurantData.BatchId. The caller must
                    // therefore supply RestaurantData carrying a BatchId whenever
                    // IsBatchIdRequired is true for AUTH. In the server-managed branch the value
                    // is only checked, and it reaches the request through the RestaurantData
                    // object assigned above.
                    // A missing RestaurantData reads as a missing BatchId.
                    string batchId = paymentData.RestaurantData == null ? null : paymentData.RestaurantData.BatchId;
                    // IsBatchOpenRequired decides where the BatchId must come from. It throws
                    // SecurePaymentsInvalidServiceConfigException when batch ids are
                    // client-managed but the service does not allow BatchOpen.
                    if (IsBatchOpenRequired(paymentSolution, ippfServiceId))
                    {
                        // Client has to supply BatchId obtained from response to a BatchOpen transaction
                        if (String.IsNullOrEmpty(batchId))
                            throw new System.ArgumentNullException(batchId, "Batch ID cannot be null.  Batch ID should be obtained from response of BATCHOPEN transaction");

                        // Client-managed batches copy the id onto the request's RestaurantData.
                        // The non-empty batchId check just above ensures
                        // paymentData.RestaurantData is not null at this point.
                        tx.Request.TxnData.RestaurantData.BatchId = paymentData.RestaurantData.BatchId;
                    }
                    else
                    {
                        // Client has to supply BatchId from calling GetNextBatchId()
                        if (String.IsNullOrEmpty(batchId))
                            throw new System.ArgumentNullException(batchId, "Batch ID cannot be null.  Batch ID should be obtained from GetNextBatchId() ");
                    }
                }

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Moto)
            {
                // MOTO data
                if (tx.Request.ControlParams == null)
                    tx.Request.ControlParams = new CREDITAUTHControlParams();

                // PrintInd goes on ControlParams, which already exists when an installment plan
                // was added above. Customer email and phone are copied as given, PhoneType only
                // when specified, and MOTOData as supplied, null included.
                tx.Request.ControlParams.PrintInd = paymentData.PrintInd;
                // Qualify submitting MOTO
                tx.Request.CustomerData.CustEmail = paymentData.CustomerEmail;
                tx.Request.CustomerData.Phone = paymentData.CustomerPhone;
                if (paymentData.PhoneType != PhoneType.Unspecified)
                    tx.Request.CustomerData.PhoneType = paymentData.PhoneType;
                tx.Request.TxnData.MOTOData = paymentData.MOTOData;

                // A MOTO transaction is flagged as a telephone order, whatever flag the builder
                // set.
                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.TelephoneOrder;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Ecommerce)
            {
                // Ecommerce data
                tx.Request.TxnData.EcommerceData = paymentData.EcommerceData;
                // Ecommerce copies EcommerceData as supplied and flags the transaction as
                // ecommerce.
                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Ecommerce;
            }

            if (paymentData.ReportingData != null)
            {
                // Only Comment, Desc and Ref are carried into a new ReportingData.
                tx.Request.TxnData.ReportingData = new ReportingData(paymentData.ReportingData.Comment, paymentData.ReportingData.Desc, paymentData.ReportingData.Ref);
            }

            #region reserved for uSecureToken usage - do not use at this time because sdk requires adding these settings to SocketService node
            // A non-empty AUTHLogonToken replaces the Addendum with one that holds only that
            // token.
            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                tx.Request.Addendum = new Addendum();
                tx.Request.Addendum.UserCred = new UserCred();
                tx.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                tx.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }
            #endregion

            if (!String.IsNullOrEmpty(paymentData.OrderId))
            {
                // A non-empty OrderId starts a new Order with false as its second argument;
                // follow-up transactions carry the id forward with true.
                tx.Request.TxnData.Order = new Order(paymentData.OrderId, false);
            }



            // The caller applies sequence overrides to this object before sending it.
            return tx;
        }

        /// <summary>
        /// Builds a new CreditAuthOnly the way BuildAuthTransaction builds an AUTH, with these
        /// differences: a per-industry AUTHONLY permission check, TxnCode always Auth with no
        /// approval-code path, Level 2 data attached whole, no installment plan, and a
        /// RecurringPayment customer-present flag that the industry branches may overwrite.
        /// </summary>
        private static CreditAuthOnly BuildAuthOnlyTransaction(CCPaymentData paymentData, CREDITAUTHONLYMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditAuthOnly tx = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildAuthOnly();

            if (merchantData != null)
                tx.Request.MerchantData = merchantData;


            //Override field(s) if passed in from BRANELOR Client Layer
            if (paymentData.IndustryType != IndustryType.Unspecified)
                tx.Request.MerchantData.IndustryType = paymentData.IndustryType;


            if ((tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (tx.Request.MerchantData.IndustryType != IndustryType.Moto))
            {
                tx.Request.MerchantData.MerchPhone = "";
            }
            if (tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
            {
                tx.Request.MerchantData.CustServiceInternet = "";
            }

            // The check runs after the industry type is final, so a paymentData override is what
            // gets tested. For example, with AuthOnly settings present and Restaurant false, a
            // Restaurant AUTHONLY throws here before any card data is written.
            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            if (currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.AuthOnly != null) // if it's null, then all are supported
            {
                if (tx.Request.MerchantData.IndustryType == IndustryType.Retail && !currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.AuthOnly.Retail)
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept AUTHONLY transactions for Retail Industry.");
                }
                else if (tx.Request.MerchantData.IndustryType == IndustryType.Restaurant && !currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.AuthOnly.Restaurant)
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept AUTHONLY transactions for Restaurant Industry.");
                }
                else if (tx.Request.MerchantData.IndustryType == IndustryType.Moto && !currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.AuthOnly.MOTO)
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept AUTHONLY transactions for MOTO Industry.");
                }
                else if (tx.Request.MerchantData.IndustryType == IndustryType.Ecommerce && !currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.AuthOnly.Ecommerce)
                {
                    throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept AUTHONLY transactions for Ecommerce Industry.");
                }
            }

            // The entry mode is set before the card data here; the two steps write different
            // fields, so the order has no effect.
            tx.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;
            if (!String.IsNullOrEmpty(paymentData.Token))
            {
                #region reserved for credential on file usage - do not use at this time because sdk requires adding these settings to SocketService node
                // There's a token present in the case where we're doing credential on file.
                // In other cases we're depending on the caller to pass in track data, etc.
                tx.Request.TenderData.CardDataToken = paymentData.Token;

                if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                {
                    tx.Request.TenderData.CardData = new CardData();
                    tx.Request.TenderData.CardData.CVDataInd = paymentData.CVDataInd;
                    tx.Request.TenderData.CardData.CVData = paymentData.CVData;
                    tx.Request.TenderData.CardData.Expire = paymentData.Expiration;
                    tx.Request.TenderData.CardData.CardType = paymentData.CardType;
                    tx.Request.TenderData.CardData.PAN = paymentData.PAN;
                }
                #endregion
            }
            else
            {
                if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                    tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, true, paymentData.CVData);
                else
                    tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, false, paymentData.CVData);
            }

            // Qualify submitting AVS
            if (!String.IsNullOrEmpty(paymentData.AVSData.CardholderName) ||
                !String.IsNullOrEmpty(paymentData.AVSData.City) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Country) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Phone) ||
                !String.IsNullOrEmpty(paymentData.AVSData.PostalCode) ||
                !String.IsNullOrEmpty(paymentData.AVSData.State) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Street))
                tx.Request.CustomerData.AVSData = new AVSData(paymentData.AVSData.CardholderName, paymentData.AVSData.Street, paymentData.AVSData.City,
                    paymentData.AVSData.State, paymentData.AVSData.PostalCode, paymentData.AVSData.Country, paymentData.AVSData.Phone);

            tx.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            // AUTHONLY always goes out with TxnCode Auth, and this builder does not use
            // paymentData.ApprovalCode.
            tx.Request.TxnData.TxnCode = TypeTxnCode.Auth;

            tx.Request.TxnData.TxnDateTime = paymentData.TxnDateTime;
            tx.Request.TxnData.Amt = (decimal)paymentData.Amt;
            tx.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;
            tx.Request.TxnData.ReqACI = paymentData.ReqACI;
            tx.Request.TxnData.SigCaptured = paymentData.SigCaptured;

            if (paymentData.ReportingData != null)
            {
                // SDK doesn't allow Reporting Data on Auth transactions; only Authonly
                tx.Request.TxnData.ReportingData = new ReportingData(paymentData.ReportingData.Comment, paymentData.ReportingData.Desc, paymentData.ReportingData.Ref);
            }

            if (paymentData is CCPaymentData_Extended)
            {
                CCPaymentData_Extended extendedPaymentData = (CCPaymentData_Extended)paymentData;

                // Level2Data data
                if (extendedPaymentData.Level2Data != null)
                {
                    if (!IsLevel2Supported(paymentSolution, ippfServiceId))
                        throw new SecurePaymentsExtendedDataNotSupportedException("Level 2 data is not supported by this service provider");
                    // The caller's Level2Data object is attached as it is, so its empty or zero
                    // optional fields are not filtered out the way the AUTH builder filters them.
                    tx.Request.TxnData.Level2Data = extendedPaymentData.Level2Data;
                }

                // Recurring payment (managed billing) data
                if (extendedPaymentData.RecurringPayment != null)
                {
                    // No InstallmentConfig is built for AUTHONLY; only the bill-pay fields and the
                    // customer-present flag are applied.
                    if (!IsRecurringPaymentSupported(paymentSolution, ippfServiceId))
                        throw new SecurePaymentsExtendedDataNotSupportedException("Recurring payment is not supported by this service provider");
                    if (extendedPaymentData.RecurringPayment.BillPayInd != BillPayInd.NotPayment)
                    {
                        tx.Request.TxnData.BillPayInd = extendedPaymentData.RecurringPayment.BillPayInd;
                        tx.Request.TxnData.MultiClearSeqCnt = extendedPaymentData.RecurringPayment.NumberOfPayments;
                        tx.Request.TxnData.MultiClearSeqNum = extendedPaymentData.RecurringPayment.InstallmentNumber;
                        if (extendedPaymentData.RecurringPayment.ExistingDebt != ExistingDebt.NoDebt)
                            tx.Request.TxnData.ExistingDebt = extendedPaymentData.RecurringPayment.ExistingDebt;
                    }
                    // The RecurringPayment flag is set before the industry branches, and those
                    // assign their own flag for Retail, Restaurant, Moto and Ecommerce. It
                    // therefore survives only for other industry types; a Moto AUTHONLY with
                    // recurring data, for example, ends up as TelephoneOrder.
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.RecurringPayment;
                }

            }

            // Retail, restaurant, MOTO and ecommerce handling match BuildAuthTransaction. The
            // batch check runs for AUTHONLY, and MOTO creates a CREDITAUTHONLYControlParams when
            // none exists.
            if (tx.Request.MerchantData.IndustryType == IndustryType.Retail)
            {
                // Retail data
                if (paymentData.RetailData != null)
                    tx.Request.TxnData.RetailData = paymentData.RetailData;
                else if (!String.IsNullOrEmpty(paymentData.EmployeeId))
                    tx.Request.TxnData.RetailData = new RetailData(paymentData.EmployeeId, "", 0, false);

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Restaurant)
            {
                // Restaurant data
                if (paymentData.RestaurantData != null)
                    tx.Request.TxnData.RestaurantData = paymentData.RestaurantData;
                else if (!String.IsNullOrEmpty(paymentData.EmployeeId))
                {
                    tx.Request.TxnData.RestaurantData = new RestaurantData();
                    tx.Request.TxnData.RestaurantData.ServerId = paymentData.EmployeeId;
                }

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;

                // If the service provider is configured to require BatchIds do validation here
                if (IsBatchIdRequired(paymentSolution, ippfServiceId, "AUTHONLY"))
                {
                    // Same rule as in the AUTH builder. When IsBatchIdRequired is true for
                    // AUTHONLY, paymentData.RestaurantData must be present with a non-empty
                    // BatchId.
                    // A missing RestaurantData reads as a missing BatchId.
                    string batchId = paymentData.RestaurantData == null ? null : paymentData.RestaurantData.BatchId;
                    if (IsBatchOpenRequired(paymentSolution, ippfServiceId))
                    {
                        // Client has to supply BatchId obtained from response to a BatchOpen transaction
                        if (String.IsNullOrEmpty(batchId))
                            throw new System.ArgumentNullException(batchId, "Batch ID cannot be null.  Batch ID should be obtained from response of BATCHOPEN transaction");

                        // The client-managed batch id is copied onto the request, as in the AUTH
                        // builder.
                        tx.Request.TxnData.RestaurantData.BatchId = paymentData.RestaurantData.BatchId;
                    }
                    else
                    {
                        // Client has to supply BatchId from calling GetNextBatchId()
                        if (String.IsNullOrEmpty(batchId))
                            throw new System.ArgumentNullException(batchId, "Batch ID cannot be null.  Batch ID should be obtained from GetNextBatchId() ");
                    }
                }

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Moto)
            {
                // MOTO data
                if (tx.Request.ControlParams == null)
                    tx.Request.ControlParams = new CREDITAUTHONLYControlParams();

                // PrintInd is set on the control parameters created just above; this builder adds
                // no installment plan that could have created them earlier.
                tx.Request.ControlParams.PrintInd = paymentData.PrintInd;
                // Qualify submitting MOTO
                tx.Request.CustomerData.CustEmail = paymentData.CustomerEmail;
                tx.Request.CustomerData.Phone = paymentData.CustomerPhone;
                if (paymentData.PhoneType != PhoneType.Unspecified)
                    tx.Request.CustomerData.PhoneType = paymentData.PhoneType;
                tx.Request.TxnData.MOTOData = paymentData.MOTOData;

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.TelephoneOrder;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Ecommerce)
            {
                // Ecommerce data
                tx.Request.TxnData.EcommerceData = paymentData.EcommerceData;
                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Ecommerce;
            }

            #region reserved for uSecureToken usage - do not use at this time because sdk requires adding these settings to SocketService node
            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                tx.Request.Addendum = new Addendum();
                tx.Request.Addendum.UserCred = new UserCred();
                tx.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                tx.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }
            #endregion

            if (!String.IsNullOrEmpty(paymentData.OrderId))
            {
                // The order id starts with false, as for a new AUTH.
                tx.Request.TxnData.Order = new Order(paymentData.OrderId, false);
            }


            return tx;
        }

        /// <summary>
        /// Builds a CREDIT AVSONLY request. The merchant block and industry type are handled as in
        /// the other builders, a switch sets the customer-present flag, card data is always built
        /// from raw fields, and AVS data, TxnCode AVS_only, reporting data and token follow.
        /// </summary>
        private static CreditAvsOnly BuildAvsOnlyTransaction(CCPaymentData paymentData, CREDITAVSONLYMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditAvsOnly tx = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildAvsOnly();

            if (merchantData != null)
                tx.Request.MerchantData = merchantData;


            //Override field(s) if passed in from BRANELOR Client Layer
            if (paymentData.IndustryType != IndustryType.Unspecified)
                tx.Request.MerchantData.IndustryType = paymentData.IndustryType;


            if ((tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (tx.Request.MerchantData.IndustryType != IndustryType.Moto))
            {
                tx.Request.MerchantData.MerchPhone = "";
            }
            if (tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
            {
                tx.Request.MerchantData.CustServiceInternet = "";
            }
            // The switch maps Moto to TelephoneOrder, Ecommerce to Ecommerce and every other
            // industry type to Present.
            switch (tx.Request.MerchantData.IndustryType)
            {
                case IndustryType.Moto:
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.TelephoneOrder;
                    break;

                case IndustryType.Ecommerce:
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Ecommerce;
                    break;

                default:
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
                    break;
            }

            tx.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;
            // There is no token branch here: CardData is always built from type, name, track data,
            // PAN and expiry, with the boolean argument true only when CV data is indicated.
            if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, true, paymentData.CVData);
            else
                tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, false, paymentData.CVData);

            // Qualify submitting AVS
            if (!String.IsNullOrEmpty(paymentData.AVSData.CardholderName) ||
                !String.IsNullOrEmpty(paymentData.AVSData.City) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Country) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Phone) ||
                !String.IsNullOrEmpty(paymentData.AVSData.PostalCode) ||
                !String.IsNullOrEmpty(paymentData.AVSData.State) ||
                !String.IsNullOrEmpty(paymentData.AVSData.Street))
                tx.Request.CustomerData.AVSData = new AVSData(paymentData.AVSData.CardholderName, paymentData.AVSData.Street, paymentData.AVSData.City,
                    paymentData.AVSData.State, paymentData.AVSData.PostalCode, paymentData.AVSData.Country, paymentData.AVSData.Phone);

            // The caller's TransactionId becomes the request's SocketTxnId.
            tx.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            tx.Request.TxnData.TxnCode = TypeTxnCode.AVS_only;

            // Only the date and time follow the id and code; no Amt is assigned, so whatever the
            // builder provided stands.
            tx.Request.TxnData.TxnDateTime = paymentData.TxnDateTime;

            if (paymentData.ReportingData != null)
            {
                tx.Request.TxnData.ReportingData = new ReportingData(paymentData.ReportingData.Comment, paymentData.ReportingData.Desc, paymentData.ReportingData.Ref);
            }

            #region reserved for uSecureToken usage - do not use at this time because sdk requires adding these settings to SocketService node
            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                tx.Request.Addendum = new Addendum();
                tx.Request.Addendum.UserCred = new UserCred();
                tx.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                tx.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }
            #endregion

            return tx;
        }

        /// <summary>
        /// Builds a VOID from a stored CreditAuth. The service's Void.RequestByTxnId setting
        /// decides how the original is referenced. The rest carries the order id forward, turns an
        /// empty itemized-tax list into null and copies the print indicator for MOTO originals.
        /// </summary>
        private static CreditVoidFromCreditAuth BuildVoid(CreditAuth creditAuth, VoidFromAuth diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditVoidFromCreditAuth creditVoidCommand = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildCreditVoid(creditAuth);

            // The first service with the id supplies the Void settings that drive the switch
            // below.
            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            // The switch has no default, so a RequestByTxnId value not listed leaves the builder's
            // target and tender data unchanged, the same as None.
            switch (currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.Void.RequestByTxnId)
            {
                case TypeTxnIdSupport.NoSocketTransactionId:
                    // The original's SocketTxnId becomes the target. Tender data is reduced to an
                    // empty CardData with no token and a NotSpecified entry mode.
                    creditVoidCommand.TargetTxnId = creditAuth.Request.TxnData.SocketTxnId;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardDataToken = null;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardData = new CardData();
                    creditVoidCommand.CreditVoid.Request.TenderData.POSEntryMode = POSEntryMode.NotSpecified;
                    break;

                case TypeTxnIdSupport.UseProcTxnId:
                    // The processor transaction id from the original response becomes the target,
                    // so the stored CreditAuth must include its successful response. Tender data
                    // is reduced the same way as in the case above.
                    creditVoidCommand.TargetTxnId = creditAuth.Response.SuccessRespData.ProcTxnId;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardDataToken = null;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardData = new CardData();
                    creditVoidCommand.CreditVoid.Request.TenderData.POSEntryMode = POSEntryMode.NotSpecified;
                    break;


                case TypeTxnIdSupport.None:
                    // TargetTxnId must be null or empty.
                    break;
            }

            // The VOID gets its own SocketTxnId from the diff and the current local time.
            creditVoidCommand.SocketTxnId = diffObject.SocketTxnId;
            creditVoidCommand.TxnDateTime = System.DateTime.Now;

            if (creditAuth.Request.TxnData.Order != null)
            {
                // The original order id is carried into a new Order flagged true.
                creditVoidCommand.CreditVoid.Request.TxnData.Order = new Order(creditAuth.Request.TxnData.Order.Id, true);
            }

            // An empty ItemizedTaxes list inherited by the VOID is set to null, while a null list
            // or one with items is left alone. For example, Count 0 becomes null and Count 2 is
            // kept.
            if (creditVoidCommand.CreditVoid.Request.TxnData.Level2Data != null)
            {
                if (creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax != null)
                {

                    if ((creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax.ItemizedTaxes != null) && (creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax.ItemizedTaxes.Count == 0))
                        creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax.ItemizedTaxes = null;
                }
            }

            // PrintInd from the diff applies only when the original's TxnData.Item is MOTOData.
            if (creditAuth.Request.TxnData.Item is MOTOData)
                creditVoidCommand.PrintInd = diffObject.PrintInd;

            return creditVoidCommand;
        }

        /// <summary>
        /// Same steps as the CreditAuth overload, but the original is a CreditAuthOnly and the
        /// target id is written to CreditVoid.Request.TxnData.TargetTxnId instead of a TargetTxnId
        /// property on the wrapper.
        /// </summary>
        private static CreditVoidFromCreditAuthOnly BuildVoid(CreditAuthOnly creditAuthOnly, VoidFromAuthOnly diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditVoidFromCreditAuthOnly creditVoidCommand = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildCreditVoid(creditAuthOnly);

            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            switch (currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.Void.RequestByTxnId)
            {
                case TypeTxnIdSupport.NoSocketTransactionId:
                    creditVoidCommand.CreditVoid.Request.TxnData.TargetTxnId = creditAuthOnly.Request.TxnData.SocketTxnId;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardDataToken = null;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardData = new CardData();
                    creditVoidCommand.CreditVoid.Request.TenderData.POSEntryMode = POSEntryMode.NotSpecified;
                    break;

                case TypeTxnIdSupport.UseProcTxnId:
                    // Requires the stored AUTHONLY to include its successful response, since
                    // ProcTxnId is read from it.
                    creditVoidCommand.CreditVoid.Request.TxnData.TargetTxnId = creditAuthOnly.Response.SuccessRespData.ProcTxnId;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardDataToken = null;
                    creditVoidCommand.CreditVoid.Request.TenderData.CardData = new CardData();
                    creditVoidCommand.CreditVoid.Request.TenderData.POSEntryMode = POSEntryMode.NotSpecified;
                    break;


                case TypeTxnIdSupport.None:
                    // TargetTxnId must be null or empty.
                    break;
            }

            creditVoidCommand.SocketTxnId = diffObject.SocketTxnId;
            creditVoidCommand.TxnDateTime = System.DateTime.Now;

            if (creditAuthOnly.Request.TxnData.Order != null)
            {
                creditVoidCommand.CreditVoid.Request.TxnData.Order = new Order(creditAuthOnly.Request.TxnData.Order.Id, true);
            }

            if (creditVoidCommand.CreditVoid.Request.TxnData.Level2Data != null)
            {
                if (creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax != null)
                {
                    if ((creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax.ItemizedTaxes != null) && (creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax.ItemizedTaxes.Count == 0))
                        creditVoidCommand.CreditVoid.Request.TxnData.Level2Data.Tax.ItemizedTaxes = null;
                }
            }

            // As in the AUTH void, the print indicator is copied only for MOTO originals.
            if (creditAuthOnly.Request.TxnData.Item is MOTOData)
                creditVoidCommand.PrintInd = diffObject.PrintInd;


            return creditVoidCommand;
        }

        /// <summary>
        /// Builds a standalone CreditReturn from payment data. It follows BuildAuthTransaction for
        /// merchant data, card and industry handling. It differs in setting TxnCode Return, sending
        /// no AVS data, applying only BillPayInd and ExistingDebt for recurring data, and starting
        /// the order with true.
        /// </summary>
        private static CreditReturn BuildReturnTransaction(CCPaymentData paymentData, CREDITRETURNMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditReturn tx = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildReturn();

            if (merchantData != null)
                tx.Request.MerchantData = merchantData;


            //Override field(s) if passed in from BRANELOR Client Layer
            if (paymentData.IndustryType != IndustryType.Unspecified)
                tx.Request.MerchantData.IndustryType = paymentData.IndustryType;


            if ((tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce) && (tx.Request.MerchantData.IndustryType != IndustryType.Moto))
            {
                tx.Request.MerchantData.MerchPhone = "";
            }
            if (tx.Request.MerchantData.IndustryType != IndustryType.Ecommerce)
            {
                tx.Request.MerchantData.CustServiceInternet = "";
            }

            tx.Request.TenderData.POSEntryMode = paymentData.POSEntryMode;

            // Token branch as in the AUTH builder; CardData is attached only when CV data is
            // indicated.
            if (!String.IsNullOrEmpty(paymentData.Token))
            {
                #region reserved for credential on file usage - do not use at this time because sdk requires adding these settings to SocketService node
                // There's a token present in the case where we're doing credential on file.
                // In other cases we're depending on the caller to pass in track data, etc.
                tx.Request.TenderData.CardDataToken = paymentData.Token;

                if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                {
                    tx.Request.TenderData.CardData = new CardData();
                    tx.Request.TenderData.CardData.CVDataInd = paymentData.CVDataInd;
                    tx.Request.TenderData.CardData.CVData = paymentData.CVData;
                    tx.Request.TenderData.CardData.Expire = paymentData.Expiration;
                    tx.Request.TenderData.CardData.PAN = paymentData.PAN;
                }
                #endregion
            }
            else
            {
                if (paymentData.CVDataInd != CVDataInd.NoCVDataPresent)
                    tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, true, paymentData.CVData);
                else
                    tx.Request.TenderData.CardData = new CardData(paymentData.CardType, paymentData.AVSData.CardholderName, paymentData.TrackData, paymentData.PAN, paymentData.Expiration, paymentData.CVDataInd, false, paymentData.CVData);
            }

            tx.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            tx.Request.TxnData.TxnCode = TypeTxnCode.Return;


            tx.Request.TxnData.TxnDateTime = paymentData.TxnDateTime;
            // Sets the first customer-present flag by industry: Moto to TelephoneOrder, Ecommerce
            // to Ecommerce, anything else to Present. Retail and Restaurant set Present again
            // further down, while the MOTO and ecommerce branches below leave this value in place.
            switch (tx.Request.MerchantData.IndustryType)
            {
                case IndustryType.Moto:
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.TelephoneOrder;
                    break;

                case IndustryType.Ecommerce:
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Ecommerce;
                    break;

                default:
                    tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
                    break;
            }
            // Amount, currency, ACI and signature flag are always copied, as in the AUTH builder.
            tx.Request.TxnData.Amt = paymentData.Amt;
            tx.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;
            tx.Request.TxnData.ReqACI = paymentData.ReqACI;
            tx.Request.TxnData.SigCaptured = paymentData.SigCaptured;

            if (paymentData is CCPaymentData_Extended)
            {
                CCPaymentData_Extended extendedPaymentData = (CCPaymentData_Extended)paymentData;

                // Level2Data data
                if (extendedPaymentData.Level2Data != null)
                {
                    if (!IsLevel2Supported(paymentSolution, ippfServiceId))
                        throw new SecurePaymentsExtendedDataNotSupportedException("Level 2 data is not supported by this service provider");
                    // Level 2 data is attached whole, without the field-by-field filtering of the
                    // AUTH builder.
                    tx.Request.TxnData.Level2Data = extendedPaymentData.Level2Data;
                }

                // Recurring payment (managed billing) data
                if (extendedPaymentData.RecurringPayment != null)
                {
                    if (!IsRecurringPaymentSupported(paymentSolution, ippfServiceId))
                        throw new SecurePaymentsExtendedDataNotSupportedException("Recurring payment is not supported by this service provider");
                    // For a return, only BillPayInd and, when not NoDebt, ExistingDebt are sent;
                    // installment counts and numbers are not copied.
                    if (extendedPaymentData.RecurringPayment.BillPayInd != BillPayInd.NotPayment)
                    {
                        tx.Request.TxnData.BillPayInd = extendedPaymentData.RecurringPayment.BillPayInd;
                        if (extendedPaymentData.RecurringPayment.ExistingDebt != ExistingDebt.NoDebt)
                            tx.Request.TxnData.ExistingDebt = extendedPaymentData.RecurringPayment.ExistingDebt;
                    }
                }

            }

            if (tx.Request.MerchantData.IndustryType == IndustryType.Retail)
            {
                // Retail data
                if (paymentData.RetailData != null)
                    tx.Request.TxnData.RetailData = paymentData.RetailData;
                else if (!String.IsNullOrEmpty(paymentData.EmployeeId))
                    tx.Request.TxnData.RetailData = new RetailData(paymentData.EmployeeId, "", 0, false);

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Restaurant)
            {
                // Restaurant data
                if (paymentData.RestaurantData != null)
                    tx.Request.TxnData.RestaurantData = paymentData.RestaurantData;
                else if (!String.IsNullOrEmpty(paymentData.EmployeeId))
                {
                    tx.Request.TxnData.RestaurantData = new RestaurantData();
                    tx.Request.TxnData.RestaurantData.ServerId = paymentData.EmployeeId;
                }

                tx.Request.TxnData.CustPresentFlag = CustPresentFlag.Present;

                // If the service provider is configured to require BatchIds do validation here
                if (IsBatchIdRequired(paymentSolution, ippfServiceId, "RETURN"))
                {
                    // Same BatchId rule for RETURN. When a batch ID is required, RestaurantData
                    // with a BatchId must be supplied.
                    // A missing RestaurantData reads as a missing BatchId.
                    string batchId = paymentData.RestaurantData == null ? null : paymentData.RestaurantData.BatchId;
                    if (IsBatchOpenRequired(paymentSolution, ippfServiceId))
                    {
                        // Client has to supply BatchId obtained from response to a BatchOpen transaction
                        if (String.IsNullOrEmpty(batchId))
                            throw new System.ArgumentNullException(batchId, "Batch ID cannot be null.  Batch ID should be obtained from response of BATCHOPEN transaction");

                        // The client-managed batch id is copied, with the same non-null guarantee
                        // as in the AUTH builder.
                        tx.Request.TxnData.RestaurantData.BatchId = paymentData.RestaurantData.BatchId;
                    }
                    else
                    {
                        // Client has to supply BatchId from calling GetNextBatchId()
                        if (String.IsNullOrEmpty(batchId))
                            throw new System.ArgumentNullException(batchId, "Batch ID cannot be null.  Batch ID should be obtained from GetNextBatchId() ");
                    }
                }
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Moto)
            {
                // MOTO data
                if (tx.Request.ControlParams == null)
                    tx.Request.ControlParams = new CREDITRETURNControlParams();

                // MOTO handling matches the AUTH builder, using CREDITRETURNControlParams; the
                // switch above has already set the customer-present flag.
                tx.Request.ControlParams.PrintInd = paymentData.PrintInd;
                // Qualify submitting MOTO
                tx.Request.CustomerData.CustEmail = paymentData.CustomerEmail;
                tx.Request.CustomerData.Phone = paymentData.CustomerPhone;
                if (paymentData.PhoneType != PhoneType.Unspecified)
                    tx.Request.CustomerData.PhoneType = paymentData.PhoneType;
                tx.Request.TxnData.MOTOData = paymentData.MOTOData;
            }
            else if (tx.Request.MerchantData.IndustryType == IndustryType.Ecommerce)
            {
                // Ecommerce data
                tx.Request.TxnData.EcommerceData = paymentData.EcommerceData;
            }

            if (paymentData.ReportingData != null)
            {
                tx.Request.TxnData.ReportingData = new ReportingData(paymentData.ReportingData.Comment, paymentData.ReportingData.Desc, paymentData.ReportingData.Ref);
            }

            #region reserved for uSecureToken usage - do not use at this time because sdk requires adding these settings to SocketService node
            if (!String.IsNullOrEmpty(paymentData.AUTHLogonToken))
            {
                tx.Request.Addendum = new Addendum();
                tx.Request.Addendum.UserCred = new UserCred();
                tx.Request.Addendum.UserCred.UnencryptedData = new UserCredUnencryptedData1();
                tx.Request.Addendum.UserCred.UnencryptedData.Token = paymentData.AUTHLogonToken;
            }
            #endregion

            if (!String.IsNullOrEmpty(paymentData.OrderId))
            {
                // A standalone return starts its order with true, unlike new AUTH and AUTHONLY
                // requests.
                tx.Request.TxnData.Order = new Order(paymentData.OrderId, true);
            }

            return tx;
        }

        /// <summary>
        /// Builds a RETURN that refers to a stored CreditAuth. The service's Return.RequestByTxnId
        /// setting chooses how the original is targeted, in the same three ways as BuildVoid.
        /// Promotion codes are cleared, the advice request is fixed, and a positive diff amount
        /// allows a partial return.
        /// </summary>
        private static CreditReturnFromCreditAuth BuildReturnTransaction(CreditAuth creditAuth, ReturnFromAuth diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditReturnFromCreditAuth creditReturnCommand = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildCreditReturn(creditAuth);

            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            switch (currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.Return.RequestByTxnId)
            {
                case TypeTxnIdSupport.NoSocketTransactionId:
                    // The target is the original SocketTxnId; tender data is cut down to an empty
                    // CardData with no token and a NotSpecified entry mode.
                    creditReturnCommand.TargetTxnId = creditAuth.Request.TxnData.SocketTxnId;
                    creditReturnCommand.CreditReturn.Request.TenderData.CardDataToken = null;
                    creditReturnCommand.CreditReturn.Request.TenderData.CardData = new CardData();
                    creditReturnCommand.CreditReturn.Request.TenderData.POSEntryMode = POSEntryMode.NotSpecified;
                    break;

                case TypeTxnIdSupport.UseProcTxnId:
                    // The target is the processor id from the stored response, which therefore has
                    // to be present.
                    creditReturnCommand.TargetTxnId = creditAuth.Response.SuccessRespData.ProcTxnId;
                    creditReturnCommand.CreditReturn.Request.TenderData.CardDataToken = null;
                    creditReturnCommand.CreditReturn.Request.TenderData.CardData = new CardData();
                    creditReturnCommand.CreditReturn.Request.TenderData.POSEntryMode = POSEntryMode.NotSpecified;
                    break;


                case TypeTxnIdSupport.None:
                    // TargetTxnId must be null or empty.
                    break;
            }

            //set gEnhancedData Promotion Codes to null
            creditReturnCommand.CreditReturn.Request.TxnData.PromotionCodes = null;

            // Every return built here is marked No_Payment_Processor_Involvement, whatever the
            // original carried.
            creditReturnCommand.AdviceReq = AdviceReq.No_Payment_Processor_Involvement;

            creditReturnCommand.SocketTxnId = diffObject.SocketTxnId;
            // TxnCode is forced to Return, alongside the new SocketTxnId from the diff and the
            // current local time.
            creditReturnCommand.TxnCode = TypeTxnCode.Return;


            creditReturnCommand.TxnDateTime = System.DateTime.Now;

            // A ReturnAmt above 0 sets the amount, and 0 leaves what the builder set. For example,
            // an AUTH for 100.00 with ReturnAmt 40 returns 40.00; with ReturnAmt 0 the builder's
            // amount stands.
            if (diffObject.ReturnAmt > 0)
            {
                creditReturnCommand.Amt = (decimal)diffObject.ReturnAmt;
            }

            if (creditAuth.Request.TxnData.Item is MOTOData)
                creditReturnCommand.PrintInd = diffObject.PrintInd;

            // An empty itemized-tax list becomes null, as in BuildVoid.
            if (creditReturnCommand.CreditReturn.Request.TxnData.Level2Data != null)
            {
                if (creditReturnCommand.CreditReturn.Request.TxnData.Level2Data.Tax != null)
                {

                    if ((creditReturnCommand.CreditReturn.Request.TxnData.Level2Data.Tax.ItemizedTaxes != null) && (creditReturnCommand.CreditReturn.Request.TxnData.Level2Data.Tax.ItemizedTaxes.Count == 0))
                        creditReturnCommand.CreditReturn.Request.TxnData.Level2Data.Tax.ItemizedTaxes = null;
                }
            }

            if (creditAuth.Request.TxnData.Order != null)
            {
                // The order id is carried forward with true, as in the other follow-ups.
                creditReturnCommand.CreditReturn.Request.TxnData.Order = new Order(creditAuth.Request.TxnData.Order.Id, true);
            }

            return creditReturnCommand;
        }

        /// <summary>
        /// Builds a reversal from a stored CreditAuth. The builder runs first and the service's
        /// RevAuth support is checked afterwards, so a service with RevAuth None throws before any
        /// field is changed.
        /// </summary>
        private static CreditReversalAuthFromCreditAuth BuildRevAuthTransaction(CreditAuth creditAuth, RevAuthFromAuth diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditReversalAuthFromCreditAuth creditRevAuthCommand = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildCreditReversalAuth(creditAuth);

            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
            if (currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.RevAuth == TypeTxnSupport.None)
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept REVAUTH transactions.");
            }

            // The reversal gets its own SocketTxnId and the current local time.
            creditRevAuthCommand.SocketTxnId = diffObject.SocketTxnId;
            creditRevAuthCommand.TxnDateTime = System.DateTime.Now;

            // Check for updated pos entry mode in the command request
            if (diffObject.POSEntryMode != 0)
                creditRevAuthCommand.CreditReversalAuth.Request.TenderData.POSEntryMode = diffObject.POSEntryMode;

            if (creditAuth.Request.TxnData.Order != null)
            {
                creditRevAuthCommand.CreditReversalAuth.Request.TxnData.Order = new Order(creditAuth.Request.TxnData.Order.Id, true);
            }

            // Amt is taken from the diff with no positive check, unlike the partial-return amount:
            // Amt 15 sends 15 and Amt 0 sends 0.
            creditRevAuthCommand.Amt = (decimal)diffObject.Amt;

            if (creditRevAuthCommand.CreditReversalAuth.Request.TxnData.Level2Data != null)
            {
                if (creditRevAuthCommand.CreditReversalAuth.Request.TxnData.Level2Data.Tax != null)
                {
                    if ((creditRevAuthCommand.CreditReversalAuth.Request.TxnData.Level2Data.Tax.ItemizedTaxes != null) && (creditRevAuthCommand.CreditReversalAuth.Request.TxnData.Level2Data.Tax.ItemizedTaxes.Count == 0))
                        creditRevAuthCommand.CreditReversalAuth.Request.TxnData.Level2Data.Tax.ItemizedTaxes = null;
                }
            }

            // The print indicator is copied only for MOTO originals.
            if (creditAuth.Request.TxnData.Item is MOTOData)
                creditRevAuthCommand.PrintInd = diffObject.PrintInd;

            return creditRevAuthCommand;
        }

        /// <summary>
        /// Builds an incremental authorization from a stored CreditAuth. Like the reversal, it
        /// checks IncAuth support after building and always uses diffObject.Amt. It also sets
        /// PrintInd for MOTO originals or a positive TipAmt for restaurant originals.
        /// </summary>
        private static CreditIncAuthFromCreditAuth BuildIncAuth(CreditAuth creditAuth, IncAuthFromAuth diffObject, PaymentSolution paymentSolution, string ippfServiceId)
        {
            CreditIncAuthFromCreditAuth creditIncAuthCommand = paymentSolution.ApplicationSession.GetCreditActionBuilder(ippfServiceId).BuildCreditIncAuth(creditAuth);

            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];

            if (currentService.BankcardConfiguration.TransactionSupport.TransactionTypes.IncAuth == TypeTxnSupport.None)
            {
                throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept INCAUTH transactions.");
            }

            creditIncAuthCommand.SocketTxnId = diffObject.SocketTxnId;
            creditIncAuthCommand.TxnDateTime = System.DateTime.Now;

            // Check for updated pos entry mode in the command request
            if (diffObject.POSEntryMode != 0)
                creditIncAuthCommand.CreditIncAuth.Request.TenderData.POSEntryMode = diffObject.POSEntryMode;

            if (creditAuth.Request.TxnData.Order != null)
            {
                creditIncAuthCommand.CreditIncAuth.Request.TxnData.Order = new Order(creditAuth.Request.TxnData.Order.Id, true);
            }

            // Assigned from the diff unconditionally, zero included.
            creditIncAuthCommand.Amt = (decimal)diffObject.Amt;

            if (creditIncAuthCommand.CreditIncAuth.Request.TxnData.Level2Data != null)
            {
                if (creditIncAuthCommand.CreditIncAuth.Request.TxnData.Level2Data.Tax != null)
                {
                    if ((creditIncAuthCommand.CreditIncAuth.Request.TxnData.Level2Data.Tax.ItemizedTaxes != null) && (creditIncAuthCommand.CreditIncAuth.Request.TxnData.Level2Data.Tax.ItemizedTaxes.Count == 0))
                        creditIncAuthCommand.CreditIncAuth.Request.TxnData.Level2Data.Tax.ItemizedTaxes = null;
                }
            }

            // MOTO and restaurant handling exclude each other because TxnData.Item holds a single
            // payload. A tip of 0 keeps the restaurant data's existing TipAmt.
            if (creditAuth.Request.TxnData.Item is MOTOData)
                creditIncAuthCommand.PrintInd = diffObject.PrintInd;
            else if (creditAuth.Request.TxnData.Item is RestaurantData)
            {
                if (diffObject.TipAmt > 0)
                    creditIncAuthCommand.CreditIncAuth.Request.TxnData.RestaurantData.TipAmt = diffObject.TipAmt;
            }

            return creditIncAuthCommand;
        }

        /// <summary>
        /// Sends one transaction and fills exactly one output: SuccessArgs when IsResponseOk,
        /// otherwise SPErrorArgs, with the other left null. Response details that the code reaches
        /// through reflection on the runtime type are read inside try blocks for the approval code,
        /// processor id, amount and error ids, so a missing member there leaves its field unset.
        /// </summary>
        private static void ProcessTransaction(ActionBase transaction, String socketTxnId, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Both outputs start null, and only one of them is assigned below.
            successArgs = null;
            serviceProviderErrors = null;

            // The response is read straight after this call, so SendTxn must have completed the
            // exchange and filled the response before it returns.
            paymentSolution.ApplicationSession.SendTxn(transaction);

            if (transaction.IsResponseOk)
            {
                successArgs = new SuccessArgs();
                // The whole transaction is serialized to XML, in the form the
                // serialized-transaction overloads accept for follow-ups.
                successArgs.Transaction = transaction.Serialize().InnerXml;
                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.EncryptionKey = transaction.EncryptionKeyId;
                // Reports the id the caller passed in, not one read back from the transaction.
                successArgs.SocketTxnId = socketTxnId;
                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                successArgs.TxnGUID = transaction.TxnGUID;
                // The reported time comes from the response header's SocketTime, not from the
                // request's TxnDateTime.
                successArgs.TxnDateTime = (DateTime)transaction.ResponseHeaderData.PtlsHeader.SocketTime;

                // Unknown why this isn't in base
                try
                {
                    // Walks Response, then SuccessRespData, then ApprovalCode on the runtime
                    // types. Any exception, including a missing member, is swallowed, and
                    // ApprovalCode stays unset.
                    object txResponse = transaction.GetType().InvokeMember(
                        "Response",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        transaction,
                        null);

                    if (txResponse != null)
                    {
                        object txSuccessRespData = txResponse.GetType().InvokeMember(
                            "SuccessRespData",
                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                            null,
                            txResponse,
                            null);

                        if (txSuccessRespData != null)
                        {
                            object txApprovalCode = txSuccessRespData.GetType().InvokeMember(
                                "ApprovalCode",
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                null,
                                txSuccessRespData,
                                null);

                            if (txApprovalCode != null)
                                successArgs.ApprovalCode = txApprovalCode.ToString();
                        }
                    }
                }
                catch
                {
                }

                // Unknown why this isn't in base
                try
                {
                    // Same walk for ProcTxnId, the value that the UseProcTxnId cases of BuildVoid
                    // and BuildReturnTransaction later read from the stored response.
                    object txResponse = transaction.GetType().InvokeMember(
                        "Response",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        transaction,
                        null);

                    if (txResponse != null)
                    {
                        object txSuccessRespData = txResponse.GetType().InvokeMember(
                            "SuccessRespData",
                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                            null,
                            txResponse,
                            null);

                        if (txSuccessRespData != null)
                        {
                            object txProcTxnId = txSuccessRespData.GetType().InvokeMember(
                                "ProcTxnId",
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                null,
                                txSuccessRespData,
                                null);

                            if (txProcTxnId != null)
                                successArgs.ProcTxnId = txProcTxnId.ToString();
                        }
                    }
                }
                catch
                {
                }

                // Unknown why this isn't in base
                try
                {
                    // Same walk for the approved amount.
                    object txResponse = transaction.GetType().InvokeMember(
                        "Response",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        transaction,
                        null);

                    if (txResponse != null)
                    {
                        object txSuccessRespData = txResponse.GetType().InvokeMember(
                            "SuccessRespData",
                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                            null,
                            txResponse,
                            null);

                        if (txSuccessRespData != null)
                        {
                            object txAmt = txSuccessRespData.GetType().InvokeMember(
                                "Amt",
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                null,
                                txSuccessRespData,
                                null);

                            if (txAmt != null)
                                successArgs.Amt = (decimal)txAmt;
                        }
                    }
                }
                catch
                {
                    // The header amount is used only when the lookup throws. A null amount from a
                    // response that is present leaves Amt unset.
                    successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                }

                // Get CardDataToken
                object txOCDSToken = null;
                // Card token, card type, PAN and expiry are read only for AUTH, AUTHONLY, RETURN,
                // AVSONLY, INCAUTH and REVAUTH, so a VOID leaves OCDSData unfilled. Each step of
                // the walk stops at the first null.
                if ((transaction is CreditAuth) || (transaction is CreditAuthOnly) || (transaction is CreditReturn) || (transaction is CreditAvsOnly) || (transaction is CreditIncAuth) || (transaction is CreditReversalAuth))
                {
                    txOCDSToken = transaction.GetType().InvokeMember(
                    "Response",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                    null,
                    transaction,
                    null);
                    if (txOCDSToken != null)
                        txOCDSToken = txOCDSToken.GetType().InvokeMember(
                        "SuccessRespData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSToken,
                        null);
                    if (txOCDSToken != null)
                        txOCDSToken = txOCDSToken.GetType().InvokeMember(
                        "CardDataToken",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSToken,
                        null);
                }
                if (txOCDSToken != null)
                    successArgs.OCDSData.Token = txOCDSToken.ToString();

                // Get CardType
                object txOCDSCardType = null;
                // Card type, PAN and expiry come from the request's CardData, not from the
                // response, so they reflect what was sent. For a return targeted by id, that is
                // the empty CardData set by the builder.
                if ((transaction is CreditAuth) || (transaction is CreditAuthOnly) || (transaction is CreditReturn) || (transaction is CreditAvsOnly) || (transaction is CreditIncAuth) || (transaction is CreditReversalAuth))
                {
                    txOCDSCardType = transaction.GetType().InvokeMember(
                    "Request",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                    null,
                    transaction,
                    null);
                    if (txOCDSCardType != null)
                        txOCDSCardType = txOCDSCardType.GetType().InvokeMember(
                        "TenderData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSCardType,
                        null);
                    if (txOCDSCardType != null)
                        txOCDSCardType = txOCDSCardType.GetType().InvokeMember(
                        "CardData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSCardType,
                        null);
                    if (txOCDSCardType != null)
                        txOCDSCardType = txOCDSCardType.GetType().InvokeMember(
                        "CardType",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSCardType,
                        null);
                }
                if (txOCDSCardType != null)
                    successArgs.OCDSData.CardType = txOCDSCardType.ToString();

                // Get Masked PAN
                object txOCDSMaskedPAN = null;
                // The value stored as MaskedPAN is the request's CardData.PAN as it stands after
                // SendTxn.
                if ((transaction is CreditAuth) || (transaction is CreditAuthOnly) || (transaction is CreditReturn) || (transaction is CreditAvsOnly) || (transaction is CreditIncAuth) || (transaction is CreditReversalAuth))
                {
                    txOCDSMaskedPAN = transaction.GetType().InvokeMember(
                    "Request",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                    null,
                    transaction,
                    null);
                    if (txOCDSMaskedPAN != null)
                        txOCDSMaskedPAN = txOCDSMaskedPAN.GetType().InvokeMember(
                        "TenderData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSMaskedPAN,
                        null);
                    if (txOCDSMaskedPAN != null)
                        txOCDSMaskedPAN = txOCDSMaskedPAN.GetType().InvokeMember(
                        "CardData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSMaskedPAN,
                        null);
                    if (txOCDSMaskedPAN != null)
                        txOCDSMaskedPAN = txOCDSMaskedPAN.GetType().InvokeMember(
                        "PAN",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSMaskedPAN,
                        null);
                }
                if (txOCDSMaskedPAN != null)
                    successArgs.OCDSData.MaskedPAN = txOCDSMaskedPAN.ToString();

                // Get ExpirationDate
                object txOCDSExpDate = null;
                // Expiry is read from the same request CardData as the card type and PAN.
                if ((transaction is CreditAuth) || (transaction is CreditAuthOnly) || (transaction is CreditReturn) || (transaction is CreditAvsOnly) || (transaction is CreditIncAuth) || (transaction is CreditReversalAuth))
                {
                    txOCDSExpDate = transaction.GetType().InvokeMember(
                    "Request",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                    null,
                    transaction,
                    null);
                    if (txOCDSExpDate != null)
                        txOCDSExpDate = txOCDSExpDate.GetType().InvokeMember(
                        "TenderData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSExpDate,
                        null);
                    if (txOCDSExpDate != null)
                        txOCDSExpDate = txOCDSExpDate.GetType().InvokeMember(
                        "CardData",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSExpDate,
                        null);
                    if (txOCDSExpDate != null)
                        txOCDSExpDate = txOCDSExpDate.GetType().InvokeMember(
                        "Expire",
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                        null,
                        txOCDSExpDate,
                        null);
                }
                if (txOCDSExpDate != null)
                    successArgs.OCDSData.ExpirationDate = txOCDSExpDate.ToString();

                // Get CV and AVS Results
                if (transaction is CreditAuth)
                {
                    // CreditAuth response
                    successArgs.CVResult = ((CreditAuth)transaction).Response.SuccessRespData.CVResult;
                    if (((CreditAuth)transaction).Response.SuccessRespData.AVSResult != null)
                    {
                        successArgs.AVSAddrResult = ((CreditAuth)transaction).Response.SuccessRespData.AVSResult.AddrResult;
                        successArgs.AVSPostalCodeResult = ((CreditAuth)transaction).Response.SuccessRespData.AVSResult.PostalCodeResult;
                    }
                }
                else if (transaction is CreditAuthOnly)
                {
                    // CreditAuthOnly response
                    successArgs.CVResult = ((CreditAuthOnly)transaction).Response.SuccessRespData.CVResult;
                    if (((CreditAuthOnly)transaction).Response.SuccessRespData.AVSResult != null)
                    {
                        successArgs.AVSAddrResult = ((CreditAuthOnly)transaction).Response.SuccessRespData.AVSResult.AddrResult;
                        successArgs.AVSPostalCodeResult = ((CreditAuthOnly)transaction).Response.SuccessRespData.AVSResult.PostalCodeResult;
                    }
                }
                else if (transaction is CreditIncAuth)
                {
                    // CreditIncAuth response
                    successArgs.CVResult = ((CreditIncAuth)transaction).Response.SuccessRespData.CVResult;
                    if (((CreditIncAuth)transaction).Response.SuccessRespData.AVSResult != null)
                    {
                        successArgs.AVSAddrResult = ((CreditIncAuth)transaction).Response.SuccessRespData.AVSResult.AddrResult;
                        successArgs.AVSPostalCodeResult = ((CreditIncAuth)transaction).Response.SuccessRespData.AVSResult.PostalCodeResult;
                    }
                }
                else if (transaction is CreditAvsOnly)
                {
                    // CreditAvsOnly response
                    successArgs.CVResult = ((CreditAvsOnly)transaction).Response.SuccessRespData.CVResult;
                    if (((CreditAvsOnly)transaction).Response.SuccessRespData.AVSResult != null)
                    {
                        successArgs.AVSAddrResult = ((CreditAvsOnly)transaction).Response.SuccessRespData.AVSResult.AddrResult;
                        successArgs.AVSPostalCodeResult = ((CreditAvsOnly)transaction).Response.SuccessRespData.AVSResult.PostalCodeResult;
                    }
                }
                else if (transaction is CreditReversalAuth)
                {
                    // CreditReversalAuth response
                    successArgs.CVResult = ((CreditReversalAuth)transaction).Response.SuccessRespData.CVResult;
                    if (((CreditReversalAuth)transaction).Response.SuccessRespData.AVSResult != null)
                    {
                        successArgs.AVSAddrResult = ((CreditReversalAuth)transaction).Response.SuccessRespData.AVSResult.AddrResult;
                        successArgs.AVSPostalCodeResult = ((CreditReversalAuth)transaction).Response.SuccessRespData.AVSResult.PostalCodeResult;
                    }
                }
            }
            else
            {
                // On failure, status, key, GUID and the serialized transaction are always
                // recorded. SocketTxnId and ProcTxnId are recorded only when the response carries
                // ErrorRespData holding them.
                serviceProviderErrors = new SPErrorArgs();

                serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                serviceProviderErrors.Key = transaction.Key;
                serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;


                try
                {

                    // The outer catch covers the Response and ErrorRespData lookups. Each of the
                    // two field reads has its own catch, so one missing field does not stop the
                    // other.
                    object txResponse = transaction.GetType().InvokeMember(
                            "Response",
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                    null,
                                        transaction,
                                            null);

                    if (txResponse != null)
                    {
                        object txResponseErrorRespData = txResponse.GetType().InvokeMember(
                            "ErrorRespData",
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                    null,
                                        txResponse,
                                            null);

                        try
                        {
                            if (txResponseErrorRespData != null)
                            {
                                object txSocketTxnId = txResponseErrorRespData.GetType().InvokeMember(
                                    "SocketTxnId",
                                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                            null,
                                                txResponseErrorRespData,
                                                    null);

                                if (txSocketTxnId != null)
                                    serviceProviderErrors.SocketTxnId = txSocketTxnId.ToString();
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            // If ErrorRespData is null, this call throws and the inner catch
                            // leaves ProcTxnId unset.
                            object txprocTxnId = txResponseErrorRespData.GetType().InvokeMember(
                            "ProcTxnId",
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.GetProperty,
                                    null,
                                        txResponseErrorRespData,
                                            null);
                            if (txprocTxnId != null)
                                serviceProviderErrors.ProcTxnId = txprocTxnId.ToString();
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
        /// The first entry GetServices returns for CREDIT is the default service for every method
        /// that accepts an empty id. A null or empty list throws a plain Exception; GetDataRules
        /// catches it, and the other callers let it propagate.
        /// </summary>
        private static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            List<Service> paymentServices = paymentSolution.ApplicationSession.Settings.GetServices("CREDIT");
            if ((paymentServices != null) && (paymentServices.Count > 0))
            {
                // Queries the list again and converts the id to a string, the form the other
                // service lookups take.
                return paymentSolution.ApplicationSession.Settings.GetServices("CREDIT")[0].IppfServiceId.ToString();
            }
            else
            {
                throw new Exception("CREDIT transaction class not supported by this IPPF Socket Id.");
            }
        }

        private static bool IsHostCaptureEnvironment(PaymentSolution paymentSolution)
        {
            // Always judged on the first CREDIT service, since no service id is taken. Server-side
            // batch capture returns true; any other BatchCaptureMethod returns false.
            if (paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(GetFirstServiceId(paymentSolution))[0].BankcardConfiguration.SettlementControl.BatchCaptureMethod == BCPConfigSettlementControlBatchCaptureMethod.BatchCaptureMethodServerSide)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Decides whether an approved AUTH passes the caller's risk flags. False means an enabled
        /// flag matched the response, and FailsRiskAssessment then reports a failure. The checks
        /// run in order (no flags enabled, no CV or AVS result, a CV match, an AVS match), and the
        /// first one that decides returns.
        /// </summary>
        private static bool TransactionShouldBeSettled(CreditAuth transaction, PaymentRiskIndicators paymentRiskIndicators)
        {
            if ((!paymentRiskIndicators.CVResult_VoidIOnNotProcessed) &&
                (!paymentRiskIndicators.CVResult_VoidOnInvalid) &&
                (!paymentRiskIndicators.CVResult_VoidOnIssuerNotCertified) &&
                (!paymentRiskIndicators.CVResult_VoidOnNoCodePresent) &&
                (!paymentRiskIndicators.CVResult_VoidOnNoMatch) &&
                (!paymentRiskIndicators.CVResult_VoidOnNoResponse) &&
                (!paymentRiskIndicators.CVResult_VoidOnNotApplicable) &&
                (!paymentRiskIndicators.CVResult_VoidOnShouldHaveBeenPresent) &&
                (!paymentRiskIndicators.AVSResultVoidOnBadFormat) &&
                (!paymentRiskIndicators.AVSResultVoidOnIssuerNotCertified) &&
                (!paymentRiskIndicators.AVSResultVoidOnNoMatch) &&
                (!paymentRiskIndicators.AVSResultVoidOnNoResponse) &&
                (!paymentRiskIndicators.AVSResultVoidOnNotIncluded) &&
                (!paymentRiskIndicators.AVSResultVoidOnNotVerified))
            {
                // With all fourteen flags off, the response is never read.
                return true;
            }

            // A response with neither a specified CV result nor AVS data cannot match any flag, so
            // the transaction settles.
            if (!transaction.Response.SuccessRespData.CVResultSpecified && (transaction.Response.SuccessRespData.AVSResult == null))
                return true;
            CVResult cvResult = transaction.Response.SuccessRespData.CVResult;
            // The CV flags apply only when the response specifies a CV result. Example:
            // CVResult_VoidOnNoMatch is on and cvResult is No_match, so the method returns false
            // and FailsRiskAssessment returns true.
            if (transaction.Response.SuccessRespData.CVResultSpecified &&
                ((paymentRiskIndicators.CVResult_VoidIOnNotProcessed && cvResult.Equals(CVResult.Not_processed)) ||
                (paymentRiskIndicators.CVResult_VoidOnInvalid && cvResult.Equals(CVResult.Invalid)) ||
                (paymentRiskIndicators.CVResult_VoidOnIssuerNotCertified && cvResult.Equals(CVResult.Issuer_not_certified)) ||
                (paymentRiskIndicators.CVResult_VoidOnNoCodePresent && cvResult.Equals(CVResult.No_code_present)) ||
                (paymentRiskIndicators.CVResult_VoidOnNoMatch && cvResult.Equals(CVResult.No_match)) ||
                (paymentRiskIndicators.CVResult_VoidOnNoResponse && cvResult.Equals(CVResult.No_response)) ||
                (paymentRiskIndicators.CVResult_VoidOnNotApplicable && cvResult.Equals(CVResult.Not_applicable)) ||
                (paymentRiskIndicators.CVResult_VoidOnShouldHaveBeenPresent && cvResult.Equals(CVResult.Should_have_been_present))))
            {
                return false;
            }

            // Each AVS flag is tested against both the address result and the postal-code result,
            // and a match on either fails the check. For example, with AVSResultVoidOnNoMatch on,
            // an address result other than No_match and a postal-code result of No_match still
            // returns false.
            AVSResult avsResult = transaction.Response.SuccessRespData.AVSResult;
            if ((avsResult != null) &&
                ((paymentRiskIndicators.AVSResultVoidOnBadFormat && avsResult.AddrResult.Equals(AddrResult.Bad_format)) ||
                (paymentRiskIndicators.AVSResultVoidOnBadFormat && avsResult.PostalCodeResult.Equals(PostalCodeResult.Bad_format)) ||
                (paymentRiskIndicators.AVSResultVoidOnIssuerNotCertified && avsResult.AddrResult.Equals(AddrResult.Issuer_not_certified)) ||
                (paymentRiskIndicators.AVSResultVoidOnIssuerNotCertified && avsResult.PostalCodeResult.Equals(PostalCodeResult.Issuer_not_certified)) ||
                (paymentRiskIndicators.AVSResultVoidOnNoMatch && avsResult.AddrResult.Equals(AddrResult.No_match)) ||
                (paymentRiskIndicators.AVSResultVoidOnNoMatch && avsResult.PostalCodeResult.Equals(PostalCodeResult.No_match)) ||
                (paymentRiskIndicators.AVSResultVoidOnNoResponse && avsResult.AddrResult.Equals(AddrResult.No_response)) ||
                (paymentRiskIndicators.AVSResultVoidOnNoResponse && avsResult.PostalCodeResult.Equals(PostalCodeResult.No_response)) ||
                (paymentRiskIndicators.AVSResultVoidOnNotIncluded && avsResult.AddrResult.Equals(AddrResult.Address_not_included_not_checked)) ||
                (paymentRiskIndicators.AVSResultVoidOnNotIncluded && avsResult.PostalCodeResult.Equals(PostalCodeResult.Address_data_not_included)) ||
                (paymentRiskIndicators.AVSResultVoidOnNotVerified && avsResult.AddrResult.Equals(AddrResult.Unavailable_not_verified)) ||
                (paymentRiskIndicators.AVSResultVoidOnNotVerified && avsResult.PostalCodeResult.Equals(PostalCodeResult.Unavailable_not_verified))))
            {
                return false;
            }


            // No enabled flag matched the CV or AVS results.
            return true;
        }

        /// <summary>
        /// Same rules for an AUTHONLY response. The conditions below drop the inner parentheses of
        /// the CreditAuth version, but &amp;&amp; binds tighter than ||, so each flag is still
        /// paired with its own result value.
        /// </summary>
        private static bool TransactionShouldBeSettled(CreditAuthOnly transaction, PaymentRiskIndicators paymentRiskIndicators)
        {
            if ((!paymentRiskIndicators.CVResult_VoidIOnNotProcessed) &&
                (!paymentRiskIndicators.CVResult_VoidOnInvalid) &&
                (!paymentRiskIndicators.CVResult_VoidOnIssuerNotCertified) &&
                (!paymentRiskIndicators.CVResult_VoidOnNoCodePresent) &&
                (!paymentRiskIndicators.CVResult_VoidOnNoMatch) &&
                (!paymentRiskIndicators.CVResult_VoidOnNoResponse) &&
                (!paymentRiskIndicators.CVResult_VoidOnNotApplicable) &&
                (!paymentRiskIndicators.CVResult_VoidOnShouldHaveBeenPresent) &&
                (!paymentRiskIndicators.AVSResultVoidOnBadFormat) &&
                (!paymentRiskIndicators.AVSResultVoidOnIssuerNotCertified) &&
                (!paymentRiskIndicators.AVSResultVoidOnNoMatch) &&
                (!paymentRiskIndicators.AVSResultVoidOnNoResponse) &&
                (!paymentRiskIndicators.AVSResultVoidOnNotIncluded) &&
                (!paymentRiskIndicators.AVSResultVoidOnNotVerified))
            {
                return true;
            }

            if (!transaction.Response.SuccessRespData.CVResultSpecified && (transaction.Response.SuccessRespData.AVSResult == null))
                return true;

            CVResult cvResult = transaction.Response.SuccessRespData.CVResult;
            if (transaction.Response.SuccessRespData.CVResultSpecified &&
                (paymentRiskIndicators.CVResult_VoidIOnNotProcessed && cvResult.Equals(CVResult.Not_processed) ||
                paymentRiskIndicators.CVResult_VoidOnInvalid && cvResult.Equals(CVResult.Invalid) ||
                paymentRiskIndicators.CVResult_VoidOnIssuerNotCertified && cvResult.Equals(CVResult.Issuer_not_certified) ||
                paymentRiskIndicators.CVResult_VoidOnNoCodePresent && cvResult.Equals(CVResult.No_code_present) ||
                paymentRiskIndicators.CVResult_VoidOnNoMatch && cvResult.Equals(CVResult.No_match) ||
                paymentRiskIndicators.CVResult_VoidOnNoResponse && cvResult.Equals(CVResult.No_response) ||
                paymentRiskIndicators.CVResult_VoidOnNotApplicable && cvResult.Equals(CVResult.Not_applicable) ||
                paymentRiskIndicators.CVResult_VoidOnShouldHaveBeenPresent && cvResult.Equals(CVResult.Should_have_been_present)))
            {
                return false;
            }

            AVSResult avsResult = transaction.Response.SuccessRespData.AVSResult;
            if ((avsResult != null) &&
                (paymentRiskIndicators.AVSResultVoidOnBadFormat && avsResult.AddrResult.Equals(AddrResult.Bad_format) ||
                paymentRiskIndicators.AVSResultVoidOnBadFormat && avsResult.PostalCodeResult.Equals(PostalCodeResult.Bad_format) ||
                paymentRiskIndicators.AVSResultVoidOnIssuerNotCertified && avsResult.AddrResult.Equals(AddrResult.Issuer_not_certified) ||
                paymentRiskIndicators.AVSResultVoidOnIssuerNotCertified && avsResult.PostalCodeResult.Equals(PostalCodeResult.Issuer_not_certified) ||
                paymentRiskIndicators.AVSResultVoidOnNoMatch && avsResult.AddrResult.Equals(AddrResult.No_match) ||
                paymentRiskIndicators.AVSResultVoidOnNoMatch && avsResult.PostalCodeResult.Equals(PostalCodeResult.No_match) ||
                paymentRiskIndicators.AVSResultVoidOnNoResponse && avsResult.AddrResult.Equals(AddrResult.No_response) ||
                paymentRiskIndicators.AVSResultVoidOnNoResponse && avsResult.PostalCodeResult.Equals(PostalCodeResult.No_response) ||
                paymentRiskIndicators.AVSResultVoidOnNotIncluded && avsResult.AddrResult.Equals(AddrResult.Address_not_included_not_checked) ||
                paymentRiskIndicators.AVSResultVoidOnNotIncluded && avsResult.PostalCodeResult.Equals(PostalCodeResult.Address_data_not_included) ||
                paymentRiskIndicators.AVSResultVoidOnNotVerified && avsResult.AddrResult.Equals(AddrResult.Unavailable_not_verified) ||
                paymentRiskIndicators.AVSResultVoidOnNotVerified && avsResult.PostalCodeResult.Equals(PostalCodeResult.Unavailable_not_verified)))
            {
                return false;
            }

            return true;
        }

        //Batch Transaction Methods

        public static void ProcessBatchOpen(BatchOpenPaymentData paymentData, PaymentSolution paymentSolution, out BatchOpenSuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Short form with no merchant data, the first CREDIT service and the builder's header
            // sequence number.
            ProcessBatchOpen(paymentData, paymentSolution, null, "", 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Opens a batch through the bank-card action builder rather than the credit one. On
        /// success it returns the BatchId that the AUTH, AUTHONLY and RETURN builders require for
        /// restaurant transactions when IsBatchOpenRequired is true.
        /// </summary>
        public static void ProcessBatchOpen(BatchOpenPaymentData paymentData, PaymentSolution paymentSolution, BANKCARDBATCHOPENMerchantData merchantData, string ippfServiceId, long ptlsSequenceNumber, out BatchOpenSuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Both outputs start null, and exactly one is assigned after sending.
            successArgs = null;
            serviceProviderErrors = null;

            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);


            //based on the received data set service id accordingly
            BCPConfig configBcp = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration;
            // The batch open is built by the bank-card action builder for the resolved service,
            // with the batch date set to today's local date.
            BankCardActionBuilder bankCardActionBuilder = paymentSolution.ApplicationSession.GetBankCardActionBuilder(ippfServiceId);

            BankCardBatchOpen txBatchOpen = bankCardActionBuilder.BuildBatchOpen();

            if (merchantData != null)
                txBatchOpen.Request.MerchantData = merchantData;

            // BatchDate could be set at BatchClose time.
            txBatchOpen.Request.TxnData.BatchDate = DateTime.Today;
            // The SocketTxnId comes from the caller's BatchOpenPaymentData.
            txBatchOpen.Request.TxnData.SocketTxnId = paymentData.SocketTxnId;

            // AcquirerId is sent only when the service supports it and the caller supplied a
            // non-empty value.
            if (configBcp.SettlementControl.AcquirerId == BCPConfigSettlementControlAcquirerId.AcquirerIdSupported)
            {
                if (!String.IsNullOrEmpty(paymentData.AcquirerId))
                    txBatchOpen.Request.TxnData.AcquirerId = paymentData.AcquirerId;
            }

            // Only the header sequence number can be overridden here; batch open takes no
            // transaction sequence number.
            if (ptlsSequenceNumber != 0)
                txBatchOpen.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            paymentSolution.ApplicationSession.SendTxn(txBatchOpen, new TxnControlParameters(), false, true);

            if (txBatchOpen.IsResponseOk)
            {
                successArgs = new BatchOpenSuccessArgs();

                #region reserved for uSecureToken usage - do not use at this time because sdk requires adding these settings to SocketService node
                // Each level of the addendum is checked for null before the token is read, so a
                // response without credentials leaves Token unset.
                if (txBatchOpen.Response.Addendum != null)
                    if (txBatchOpen.Response.Addendum.UserCred != null)
                        if (txBatchOpen.Response.Addendum.UserCred.UnencryptedData != null)
                            successArgs.Token = txBatchOpen.Response.Addendum.UserCred.UnencryptedData.Token;
                #endregion

                successArgs.BatchId = txBatchOpen.Response.SuccessRespData.BatchId;
            }
            else
            {
                serviceProviderErrors = new SPErrorArgs();

                serviceProviderErrors.TxnStatusMessage = txBatchOpen.TxnStatusMsg;
                serviceProviderErrors.TxnStatusCode = txBatchOpen.TxnStatusCode;
                serviceProviderErrors.Key = txBatchOpen.Key;
                // Unlike ProcessTransaction, this reads the error SocketTxnId straight from
                // Response.ErrorRespData, so a failed response without error data throws
                // NullReferenceException here.
                serviceProviderErrors.SocketTxnId = txBatchOpen.Response.ErrorRespData.SocketTxnId;
                serviceProviderErrors.Transaction = txBatchOpen.Serialize().InnerXml;
                serviceProviderErrors.TxnGuid = txBatchOpen.TxnGUID;
            }

        }

        /// <summary>
        /// A BatchId counts as required when the service's data rules for the CREDIT transaction
        /// type contain a rule at the restaurant BatchId xpath. Only the rule's presence is
        /// checked, not its content.
        /// </summary>
        public static Boolean IsBatchIdRequired(PaymentSolution paymentSolution, String ippfServiceId, String txnType)
        {
            string tempIppfServiceId = ippfServiceId;
            if (string.IsNullOrEmpty(ippfServiceId))
            {
                tempIppfServiceId = GetFirstServiceId(paymentSolution);
            }

            Service currentService = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(tempIppfServiceId)[0];

            // Check to see if the BCPConfig requires a BatchID to be submitted for the given transaction type
            Dictionary<string, DataRule> ruleList = currentService.GetClassTypeDataRules("CREDIT", txnType);
            // The dictionary lookup is by exact key, so the xpath must match the configured rule
            // text exactly.
            if (currentService.GetClassTypeDataRules("CREDIT", txnType).ContainsKey("TxnData/ppbcp:RestaurantData/ppbcp:BatchId"))
                return true;

            return false;
        }

        public static Boolean IsBatchOpenRequired(PaymentSolution paymentSolution, String ippfServiceId)
        {
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Client-managed batch ids need a BatchOpen, so the service must also allow BatchOpen
            // or this throws SecurePaymentsInvalidServiceConfigException. Any other BatchIdMgt
            // value means the server manages the ids, and false is returned.
            if (paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration.SettlementControl.BatchIdMgt == BCPConfigSettlementControlBatchIdMgt.BatchIdMgtByClient)
            {
                // Client side required
                if (!paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration.SettlementControl.BatchOpen)
                    throw new SecurePaymentsInvalidServiceConfigException("Invalid service configuration - this service must allow BatchOpen in the SettlementControl.");

                return true;    // Need BatchOpen
            }
            else
                return false;   // Server side managed BatchId, No BatchOpen
        }

        public static Boolean IsSettlementRequired(PaymentSolution paymentSolution, String ippfServiceId)
        {
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Any AutoBatch value other than Disabled returns true.
            if (paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration.SettlementControl.AutoBatch != BCPConfigSettlementControlAutoBatch.Disabled)
            {
                return true;
            }
            return false;

        }

        public static long GetMaxBatchId(PaymentSolution paymentSolution, String ippfServiceId)
        {
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Returns the service's configured BatchNumRange unchanged.
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration.NumberRanges.BatchNumRange;
        }

        public static long GetMaxBatchItems(PaymentSolution paymentSolution, String ippfServiceId)
        {
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // Returns the service's configured BatchMaxItems unchanged.
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].BankcardConfiguration.NumberRanges.BatchMaxItems;
        }
    }
}
