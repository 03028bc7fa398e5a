// Stand-in for the SecurePayments SDK: PIN debit messages (auth, return, balance inquiry,
// reversal), their builder and the follow-up ("Diff") messages that start from a stored auth.
using System;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Schema.Messaging.Service.BankCard.PinDebit;
using SecurePayments.Schema.Messaging.Service.BankCard.PinDebit.Diff;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;

namespace SecurePayments.Schema.Messaging.Service.BankCard.BCPDom
{
    public enum AcctType { DEFAULT, CHECKING, CREDIT }

    public enum ReversalReason { UNKNOWN, Customer_Cancellation }
}

namespace SecurePayments.Schema.Messaging.Service.BankCard.PinDebit
{
    public class PINDEBITAUTHMerchantData : MerchantData_TPasType { }
    public class PINDEBITRETURNMerchantData : MerchantData_TPasType { }
    public class PINDEBITBALINQMerchantData : MerchantData_TPasType { }
    public class PINDEBITREVERSALMerchantData : MerchantData_TPasType { }

    /// <summary>The card data of a PIN debit request, with the account and PIN-pad values.</summary>
    public class PinDebitTenderData : TenderData_TPasType
    {
        public AcctType AcctType { get; set; }
        public string CardholderId { get; set; }
        public string KeySerialNum { get; set; }
    }

    public class PinDebitTxnData : TxnData_TPasType
    {
        public string BatchId { get; set; }
        public string DebitItemNum { get; set; }
        public string InvNum { get; set; }
        public ReversalReason ReversalReason { get; set; }
    }

    public class PinDebitRequest<TMerchantData> where TMerchantData : MerchantData_TPasType, new()
    {
        public TMerchantData MerchantData { get; set; } = new TMerchantData();
        public PinDebitTenderData TenderData { get; set; } = new PinDebitTenderData();
        public PinDebitTxnData TxnData { get; set; } = new PinDebitTxnData();
        public Addendum Addendum { get; set; }
    }

    /// <summary>The host's approval; for a balance inquiry Amt is the account's balance.</summary>
    public class PinDebitSuccessRespData
    {
        public string ProcTxnId { get; set; }
        public string ApprovalCode { get; set; }
        public decimal Amt { get; set; }
        public string CardDataToken { get; set; }
    }

    public class PinDebitResponse : ResponseBase
    {
        public PinDebitSuccessRespData SuccessRespData { get; set; }
        public CreditErrorRespData ErrorRespData { get; set; }
    }

    /// <summary>What every PIN debit message has, whatever its merchant data type.</summary>
    public abstract class PinDebitActionBase : ActionBase
    {
        public override string TxnClass { get { return "PINDEBIT"; } }

        protected internal override bool LocationKeepsPrefixes { get { return true; } }

        internal abstract MerchantData_TPasType Merchant { get; }
        internal abstract PinDebitTenderData Tender { get; set; }
        internal abstract PinDebitTxnData Txn { get; set; }
    }

    public abstract class PinDebitAction<TMerchantData> : PinDebitActionBase where TMerchantData : MerchantData_TPasType, new()
    {
        public PinDebitRequest<TMerchantData> Request { get; set; } = new PinDebitRequest<TMerchantData>();

        public PinDebitResponse Response { get; set; }

