// Stand-in for the SecurePayments SDK: the parts of a stored-value (SVA) message.
using System;
using System.Collections.Generic;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Schema.Messaging.Service.StoredValue.SVADom
{
    public enum EntryCode { KeyEntered, Swiped, Manual }

    public enum IdType { CardNumber }

    public enum CVDataInd { PresentPerDevice, Deliberately_Bypass, Provided, Value_Illegible, Cardholder_States_Not_Available }

    public enum IndustryType { Retail, Restaurant }

    public enum TypeTxnCode { BalanceRetrieval }

    public enum ReversalReasonCode { Unknown }

    public class CardData
    {
        public string TrackData { get; set; }
        public string AcctNum { get; set; }
        public DateTime Expire { get; set; }
        public string CVData { get; set; }
        public CVDataInd CVDataInd { get; set; }
    }

    /// <summary>One way of naming the card: its card data when swiped or keyed manually, else IdData.</summary>
    public class ConsumerId
    {
        public EntryCode EntryCode { get; set; }
        public IdType IdType { get; set; }
        public CardData CardData { get; set; }
        public string IdData { get; set; }

        internal string CardNumber
        {
            get { return CardData != null && !string.IsNullOrEmpty(CardData.AcctNum) ? CardData.AcctNum : IdData; }
        }
    }

    public class RestaurantData
    {
        public RestaurantData() { }

        public RestaurantData(string serverId, decimal tipAmt)
        {
            ServerId = serverId;
            TipAmt = tipAmt;
        }

        public string ServerId { get; set; }
        public decimal TipAmt { get; set; }
    }

    public class RetailData
    {
        public RetailData() { }

        public RetailData(decimal tipAmt, bool tipIncluded)
        {
            TipAmt = tipAmt;
            TipIncluded = tipIncluded;
        }

        public decimal TipAmt { get; set; }
        public bool TipIncluded { get; set; }
    }

    /// <summary>The cards a request names; a balance transfer also names the card it draws from.</summary>
    public class TenderData
    {
        public List<ConsumerId> ConsumerIds { get; set; } = new List<ConsumerId>();
        public ConsumerId TransferFromConsumerId { get; set; }
    }

    public class TxnData
    {
        public long SeqNum { get; set; }
        public string SocketTxnId { get; set; }
        public string ClerkId { get; set; }
        public DateTime TxnDateTime { get; set; }
        public decimal Amt { get; set; }
        public TypeISOCurrencyCode_A3 CurrencyCode { get; set; }
        public string AcquirerId { get; set; }
        public TypeTxnCode TxnCode { get; set; }
        public ReversalReasonCode ReversalReasonCode { get; set; }

        /// <summary>The host's reference of the transaction a void or reversal undoes.</summary>
        public string LastRetrievalRefNum { get; set; }

        public RestaurantData RestaurantData { get; set; }
        public RetailData RetailData { get; set; }
    }

    public class SuccessRespData
    {
        /// <summary>The amount the host moved (a balance inquiry: the balance; a batch: its net total).</summary>
        public decimal Amt { get; set; }

        /// <summary>The card's balance after the transaction.</summary>
        public decimal Balance { get; set; }

        public string ApprovalCode { get; set; }
        public string ProcTxnId { get; set; }
        public string RetrievalRefNum { get; set; }
    }

    public class ErrorRespData
    {
        public string SocketTxnId { get; set; }
        public string ProcTxnId { get; set; }
    }
}
