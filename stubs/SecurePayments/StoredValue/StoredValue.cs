// Stand-in for the SecurePayments SDK: the stored-value (SVA) transactions, the follow-ups built
// from an earlier one (Diff) and the builder that makes both for a service.
using System;
using System.Collections.Generic;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.StoredValue.Diff;
using SecurePayments.Schema.Messaging.Service.StoredValue.SVADom;

namespace SecurePayments.Schema.Messaging.Service.StoredValue
{
    public class SVAACTIVATEMerchantData { }
    public class SVADEACTIVATEMerchantData { }
    public class SVAREDEEMMerchantData { public IndustryType IndustryType { get; set; } }
    public class SVARELOADMerchantData { }
    public class SVABALINQMerchantData { }
    public class SVABALTXFRMerchantData { }
    public class SVAVOIDMerchantData { }
    public class SVAREVERSALMerchantData { }
    public class SVABATCHMerchantData { }

    public class SVARequest<TMerchantData> where TMerchantData : new()
    {
        public TMerchantData MerchantData { get; set; } = new TMerchantData();
        public TenderData TenderData { get; set; } = new TenderData();
        public TxnData TxnData { get; set; } = new TxnData();
    }

    public class SVAResponse : ResponseBase
    {
        public SuccessRespData SuccessRespData { get; set; }
        public ErrorRespData ErrorRespData { get; set; }
    }

    /// <summary>A stored-value transaction; the simulated host answers it from the cards it keeps.</summary>
    public abstract class SVAAction : ActionBase
    {
        public override string TxnClass
        {
            get { return "SVA"; }
        }

        public SVAResponse Response { get; set; }

        internal abstract TenderData Tender { get; }

        internal abstract TxnData Txn { get; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            host.AnswerStoredValue(this);
        }
    }

    public abstract class SVAAction<TMerchantData> : SVAAction where TMerchantData : new()
    {
        public SVARequest<TMerchantData> Request { get; set; } = new SVARequest<TMerchantData>();

        internal override TenderData Tender
        {
            get { return Request.TenderData; }
        }

        internal override TxnData Txn
        {
            get { return Request.TxnData; }
        }
    }

    public class Activate : SVAAction<SVAACTIVATEMerchantData> { public override string TxnType { get { return "ACTIVATE"; } } }
    public class Deactivate : SVAAction<SVADEACTIVATEMerchantData> { public override string TxnType { get { return "DEACTIVATE"; } } }
    public class Redeem : SVAAction<SVAREDEEMMerchantData> { public override string TxnType { get { return "REDEEM"; } } }
    public class Reload : SVAAction<SVARELOADMerchantData> { public override string TxnType { get { return "RELOAD"; } } }
    public class BalanceInquiry : SVAAction<SVABALINQMerchantData> { public override string TxnType { get { return "BALINQ"; } } }
    public class BalanceTransfer : SVAAction<SVABALTXFRMerchantData> { public override string TxnType { get { return "BALTXFR"; } } }
    public class Void : SVAAction<SVAVOIDMerchantData> { public override string TxnType { get { return "VOID"; } } }
    public class Reversal : SVAAction<SVAREVERSALMerchantData> { public override string TxnType { get { return "REVERSAL"; } } }
    public class Batch : SVAAction<SVABATCHMerchantData> { public override string TxnType { get { return "BATCH"; } } }

    public class SVAActionBuilder
    {
        private readonly string _serviceId;

        internal SVAActionBuilder(string serviceId)
        {
            _serviceId = serviceId;
        }

        private T New<T>() where T : SVAAction, new()
        {
            return new T { ServiceId = _serviceId };
        }

        /// <summary>
        /// A new transaction following the original: same cards, clerk and currency, and the
        /// original's host reference, which a void or reversal names.
        /// </summary>
        private TDiff From<TDiff, TAction>(SVAAction original) where TDiff : SVADiff<TAction>, new() where TAction : SVAAction, new()
        {
            TAction action = New<TAction>();
            action.ParentKey = original.Key;
            action.Tender.ConsumerIds = original.Tender.ConsumerIds;
            action.Txn.ClerkId = original.Txn.ClerkId;
            action.Txn.CurrencyCode = original.Txn.CurrencyCode;
            if (original.Response != null && original.Response.SuccessRespData != null)
                action.Txn.LastRetrievalRefNum = original.Response.SuccessRespData.RetrievalRefNum;
            return new TDiff { Action = action };
        }

        public Activate BuildActivate() { return New<Activate>(); }
        public Deactivate BuildDeactivate() { return New<Deactivate>(); }
        public BalanceInquiry BuildBalanceInquiry() { return New<BalanceInquiry>(); }
        public Batch BuildBatch() { return New<Batch>(); }

