// Stand-in for the SecurePayments SDK: credit card messages (auth, auth-only, return, AVS-only,
// void, reversal, incremental auth), their builder and the follow-up ("Diff") builders that start
// from a stored transaction.
using System;
using System.IO;
using System.Xml.Serialization;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit.Diff;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;

namespace SecurePayments.Schema.Messaging.Service.BankCard.Credit
{
    public class CREDITAUTHMerchantData : MerchantData_TPasType { }
    public class CREDITAUTHONLYMerchantData : MerchantData_TPasType { }
    public class CREDITRETURNMerchantData : MerchantData_TPasType { }
    public class CREDITAVSONLYMerchantData : MerchantData_TPasType { }
    public class CREDITVOIDMerchantData : MerchantData_TPasType { }
    public class CREDITREVAUTHMerchantData : MerchantData_TPasType { }
    public class CREDITINCAUTHMerchantData : MerchantData_TPasType { }

    public class CREDITAUTHControlParams : ControlParams_TPasType
    {
        public InstallmentConfig InstallmentConfig { get; set; }
    }

    public class CREDITAUTHONLYControlParams : ControlParams_TPasType { }
    public class CREDITRETURNControlParams : ControlParams_TPasType { }

    public class CreditRequest<TMerchantData, TControlParams>
        where TMerchantData : MerchantData_TPasType, new()
        where TControlParams : ControlParams_TPasType, new()
    {
        public TMerchantData MerchantData { get; set; } = new TMerchantData();
        public TenderData_TPasType TenderData { get; set; } = new TenderData_TPasType();
        public CustomerData_TPasType CustomerData { get; set; } = new CustomerData_TPasType();
        public TxnData_TPasType TxnData { get; set; } = new TxnData_TPasType();
        public TControlParams ControlParams { get; set; }
        public Addendum Addendum { get; set; }
    }

    public class CreditSuccessRespData
    {
        public string ProcTxnId { get; set; }
        public string ApprovalCode { get; set; }
        public decimal Amt { get; set; }
        public string CardDataToken { get; set; }
        public CVResult CVResult { get; set; }
        public bool CVResultSpecified { get; set; }
        public AVSResult AVSResult { get; set; }
    }

    public class CreditErrorRespData
    {
        public string SocketTxnId { get; set; }
        public string ProcTxnId { get; set; }
    }

    public class CreditResponse : ResponseBase
    {
        public CreditSuccessRespData SuccessRespData { get; set; }
        public CreditErrorRespData ErrorRespData { get; set; }
    }

    /// <summary>What every credit message has, whatever its merchant data and control types.</summary>
    public abstract class CreditActionBase : ActionBase
    {
        public override string TxnClass { get { return "CREDIT"; } }

        protected internal override bool LocationKeepsPrefixes { get { return true; } }

        internal abstract MerchantData_TPasType Merchant { get; }
        internal abstract TenderData_TPasType Tender { get; set; }
        internal abstract CustomerData_TPasType Customer { get; set; }
        internal abstract TxnData_TPasType Txn { get; set; }
        /// <summary>The control parameters, created when the request has none.</summary>
        internal abstract ControlParams_TPasType Controls { get; }
    }

