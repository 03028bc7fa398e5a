// Stand-in for the SecurePayments SDK: ECK messages (account validation, check, batch, events,
// queries and the follow-ups derived from a check, account validation or batch), their builder,
// and how the simulated host answers each.
using System;
using System.Linq;
using System.Threading;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking
{
    public class ECKACCTVALMerchantData { }
    public class ECKCHECKMerchantData { }
    public class ECKVOIDMerchantData { }
    public class ECKREVERSALMerchantData { }
    public class ECKBATCHMerchantData { }
    public class ECKVOIDBATCHMerchantData { }
    public class ECKEVENTSMerchantData { }
    public class ECKQUERYTXNMerchantData { }
    public class ECKQUERYTXNSMerchantData { }
    public class ECKQUERYBATCHMerchantData { }

    public class ECKCheckResponse : CheckResponse { }
    public class ECKVoidResponse : CheckResponse { }
    public class ECKReversalResponse : CheckResponse { }
    public class ECKCHECKSuccessRespData : CheckSuccessRespData { }
    public class ECKVOIDSuccessRespData : CheckSuccessRespData { }
    public class ECKREVERSALSuccessRespData : CheckSuccessRespData { }

    /// <summary>The ids of the transaction a check was made from.</summary>
    public class ReferenceTxnIds
    {
        public string SocketTxnId { get; set; }
        public string ProcTxnId { get; set; }
    }

    public class ECKTxnData
    {
        public string SocketTxnId { get; set; }
        public DateTime TxnDateTime { get; set; }
        public string EchoBack { get; set; }
        public string InvNum { get; set; }
        public ReferenceTxnIds ReferenceTxnIds { get; set; } = new ReferenceTxnIds();
    }

    /// <summary>The transaction data of a follow-up: its target (or batch id) and amount.</summary>
    public class ECKFollowUpTxnData
    {
        public string SocketTxnId { get; set; }
        public DateTime TxnDateTime { get; set; }
        public string EchoBack { get; set; }
        public string TargetTxnId { get; set; }
        public string BatchId { get; set; }
        public decimal Amt { get; set; }
    }

    public class ECKBatchTxnData
    {
        public string SocketTxnId { get; set; }
        public DateTime TxnDateTime { get; set; }
        public BatchInfo BatchInfo { get; set; }
        public CTypeSummary BatchSummary { get; set; }
    }

    public class ECKSearchTxnData
    {
        public string SocketTxnId { get; set; }
        public string EventId { get; set; }
        public CTypeDateRange DateRange { get; set; }
    }

    public class ECKTenderData
    {
        public ECheck ECheck { get; set; }
    }

    public class ECKBatchTenderData
    {
        public System.Collections.Generic.List<ECheck> EChecks { get; set; }
    }

    public class ECKQueryControlParams
    {
        public bool SendImgViews { get; set; }
    }

    public class ECKCheckRequest<TMerchantData>
    {
        public TMerchantData MerchantData { get; set; }
        public ECKTenderData TenderData { get; set; } = new ECKTenderData();
        public ECKTxnData TxnData { get; set; } = new ECKTxnData();
    }

    public class ECKFollowUpRequest<TMerchantData>
    {
        public TMerchantData MerchantData { get; set; }
        public ECKFollowUpTxnData TxnData { get; set; } = new ECKFollowUpTxnData();
    }

    public class ECKBatchRequest
    {
        public ECKBATCHMerchantData MerchantData { get; set; }
        public ECKBatchTenderData TenderData { get; set; } = new ECKBatchTenderData();
        public ECKBatchTxnData TxnData { get; set; } = new ECKBatchTxnData();
    }

    public class ECKSearchRequest<TMerchantData>
    {
        public TMerchantData MerchantData { get; set; }
        public ECKQueryControlParams ControlParams { get; set; } = new ECKQueryControlParams();
        public ECKSearchTxnData TxnData { get; set; } = new ECKSearchTxnData();
    }

    /// <summary>An ECK message: class ECK.</summary>
    public abstract class ECKAction : ActionBase
    {
        public override string TxnClass
        {
            get { return "ECK"; }
        }
    }

    public class ECKAccountValidation : ECKAction
    {
        public override string TxnType { get { return "ACCTVAL"; } }
        public ECKCheckRequest<ECKACCTVALMerchantData> Request { get; set; } = new ECKCheckRequest<ECKACCTVALMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            ECheck check = Request.TenderData.ECheck;
            Response = host.TakeCheck(this, check.RoutingNumber, check.AccountNumber, Request.TxnData.SocketTxnId, check.Amt);
        }
    }

    public class ECKCheck : ECKAction
    {
        public override string TxnType { get { return "CHECK"; } }
        public ECKCheckRequest<ECKCHECKMerchantData> Request { get; set; } = new ECKCheckRequest<ECKCHECKMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            ECheck check = Request.TenderData.ECheck;
            Response = host.TakeCheck(this, check.RoutingNumber, check.AccountNumber, Request.TxnData.SocketTxnId, check.Amt);
        }
    }

    public class ECKVoid : ECKAction
    {
        public override string TxnType { get { return "VOID"; } }
        public ECKFollowUpRequest<ECKVOIDMerchantData> Request { get; set; } = new ECKFollowUpRequest<ECKVOIDMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Voided, Request.TxnData.Amt);
        }
    }

    public class ECKReversal : ECKAction
    {
        public override string TxnType { get { return "REVERSAL"; } }
        public ECKFollowUpRequest<ECKREVERSALMerchantData> Request { get; set; } = new ECKFollowUpRequest<ECKREVERSALMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Reversed, Request.TxnData.Amt);
        }
    }

    public class ECKBatch : ECKAction
    {
        public override string TxnType { get { return "BATCH"; } }
        public ECKBatchRequest Request { get; set; } = new ECKBatchRequest();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.TakeBatch(this, Request.TxnData.SocketTxnId, Request.TenderData.EChecks.Select(c => c.Amt));
        }
    }

    public class ECKVoidBatch : ECKAction
    {
        public override string TxnType { get { return "VOIDBATCH"; } }
        public ECKFollowUpRequest<ECKVOIDBATCHMerchantData> Request { get; set; } = new ECKFollowUpRequest<ECKVOIDBATCHMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Voided, null);
        }
    }

    public class ECKQueryTransaction : ECKAction
    {
        public override string TxnType { get { return "QUERYTXN"; } }
        public ECKFollowUpRequest<ECKQUERYTXNMerchantData> Request { get; set; } = new ECKFollowUpRequest<ECKQUERYTXNMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Query(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId);
        }
    }

    /// <summary>A batch query names the batch by its target id or, failing that, its batch id.</summary>
    public class ECKQueryBatch : ECKAction
    {
        public override string TxnType { get { return "QUERYBATCH"; } }
        public ECKFollowUpRequest<ECKQUERYBATCHMerchantData> Request { get; set; } = new ECKFollowUpRequest<ECKQUERYBATCHMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Query(this, Request.TxnData.TargetTxnId ?? Request.TxnData.BatchId, Request.TxnData.SocketTxnId);
        }
    }

    public class ECKEvents : ECKAction
    {
        public override string TxnType { get { return "EVENTS"; } }
        public ECKSearchRequest<ECKEVENTSMerchantData> Request { get; set; } = new ECKSearchRequest<ECKEVENTSMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            CTypeDateRange range = Request.TxnData.DateRange ?? new CTypeDateRange();
            Response = host.Search(this, Request.TxnData.SocketTxnId, Request.TxnData.EventId, range.StartDate, range.EndDate);
        }
    }

    public class ECKQueryTransactions : ECKAction
    {
        public override string TxnType { get { return "QUERYTXNS"; } }
        public ECKSearchRequest<ECKQUERYTXNSMerchantData> Request { get; set; } = new ECKSearchRequest<ECKQUERYTXNSMerchantData>
        {
            TxnData = new ECKSearchTxnData { DateRange = new CTypeDateRange() }
        };
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Search(this, Request.TxnData.SocketTxnId, null, Request.TxnData.DateRange.StartDate, Request.TxnData.DateRange.EndDate);
        }
    }

    /// <summary>Builds ECK messages for one service; a derived message names its original as parent.</summary>
    public class ECKActionBuilder
    {
        private static long _lastSeqNum;
        private readonly string _ippfServiceId;

        internal ECKActionBuilder(string ippfServiceId)
        {
            _ippfServiceId = ippfServiceId;
        }

        internal T Build<T>(ActionBase parent) where T : ActionBase, new()
        {
            T action = new T { ServiceId = _ippfServiceId };
            action.RequestHeaderData.SeqNum = Interlocked.Increment(ref _lastSeqNum);
            if (parent != null)
                action.ParentKey = parent.Key;
            return action;
        }

        public ECKAccountValidation BuildAccountValidation() { return Build<ECKAccountValidation>(null); }
        public ECKCheck BuildCheck() { return Build<ECKCheck>(null); }
        public ECKBatch BuildBatch() { return Build<ECKBatch>(null); }
        public ECKEvents BuildEvents() { return Build<ECKEvents>(null); }
        public ECKQueryTransactions BuildQueryTransactions() { return Build<ECKQueryTransactions>(null); }
        public ECKVoidFromECKCheck BuildECKVoid(ECKCheck check) { return new ECKVoidFromECKCheck { ECKVoid = Build<ECKVoid>(check) }; }
        public ECKVoidFromECKAccountValidation BuildECKVoid(ECKAccountValidation acctVal) { return new ECKVoidFromECKAccountValidation { ECKVoid = Build<ECKVoid>(acctVal) }; }
        public ECKReversalFromECKCheck BuildECKReversal(ECKCheck check) { return new ECKReversalFromECKCheck { ECKReversal = Build<ECKReversal>(check) }; }
        public ECKVoidBatchFromECKBatch BuildECKVoidBatch(ECKBatch batch) { return new ECKVoidBatchFromECKBatch { ECKVoidBatch = Build<ECKVoidBatch>(batch) }; }
        public ECKQueryTransactionFromECKCheck BuildECKQueryTransaction(ECKCheck check) { return new ECKQueryTransactionFromECKCheck { ECKQueryTransaction = Build<ECKQueryTransaction>(check) }; }
        public ECKQueryBatchFromECKBatch BuildECKQueryBatch(ECKBatch batch) { return new ECKQueryBatchFromECKBatch { ECKQueryBatch = Build<ECKQueryBatch>(batch) }; }

        /// <summary>A check of the account validation's check, referring to it by its ids.</summary>
        public ECKCheckFromECKAccountValidation BuildECKCheck(ECKAccountValidation acctVal)
        {
            ECKCheck check = Build<ECKCheck>(acctVal);
            check.Request.TenderData.ECheck = acctVal.Request.TenderData.ECheck;
            check.Request.TxnData.EchoBack = acctVal.Request.TxnData.EchoBack;
            check.Request.TxnData.ReferenceTxnIds.SocketTxnId = acctVal.Request.TxnData.SocketTxnId;
            if (acctVal.Response != null && acctVal.Response.SuccessRespData != null)
                check.Request.TxnData.ReferenceTxnIds.ProcTxnId = acctVal.Response.SuccessRespData.ProcTxnId;
            return new ECKCheckFromECKAccountValidation { ECKCheck = check };
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.Diff
{
    /// <summary>A message derived from another; its ids and echo-back go to the derived request.</summary>
    public abstract class ECKFollowUpDiff
    {
        internal abstract ECKFollowUpTxnData TxnData { get; }

        public string TargetTxnId { get { return TxnData.TargetTxnId; } set { TxnData.TargetTxnId = value; } }
        public string SocketTxnId { get { return TxnData.SocketTxnId; } set { TxnData.SocketTxnId = value; } }
        public DateTime TxnDateTime { get { return TxnData.TxnDateTime; } set { TxnData.TxnDateTime = value; } }
        public string EchoBack { get { return TxnData.EchoBack; } set { TxnData.EchoBack = value; } }
        public string BatchId { get { return TxnData.BatchId; } set { TxnData.BatchId = value; } }
    }

    public class ECKVoidFromECKCheck : ECKFollowUpDiff
    {
        public ECKVoid ECKVoid { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return ECKVoid.Request.TxnData; } }
    }

    public class ECKVoidFromECKAccountValidation : ECKFollowUpDiff
    {
        public ECKVoid ECKVoid { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return ECKVoid.Request.TxnData; } }
    }

    public class ECKReversalFromECKCheck : ECKFollowUpDiff
    {
        public ECKReversal ECKReversal { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return ECKReversal.Request.TxnData; } }
    }

    public class ECKVoidBatchFromECKBatch : ECKFollowUpDiff
    {
        public ECKVoidBatch ECKVoidBatch { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return ECKVoidBatch.Request.TxnData; } }
    }

    public class ECKQueryTransactionFromECKCheck : ECKFollowUpDiff
    {
        public ECKQueryTransaction ECKQueryTransaction { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return ECKQueryTransaction.Request.TxnData; } }
    }

    public class ECKQueryBatchFromECKBatch : ECKFollowUpDiff
    {
        public ECKQueryBatch ECKQueryBatch { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return ECKQueryBatch.Request.TxnData; } }
    }

    public class ECKCheckFromECKAccountValidation
    {
        public ECKCheck ECKCheck { get; set; }
        public string SocketTxnId { get { return ECKCheck.Request.TxnData.SocketTxnId; } set { ECKCheck.Request.TxnData.SocketTxnId = value; } }
        public DateTime TxnDateTime { get { return ECKCheck.Request.TxnData.TxnDateTime; } set { ECKCheck.Request.TxnData.TxnDateTime = value; } }
        public string EchoBack { get { return ECKCheck.Request.TxnData.EchoBack; } set { ECKCheck.Request.TxnData.EchoBack = value; } }
    }
}

namespace SecurePayments.Schema.Messaging.Service
{
    public abstract partial class ActionBase
    {
        /// <summary>The IPPF service the action was built for (its ServiceId).</summary>
        [System.Xml.Serialization.XmlIgnore]
        public string IppfServiceId
        {
            get { return ServiceId; }
        }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public ECKActionBuilder GetECKActionBuilder(string ippfServiceId)
        {
            return new ECKActionBuilder(ippfServiceId);
        }
    }
}
