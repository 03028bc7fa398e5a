// Stand-in for the SecurePayments SDK: bankcard batch messages (batch open) shared by credit card
// and PIN debit, their builder, and the simulated host's open batches.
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
    }

    public class BANKCARDBATCHOPENMerchantData : MerchantData_TPasType
    {
    }

    public class BANKCARDBATCHOPENTxnData
    {
        public string SocketTxnId { get; set; }
        public DateTime BatchDate { get; set; }
        public string BatchId { get; set; }
        public string AcquirerId { get; set; }
    }

    public class BANKCARDBATCHOPENRequest
    {
        public BANKCARDBATCHOPENMerchantData MerchantData { get; set; } = new BANKCARDBATCHOPENMerchantData();
        public BANKCARDBATCHOPENTxnData TxnData { get; set; } = new BANKCARDBATCHOPENTxnData();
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
