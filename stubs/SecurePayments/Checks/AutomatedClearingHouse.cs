// Stand-in for the SecurePayments SDK: ACH messages (account validation, check, batch, events,
// queries and the follow-ups derived from a check or batch), their builder, and how the simulated
// host answers each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse.ACHChild;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse.Diff;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse.ACHChild
{
    public class Debit
    {
        public decimal Amt { get; set; }
        public bool RecurringInd { get; set; }
        public CheckCntryCode CheckCntryCode { get; set; }
        public DateTime EffectiveDate { get; set; }
        public CTypeAccountType ConsumerAcctType { get; set; }
        public CTypeBaseCheck Check { get; set; }
        public ConsumerInfo ConsumerInfo { get; set; }
        public List<string> AddendumRecords { get; set; } = new List<string>();
    }

    public class Credit
    {
        public Credit() { }

        public Credit(ReceiverAcctInfo receiverAcctInfo)
        {
            ReceiverAcctInfo = receiverAcctInfo;
        }

        public decimal Amt { get; set; }
        public CheckCntryCode CheckCntryCode { get; set; }
        public DateTime EffectiveDate { get; set; }
        public ReceiverAcctInfo ReceiverAcctInfo { get; set; }
        public ConsumerInfo ConsumerInfo { get; set; }
        public List<string> AddendumRecords { get; set; } = new List<string>();
    }

    public class Debits
    {
        public Debits() { }

        public Debits(List<Debit> debits)
        {
            Debit = debits;
        }

        [XmlElement("Debit")]
        public List<Debit> Debit { get; set; }
    }

    public class Credits
    {
        public Credits() { }

        public Credits(List<Credit> credits)
        {
            Credit = credits;
        }

        [XmlElement("Credit")]
        public List<Credit> Credit { get; set; }
    }
}

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse
{
    public class ACHACCTVALMerchantData { }
    public class ACHCHECKMerchantData { }
    public class ACHVOIDMerchantData { }
    public class ACHREVERSALMerchantData { }
    public class ACHBATCHMerchantData { }
    public class ACHEVENTSMerchantData { }
    public class ACHQUERYTXNMerchantData { }
    public class ACHQUERYTXNSMerchantData { }
    public class ACHVOIDBATCHMerchantData { }
    public class ACHREVBATCHMerchantData { }

    public class ACHACCTVALCustomerData
    {
        public ConsumerInfo ConsumerInfo { get; set; }
    }

    public class ACHCHECKCustomerData
    {
        public ConsumerInfo ConsumerInfo { get; set; }
    }

    public class ACHControlParams
    {
        public SECCode SECCode { get; set; }
    }

    public class ACHTxnData
    {
        public string SocketTxnId { get; set; }
    }

    /// <summary>The transaction data of a follow-up: the id of the check or batch it refers to.</summary>
    public class ACHTargetTxnData : ACHTxnData
    {
        public string TargetTxnId { get; set; }
    }

    public class ACHACCTVALTxnData : ACHTxnData
    {
        public decimal Amt { get; set; }
        public DateTime TxnDateTime { get; set; }
    }

    public class ACHBATCHTxnData : ACHTxnData
    {
        public CTypeSummary BatchSummary { get; set; } = new CTypeSummary();
        public BatchInfo BatchInfo { get; set; } = new BatchInfo();
    }

    public class ACHEVENTSTxnData : ACHTxnData
    {
        public string EventId { get; set; }
        public CTypeDateRange DateRange { get; set; }
    }

    public class ACHQUERYTXNSTxnData : ACHTxnData
    {
        public CTypeDateRange DateRange { get; set; } = new CTypeDateRange();
    }

    public class ACHACCTVALTenderData
    {
        public CheckCntryCode CheckCntryCode { get; set; }
        public string CheckNumber { get; set; }
        public ReceiverAcctInfo ReceiverAcctInfo { get; set; } = new ReceiverAcctInfo();
    }

    /// <summary>A check's tender: a Debit or a Credit, held in Item; reading the other one throws.</summary>
    public class ACHCHECKTenderData
    {
        [XmlElement("Debit", typeof(Debit))]
        [XmlElement("Credit", typeof(Credit))]
        public object Item { get; set; }

        [XmlIgnore]
        public Debit Debit
        {
            get { return (Debit)Item; }
            set { Item = value; }
        }

        [XmlIgnore]
        public Credit Credit
        {
            get { return (Credit)Item; }
            set { Item = value; }
        }
    }

    public class ACHBATCHTenderData
    {
        public Debits Debits { get; set; }
        public Credits Credits { get; set; }
    }

    public class ACHAccountValidationRequest
    {
        public ACHACCTVALMerchantData MerchantData { get; set; }
        public ACHACCTVALCustomerData CustomerData { get; set; }
        public ACHACCTVALTenderData TenderData { get; set; } = new ACHACCTVALTenderData();
        public ACHACCTVALTxnData TxnData { get; set; } = new ACHACCTVALTxnData();
    }

    public class ACHCheckRequest
    {
        public ACHCHECKMerchantData MerchantData { get; set; }
        public ACHControlParams ControlParams { get; set; } = new ACHControlParams();
        public ACHCHECKCustomerData CustomerData { get; set; }
        public ACHCHECKTenderData TenderData { get; set; } = new ACHCHECKTenderData();
        public ACHTxnData TxnData { get; set; } = new ACHTxnData();
    }

    public class ACHBatchRequest
    {
        public ACHBATCHMerchantData MerchantData { get; set; }
        public ACHControlParams ControlParams { get; set; } = new ACHControlParams();
        public ACHBATCHTenderData TenderData { get; set; } = new ACHBATCHTenderData();
        public ACHBATCHTxnData TxnData { get; set; } = new ACHBATCHTxnData();
    }

    public class ACHEventsRequest
    {
        public ACHEVENTSMerchantData MerchantData { get; set; }
        public ACHEVENTSTxnData TxnData { get; set; } = new ACHEVENTSTxnData();
    }

    public class ACHQueryTransactionsRequest
    {
        public ACHQUERYTXNSMerchantData MerchantData { get; set; }
        public ACHQUERYTXNSTxnData TxnData { get; set; } = new ACHQUERYTXNSTxnData();
    }

    /// <summary>A message that refers to an earlier check or batch (void, reversal, query).</summary>
    public class ACHFollowUpRequest<TMerchantData>
    {
        public TMerchantData MerchantData { get; set; }
        public ACHTargetTxnData TxnData { get; set; } = new ACHTargetTxnData();
    }

    /// <summary>An ACH message: class ACH; validation errors keep the rules' prefixes.</summary>
    public abstract class ACHAction : ActionBase
    {
        public override string TxnClass
        {
            get { return "ACH"; }
        }

        protected internal override bool LocationKeepsPrefixes
        {
            get { return true; }
        }

        public CheckResponse Response { get; set; }
    }

    public class ACHAccountValidation : ACHAction
    {
        public override string TxnType { get { return "ACCTVAL"; } }
        public ACHAccountValidationRequest Request { get; set; } = new ACHAccountValidationRequest();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            ReceiverAcctInfo account = Request.TenderData.ReceiverAcctInfo;
            Response = host.TakeCheck(this, account.RoutingNum, account.AcctNum, Request.TxnData.SocketTxnId, Request.TxnData.Amt);
        }
    }

    public class ACHCheck : ACHAction
    {
        public override string TxnType { get { return "CHECK"; } }
        public ACHCheckRequest Request { get; set; } = new ACHCheckRequest();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Debit debit = Request.TenderData.Item as Debit;
            Credit credit = Request.TenderData.Item as Credit;
            if (debit != null)
                Response = host.TakeCheck(this, debit.Check.MICRFields.RoutingNumber, debit.Check.MICRFields.AccountNumber, Request.TxnData.SocketTxnId, debit.Amt);
            else
                Response = host.TakeCheck(this, credit.ReceiverAcctInfo.RoutingNum, credit.ReceiverAcctInfo.AcctNum, Request.TxnData.SocketTxnId, credit.Amt);
        }
    }

    public class ACHBatch : ACHAction
    {
        public override string TxnType { get { return "BATCH"; } }
        public ACHBatchRequest Request { get; set; } = new ACHBatchRequest();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            IEnumerable<decimal> amounts = Request.TenderData.Debits != null
                ? Request.TenderData.Debits.Debit.Select(d => d.Amt) : Request.TenderData.Credits.Credit.Select(c => c.Amt);
            Response = host.TakeBatch(this, Request.TxnData.SocketTxnId, amounts);
        }
    }

    public class ACHEvents : ACHAction
    {
        public override string TxnType { get { return "EVENTS"; } }
        public ACHEventsRequest Request { get; set; } = new ACHEventsRequest();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            CTypeDateRange range = Request.TxnData.DateRange ?? new CTypeDateRange();
            Response = host.Search(this, Request.TxnData.SocketTxnId, Request.TxnData.EventId, range.StartDate, range.EndDate);
        }
    }

    public class ACHQueryTransactions : ACHAction
    {
        public override string TxnType { get { return "QUERYTXNS"; } }
        public ACHQueryTransactionsRequest Request { get; set; } = new ACHQueryTransactionsRequest();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Search(this, Request.TxnData.SocketTxnId, null, Request.TxnData.DateRange.StartDate, Request.TxnData.DateRange.EndDate);
        }
    }

    public class ACHQueryTransaction : ACHAction
    {
        public override string TxnType { get { return "QUERYTXN"; } }
        public ACHFollowUpRequest<ACHQUERYTXNMerchantData> Request { get; set; } = new ACHFollowUpRequest<ACHQUERYTXNMerchantData>();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Query(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId);
        }
    }

    public class ACHVoid : ACHAction
    {
        public override string TxnType { get { return "VOID"; } }
        public ACHFollowUpRequest<ACHVOIDMerchantData> Request { get; set; } = new ACHFollowUpRequest<ACHVOIDMerchantData>();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Voided, null);
        }
    }

    public class ACHReversal : ACHAction
    {
        public override string TxnType { get { return "REVERSAL"; } }
        public ACHFollowUpRequest<ACHREVERSALMerchantData> Request { get; set; } = new ACHFollowUpRequest<ACHREVERSALMerchantData>();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Reversed, null);
        }
    }

    public class ACHVoidBatch : ACHAction
    {
        public override string TxnType { get { return "VOIDBATCH"; } }
        public ACHFollowUpRequest<ACHVOIDBATCHMerchantData> Request { get; set; } = new ACHFollowUpRequest<ACHVOIDBATCHMerchantData>();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Voided, null);
        }
    }

    public class ACHReversalBatch : ACHAction
    {
        public override string TxnType { get { return "REVBATCH"; } }
        public ACHFollowUpRequest<ACHREVBATCHMerchantData> Request { get; set; } = new ACHFollowUpRequest<ACHREVBATCHMerchantData>();

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Reversed, null);
        }
    }

    /// <summary>Builds ACH messages for one service; a follow-up names the message it derives from as parent.</summary>
    public class ACHActionBuilder
    {
        private readonly ECKActionBuilder _builder;

        internal ACHActionBuilder(string ippfServiceId)
        {
            _builder = new ECKActionBuilder(ippfServiceId);
        }

        private T Build<T>(ActionBase parent) where T : ActionBase, new()
        {
            return _builder.Build<T>(parent);
        }

        public ACHAccountValidation BuildAccountValidation() { return Build<ACHAccountValidation>(null); }
        public ACHCheck BuildCheck() { return Build<ACHCheck>(null); }
        public ACHBatch BuildBatch() { return Build<ACHBatch>(null); }
        public ACHEvents BuildEvents() { return Build<ACHEvents>(null); }
        public ACHQueryTransaction BuildQueryTransaction() { return Build<ACHQueryTransaction>(null); }
        public ACHQueryTransactions BuildQueryTransactions() { return Build<ACHQueryTransactions>(null); }
        public ACHVoidFromACHCheck BuildACHVoid(ACHCheck check) { return new ACHVoidFromACHCheck { ACHVoid = Build<ACHVoid>(check) }; }
        public ACHReversalFromACHCheck BuildACHReversal(ACHCheck check) { return new ACHReversalFromACHCheck { ACHReversal = Build<ACHReversal>(check) }; }
        public ACHVoidBatchFromACHBatch BuildACHVoidBatch(ACHBatch batch) { return new ACHVoidBatchFromACHBatch { ACHVoidBatch = Build<ACHVoidBatch>(batch) }; }
        public ACHReversalBatchFromACHBatch BuildACHReversalBatch(ACHBatch batch) { return new ACHReversalBatchFromACHBatch { ACHReversalBatch = Build<ACHReversalBatch>(batch) }; }
    }
}

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.AutomatedClearingHouse.Diff
{
    public class ACHVoidFromACHCheck { public ACHVoid ACHVoid { get; set; } }
    public class ACHReversalFromACHCheck { public ACHReversal ACHReversal { get; set; } }
    public class ACHVoidBatchFromACHBatch { public ACHVoidBatch ACHVoidBatch { get; set; } }
    public class ACHReversalBatchFromACHBatch { public ACHReversalBatch ACHReversalBatch { get; set; } }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public ACHActionBuilder GetACHActionBuilder(string ippfServiceId)
        {
            return new ACHActionBuilder(ippfServiceId);
        }
    }
}
