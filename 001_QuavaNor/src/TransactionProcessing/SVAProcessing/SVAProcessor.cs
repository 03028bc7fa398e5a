using System;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SecurePayments.Framework;
using SecurePayments.Common;
using SecurePayments.Framework.Configuration;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.StoredValue;
using System.Xml;
using SecurePayments.Schema;
using SecurePayments.Schema.Messaging.Service.CompletionProcessing;
using QuavaNor.Common;

using SecurePayments.Schema.Messaging.Service.XPathDataCopier;
using SecurePayments.Framework.ExceptionHandling;
using System.Reflection;
using Ptls.XmlDataValidator.Common;
using Ptls.XmlDataValidator.Engine;
using StoredValue = SecurePayments.Schema.Messaging.Service.StoredValue;





namespace QuavaNor.TransactionProcessing.SVAProcessing
{
    /// <summary>
    /// Stateless entry points for stored-value transactions. Every Process method follows the same
    /// steps: verify the arguments, check that the service supports the type, resolve the service
    /// id, build the request (new, or from a deserialized earlier transaction), apply the optional
    /// overrides, and send it through ProcessTransaction. An unsupported type, unreadable XML or
    /// the wrong kind of original transaction raises an exception instead of filling
    /// serviceProviderErrors.
    /// </summary>
    public static class SVAProcessor
    {
        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessActivate(SVAPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // The short overloads pass null merchantData, an empty service id (resolved to the
            // first SVA service) and zero sequence numbers, which keep the builder defaults.
            ProcessActivate(paymentData, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessVoid(string serializedTransaction, SVAVoidFromRedeemOrActivate diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessVoid(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessRedeem(string serializedTransaction, SVARedeemFromActivate diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessRedeem(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBatch(SVAPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessBatch(paymentData, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessDeactivate(SVAPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessDeactivate(paymentData, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessDeactivate(string serializedTransaction, SVADeactivateFromActivate diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessDeactivate(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBalTxfr(string serializedTransaction, SVABalTxfrFromActivate diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessBalTxfr(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessReversal(string serializedTransaction, SVAReversal diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessReversal(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBalInq(string serializedTransaction, SVABalInq diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessBalInq(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBalInq(SVAPaymentData paymentData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessBalInq(paymentData, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessReload(string serializedTransaction, SVAReload diffObject, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            ProcessReload(serializedTransaction, diffObject, null, paymentSolution, "", 0, 0, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">The MerchantData object containing Merchant Code and Merchant Category</param>
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessActivate(SVAPaymentData paymentData, SVAACTIVATEMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            //Verify Payment Data and Payment Solution
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // Out parameters are set only after VerifyArgs. A rejected argument surfaces as an
            // exception, not as serviceProviderErrors.
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // TransactionTypeSupported resolves an empty id to the first SVA service itself, so
            // the support check and the builder below target the same service. With no SVA service
            // configured it throws rather than returning false.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "ACTIVATE"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA ACTIVATE is not supported by this service provider");

            //Build the Activate
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // BuildActivate repeats the empty-id fallback, but the id is always resolved by this
            // point.
            StoredValue.Activate activate = BuildActivate(paymentData, paymentSolution, ippfServiceId);

            // A non-null merchantData replaces the builder's MerchantData wholesale. A null one
            // keeps the builder's default.
            if (merchantData != null)
                activate.Request.MerchantData = merchantData;

            // Zero means "not supplied", and the builder's sequence number is kept. A caller
            // cannot explicitly send a sequence number of zero.
            if (txnSequenceNumber != 0)
                activate.Request.TxnData.SeqNum = txnSequenceNumber;

            // The header sequence number is separate from TxnData.SeqNum, and each is overridden
            // on its own.
            if (ptlsSequenceNumber != 0)
                activate.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            //Process the transaction
            ProcessTransaction(activate, activate.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessVoid(string serializedTransaction, SVAVoidFromRedeemOrActivate diffObject, SVAVOIDMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            //Initialize Out Params
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            // diffObject.TransactionId is read while the arguments are built. A null diffObject
            // therefore throws NullReferenceException before VerifyArgs runs.
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "VOID"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA VOID is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            // Any failure while parsing or deserializing, including empty or malformed XML,
            // becomes SecurePaymentsDeserializationException. The original exception is not
            // attached.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //////////////// REDEEM VOID
            if (transaction is StoredValue.Redeem)
            {
                //Build the Void
                if (string.IsNullOrEmpty(ippfServiceId))
                    ippfServiceId = GetFirstServiceId(paymentSolution);

                // The void amount is taken from diffObject.Amt, not copied from the original
                // redeem.
                StoredValue.Diff.VoidFromRedeem voidTransaction = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildVoid((StoredValue.Redeem)transaction);
                voidTransaction.SocketTxnId = diffObject.TransactionId;
                voidTransaction.Void.Request.TxnData.Amt = diffObject.Amt;

                // ConsumerIds is rebuilt from diffObject rather than copied from the original. An
                // empty ConsumerDataInfo gives an empty list, and a null one throws
                // NullReferenceException in the foreach.
                voidTransaction.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    // Swiped ids carry both the track data and the keyed card fields. Manual ids
                    // carry only the keyed fields. Any other entry code sends IdData alone with no
                    // CardData.
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        // Card details come from the single set on diffObject, so every swiped or
                        // manual id in the list gets the same account number, expiry and CV
                        // values.
                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    voidTransaction.ConsumerIds.Add(id);
                }

                // Every follow-up request is stamped with the current local time, not the original
                // transaction's time.
                voidTransaction.TxnDateTime = DateTime.Now;
                // The original redeem must have been stored with a success response. A null
                // Response or SuccessRespData throws NullReferenceException here, outside any
                // catch.
                voidTransaction.LastRetrievalRefNum = ((StoredValue.Redeem)transaction).Response.SuccessRespData.RetrievalRefNum;

                if (merchantData != null)
                    voidTransaction.Void.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    voidTransaction.Void.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    voidTransaction.Void.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(voidTransaction.Void, diffObject.TransactionId, paymentSolution, out successArgs, out serviceProviderErrors);
            }

            /////////// ACTIVATE VOID
            else if (transaction is StoredValue.Activate)
            {
                //Build the Void
                if (string.IsNullOrEmpty(ippfServiceId))
                    ippfServiceId = GetFirstServiceId(paymentSolution);

                StoredValue.Diff.VoidFromActivate voidTransaction = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildVoid((StoredValue.Activate)transaction);
                voidTransaction.SocketTxnId = diffObject.TransactionId;
                voidTransaction.Void.Request.TxnData.Amt = diffObject.Amt;

                voidTransaction.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    voidTransaction.ConsumerIds.Add(id);
                }

                voidTransaction.TxnDateTime = DateTime.Now;
                // As above, the stored activation must carry a success response, or this line
                // throws.
                voidTransaction.LastRetrievalRefNum = ((StoredValue.Activate)transaction).Response.SuccessRespData.RetrievalRefNum;

                if (merchantData != null)
                    voidTransaction.Void.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    voidTransaction.Void.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    voidTransaction.Void.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(voidTransaction.Void, diffObject.TransactionId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process VOID as this transaction type is not an ACTIVATE or REDEEM.");
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessRedeem(string serializedTransaction, SVARedeemFromActivate diffObject, SVAREDEEMMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            //Initialize Out Params
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "REDEEM"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA REDEEM is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //////////////// ACTIVATE REDEEM
            if (transaction is StoredValue.Activate)
            {
                //Build the Redeem
                if (string.IsNullOrEmpty(ippfServiceId))
                    ippfServiceId = GetFirstServiceId(paymentSolution);

                StoredValue.Diff.RedeemFromActivate redeem = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildRedeem((StoredValue.Activate)transaction);
                // The amount and socket id come from diffObject. The original activation's amount
                // is not reused.
                redeem.Amt = diffObject.Amt;
                redeem.SocketTxnId = diffObject.TransactionId;

                redeem.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    redeem.ConsumerIds.Add(id);
                }

                // TxnCode is always BalanceRetrieval for redeems built here. The currency is taken
                // from the original activation rather than from diffObject.
                redeem.TxnDateTime = DateTime.Now;
                //**********Default to BalanceRetrieval******************
                redeem.TxnCode = StoredValue.SVADom.TypeTxnCode.BalanceRetrieval;
                //*******************************************************
                redeem.Redeem.Request.TxnData.CurrencyCode = ((StoredValue.Activate)transaction).Request.TxnData.CurrencyCode;
                // IndustryType goes into the builder's MerchantData. It is lost if a merchantData
                // override is applied below.
                redeem.Redeem.Request.MerchantData.IndustryType = diffObject.IndustryType;
                // Only Restaurant and Retail get industry data. Any other IndustryType sends
                // neither RestaurantData nor RetailData.
                if (diffObject.IndustryType == StoredValue.SVADom.IndustryType.Restaurant)
                {
                    redeem.RestaurantData = new StoredValue.SVADom.RestaurantData(diffObject.ServerId, diffObject.TipAmt);
                }
                else if (diffObject.IndustryType == StoredValue.SVADom.IndustryType.Retail)
                {
                    // The flag is derived from the tip. A TipAmt of 2.50 gives true, and 0 gives
                    // false.
                    redeem.RetailData = new StoredValue.SVADom.RetailData(diffObject.TipAmt, (diffObject.TipAmt > 0));
                }


                // A non-null merchantData replaces the whole MerchantData object. The IndustryType
                // written from diffObject above therefore survives only when merchantData is null.
                // The restaurant or retail data attached above stays either way.
                if (merchantData != null)
                    redeem.Redeem.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    redeem.Redeem.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    redeem.Redeem.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(redeem.Redeem, redeem.Redeem.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);

            }
            else
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process REDEEM as this transaction type is not an ACTIVATE.");
        }



        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBatch(SVAPaymentData paymentData, SVABATCHMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            //Verify Payment Data and Payment Solution
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // No InitializeOutParams here. Both out parameters are assigned by ProcessTransaction,
            // which sets them to null before sending. Batch reports paymentData.TransactionId as
            // its socket id.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BATCH"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA BATCH is not supported by this service provider");

            //Build the Batch
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            StoredValue.Batch batch = BuildBatch(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
                batch.Request.MerchantData = merchantData;

            if (txnSequenceNumber != 0)
                batch.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                batch.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            //Process the transaction
            ProcessTransaction(batch, paymentData.TransactionId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessDeactivate(SVAPaymentData paymentData, SVADEACTIVATEMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            //Verify Payment Data and Payment Solution
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // As in ProcessBatch, the out parameters are assigned only inside ProcessTransaction.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "DEACTIVATE"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA DEACTIVATE is not supported by this service provider");

            //Build the Deactivate
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            StoredValue.Deactivate deactivate = BuildDeactivate(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
                deactivate.Request.MerchantData = merchantData;

            if (txnSequenceNumber != 0)
                deactivate.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                deactivate.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            //Process the transaction
            ProcessTransaction(deactivate, deactivate.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessDeactivate(string serializedTransaction, SVADeactivateFromActivate diffObject, SVADEACTIVATEMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "DEACTIVATE"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA DEACTIVATE is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (transaction is StoredValue.Activate)
            {
                //Build the Deactivate
                if (string.IsNullOrEmpty(ippfServiceId))
                    ippfServiceId = GetFirstServiceId(paymentSolution);

                // The deactivation is built from the stored activation. Only the socket id, time
                // and consumer ids come from this call.
                StoredValue.Diff.DeactivateFromActivate deactivate = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildDeactivate((StoredValue.Activate)transaction);
                deactivate.SocketTxnId = diffObject.TransactionId;
                deactivate.TxnDateTime = DateTime.Now;

                deactivate.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        // Only the account number and expiry are copied for deactivation. CVData
                        // and CVDataInd are not set.
                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    deactivate.ConsumerIds.Add(id);
                }

                if (merchantData != null)
                    deactivate.Deactivate.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    deactivate.Deactivate.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    deactivate.Deactivate.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(deactivate.Deactivate, deactivate.Deactivate.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process DEACTIVATE as this transaction type is not an ACTIVATE");
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBalTxfr(string serializedTransaction, SVABalTxfrFromActivate diffObject, SVABALTXFRMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BALTXFR"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA BALTXFR is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            if (transaction is StoredValue.Activate)
            {
                //Build the Balance Transfer
                if (string.IsNullOrEmpty(ippfServiceId))
                    ippfServiceId = GetFirstServiceId(paymentSolution);

                StoredValue.Diff.BalanceTransferFromActivate balTxfr = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildBalanceTransfer((StoredValue.Activate)transaction);
                balTxfr.SocketTxnId = diffObject.TransactionId;

                balTxfr.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    balTxfr.ConsumerIds.Add(id);
                }

                // ConsumerId holds the card being transferred from. It is built only from the
                // TransferFrom fields, with no track data, expiry or CV values. ConsumerIds above
                // is filled from diffObject as in the other builders.
                balTxfr.ConsumerId = new StoredValue.SVADom.ConsumerId();
                balTxfr.ConsumerId.CardData = new StoredValue.SVADom.CardData();
                balTxfr.ConsumerId.CardData.AcctNum = diffObject.TransferFromAcctNumber;
                balTxfr.ConsumerId.IdType = diffObject.TransferFromIdType;
                balTxfr.ConsumerId.EntryCode = diffObject.TransferFromEntryCode;

                balTxfr.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    balTxfr.BalanceTransfer.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    balTxfr.BalanceTransfer.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    balTxfr.BalanceTransfer.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(balTxfr.BalanceTransfer, balTxfr.BalanceTransfer.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process BALTXFR as this transaction type is not an ACTIVATE");
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessReversal(string serializedTransaction, SVAReversal diffObject, SVAREVERSALMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "REVERSAL"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA REVERSAL is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //Build the Reversal
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            // The service id is resolved before the type check here, unlike VOID and REDEEM. The
            // outcome is the same, because an unsupported original type throws below either way.
            if (transaction is StoredValue.Activate)
            {
                StoredValue.Diff.ReversalFromActivate reversal = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildReversal((StoredValue.Activate)transaction);
                reversal.SocketTxnId = diffObject.TransactionId;

                reversal.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    reversal.ConsumerIds.Add(id);
                }


                // The reason code comes from diffObject and is set the same way in every reversal
                // branch.
                reversal.ReversalReasonCode = diffObject.ReversalReasonCode;
                reversal.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    reversal.Reversal.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    reversal.Reversal.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    reversal.Reversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(reversal.Reversal, reversal.Reversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (transaction is StoredValue.Deactivate)
            {
                StoredValue.Diff.ReversalFromDeactivate reversal = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildReversal((StoredValue.Deactivate)transaction);
                reversal.SocketTxnId = diffObject.TransactionId;

                reversal.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    reversal.ConsumerIds.Add(id);
                }

                reversal.ReversalReasonCode = diffObject.ReversalReasonCode;
                reversal.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    reversal.Reversal.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    reversal.Reversal.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    reversal.Reversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(reversal.Reversal, reversal.Reversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (transaction is StoredValue.Redeem)
            {
                StoredValue.Diff.ReversalFromRedeem reversal = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildReversal((StoredValue.Redeem)transaction);
                reversal.SocketTxnId = diffObject.TransactionId;

                reversal.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    reversal.ConsumerIds.Add(id);
                }

                reversal.ReversalReasonCode = diffObject.ReversalReasonCode;
                reversal.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    reversal.Reversal.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    reversal.Reversal.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    reversal.Reversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(reversal.Reversal, reversal.Reversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (transaction is StoredValue.Reload)
            {
                StoredValue.Diff.ReversalFromReload reversal = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildReversal((StoredValue.Reload)transaction);
                reversal.SocketTxnId = diffObject.TransactionId;

                reversal.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    reversal.ConsumerIds.Add(id);
                }

                reversal.ReversalReasonCode = diffObject.ReversalReasonCode;
                reversal.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    reversal.Reversal.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    reversal.Reversal.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    reversal.Reversal.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(reversal.Reversal, reversal.Reversal.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                // Only ACTIVATE, DEACTIVATE, REDEEM and RELOAD originals can be reversed.
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process REVERSAL as this transaction type is not an ACTIVATE, DEACTIVATE, REDEEM or RELOAD transaction.");
            }
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBalInq(string serializedTransaction, SVABalInq diffObject, SVABALINQMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BALINQ"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA BALINQ is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //Build the Balinq
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (transaction is StoredValue.Activate)
            {
                StoredValue.Diff.BalanceInquiryFromActivate balInq = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildBalanceInquiry((StoredValue.Activate)transaction);
                balInq.SocketTxnId = diffObject.TransactionId;

                balInq.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    balInq.ConsumerIds.Add(id);
                }

                balInq.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    balInq.BalanceInquiry.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    balInq.BalanceInquiry.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    balInq.BalanceInquiry.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(balInq.BalanceInquiry, balInq.BalanceInquiry.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (transaction is StoredValue.Redeem)
            {
                StoredValue.Diff.BalanceInquiryFromRedeem balInq = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildBalanceInquiry((StoredValue.Redeem)transaction);
                balInq.SocketTxnId = diffObject.TransactionId;

                balInq.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                // Unlike the ACTIVATE branch, the consumer ids come from the original redeem
                // request. diffObject's ConsumerDataInfo and card fields are ignored here. A null
                // ConsumerIds list on the original throws NullReferenceException.
                foreach (StoredValue.SVADom.ConsumerId ids in ((StoredValue.Redeem)transaction).Request.TenderData.ConsumerIds)
                {
                    balInq.ConsumerIds.Add(ids);
                }

                balInq.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    balInq.BalanceInquiry.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    balInq.BalanceInquiry.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    balInq.BalanceInquiry.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(balInq.BalanceInquiry, balInq.BalanceInquiry.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (transaction is StoredValue.Reload)
            {
                StoredValue.Diff.BalanceInquiryFromReload balInq = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildBalanceInquiry((StoredValue.Reload)transaction);
                balInq.SocketTxnId = diffObject.TransactionId;

                balInq.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                // As for redeem, the ids come from the original reload request and diffObject's
                // consumer and card fields are not used.
                foreach (StoredValue.SVADom.ConsumerId ids in ((StoredValue.Reload)transaction).Request.TenderData.ConsumerIds)
                {
                    balInq.ConsumerIds.Add(ids);
                }

                balInq.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    balInq.BalanceInquiry.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    balInq.BalanceInquiry.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    balInq.BalanceInquiry.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(balInq.BalanceInquiry, balInq.BalanceInquiry.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process BALINQ as the original transaction type is not an ACTIVATE, REDEEM or RELOAD transaction.");
            }
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="paymentData">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessBalInq(SVAPaymentData paymentData, SVABALINQMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            //Verify Payment Data and Payment Solution
            Utilities.VerifyArgs(paymentData, paymentSolution);

            // As in ProcessBatch, the out parameters are assigned only inside ProcessTransaction.
            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "BALINQ"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA BALINQ is not supported by this service provider");

            //Build the Balinq
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            StoredValue.BalanceInquiry balInq = BuildBalInq(paymentData, paymentSolution, ippfServiceId);

            if (merchantData != null)
                balInq.Request.MerchantData = merchantData;

            if (txnSequenceNumber != 0)
                balInq.Request.TxnData.SeqNum = txnSequenceNumber;

            if (ptlsSequenceNumber != 0)
                balInq.RequestHeaderData.SeqNum = ptlsSequenceNumber;

            //Process the transaction
            ProcessTransaction(balInq, balInq.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Processes the transaction synchronously. If successful, then an object of SuccessArgs will be returned. Otherwise, an error object of SPErrorArgs will be returned.
        /// </summary>
        /// <param name="serializedTransaction">The serialized original transaction</param>
        /// <param name="diffObject">The transaction object containing the transaction parameters</param>
        /// <param name="merchantData">MerchantData</param>        
        /// <param name="successArgs">The success object containing the transaction results</param>
        /// <param name="serviceProviderErrors">The error object containing the transaction results</param>
        public static void ProcessReload(string serializedTransaction, SVAReload diffObject, SVARELOADMerchantData merchantData, PaymentSolution paymentSolution, string ippfServiceId, long txnSequenceNumber, long ptlsSequenceNumber, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            Utilities.VerifyArgs(serializedTransaction, diffObject, diffObject.TransactionId, paymentSolution);
            Utilities.InitializeOutParams(out successArgs, out serviceProviderErrors);

            if (!TransactionTypeSupported(paymentSolution, ippfServiceId, "RELOAD"))
                throw new SecurePaymentsTxnTypeNotSupportedException("SVA RELOAD is not supported by this service provider");

            //Deserialize the transaction
            ActionBase transaction;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(serializedTransaction);
                transaction = ActionBase.Deserialize(xmlDoc);
            }
            catch
            {
                throw new SecurePaymentsDeserializationException("The transaction could not be deserialized.");
            }

            //Build the Reload
            if (string.IsNullOrEmpty(ippfServiceId))
                ippfServiceId = GetFirstServiceId(paymentSolution);

            if (transaction is StoredValue.Activate)
            {
                StoredValue.Diff.ReloadFromActivate reload = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildReload((StoredValue.Activate)transaction);
                reload.SocketTxnId = diffObject.TransactionId;
                // The reload amount is always taken from diffObject.
                reload.Amt = diffObject.Amt;

                reload.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    reload.ConsumerIds.Add(id);
                }

                reload.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    reload.Reload.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    reload.Reload.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    reload.Reload.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(reload.Reload, reload.Reload.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else if (transaction is StoredValue.BalanceInquiry)
            {
                // A reload can follow a balance inquiry as well as an activation. The amount and
                // consumer ids come from diffObject in both cases.
                StoredValue.Diff.ReloadFromBalanceInquiry reload = paymentSolution.ApplicationSession.GetSVAActionBuilder(ippfServiceId).BuildReload((StoredValue.BalanceInquiry)transaction);
                reload.SocketTxnId = diffObject.TransactionId;
                reload.Amt = diffObject.Amt;

                reload.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
                foreach (ConsumerDataInfo consumerDataInfo in diffObject.ConsumerDataInfo)
                {
                    StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                    id.EntryCode = consumerDataInfo.EntryCode;
                    id.IdType = consumerDataInfo.IdType;
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                    {
                        id.CardData = new StoredValue.SVADom.CardData();
                        if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                            id.CardData.TrackData = consumerDataInfo.IdData;

                        id.CardData.AcctNum = diffObject.AcctNumber;
                        id.CardData.Expire = diffObject.Expiration;
                        id.CardData.CVData = diffObject.CVData;
                        id.CardData.CVDataInd = diffObject.CVDataInd;
                    }
                    else
                        id.IdData = consumerDataInfo.IdData;

                    reload.ConsumerIds.Add(id);
                }

                reload.TxnDateTime = DateTime.Now;

                if (merchantData != null)
                    reload.Reload.Request.MerchantData = merchantData;

                if (txnSequenceNumber != 0)
                    reload.Reload.Request.TxnData.SeqNum = txnSequenceNumber;

                if (ptlsSequenceNumber != 0)
                    reload.Reload.RequestHeaderData.SeqNum = ptlsSequenceNumber;

                //Process the transaction
                ProcessTransaction(reload.Reload, reload.Reload.Request.TxnData.SocketTxnId, paymentSolution, out successArgs, out serviceProviderErrors);
            }
            else
            {
                throw new SecurePaymentsInvalidTxnTypeException("Cannot process RELOAD as the original transaction type is not an ACTIVATE or BALINQ transaction.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified transaction type is supported for the specified IPPF Socket ID
        /// </summary>
        /// <param name="paymentSolution">The Payment Solution that contains the APPF and Socket IDs</param>
        /// <param name="ippfServiceId">The IPPF Service ID that is being evaluated for transaction support</param>
        /// <param name="transactionType">The transaction type that is being evaluated for support</param>
        public static bool TransactionTypeSupported(PaymentSolution paymentSolution, string ippfServiceId, string transactionType)
        {
            string serviceId = ippfServiceId;

            //If no IPPF Service ID is specified, use the first SVA service
            if (string.IsNullOrEmpty(ippfServiceId))
            {
                serviceId = GetFirstServiceId(paymentSolution);
            }

            // Only the first service matching the id is asked. Indexing [0] assumes at least one
            // is configured under that id.
            return paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].IsSupported("SVA", transactionType);
        }

        /// <summary>
        /// Gets the response of a transaction in xml format
        /// </summary>
        /// <returns>ResponseBase</returns>
        public static ResponseBase GetResponseBase(string serializedTransaction)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(serializedTransaction);

            ActionBase myTransaction = ActionBase.Deserialize(xml);
            object response = null;
            // Nothing here is guarded. Bad XML, a type without a public Response member, or a
            // response that is not a ResponseBase all throw to the caller. A null Response returns
            // null.
            response = myTransaction.GetType().InvokeMember("Response", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, myTransaction, null);
            return (ResponseBase)response;
        }

        /// <summary>
        /// Gets the data rules for the transaction type passed in for the SVA service provider
        /// </summary>
        /// <returns>Dictionary<string, DataRule></returns>
        public static Dictionary<string, DataRule> GetDataRules(string txnType, string industryType, PaymentSolution paymentSolution)
        {
            Dictionary<string, DataRule> dictionaryToReturn = new Dictionary<string, DataRule>();
            // A null paymentSolution gives an empty dictionary rather than an exception.
            if (paymentSolution == null)
                return dictionaryToReturn;

            string ippfServiceId = "";
            // Any failure to resolve a service, including having no SVA service, yields an empty
            // dictionary. The rule lookup that follows is not guarded.
            try
            {
                ippfServiceId = GetFirstServiceId(paymentSolution);
            }
            catch
            {
                return dictionaryToReturn;
            }

            // Only the first service returned for the first SVA service id is consulted. Indexing
            // [0] assumes at least one exists.
            Dictionary<string, DataRule> rules = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0].GetClassTypeDataRules("SVA", txnType);

            // get the attributes
            SVAPaymentData dataObj = new SVAPaymentData();
            // The new instance is used only for its type. Only properties of SVAPaymentData that
            // carry a PaymentAttribute can produce rules.
            PropertyInfo[] myProperties = dataObj.GetType().GetProperties();
            foreach (PropertyInfo property in myProperties)
            {
                object[] myAttributes = property.GetCustomAttributes(false);
                foreach (object attribute in myAttributes)
                {
                    if (attribute is PaymentAttribute)
                    {
                        string txnTypeScope = ((PaymentAttribute)attribute).TxnTypeScope;
                        // TxnTypeScope holds pipe-separated type names. For example,
                        // "ACTIVATE|REDEEM" matches txnType REDEEM through the substring
                        // "|REDEEM|" once a pipe is added at each end.
                        if (("|" + txnTypeScope + "|").Contains("|" + txnType + "|"))
                        {
                            // The rule key is RootAggregate and XPath joined with no separator. It
                            // must match the keys returned by GetClassTypeDataRules exactly.
                            if (rules.ContainsKey(((PaymentAttribute)attribute).RootAggregate + ((PaymentAttribute)attribute).XPath))
                            {
                                DataRule rule = rules[((PaymentAttribute)attribute).RootAggregate + ((PaymentAttribute)attribute).XPath];
                                if (!string.IsNullOrEmpty(((PaymentAttribute)attribute).IndustryType))
                                {
                                    // continue moves to the next attribute on the same property,
                                    // not the next property. Another PaymentAttribute on that
                                    // property for a different industry can still add a rule. An
                                    // attribute with an empty IndustryType applies to every
                                    // industry.
                                    if (((PaymentAttribute)attribute).IndustryType != industryType)
                                        continue;
                                }

                                // Keys are the property name, or the property name plus "." plus
                                // Field. Dictionary.Add throws ArgumentException on a repeated
                                // key, for example when two matching attributes on one property
                                // both have an empty Field.
                                if (string.IsNullOrEmpty(((PaymentAttribute)attribute).Field))
                                    dictionaryToReturn.Add(property.Name, rule);
                                else
                                    dictionaryToReturn.Add(property.Name + "." + ((PaymentAttribute)attribute).Field, rule);
                            }
                        }
                    }

                }
            }
            return dictionaryToReturn;
        }

        /// <summary>
        /// Gets a dictionary of string keys and errors assigned to that key
        /// </summary>
        /// <returns>Dictionary<string, List<ValidationError>></returns>
        public static Dictionary<string, List<ValidationError>> CreateValidationDictionary(ValidationResult errors)
        {
            // create a new dictionary
            Dictionary<string, List<ValidationError>> validationMessages = new Dictionary<string, List<ValidationError>>();

            // check to make sure errors is not null
            if (errors != null)
            {
                // loop each error and create the key in the dictionary for the errors
                for (int i = 0; i < errors.Count; i++)
                {
                    // variable to store the xpath
                    string xPath = "";
                    // Errors whose RuleLocationKey is null match none of the branches below and
                    // are left out of the returned dictionary entirely.
                    bool isInGlobalNamespace = false;
                    // first check to make sure there is a location key
                    if (errors[i].RuleLocationKey != null)
                    {
                        // get the location key and loop through it
                        Ptls.XmlDataValidator.Common.LocationKey.Node[] locationKeyParts = errors[i].RuleLocationKey.ToArray();


                        // check whether the root element carries a namespace prefix
                        if (locationKeyParts[0].Element.Contains(":"))
                        {
                            // Only the first node is tested for a colon. Every later element is
                            // prefixed with "/ppsva:" whether or not it carried a prefix itself.
                            isInGlobalNamespace = true;
                        }
                        // variable to store the position to start with, depending on if in the globalNameSpace or not.
                        int startPosition = 1;
                        // With a prefixed root the first two nodes are skipped; otherwise only the
                        // root is skipped. Example: nodes ns:Root, A, B, C give
                        // "/ppsva:B/ppsva:C". Nodes Root, A, B give "/A/B". Root alone gives "".
                        // An empty node array makes locationKeyParts[0] above throw.
                        if (isInGlobalNamespace)
                            startPosition = 2;

                        for (int j = startPosition; j < locationKeyParts.Length; j++)
                        {
                            if (isInGlobalNamespace)
                                xPath += "/ppsva:" + locationKeyParts[j].Element;
                            else
                                xPath += "/" + locationKeyParts[j].Element;
                        }

                        // 'Declare a variable to hold the property name, which is the key in the dictionary
                        string propertyName = "";
                        // Create an instance of our dto
                        SVAPaymentData obj = new SVAPaymentData();
                        // get all the properties of our dto which has the PaymentAttributes 
                        PropertyInfo[] myProperties = obj.GetType().GetProperties();
                        foreach (PropertyInfo property in myProperties)
                        {
                            // check the attributes of each property in our dto, 
                            // looking for the PaymentAttribute
                            object[] myAttributes = property.GetCustomAttributes(false);
                            foreach (object attribute in myAttributes)
                            {
                                // XPath.Equals is an exact, case-sensitive comparison, so the
                                // attribute's XPath must use the same "/ppsva:" or "/" form built
                                // above. A PaymentAttribute whose XPath is null throws here.
                                if (attribute is PaymentAttribute)
                                {
                                    // if there is a match on the xPath found on the attribute
                                    // with the error xpath, then we know the name
                                    // of the error to use as the key.
                                    if (((PaymentAttribute)attribute).XPath.Equals(xPath))
                                    {
                                        propertyName = property.Name;
                                        // break leaves only the attribute loop, and the property
                                        // loop keeps going. When two properties carry the same
                                        // XPath, the later one in GetProperties order wins, and
                                        // .NET does not guarantee that order.
                                        break;
                                    }
                                }
                            }
                        }

                        // add the error to the key in the dictionary
                        if (!string.IsNullOrEmpty(propertyName))
                        {
                            // Errors sharing a key are kept in the order they appear in the
                            // ValidationResult.
                            if (validationMessages.ContainsKey(propertyName))
                                validationMessages[propertyName].Add(errors[i]);
                            else
                            {
                                List<ValidationError> errorsList = new List<ValidationError>();
                                errorsList.Add(errors[i]);
                                validationMessages.Add(propertyName, errorsList);
                            }
                        }
                        else
                        {
                            // Errors that match no property are keyed by the raw path, so callers
                            // see a mix of property names and paths as keys. That includes "" when
                            // the location key has no nodes past the start position.
                            if (validationMessages.ContainsKey(xPath))
                            {
                                validationMessages[xPath].Add(errors[i]);
                            }
                            else
                            {
                                List<ValidationError> errorsList = new List<ValidationError>();
                                errorsList.Add(errors[i]);
                                validationMessages.Add(xPath, errorsList);
                            }
                        }
                    }
                }
            }

            return validationMessages;
        }

        /// <summary>
        /// Sets all the payment data object's fields needed from a serialized SecurePayments classic transaction object
        /// </summary>
        public static SVAPaymentData SetPaymentDataFields(string serializedTransaction)
        {
            // the xml
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serializedTransaction);


            // setup the sample transaction from the xml
            StoredValue.Activate SVASample;
            // The cast throws InvalidCastException when the stored transaction is anything other
            // than an activation.
            SVASample = (StoredValue.Activate)ActionBase.Deserialize(xmlDoc);
            // variable to hold our payment data
            SVAPaymentData svaPaymentData = new SVAPaymentData();

            // set our payment data values
            svaPaymentData.Amt = SVASample.Request.TxnData.Amt;
            svaPaymentData.ClerkId = SVASample.Request.TxnData.ClerkId;
            svaPaymentData.CurrencyCode = SVASample.Request.TxnData.CurrencyCode;

            if (SVASample.Request.TenderData.ConsumerIds != null && SVASample.Request.TenderData.ConsumerIds.Count > 0 && SVASample.Request.TenderData.ConsumerIds[0].CardData != null)
            {
                // Only the first consumer id is read. Its CardData is null for entry codes other
                // than swiped or manual (BuildActivate leaves it unset), and then no card fields
                // are copied. Expiration and the other fields keep SVAPaymentData defaults.
                svaPaymentData.AcctNumber = SVASample.Request.TenderData.ConsumerIds[0].CardData.AcctNum;
                svaPaymentData.CVData = SVASample.Request.TenderData.ConsumerIds[0].CardData.CVData;

            }

            return svaPaymentData;
        }

        /// <summary>
        /// Gets a value indicating whether SVA is supported
        /// </summary>
        /// <param name="paymentSolution">The Payment Solution that contains the APPF and Socket IDs</param>
        public static bool IsSVASupported(PaymentSolution paymentSolution)
        {
            // A null list from GetServices would throw here, whereas GetFirstServiceId checks for
            // null.
            List<Service> svaSettings = paymentSolution.ApplicationSession.Settings.GetServices("SVA");

            if (svaSettings.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Builds a SecurePayments StoredValue Activate object to be sent through a web service
        /// </summary>
        /// <returns>StoredValue.Activate</returns>
        private static StoredValue.Activate BuildActivate(SVAPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            string serviceId = "";
            if (string.IsNullOrEmpty(ippfServiceId))
                serviceId = GetFirstServiceId(paymentSolution);
            else
                serviceId = ippfServiceId;

            StoredValue.Activate activate = paymentSolution.ApplicationSession.GetSVAActionBuilder(serviceId).BuildActivate();

            //populating tender data
            activate.Request.TenderData.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
            // A null ConsumerDataInfoList throws in the foreach. Entry-code handling is the same
            // as in the follow-up builders.
            foreach (ConsumerDataInfo consumerDataInfo in paymentData.ConsumerDataInfoList)
            {
                StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                id.EntryCode = consumerDataInfo.EntryCode;
                id.IdType = consumerDataInfo.IdType;
                if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                {
                    id.CardData = new StoredValue.SVADom.CardData();
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                        id.CardData.TrackData = consumerDataInfo.IdData;

                    id.CardData.AcctNum = paymentData.AcctNumber;
                    id.CardData.Expire = paymentData.Expiration;
                    id.CardData.CVData = paymentData.CVData;
                    id.CardData.CVDataInd = paymentData.CVDataInd;
                }
                else
                    id.IdData = consumerDataInfo.IdData;

                activate.Request.TenderData.ConsumerIds.Add(id);
            }

            //populating txn data
            activate.Request.TxnData.ClerkId = paymentData.ClerkId;
            // DateTime.Now is local time, and the same applies to every TxnDateTime set in this
            // class.
            activate.Request.TxnData.TxnDateTime = DateTime.Now;
            activate.Request.TxnData.Amt = paymentData.Amt;
            activate.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            activate.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;

            // An empty AcquirerId leaves the builder's value in place.
            if (!string.IsNullOrEmpty(paymentData.AcquirerId))
                activate.Request.TxnData.AcquirerId = paymentData.AcquirerId;

            return activate;
        }

        /// <summary>
        /// Builds a SecurePayments StoredValue Deactivate object to be sent through a web service
        /// </summary>
        /// <returns>StoredValue.Deactivate</returns>
        private static StoredValue.Deactivate BuildDeactivate(SVAPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            string serviceId = "";
            if (string.IsNullOrEmpty(ippfServiceId))
                serviceId = GetFirstServiceId(paymentSolution);
            else
                serviceId = ippfServiceId;

            StoredValue.Deactivate deactivate = paymentSolution.ApplicationSession.GetSVAActionBuilder(serviceId).BuildDeactivate();

            //populating tender data
            deactivate.Request.TenderData.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
            foreach (ConsumerDataInfo consumerDataInfo in paymentData.ConsumerDataInfoList)
            {
                StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                id.EntryCode = consumerDataInfo.EntryCode;
                id.IdType = consumerDataInfo.IdType;
                if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                {
                    id.CardData = new StoredValue.SVADom.CardData();
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                        id.CardData.TrackData = consumerDataInfo.IdData;

                    id.CardData.AcctNum = paymentData.AcctNumber;
                    id.CardData.Expire = paymentData.Expiration;
                    id.CardData.CVData = paymentData.CVData;
                    id.CardData.CVDataInd = paymentData.CVDataInd;
                }
                else
                    id.IdData = consumerDataInfo.IdData;

                deactivate.Request.TenderData.ConsumerIds.Add(id);
            }

            //populating txn data
            deactivate.Request.TxnData.ClerkId = paymentData.ClerkId;
            deactivate.Request.TxnData.TxnDateTime = DateTime.Now;
            // Deactivation sets no amount. Only clerk, time, socket id and currency are written.
            deactivate.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            deactivate.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;

            return deactivate;
        }

        /// <summary>
        /// Builds a SecurePayments StoredValue Batch object to be sent through a web service
        /// </summary>
        /// <returns>StoredValue.Batch</returns>
        private static StoredValue.Batch BuildBatch(SVAPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            string serviceId = "";
            if (string.IsNullOrEmpty(ippfServiceId))
                serviceId = GetFirstServiceId(paymentSolution);
            else
                serviceId = ippfServiceId;

            StoredValue.Batch batch = paymentSolution.ApplicationSession.GetSVAActionBuilder(serviceId).BuildBatch();

            //populating txn data
            batch.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            // A batch carries no tender data, amount or currency. Only the socket id, clerk and
            // time are set.
            batch.Request.TxnData.ClerkId = paymentData.ClerkId;
            batch.Request.TxnData.TxnDateTime = DateTime.Now;

            return batch;
        }

        /// <summary>
        /// Builds a SecurePayments StoredValue BalInq object to be sent through a web service
        /// </summary>
        /// <returns>StoredValue.BalInq</returns>
        private static StoredValue.BalanceInquiry BuildBalInq(SVAPaymentData paymentData, PaymentSolution paymentSolution, string ippfServiceId)
        {
            string serviceId = "";
            if (string.IsNullOrEmpty(ippfServiceId))
                serviceId = GetFirstServiceId(paymentSolution);
            else
                serviceId = ippfServiceId;

            StoredValue.BalanceInquiry balInq = paymentSolution.ApplicationSession.GetSVAActionBuilder(serviceId).BuildBalanceInquiry();

            //populating tender data
            balInq.Request.TenderData.ConsumerIds = new List<StoredValue.SVADom.ConsumerId>();
            foreach (ConsumerDataInfo consumerDataInfo in paymentData.ConsumerDataInfoList)
            {
                StoredValue.SVADom.ConsumerId id = new StoredValue.SVADom.ConsumerId();
                id.EntryCode = consumerDataInfo.EntryCode;
                id.IdType = consumerDataInfo.IdType;
                if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped || consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Manual)
                {
                    id.CardData = new StoredValue.SVADom.CardData();
                    if (consumerDataInfo.EntryCode == StoredValue.SVADom.EntryCode.Swiped)
                        id.CardData.TrackData = consumerDataInfo.IdData;

                    id.CardData.AcctNum = paymentData.AcctNumber;
                    id.CardData.Expire = paymentData.Expiration;
                    id.CardData.CVData = paymentData.CVData;
                    id.CardData.CVDataInd = paymentData.CVDataInd;
                }
                else
                    id.IdData = consumerDataInfo.IdData;

                balInq.Request.TenderData.ConsumerIds.Add(id);
            }

            //populating txn data
            balInq.Request.TxnData.ClerkId = paymentData.ClerkId;
            balInq.Request.TxnData.TxnDateTime = DateTime.Now;
            balInq.Request.TxnData.SocketTxnId = paymentData.TransactionId;
            balInq.Request.TxnData.CurrencyCode = paymentData.CurrencyCode;

            return balInq;
        }

        /// <summary>
        /// Processes the transaction passed in and returns the success args or the error args.
        /// </summary>
        /// <param name="transaction">ActionBase Transaction</param>
        /// <param name="successArgs">Success Arguments</param>
        /// <param name="serviceProviderErrors">Error Arguments</param>
        public static void ProcessTransaction(ActionBase transaction, string socketTxnId, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Both are cleared first so that exactly one is non-null when this method returns
            // normally. An exception from SendTxn propagates to the caller.
            successArgs = null;
            serviceProviderErrors = null;

            // send the transaction
            paymentSolution.ApplicationSession.SendTxn(transaction);

            //process transaction and get response
            if (transaction.IsResponseOk)
            {
                // if the response is ok, then create the successArgs object
                successArgs = new QuavaNor.Common.SuccessArgs();

                // set the success args
                successArgs.Transaction = transaction.Serialize().InnerXml;
                // successArgs.Transaction above holds the serialized XML, the form the follow-up
                // methods here load with LoadXml and ActionBase.Deserialize.
                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.EncryptionKey = transaction.EncryptionKeyId;

                // Use reflection to get the amount for the different 
                // transaction types due to the structures being the same
                try
                {
                    // Response, SuccessRespData and Amt are looked up by name because each
                    // transaction type has its own response class. The fallback in the catch runs
                    // only when a lookup throws. If Response or SuccessRespData is simply null,
                    // nothing throws and successArgs.Amt keeps its default rather than taking the
                    // request amount.
                    object responseObject = transaction.GetType().InvokeMember("Response", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, transaction, null);

                    if (responseObject != null)
                    {
                        object successRespData = responseObject.GetType().InvokeMember("SuccessRespData", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, responseObject, null);

                        if (successRespData != null)
                        {
                            // The (decimal) unbox throws when Amt is not a boxed decimal. That
                            // sends control to the catch, so the requested amount is reported
                            // instead.
                            object amt = successRespData.GetType().InvokeMember("Amt", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, successRespData, null);
                            if (amt != null)
                                successArgs.Amt = (decimal)amt;
                        }
                    }
                }
                catch
                {
                    // This is the amount from the request header, not an amount confirmed by the
                    // response.
                    successArgs.Amt = transaction.RequestHeaderData.TxnMeta.Amt;
                }

                // The socket id reported on success is the caller's value, not one read from the
                // response.
                successArgs.SocketTxnId = socketTxnId;
                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                successArgs.TxnGUID = transaction.TxnGUID;
                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;

                // Use reflection get the get the ProcTxnId as this is not available off the
                // transaction object for Capture
                try
                {
                    // The Response lookup is repeated separately. A failure in the amount block
                    // above does not stop the approval code and ProcTxnId from being read.
                    object responseObject = transaction.GetType().InvokeMember("Response", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, transaction, null);

                    // Success Args
                    if (responseObject != null)
                    {
                        object successRespData = responseObject.GetType().InvokeMember("SuccessRespData", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, responseObject, null);

                        if (successRespData != null)
                        {
                            // Both values are read before either is assigned. If the ProcTxnId
                            // lookup throws, ApprovalCode is lost as well. The empty catch below
                            // leaves both unset without any sign of failure.
                            object approvalCode = successRespData.GetType().InvokeMember("ApprovalCode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, successRespData, null);
                            object procTxnId = successRespData.GetType().InvokeMember("ProcTxnId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, successRespData, null);

                            if (approvalCode != null)
                                successArgs.ApprovalCode = approvalCode.ToString();
                            if (procTxnId != null)
                                successArgs.ProcTxnId = procTxnId.ToString();
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                // if the response is not ok, then create the errorArgs object
                serviceProviderErrors = new SPErrorArgs();

                // set the error args
                serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                // Status code, message, key and GUID are read directly from the transaction and
                // are always filled on failure. The reflected values below may stay unset.
                serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
                serviceProviderErrors.Key = transaction.Key;
                serviceProviderErrors.TxnGuid = transaction.TxnGUID;
                // The failed transaction is serialized as well, so it can still be passed as
                // serializedTransaction.
                serviceProviderErrors.Transaction = transaction.Serialize().InnerXml;
                try
                {
                    object responseObject = transaction.GetType().InvokeMember("Response", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, transaction, null);

                    // Error Args
                    if (responseObject != null)
                    {
                        object errorRespData = responseObject.GetType().InvokeMember("ErrorRespData", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, responseObject, null);

                        //  Some deserialized response objects have been found not to have socket id so we need to catch errors on this one.
                        try
                        {
                            if (errorRespData != null)
                            {
                                // The error SocketTxnId comes from the response's error data, not
                                // from the socketTxnId parameter. It stays unset when the response
                                // type has no such member.
                                object serviceProviderId = errorRespData.GetType().InvokeMember("SocketTxnId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, errorRespData, null);
                                if (serviceProviderId != null)
                                    serviceProviderErrors.SocketTxnId = serviceProviderId.ToString();
                            }
                        }
                        catch
                        {
                        }

                        // errorRespData is not null-checked here. When it is null, GetType throws,
                        // the empty catch takes it, and ProcTxnId stays unset.
                        try
                        {
                            object procTxnId = errorRespData.GetType().InvokeMember("ProcTxnId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetProperty, null, errorRespData, null);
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
        /// Method to get the first Service Provider Id for the Class Type
        /// </summary>
        /// <param name="paymentSolution">The payment solution</param>
        /// <returns>the service provider id</returns>
        public static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            List<Service> svaSettings = paymentSolution.ApplicationSession.Settings.GetServices("SVA");

            // This throws a plain Exception when no SVA service is configured. GetDataRules
            // catches it, while the Process methods let it propagate.
            if (svaSettings == null || svaSettings.Count <= 0)
                throw new Exception("SVA transaction class not supported by this IPPF Socket Id.");
            else
                return paymentSolution.ApplicationSession.Settings.GetServices("SVA")[0].IppfServiceId;
        }
    }
}
