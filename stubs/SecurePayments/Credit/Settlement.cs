// Stand-in for the SecurePayments SDK: bankcard settlement of stored credit transactions. The
// settlement groups them by service and industry and sends each group as one batch; the simulated
// host closes the batch with the counts and totals of what it approved, once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SecurePayments.Framework;
using SecurePayments.Framework.Messaging.Service.BCP.BankCard;
using SecurePayments.Framework.Net;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Framework.Messaging.Service.BCP.BankCard
{
    public enum ErrorOnType { Settlement, BatchRelease }

    /// <summary>A stored transaction as it goes into a settlement batch.</summary>
    public class SettleTxn
    {
        [XmlIgnore]
        public ActionBase ParentAction { get; set; }
        public Guid ParentKey { get; set; }
        public string TxnClass { get; set; }
        public string TxnType { get; set; }
        public TxnData_TPasType TxnData { get; set; }
    }

    /// <summary>A transaction of a settlement batch and the settlement values set for it.</summary>
    public class SettlementTxn
    {
        public SettleTxn SettleTxn { get; set; }
        public int MultiClearSeqNum { get; set; }
        public int MultiClearSeqCnt { get; set; }
        public bool MultiPartialCaptureInd { get; set; }
        public DateTime ShipDate { get; set; }
        public int ReversalStatus { get; set; }
        public ChargeType ChargeType { get; set; }
        public ConfStatus ConfStatus { get; set; }
    }

    public class SummaryData
    {
        public SummaryData() { }

        public SummaryData(int batchCnt, BatchTotals batchTotals, int pinDebitItemsCnt, int ebtItemsCnt, decimal netAmt, decimal hashedAmt, decimal cashBackTotal, BatchTotals cardTotals)
        {
            BatchCnt = batchCnt;
            BatchTotals = batchTotals;
            PINDebitItemsCnt = pinDebitItemsCnt;
            EBTItemsCnt = ebtItemsCnt;
            NetAmt = netAmt;
            HashedAmt = hashedAmt;
            CashBackTotal = cashBackTotal;
            CardTotals = cardTotals;
        }

        public int BatchCnt { get; set; }
        public BatchTotals BatchTotals { get; set; } = new BatchTotals();
        public int PINDebitItemsCnt { get; set; }
        public int EBTItemsCnt { get; set; }
        public decimal NetAmt { get; set; }
        public decimal HashedAmt { get; set; }
        public decimal CashBackTotal { get; set; }
        public BatchTotals CardTotals { get; set; }
    }

    public class BankCardSettlementSuccessResponseData
    {
        public string SocketTxnId { get; set; }
        public MerchantData_TPasType MerchantData { get; set; }
        public bool BatchTxnsSent { get; set; }
        public DateTime BatchDate { get; set; }
        public string BatchId { get; set; }
        public SummaryData BatchSummaryData { get; set; }
    }

    public class BankCardSettlementErrorResponseData
    {
        public string SocketTxnId { get; set; }
        public ErrorOnType ErrorType { get; set; }
    }

    public class BankCardSettlementResponse
    {
        /// <summary>The batch message sent, with the host's answer, as XML.</summary>
        public string SettlementMessage { get; set; }
        public string StatusCode { get; set; }
        public string StatusMsg { get; set; }
        public BankCardSettlementSuccessResponseData SuccessResponseData { get; set; }
        public BankCardSettlementErrorResponseData ErrorResponseData { get; set; }
    }

    public class BankCardSettlement
    {
        private readonly ApplicationSession _session;

        internal BankCardSettlement(ApplicationSession session)
        {
            _session = session;
        }

        public DateTime BatchDate { get; set; }
        public string SocketTxnId { get; set; }
        public TypeISOCurrencyCode_A3 CurrencyCode { get; set; }
        public string AcquirerId { get; set; }
        public SettlementMerchantData MerchantData { get; set; }
        public long BatchNumber { get; set; }

        /// <summary>
        /// The approved sales and returns among the actions, less those voided there, keyed by
        /// "serviceId-IndustryType".
        /// </summary>
        public Dictionary<string, List<SettlementTxn>> CreateSettlement(List<ActionBase> actions, ApplicationSession session)
        {
            Dictionary<string, List<SettlementTxn>> groups = new Dictionary<string, List<SettlementTxn>>();
            foreach (CreditActionBase action in actions.OfType<CreditActionBase>())
            {
                if (!action.IsResponseOk || !(action is CreditAuth || action is CreditReturn) || actions.Any(a => a is CreditVoid && a.IsResponseOk && a.ParentKey == action.Key))
                    continue;
                string key = action.ServiceId + "-" + action.Merchant.IndustryType;
                if (!groups.ContainsKey(key))
                    groups[key] = new List<SettlementTxn>();
                groups[key].Add(new SettlementTxn { SettleTxn = new SettleTxn { ParentAction = action, ParentKey = action.Key, TxnClass = action.TxnClass, TxnType = action.TxnType, TxnData = action.Txn } });
            }
            return groups;
        }

        /// <summary>Sends the group of the service and industry as one batch.</summary>
        public List<BankCardSettlementResponse> Settle(string ippfServiceId, IndustryType industryType, Dictionary<string, List<SettlementTxn>> txnDictionary)
        {
            BankCardSettle settle = new BankCardSettle { ServiceId = ippfServiceId };
            settle.Request.MerchantData.CopyFrom(MerchantData ?? _session.Settings.GetServicesByServiceId(ippfServiceId)[0].MerchantData);
            settle.Request.MerchantData.IndustryType = industryType;
            settle.Request.TxnData = new BankCardBatchTxnData { SocketTxnId = SocketTxnId, BatchDate = BatchDate, BatchId = BatchNumber == 0 ? null : BatchNumber.ToString(), AcquirerId = AcquirerId, CurrencyCode = CurrencyCode };
            settle.Request.Txns = txnDictionary[ippfServiceId + "-" + industryType];
            _session.SendTxn(settle, new TxnControlParameters(), false, true);

            BankCardSettlementResponse response = new BankCardSettlementResponse { SettlementMessage = settle.Serialize().InnerXml, StatusCode = settle.Response.StatusCode, StatusMsg = settle.Response.StatusMsg };
            BANKCARDBATCHRELEASESuccessRespData success = settle.Response.SuccessRespData;
            if (success != null)
                response.SuccessResponseData = new BankCardSettlementSuccessResponseData
                {
                    SocketTxnId = success.SocketTxnId,
                    MerchantData = settle.Request.MerchantData,
                    BatchTxnsSent = true,
                    BatchDate = BatchDate,
                    BatchId = success.BatchId,
                    BatchSummaryData = new SummaryData(success.BatchCnt, success.BatchTotals, success.PINDebitItemsCnt, success.EBTItemsCnt, success.NetAmt, success.HashedAmt, success.CashBackTotal, success.CardTotals)
                };
            else
                response.ErrorResponseData = new BankCardSettlementErrorResponseData { SocketTxnId = settle.Response.ErrorRespData.SocketTxnId };
            return new List<BankCardSettlementResponse> { response };
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service.BankCard
{
    public class BANKCARDSETTLERequest
    {
        public SettlementMerchantData MerchantData { get; set; } = new SettlementMerchantData();
        public BankCardBatchTxnData TxnData { get; set; } = new BankCardBatchTxnData();
        public List<SettlementTxn> Txns { get; set; }
    }

    /// <summary>A settlement batch: the transactions it settles.</summary>
    public class BankCardSettle : ActionBase
    {
        public override string TxnClass { get { return "BANKCARD"; } }

        public override string TxnType { get { return "SETTLE"; } }

        public BANKCARDSETTLERequest Request { get; set; } = new BANKCARDSETTLERequest();

        public BANKCARDBATCHRELEASEResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.SettleBatch(this, Request.TxnData, Request.Txns);
        }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public BankCardSettlement GetBankCardSettlement()
        {
            return new BankCardSettlement(this);
        }
    }

    internal partial class SimulatedHost
    {
        /// <summary>Settles the batch's transactions, refused when one is unknown, voided or already settled.</summary>
        internal BANKCARDBATCHRELEASEResponse SettleBatch(ActionBase action, BankCardBatchTxnData txnData, List<SettlementTxn> txns)
        {
            lock (Lock)
            {
                List<CreditEntry> entries = txns.Select(t => CreditLedger.FirstOrDefault(e => e.Key == t.SettleTxn.ParentKey)).ToList();
                string refusal = entries.Contains(null) ? "The batch holds transactions the host did not approve."
                    : entries.Any(e => e.Voided) ? "The batch holds voided transactions."
                    : entries.Any(e => e.Settled) ? "The transactions have already been settled." : null;
                return CloseBatch(action, txnData, entries, refusal);
            }
        }

        /// <summary>Closes the service's open batch: every approved sale and return not voided or settled yet.</summary>
        internal BANKCARDBATCHRELEASEResponse ReleaseBatch(ActionBase action, BankCardBatchTxnData txnData)
        {
            lock (Lock)
                return CloseBatch(action, txnData, CreditLedger.Where(e => e.ServiceId == action.ServiceId && (e.TxnType == "AUTH" || e.TxnType == "RETURN") && !e.Voided && !e.Settled).ToList(), null);
        }

        private BANKCARDBATCHRELEASEResponse CloseBatch(ActionBase action, BankCardBatchTxnData txnData, List<CreditEntry> entries, string refusal)
        {
            BANKCARDBATCHRELEASEResponse response = new BANKCARDBATCHRELEASEResponse();
            if (refusal != null)
            {
                response.Item = new BANKCARDBATCHRELEASEErrorRespData { SocketTxnId = txnData.SocketTxnId };
                Decline(action, refusal);
            }
            else
            {
                string batchId = txnData.BatchId;
                if ((string.IsNullOrEmpty(batchId) || batchId == "0") && !OpenBatches.TryGetValue(action.ServiceId, out batchId))
                    batchId = OpenBatch(action.ServiceId, null);
                OpenBatches.Remove(action.ServiceId);
                entries.ForEach(e => e.Settled = true);
                BatchTotals totals = new BatchTotals { TotalSales = Total(entries, "AUTH"), TotalReturns = Total(entries, "RETURN") };
                decimal net = totals.TotalSales.NetAmt - totals.TotalReturns.NetAmt;
                response.Item = new BANKCARDBATCHRELEASESuccessRespData
                {
                    SocketTxnId = txnData.SocketTxnId,
                    BatchId = batchId,
                    BatchCnt = entries.Count,
                    BatchTotals = totals,
                    NetAmt = net,
                    HashedAmt = totals.TotalSales.NetAmt + totals.TotalReturns.NetAmt
                };
                Approve(action, "Batch " + batchId + " closed: " + entries.Count + " transactions, net " + net + ".");
            }
            response.SetStatus(action);
            return response;
        }

        private static BatchTotal Total(List<CreditEntry> entries, string txnType)
        {
            List<CreditEntry> ofType = entries.Where(e => e.TxnType == txnType).ToList();
            return new BatchTotal { Cnt = ofType.Count, NetAmt = ofType.Sum(e => e.Amt) };
        }
    }
}