        public RedeemFromActivate BuildRedeem(Activate original) { return From<RedeemFromActivate, Redeem>(original); }
        public ReloadFromActivate BuildReload(Activate original) { return From<ReloadFromActivate, Reload>(original); }
        public ReloadFromBalanceInquiry BuildReload(BalanceInquiry original) { return From<ReloadFromBalanceInquiry, Reload>(original); }
        public BalanceInquiryFromActivate BuildBalanceInquiry(Activate original) { return From<BalanceInquiryFromActivate, BalanceInquiry>(original); }
        public BalanceInquiryFromRedeem BuildBalanceInquiry(Redeem original) { return From<BalanceInquiryFromRedeem, BalanceInquiry>(original); }
        public BalanceInquiryFromReload BuildBalanceInquiry(Reload original) { return From<BalanceInquiryFromReload, BalanceInquiry>(original); }
        public BalanceTransferFromActivate BuildBalanceTransfer(Activate original) { return From<BalanceTransferFromActivate, BalanceTransfer>(original); }
        public DeactivateFromActivate BuildDeactivate(Activate original) { return From<DeactivateFromActivate, Deactivate>(original); }
        public VoidFromActivate BuildVoid(Activate original) { return From<VoidFromActivate, Void>(original); }
        public VoidFromRedeem BuildVoid(Redeem original) { return From<VoidFromRedeem, Void>(original); }
        public ReversalFromActivate BuildReversal(Activate original) { return From<ReversalFromActivate, Reversal>(original); }
        public ReversalFromDeactivate BuildReversal(Deactivate original) { return From<ReversalFromDeactivate, Reversal>(original); }
        public ReversalFromRedeem BuildReversal(Redeem original) { return From<ReversalFromRedeem, Reversal>(original); }
        public ReversalFromReload BuildReversal(Reload original) { return From<ReversalFromReload, Reversal>(original); }
    }
}

namespace SecurePayments.Schema.Messaging.Service.StoredValue.Diff
{
    /// <summary>A follow-up transaction and the fields a caller sets on it.</summary>
    public abstract class SVADiff<TAction> where TAction : SVAAction
    {
        internal TAction Action;

        public string SocketTxnId { get { return Action.Txn.SocketTxnId; } set { Action.Txn.SocketTxnId = value; } }
        public DateTime TxnDateTime { get { return Action.Txn.TxnDateTime; } set { Action.Txn.TxnDateTime = value; } }
        public List<ConsumerId> ConsumerIds { get { return Action.Tender.ConsumerIds; } set { Action.Tender.ConsumerIds = value; } }
    }

    public class RedeemFromActivate : SVADiff<Redeem>
    {
        public Redeem Redeem { get { return Action; } }
        public decimal Amt { get { return Action.Txn.Amt; } set { Action.Txn.Amt = value; } }
        public TypeTxnCode TxnCode { get { return Action.Txn.TxnCode; } set { Action.Txn.TxnCode = value; } }
        public RestaurantData RestaurantData { get { return Action.Txn.RestaurantData; } set { Action.Txn.RestaurantData = value; } }
        public RetailData RetailData { get { return Action.Txn.RetailData; } set { Action.Txn.RetailData = value; } }
    }

    public abstract class ReloadDiff : SVADiff<Reload>
    {
        public Reload Reload { get { return Action; } }
        public decimal Amt { get { return Action.Txn.Amt; } set { Action.Txn.Amt = value; } }
    }

    public class ReloadFromActivate : ReloadDiff { }
    public class ReloadFromBalanceInquiry : ReloadDiff { }

    public abstract class BalanceInquiryDiff : SVADiff<BalanceInquiry>
    {
        public BalanceInquiry BalanceInquiry { get { return Action; } }
    }

    public class BalanceInquiryFromActivate : BalanceInquiryDiff { }
    public class BalanceInquiryFromRedeem : BalanceInquiryDiff { }
    public class BalanceInquiryFromReload : BalanceInquiryDiff { }

    public class BalanceTransferFromActivate : SVADiff<BalanceTransfer>
    {
        public BalanceTransfer BalanceTransfer { get { return Action; } }

        /// <summary>The card whose balance is moved to the one in ConsumerIds.</summary>
        public ConsumerId ConsumerId { get { return Action.Tender.TransferFromConsumerId; } set { Action.Tender.TransferFromConsumerId = value; } }
    }

    public class DeactivateFromActivate : SVADiff<Deactivate>
    {
        public Deactivate Deactivate { get { return Action; } }
    }

    public abstract class VoidDiff : SVADiff<Void>
    {
        public Void Void { get { return Action; } }
        public string LastRetrievalRefNum { get { return Action.Txn.LastRetrievalRefNum; } set { Action.Txn.LastRetrievalRefNum = value; } }
    }

    public class VoidFromActivate : VoidDiff { }
    public class VoidFromRedeem : VoidDiff { }

    public abstract class ReversalDiff : SVADiff<Reversal>
    {
        public Reversal Reversal { get { return Action; } }
        public ReversalReasonCode ReversalReasonCode { get { return Action.Txn.ReversalReasonCode; } set { Action.Txn.ReversalReasonCode = value; } }
    }

    public class ReversalFromActivate : ReversalDiff { }
    public class ReversalFromDeactivate : ReversalDiff { }
    public class ReversalFromRedeem : ReversalDiff { }
    public class ReversalFromReload : ReversalDiff { }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public Schema.Messaging.Service.StoredValue.SVAActionBuilder GetSVAActionBuilder(string ippfServiceId)
        {
            return new Schema.Messaging.Service.StoredValue.SVAActionBuilder(ippfServiceId);
        }
    }
}
