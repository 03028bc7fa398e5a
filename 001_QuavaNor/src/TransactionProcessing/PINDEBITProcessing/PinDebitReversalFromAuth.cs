/*
 * Holds the fields of a PIN debit REVERSAL request as properties tagged with Payment attributes,
 * with TxnData as the root for the transaction id, amount and reversal reason and TenderData for
 * the card, key and cardholder values. Unlike the return class it carries PAN, expiration, card
 * type and cardholder name, and its entry mode defaults to TRACK_DATA instead of UNKNOWN.
 */
using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    public class PinDebitReversalFromAuth
    {
        #region Local Variables

        private string _socketTxnId = "";
        /// <summary>
        /// ReversalReason starts UNKNOWN, and the class has only the implicit constructor, so it
        /// stays UNKNOWN unless assigned.
        /// </summary>
        private ReversalReason _reversalReason = ReversalReason.UNKNOWN;
        private POSEntryMode _posEntryMode = POSEntryMode.TRACK_DATA;
        private decimal _amt = (decimal)00.00;
        private string _trackData ="";
        private string _keySerialNum ="";
        private string _cardholderId ="";
        /// <summary>
        /// _cardHolderName has no initializer and starts null, while every other string field
        /// starts empty.
        /// </summary>
        private string _cardHolderName;
        private TypeCardType _cardType = TypeCardType.UNKNOWN;
	    private string _pan ="";
	    private string _expiration ="";     
        #endregion

        /// <summary>
        /// The four CardData properties list their scope as REVERSAL followed by '|', while the
        /// rest list just REVERSAL.
        /// </summary>
        [Payment("PINDEBIT", "REVERSAL|", "TenderData", "/ppbcp:CardData/ppbcp:CardholderName")]
        public string CardHolderName
        {
            get { return _cardHolderName; }
            set { _cardHolderName = value; }
        }

        [Payment("PINDEBIT", "REVERSAL|", "TenderData", "/ppbcp:CardData/ppbcp:CardType")]
        public TypeCardType CardType
        {
            get { return _cardType; }
            set { _cardType = value; }
        }

        [Payment("PINDEBIT", "REVERSAL|", "TenderData", "/ppbcp:CardData/ppbcp:PAN")]
        public string PAN
        {
            get { return _pan; }
            set { _pan = value; }
        }

        [Payment("PINDEBIT", "REVERSAL|", "TenderData", "/ppbcp:CardData/ppbcp:Expire")]
        public string Expiration
        {
            get { return _expiration; }
            set { _expiration = value; }
        }
    
        [Payment("PINDEBIT", "REVERSAL", "TenderData", "/ppbcp:KeySerialNum")]
        public string KeySerialNum
        {
            get { return _keySerialNum; }
            set { _keySerialNum = value; }
        }

        [Payment("PINDEBIT", "REVERSAL", "TenderData", "/ppbcp:CardholderId")]
        public string CardholderId
        {
            get { return _cardholderId; }
            set { _cardholderId = value; }
        }

        /// <summary>
        /// Amt is a decimal starting at zero; nothing in this class compares it with any other
        /// amount.
        /// </summary>
        [Payment("PINDEBIT", "REVERSAL", "TxnData", "/ppbcp:Amt")]
        public decimal Amt
        {
            get { return _amt; }
            set { _amt = value; }
        }

        [Payment("PINDEBIT", "REVERSAL", "TenderData", "/ppbcp:CardData/ppbcp:TrackData")]
        public string TrackData
        {
            get { return _trackData; }
            set { _trackData = value; }
        }

        /// <summary>
        /// SocketTxnId maps to /ppbcp:SocketTxnId under TxnData, the same XPath that
        /// PINDEBITPaymentData uses for TransactionId.
        /// </summary>
        [Payment("PINDEBIT", "REVERSAL", "TxnData", "/ppbcp:SocketTxnId")]
        public string SocketTxnId
        {
            get { return _socketTxnId; }
            set { _socketTxnId = value; }
        }

        [Payment("PINDEBIT", "REVERSAL", "TxnData", "/ppbcp:ReversalReason")]
        public ReversalReason ReversalReason
        {
            get { return _reversalReason; }
            set { _reversalReason = value; }
        }

        [Payment("PINDEBIT", "REVERSAL", "TenderData", "/ppbcp:POSEntryMode")]
        public POSEntryMode POSEntryMode
        {
            get { return _posEntryMode; }
            set { _posEntryMode = value; }
        }
    }
}