        internal override MerchantData_TPasType Merchant { get { return Request.MerchantData; } }
        internal override PinDebitTenderData Tender { get { return Request.TenderData; } set { Request.TenderData = value; } }
        internal override PinDebitTxnData Txn { get { return Request.TxnData; } set { Request.TxnData = value; } }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.AnswerPinDebit(this);
        }
    }

    public class PinDebitAuth : PinDebitAction<PINDEBITAUTHMerchantData> { public override string TxnType { get { return "AUTH"; } } }
    public class PinDebitReturn : PinDebitAction<PINDEBITRETURNMerchantData> { public override string TxnType { get { return "RETURN"; } } }
    public class PinDebitBalanceInquiry : PinDebitAction<PINDEBITBALINQMerchantData> { public override string TxnType { get { return "BALINQ"; } } }
    public class PinDebitReversal : PinDebitAction<PINDEBITREVERSALMerchantData> { public override string TxnType { get { return "REVERSAL"; } } }

    /// <summary>
    /// Builds PIN debit messages for one service: new ones start from the service's merchant data and
    /// the common configuration data saved for them; a follow-up also copies the card and
    /// transaction data of the stored auth and refers to it by its key.
    /// </summary>
    public class PinDebitActionBuilder
    {
        private readonly string _ippfServiceId;
        private readonly Framework.Configuration.Service _service;
        private readonly Framework.Configuration.Settings _settings;

        internal PinDebitActionBuilder(ApplicationSession session, string ippfServiceId)
        {
            _ippfServiceId = ippfServiceId;
            _settings = session.Settings;
            _service = session.Settings.GetServicesByServiceId(ippfServiceId)[0];
        }

        public PinDebitAuth BuildAuth() { return New<PinDebitAuth>(); }
        public PinDebitReturn BuildReturn() { return New<PinDebitReturn>(); }
        public PinDebitBalanceInquiry BuildBalanceInquiry() { return New<PinDebitBalanceInquiry>(); }

        public PinDebitReversalFromPinDebitAuth BuildPinDebitReversal(PinDebitAuth auth)
        {
            return new PinDebitReversalFromPinDebitAuth { PinDebitReversal = FollowUp<PinDebitReversal>(auth) };
        }

        public PinDebitReturnFromPinDebitAuth BuildPinDebitReturn(PinDebitAuth auth)
        {
            return new PinDebitReturnFromPinDebitAuth { PinDebitReturn = FollowUp<PinDebitReturn>(auth) };
        }

        private T New<T>() where T : PinDebitActionBase, new()
        {
            T action = new T { ServiceId = _ippfServiceId };
            action.Merchant.CopyFrom(_service.MerchantData);
            action.Merchant.CopySaved(_settings, action.TxnClass, action.TxnType);
            return action;
        }

        private T FollowUp<T>(PinDebitActionBase original) where T : PinDebitActionBase, new()
        {
            T action = New<T>();
            action.ParentKey = original.Key;
            action.Merchant.IndustryType = original.Merchant.IndustryType;
            action.Tender = CreditActionBuilder.Copy(original.Tender);
            action.Txn = CreditActionBuilder.Copy(original.Txn);
            action.Txn.TargetTxnId = null;
            return action;
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service.BankCard.PinDebit.Diff
{
    /// <summary>The values a follow-up may change, written through to the message it wraps.</summary>
    public abstract class PinDebitDiff
    {
        internal abstract PinDebitActionBase Action { get; }

        public string SocketTxnId { get { return Action.Txn.SocketTxnId; } set { Action.Txn.SocketTxnId = value; } }
        public string TargetTxnId { get { return Action.Txn.TargetTxnId; } set { Action.Txn.TargetTxnId = value; } }
        public DateTime TxnDateTime { get { return Action.Txn.TxnDateTime; } set { Action.Txn.TxnDateTime = value; } }
        public string CardholderId { get { return Action.Tender.CardholderId; } set { Action.Tender.CardholderId = value; } }
        public string KeySerialNum { get { return Action.Tender.KeySerialNum; } set { Action.Tender.KeySerialNum = value; } }
    }

    public class PinDebitReversalFromPinDebitAuth : PinDebitDiff
    {
        public PinDebitReversal PinDebitReversal { get; set; }
        internal override PinDebitActionBase Action { get { return PinDebitReversal; } }

        public ReversalReason ReversalReason { get { return Action.Txn.ReversalReason; } set { Action.Txn.ReversalReason = value; } }
    }

    public class PinDebitReturnFromPinDebitAuth : PinDebitDiff
    {
        public PinDebitReturn PinDebitReturn { get; set; }
        internal override PinDebitActionBase Action { get { return PinDebitReturn; } }

        public decimal Amt { get { return Action.Txn.Amt; } set { Action.Txn.Amt = value; } }
        public POSEntryMode POSEntryMode { get { return Action.Tender.POSEntryMode; } set { Action.Tender.POSEntryMode = value; } }
        public TypeTxnCode TxnCode { get { return Action.Txn.TxnCode; } set { Action.Txn.TxnCode = value; } }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public PinDebitActionBuilder GetPinDebitActionBuilder(string ippfServiceId)
        {
            return new PinDebitActionBuilder(this, ippfServiceId);
        }
    }
}