    public abstract class CreditAction<TMerchantData, TControlParams> : CreditActionBase
        where TMerchantData : MerchantData_TPasType, new()
        where TControlParams : ControlParams_TPasType, new()
    {
        public CreditRequest<TMerchantData, TControlParams> Request { get; set; } = new CreditRequest<TMerchantData, TControlParams>();

        public CreditResponse Response { get; set; }

        internal override MerchantData_TPasType Merchant { get { return Request.MerchantData; } }
        internal override TenderData_TPasType Tender { get { return Request.TenderData; } set { Request.TenderData = value; } }
        internal override CustomerData_TPasType Customer { get { return Request.CustomerData; } set { Request.CustomerData = value; } }
        internal override TxnData_TPasType Txn { get { return Request.TxnData; } set { Request.TxnData = value; } }
        internal override ControlParams_TPasType Controls { get { return Request.ControlParams ?? (Request.ControlParams = new TControlParams()); } }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.AnswerCredit(this);
        }
    }

    public class CreditAuth : CreditAction<CREDITAUTHMerchantData, CREDITAUTHControlParams> { public override string TxnType { get { return "AUTH"; } } }
    public class CreditAuthOnly : CreditAction<CREDITAUTHONLYMerchantData, CREDITAUTHONLYControlParams> { public override string TxnType { get { return "AUTHONLY"; } } }
    public class CreditReturn : CreditAction<CREDITRETURNMerchantData, CREDITRETURNControlParams> { public override string TxnType { get { return "RETURN"; } } }
    public class CreditAvsOnly : CreditAction<CREDITAVSONLYMerchantData, ControlParams_TPasType> { public override string TxnType { get { return "AVSONLY"; } } }
    public class CreditVoid : CreditAction<CREDITVOIDMerchantData, ControlParams_TPasType> { public override string TxnType { get { return "VOID"; } } }
    public class CreditReversalAuth : CreditAction<CREDITREVAUTHMerchantData, ControlParams_TPasType> { public override string TxnType { get { return "REVAUTH"; } } }
    public class CreditIncAuth : CreditAction<CREDITINCAUTHMerchantData, ControlParams_TPasType> { public override string TxnType { get { return "INCAUTH"; } } }

    /// <summary>
    /// Builds credit messages for one service: new ones start from the service's merchant data and
    /// the common configuration data saved for them; a follow-up also copies the card, customer and
    /// transaction data of the stored transaction and refers to it by its key.
    /// </summary>
    public class CreditActionBuilder
    {
        private readonly string _ippfServiceId;
        private readonly Framework.Configuration.Service _service;
        private readonly Framework.Configuration.Settings _settings;

        internal CreditActionBuilder(ApplicationSession session, string ippfServiceId)
        {
            _ippfServiceId = ippfServiceId;
            _settings = session.Settings;
            _service = session.Settings.GetServicesByServiceId(ippfServiceId)[0];
        }

        public CreditAuth BuildAuth() { return New<CreditAuth>(); }
        public CreditAuthOnly BuildAuthOnly() { return New<CreditAuthOnly>(); }
        public CreditReturn BuildReturn() { return New<CreditReturn>(); }
        public CreditAvsOnly BuildAvsOnly() { return New<CreditAvsOnly>(); }

        public CreditAuthFromCreditAuthOnly BuildCreditAuth(CreditAuthOnly authOnly)
        {
            return new CreditAuthFromCreditAuthOnly { CreditAuth = FollowUp<CreditAuth>(authOnly) };
        }

        public CreditVoidFromCreditAuth BuildCreditVoid(CreditAuth auth)
        {
            return new CreditVoidFromCreditAuth { CreditVoid = FollowUp<CreditVoid>(auth) };
        }

        public CreditVoidFromCreditAuthOnly BuildCreditVoid(CreditAuthOnly authOnly)
        {
            return new CreditVoidFromCreditAuthOnly { CreditVoid = FollowUp<CreditVoid>(authOnly) };
        }

        public CreditReturnFromCreditAuth BuildCreditReturn(CreditAuth auth)
        {
            return new CreditReturnFromCreditAuth { CreditReturn = FollowUp<CreditReturn>(auth) };
        }

        public CreditReversalAuthFromCreditAuth BuildCreditReversalAuth(CreditAuth auth)
        {
            return new CreditReversalAuthFromCreditAuth { CreditReversalAuth = FollowUp<CreditReversalAuth>(auth) };
        }

        public CreditIncAuthFromCreditAuth BuildCreditIncAuth(CreditAuth auth)
        {
            return new CreditIncAuthFromCreditAuth { CreditIncAuth = FollowUp<CreditIncAuth>(auth) };
        }

        private T New<T>() where T : CreditActionBase, new()
        {
            T action = new T { ServiceId = _ippfServiceId };
            action.Merchant.CopyFrom(_service.MerchantData);
            action.Merchant.CopySaved(_settings, action.TxnClass, action.TxnType);
            return action;
        }

        private T FollowUp<T>(CreditActionBase original) where T : CreditActionBase, new()
        {
            T action = New<T>();
            action.ParentKey = original.Key;
            action.Merchant.IndustryType = original.Merchant.IndustryType;
            action.Tender = Copy(original.Tender);
            action.Customer = Copy(original.Customer);
            action.Txn = Copy(original.Txn);
            action.Txn.TargetTxnId = null;
            return action;
        }

        internal static T Copy<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service.BankCard.Credit.Diff
{
    /// <summary>The values a follow-up may change, written through to the message it wraps.</summary>
    public abstract class CreditDiff
    {
        internal abstract CreditActionBase Action { get; }

        public string SocketTxnId { get { return Action.Txn.SocketTxnId; } set { Action.Txn.SocketTxnId = value; } }
        public string TargetTxnId { get { return Action.Txn.TargetTxnId; } set { Action.Txn.TargetTxnId = value; } }
        public DateTime TxnDateTime { get { return Action.Txn.TxnDateTime; } set { Action.Txn.TxnDateTime = value; } }
        public decimal Amt { get { return Action.Txn.Amt; } set { Action.Txn.Amt = value; } }
        public TypeTxnCode TxnCode { get { return Action.Txn.TxnCode; } set { Action.Txn.TxnCode = value; } }
        public AdviceReq AdviceReq { get { return Action.Txn.AdviceReq; } set { Action.Txn.AdviceReq = value; } }
        public bool MultiPartialCaptureInd { get { return Action.Txn.MultiPartialCaptureInd; } set { Action.Txn.MultiPartialCaptureInd = value; } }
        public bool PrintInd { get { return Action.Controls.PrintInd; } set { Action.Controls.PrintInd = value; } }
    }

    public class CreditAuthFromCreditAuthOnly : CreditDiff
    {
        public CreditAuth CreditAuth { get; set; }
        internal override CreditActionBase Action { get { return CreditAuth; } }
    }

    public class CreditVoidFromCreditAuth : CreditDiff
    {
        public CreditVoid CreditVoid { get; set; }
        internal override CreditActionBase Action { get { return CreditVoid; } }
    }

    public class CreditVoidFromCreditAuthOnly : CreditDiff
    {
        public CreditVoid CreditVoid { get; set; }
        internal override CreditActionBase Action { get { return CreditVoid; } }
    }

    public class CreditReturnFromCreditAuth : CreditDiff
    {
        public CreditReturn CreditReturn { get; set; }
        internal override CreditActionBase Action { get { return CreditReturn; } }
    }

    public class CreditReversalAuthFromCreditAuth : CreditDiff
    {
        public CreditReversalAuth CreditReversalAuth { get; set; }
        internal override CreditActionBase Action { get { return CreditReversalAuth; } }
    }

    public class CreditIncAuthFromCreditAuth : CreditDiff
    {
        public CreditIncAuth CreditIncAuth { get; set; }
        internal override CreditActionBase Action { get { return CreditIncAuth; } }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public CreditActionBuilder GetCreditActionBuilder(string ippfServiceId)
        {
            return new CreditActionBuilder(this, ippfServiceId);
        }
    }
}
