// Stand-in for the SecurePayments SDK: remote deposit capture messages (depositor fetch, account
// validation, scanned checks, deposit batches, events and the follow-ups derived from a check or
// batch), their builder, and how the simulated host answers each.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture.Diff;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom
{
    public enum DepositType { BEST_EFFORT }

    /// <summary>A scanned check: its MICR data, amount, date, writer and images.</summary>
    public class CTypeCheck
    {
        public string BusinessName { get; set; }
        public Name Name { get; set; }
        public MICRLines MICRLines { get; set; }
        public MICRFields MICRFields { get; set; }
        public decimal Amt { get; set; }
        public DateTime Date { get; set; }
        public ImgViews ImgViews { get; set; }
    }

    public class CheckImg : CTypeCheck { }

    /// <summary>How the deposit is to be made.</summary>
    public class DepositInfo
    {
        public DepositType Type { get; set; }
        public int Window { get; set; }
    }

    /// <summary>One check of a deposit batch.</summary>
    public class Deposit
    {
        public string DepositId { get; set; }
        public CheckImg CheckImg { get; set; }
        public DepositInfo DepositInfo { get; set; }
    }
}

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture
{
    /// <summary>The merchant data of the messages that name the depositor.</summary>
    public class RDCMerchantData
    {
        public string DepositorId { get; set; }
    }

    public class RDCFETCHMerchantData { }
    public class RDCVOIDBATCHMerchantData { }
    public class RDCACCTVALMerchantData : RDCMerchantData { }
    public class RDCCHECKMerchantData : RDCMerchantData { }
    public class RDCBATCHMerchantData : RDCMerchantData { }
    public class RDCEVENTSMerchantData : RDCMerchantData { }
    public class RDCQUERYTXNMerchantData : RDCMerchantData { }
    public class RDCQUERYBATCHMerchantData : RDCMerchantData { }
    public class RDCRESUBMITMerchantData : RDCMerchantData { }

    /// <summary>A depositor the merchant may deposit for, as a fetch answers it.</summary>
    public class DepositorIdCfg
    {
        [XmlAttribute]
        public string DepositorId { get; set; }

        [XmlAttribute]
        public string DepositorIdName { get; set; }

        [XmlAttribute]
        public string DepositorBankName { get; set; }

        [XmlAttribute]
        public string DepositorBankAddr { get; set; }

        [XmlAttribute]
        public int MaxBatchSize { get; set; }

        /// <summary>Whether a maximum batch size is given.</summary>
        [XmlIgnore]
        public bool MaxBatchSizeSpecified { get; set; }
    }

    public class RDCFETCHSuccessRespData
    {
        public string ProcTxnId { get; set; }
        public List<DepositorIdCfg> DepositorIdCfgs { get; set; }
    }

    public class RDCFetchResponse : ResponseBase
    {
        public RDCFETCHSuccessRespData SuccessRespData { get; set; }
        public CheckErrorRespData ErrorRespData { get; set; }
    }

    public class RDCTxnData
    {
        public string SocketTxnId { get; set; }
    }

    public class RDCEventsTxnData : RDCTxnData
    {
        public string EventId { get; set; }
    }

    public class RDCBatchTxnData : RDCTxnData
    {
        public string BatchName { get; set; }
        public DateTime DepositDate { get; set; }
        public CTypeSummary BatchSummary { get; set; } = new CTypeSummary();
    }

    /// <summary>The transaction data of a follow-up: its target and what the follow-up adds.</summary>
    public class RDCFollowUpTxnData : ECKFollowUpTxnData
    {
        public string BatchName { get; set; }
        public DateTime ResubmitDateTime { get; set; }
    }

    public class RDCAcctValTenderData
    {
        public ECheck Check { get; set; } = new ECheck { MICRLines = new MICRLines() };
    }

    public class RDCCheckTenderData
    {
        public Deposit Deposit { get; set; } = new Deposit { CheckImg = new CheckImg() };
    }

    public class RDCBatchTenderData
    {
        public List<Deposit> Deposits { get; set; }
    }

    public class RDCRequest<TMerchantData, TTxnData> where TMerchantData : new() where TTxnData : new()
    {
        public TMerchantData MerchantData { get; set; } = new TMerchantData();
        public TTxnData TxnData { get; set; } = new TTxnData();
        public Addendum Addendum { get; set; }
    }

    public class RDCRequest<TMerchantData, TTxnData, TTenderData> : RDCRequest<TMerchantData, TTxnData> where TMerchantData : new() where TTxnData : new() where TTenderData : new()
    {
        public TTenderData TenderData { get; set; } = new TTenderData();
    }

    public class RDCFollowUpRequest<TMerchantData> : RDCRequest<TMerchantData, RDCFollowUpTxnData> where TMerchantData : new()
    {
        public ECKQueryControlParams ControlParams { get; set; } = new ECKQueryControlParams();
    }

    /// <summary>An RDC message: class RDC; validation errors keep the rules' prefixes.</summary>
    public abstract class RDCAction : ActionBase
    {
        public override string TxnClass
        {
            get { return "RDC"; }
        }

        protected internal override bool LocationKeepsPrefixes
        {
            get { return true; }
        }
    }

    /// <summary>Asks for the depositors the merchant may deposit for.</summary>
    public class RDCFetch : RDCAction
    {
        public override string TxnType { get { return "FETCH"; } }
        public RDCRequest<RDCFETCHMerchantData, RDCTxnData> Request { get; set; } = new RDCRequest<RDCFETCHMerchantData, RDCTxnData>();
        public RDCFetchResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            List<DepositorIdCfg> depositors = session.Settings.GetServicesByServiceId(ServiceId)[0].ElectronicCheckingConfiguration.RDC.DepositorIdCfgs;
            Response = host.Fetch(this, Request.TxnData.SocketTxnId, depositors);
        }
    }

    public class RDCAccountValidation : RDCAction
    {
        public override string TxnType { get { return "ACCTVAL"; } }
        public RDCRequest<RDCACCTVALMerchantData, RDCTxnData, RDCAcctValTenderData> Request { get; set; } = new RDCRequest<RDCACCTVALMerchantData, RDCTxnData, RDCAcctValTenderData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            ECheck check = Request.TenderData.Check;
            Response = host.TakeCheck(this, check.RoutingNumber, check.AccountNumber, Request.TxnData.SocketTxnId, check.Amt);
        }
    }

    /// <summary>A scanned check; it goes to the host as a deposit of a batch.</summary>
    public class RDCCheck : RDCAction
    {
        public override string TxnType { get { return "CHECK"; } }
        public RDCRequest<RDCCHECKMerchantData, RDCTxnData, RDCCheckTenderData> Request { get; set; } = new RDCRequest<RDCCHECKMerchantData, RDCTxnData, RDCCheckTenderData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.TakeDeposits(this, Request.TxnData.SocketTxnId, new List<Deposit> { Request.TenderData.Deposit });
        }
    }

    public class RDCBatch : RDCAction
    {
        public override string TxnType { get { return "BATCH"; } }
        public RDCRequest<RDCBATCHMerchantData, RDCBatchTxnData, RDCBatchTenderData> Request { get; set; } = new RDCRequest<RDCBATCHMerchantData, RDCBatchTxnData, RDCBatchTenderData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.TakeDeposits(this, Request.TxnData.SocketTxnId, Request.TenderData.Deposits ?? new List<Deposit>());
        }
    }

    /// <summary>The host's events after the given one; event "0" asks for all of them.</summary>
    public class RDCEvents : RDCAction
    {
        public override string TxnType { get { return "EVENTS"; } }
        public RDCRequest<RDCEVENTSMerchantData, RDCEventsTxnData> Request { get; set; } = new RDCRequest<RDCEVENTSMerchantData, RDCEventsTxnData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Events(this, Request.TxnData.SocketTxnId, Request.TxnData.EventId);
        }
    }

    public class RDCVoidBatch : RDCAction
    {
        public override string TxnType { get { return "VOIDBATCH"; } }
        public RDCFollowUpRequest<RDCVOIDBATCHMerchantData> Request { get; set; } = new RDCFollowUpRequest<RDCVOIDBATCHMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Cancel(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId, SimulatedHost.Voided, null);
        }
    }

    public class RDCQueryTransaction : RDCAction
    {
        public override string TxnType { get { return "QUERYTXN"; } }
        public RDCFollowUpRequest<RDCQUERYTXNMerchantData> Request { get; set; } = new RDCFollowUpRequest<RDCQUERYTXNMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Query(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId);
        }
    }

    public class RDCQueryBatch : RDCAction
    {
        public override string TxnType { get { return "QUERYBATCH"; } }
        public RDCFollowUpRequest<RDCQUERYBATCHMerchantData> Request { get; set; } = new RDCFollowUpRequest<RDCQUERYBATCHMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Query(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId);
        }
    }

    /// <summary>Deposits a check the host already took once more.</summary>
    public class RDCResubmit : RDCAction
    {
        public override string TxnType { get { return "RESUBMIT"; } }
        public RDCFollowUpRequest<RDCRESUBMITMerchantData> Request { get; set; } = new RDCFollowUpRequest<RDCRESUBMITMerchantData>();
        public CheckResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.Resubmit(this, Request.TxnData.TargetTxnId, Request.TxnData.SocketTxnId);
        }
    }

    /// <summary>Builds RDC messages for one service; a derived message names its original as parent.</summary>
    public class RDCActionBuilder
    {
        private readonly ECKActionBuilder _builder;

        internal RDCActionBuilder(string ippfServiceId)
        {
            _builder = new ECKActionBuilder(ippfServiceId);
        }

        public RDCFetch BuildFetch() { return _builder.Build<RDCFetch>(null); }
        public RDCAccountValidation BuildAccountValidation() { return _builder.Build<RDCAccountValidation>(null); }
        public RDCCheck BuildCheck() { return _builder.Build<RDCCheck>(null); }
        public RDCBatch BuildBatch() { return _builder.Build<RDCBatch>(null); }
        public RDCEvents BuildEvents() { return _builder.Build<RDCEvents>(null); }
        public RDCQueryTransactionFromRDCCheck BuildRDCQueryTransaction(RDCCheck check) { return new RDCQueryTransactionFromRDCCheck { RDCQueryTransaction = _builder.Build<RDCQueryTransaction>(check) }; }
        public RDCQueryBatchFromRDCBatch BuildRDCQueryBatch(RDCBatch batch) { return new RDCQueryBatchFromRDCBatch { RDCQueryBatch = _builder.Build<RDCQueryBatch>(batch) }; }
        public RDCResubmitFromRDCCheck BuildRDCResubmit(RDCCheck check) { return new RDCResubmitFromRDCCheck { RDCResubmit = _builder.Build<RDCResubmit>(check) }; }

        /// <summary>A void of the batch, with the batch's credentials and an addendum with nothing more in it.</summary>
        public RDCVoidBatchFromRDCBatch BuildRDCVoidBatch(RDCBatch batch)
        {
            RDCVoidBatch voidBatch = _builder.Build<RDCVoidBatch>(batch);
            voidBatch.Request.Addendum = new Addendum { AddtlDataColl = new List<string>(), Imgs = new List<string>(), Msgs = new List<string>() };
            if (batch.Request.Addendum != null)
                voidBatch.Request.Addendum.UserCred = batch.Request.Addendum.UserCred;
            return new RDCVoidBatchFromRDCBatch { RDCVoidBatch = voidBatch };
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture.Diff
{
    public class RDCVoidBatchFromRDCBatch : Service.ElectronicChecking.Diff.ECKFollowUpDiff
    {
        public RDCVoidBatch RDCVoidBatch { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return RDCVoidBatch.Request.TxnData; } }
    }

    public class RDCQueryTransactionFromRDCCheck : Service.ElectronicChecking.Diff.ECKFollowUpDiff
    {
        public RDCQueryTransaction RDCQueryTransaction { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return RDCQueryTransaction.Request.TxnData; } }
        public bool SendImgViews { get { return RDCQueryTransaction.Request.ControlParams.SendImgViews; } set { RDCQueryTransaction.Request.ControlParams.SendImgViews = value; } }
    }

    public class RDCQueryBatchFromRDCBatch : Service.ElectronicChecking.Diff.ECKFollowUpDiff
    {
        public RDCQueryBatch RDCQueryBatch { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return RDCQueryBatch.Request.TxnData; } }
    }

    public class RDCResubmitFromRDCCheck : Service.ElectronicChecking.Diff.ECKFollowUpDiff
    {
        public RDCResubmit RDCResubmit { get; set; }
        internal override ECKFollowUpTxnData TxnData { get { return RDCResubmit.Request.TxnData; } }
        public DateTime ResubmitDateTime { get { return RDCResubmit.Request.TxnData.ResubmitDateTime; } set { RDCResubmit.Request.TxnData.ResubmitDateTime = value; } }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public RDCActionBuilder GetRDCActionBuilder(string ippfServiceId)
        {
            return new RDCActionBuilder(ippfServiceId);
        }
    }
}
