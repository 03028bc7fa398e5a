// Stand-in for the SecurePayments SDK: bankcard batch messages (batch open, batch release) shared
// by credit card and PIN debit, their builder, and the simulated host's open batches.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;

namespace SecurePayments.Schema.Messaging.Service.BankCard
{
    public class BankCardActionBuilder
    {
        private readonly string _ippfServiceId;
        private readonly Framework.Configuration.Service _service;

        internal BankCardActionBuilder(ApplicationSession session, string ippfServiceId)
        {
            _ippfServiceId = ippfServiceId;
            _service = session.Settings.GetServicesByServiceId(ippfServiceId)[0];
        }

        public BankCardBatchOpen BuildBatchOpen()
        {
            BankCardBatchOpen batchOpen = new BankCardBatchOpen { ServiceId = _ippfServiceId };
            batchOpen.Request.MerchantData.CopyFrom(_service.MerchantData);
            return batchOpen;
        }

        public BankCardBatchRelease BuildBatchRelease()
        {
            BankCardBatchRelease release = new BankCardBatchRelease { ServiceId = _ippfServiceId };
            release.Request.MerchantData.CopyFrom(_service.MerchantData);
            return release;
        }
    }

    public class BANKCARDBATCHOPENMerchantData : MerchantData_TPasType
    {
    }

    public class BANKCARDBATCHRELEASEMerchantData : MerchantData_TPasType
    {
    }

    public class SettlementMerchantData : MerchantData_TPasType
    {
    }

    /// <summary>The transaction data of a batch message (open, release, settlement).</summary>
    public class BankCardBatchTxnData
    {
        public string SocketTxnId { get; set; }
        public TypeTxnCode TxnCode { get; set; }
        public DateTime BatchDate { get; set; }
        public string BatchId { get; set; }
        public string AcquirerId { get; set; }
        public PTLSDom.TypeISOCurrencyCode_A3 CurrencyCode { get; set; }
    }

    public class BANKCARDBATCHOPENRequest
    {
        public BANKCARDBATCHOPENMerchantData MerchantData { get; set; } = new BANKCARDBATCHOPENMerchantData();
        public BankCardBatchTxnData TxnData { get; set; } = new BankCardBatchTxnData();
    }

    public class BANKCARDBATCHOPENSuccessRespData
    {
        public string SocketTxnId { get; set; }
        public string BatchId { get; set; }
    }

    public class BANKCARDBATCHOPENErrorRespData
    {
        public string SocketTxnId { get; set; }
    }

    public class BANKCARDBATCHOPENResponse : ResponseBase
    {
        public Addendum Addendum { get; set; }

        [XmlElement("SuccessRespData", typeof(BANKCARDBATCHOPENSuccessRespData))]
        [XmlElement("ErrorRespData", typeof(BANKCARDBATCHOPENErrorRespData))]
        public object Item { get; set; }

        [XmlIgnore]
        public BANKCARDBATCHOPENSuccessRespData SuccessRespData { get { return Item as BANKCARDBATCHOPENSuccessRespData; } }

        [XmlIgnore]
        public BANKCARDBATCHOPENErrorRespData ErrorRespData { get { return Item as BANKCARDBATCHOPENErrorRespData; } }
    }

    public class BankCardBatchOpen : ActionBase
    {
        public override string TxnClass { get { return "BANKCARD"; } }

        public override string TxnType { get { return "BATCHOPEN"; } }

        public BANKCARDBATCHOPENRequest Request { get; set; } = new BANKCARDBATCHOPENRequest();

        public BANKCARDBATCHOPENResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            string batchId = host.OpenBatch(ServiceId, Request.TxnData.BatchId);
            Response = new BANKCARDBATCHOPENResponse { Item = new BANKCARDBATCHOPENSuccessRespData { SocketTxnId = Request.TxnData.SocketTxnId, BatchId = batchId } };
            SimulatedHost.Approve(this, "Batch " + batchId + " opened.");
            Response.SetStatus(this);
        }
    }

    public class BANKCARDBATCHRELEASERequest
    {
        public BANKCARDBATCHRELEASEMerchantData MerchantData { get; set; } = new BANKCARDBATCHRELEASEMerchantData();
        public BankCardBatchTxnData TxnData { get; set; } = new BankCardBatchTxnData();
    }

    public class BatchTotals
    {
        public BatchTotal TotalSales { get; set; } = new BatchTotal();
        public BatchTotal TotalReturns { get; set; } = new BatchTotal();
    }

    public class BatchTotal
    {
        public int Cnt { get; set; }
        public decimal NetAmt { get; set; }
    }

    /// <summary>A closed batch: its id, counts and totals.</summary>
    public class BANKCARDBATCHRELEASESuccessRespData
    {
        public string SocketTxnId { get; set; }
        public string BatchId { get; set; }
        public int BatchCnt { get; set; }
        public BatchTotals BatchTotals { get; set; }
        public int PINDebitItemsCnt { get; set; }
        public int EBTItemsCnt { get; set; }
        public decimal NetAmt { get; set; }
        public decimal HashedAmt { get; set; }
        public decimal CashBackTotal { get; set; }
        public BatchTotals CardTotals { get; set; }
    }

    public class BANKCARDBATCHRELEASEErrorRespData
    {
        public string SocketTxnId { get; set; }
    }

    /// <summary>The answer to a batch release or a settlement.</summary>
    public class BANKCARDBATCHRELEASEResponse : ResponseBase
    {
        [XmlElement("SuccessRespData", typeof(BANKCARDBATCHRELEASESuccessRespData))]
        [XmlElement("ErrorRespData", typeof(BANKCARDBATCHRELEASEErrorRespData))]
        public object Item { get; set; }

        [XmlIgnore]
        public BANKCARDBATCHRELEASESuccessRespData SuccessRespData { get { return Item as BANKCARDBATCHRELEASESuccessRespData; } }

        [XmlIgnore]
        public BANKCARDBATCHRELEASEErrorRespData ErrorRespData { get { return Item as BANKCARDBATCHRELEASEErrorRespData; } }
    }

    /// <summary>Closes the service's open batch: the host answers the totals of what it holds unsettled.</summary>
    public class BankCardBatchRelease : ActionBase
    {
        public override string TxnClass { get { return "BANKCARD"; } }

        public override string TxnType { get { return "BATCHRELEASE"; } }

        public BANKCARDBATCHRELEASERequest Request { get; set; } = new BANKCARDBATCHRELEASERequest();

        public BANKCARDBATCHRELEASEResponse Response { get; set; }

        internal override void Answer(SimulatedHost host, ApplicationSession session)
        {
            Response = host.ReleaseBatch(this, Request.TxnData);
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service
{
    public abstract partial class ResponseBase
    {
        public string StatusCode { get; set; }
        public string StatusMsg { get; set; }

        /// <summary>Copies the host's status of the action.</summary>
        internal void SetStatus(ActionBase action)
        {
            StatusCode = action.TxnStatusCode;
            StatusMsg = action.TxnStatusMsg;
        }
    }
}

namespace SecurePayments.Framework.Configuration
{
    public class ServiceBundle
    {
        public List<Service> Services { get; } = new List<Service>();
    }

    public partial class Settings
    {
        private readonly Dictionary<string, long> _nextBatchNumbers = new Dictionary<string, long>();
        private readonly Dictionary<string, long> _nextItemNumbers = new Dictionary<string, long>();

        /// <summary>The socket's services, as one bundle.</summary>
        public List<ServiceBundle> ServiceBundles
        {
            get
            {
                ServiceBundle bundle = new ServiceBundle();
                bundle.Services.AddRange(Services);
                return new List<ServiceBundle> { bundle };
            }
        }

        /// <summary>The batch number to use now for the service (from 1); the next call answers the one after.</summary>
        public long GetNextBatchNumber(string ippfServiceId)
        {
            return Next(_nextBatchNumbers, ippfServiceId);
        }

        /// <summary>The debit item number to use now for the service (from 1); the next call answers the one after.</summary>
        public long GetNextItemNumber(string ippfServiceId)
        {
            return Next(_nextItemNumbers, ippfServiceId);
        }

        private static long Next(Dictionary<string, long> numbers, string ippfServiceId)
        {
            long number;
            numbers.TryGetValue(ippfServiceId, out number);
            number = Math.Max(number, 1);
            numbers[ippfServiceId] = number + 1;
            return number;
        }

        public void SetNextBatchNumber(string ippfServiceId, long batchNumber)
        {
            _nextBatchNumbers[ippfServiceId] = batchNumber;
        }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public BankCardActionBuilder GetBankCardActionBuilder(string ippfServiceId)
        {
            return new BankCardActionBuilder(this, ippfServiceId);
        }
    }

    internal partial class SimulatedHost
    {
        private int _lastBatchNumber;

        /// <summary>The open batch of each service.</summary>
        internal readonly Dictionary<string, string> OpenBatches = new Dictionary<string, string>();

        /// <summary>Opens a batch for the service under the id asked for, or the host's next number.</summary>
        internal string OpenBatch(string serviceId, string batchId)
        {
            lock (Lock)
            {
                if (string.IsNullOrEmpty(batchId))
                    batchId = (++_lastBatchNumber).ToString();
                OpenBatches[serviceId] = batchId;
                return batchId;
            }
        }
    }
}
