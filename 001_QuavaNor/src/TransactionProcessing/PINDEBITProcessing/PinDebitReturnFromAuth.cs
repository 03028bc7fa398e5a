/*
 * Holds the fields of a PIN debit RETURN request. Each property is tagged with a Payment attribute
 * whose scope is RETURN alone, with TxnData as the root for the transaction id and amount and
 * TenderData for the card, key and cardholder values. All strings start empty, the amount at zero,
 * the entry mode at UNKNOWN and the CV indicator at NO_DATA.
 */
using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    public class PinDebitReturnFromAuth
    {
        #region Local Variables

        private string _socketTxnId = "";
        private decimal _amt = (decimal)00.00;
        private POSEntryMode _posEntryMode = POSEntryMode.UNKNOWN;
        private string _trackData = "";
        private string _cvData = "";
        private CVDataInd _cvDataInd = CVDataInd.NO_DATA;
        private string _keySerialNum = "";
        private string _cardholderId = "";
        #endregion

        /// <summary>
        /// SocketTxnId is the only transaction identifier here; unlike PINDEBITPaymentData, the
        /// class has no PAN, expiration or card type property.
        /// </summary>
        [Payment("PINDEBIT", "RETURN", "TxnData", "/ppbcp:SocketTxnId")]
        public string SocketTxnId
        {
            get { return _socketTxnId; }
            set { _socketTxnId = value; }
        }

        [Payment("PINDEBIT", "RETURN", "TenderData", "/ppbcp:KeySerialNum")]
        public string KeySerialNum
        {
            get { return _keySerialNum; }
            set { _keySerialNum = value; }
        }

        [Payment("PINDEBIT", "RETURN", "TenderData", "/ppbcp:CardholderId")]
        public string CardholderId
        {
            get { return _cardholderId; }
            set { _cardholderId = value; }
        }

        [Payment("PINDEBIT", "RETURN", "TxnData", "/ppbcp:Amt")]
        public decimal Amt
        {
            get { return _amt; }
            set { _amt = value; }
        }

        [Payment("PINDEBIT", "RETURN", "TenderData", "/ppbcp:POSEntryMode")]
        public POSEntryMode POSEntryMode
        {
            get { return _posEntryMode; }
            set { _posEntryMode = value; }
        }

        [Payment("PINDEBIT", "RETURN", "TenderData", "/ppbcp:CardData/ppbcp:TrackData")]
        public string TrackData
        {
            get { return _trackData; }
            set { _trackData = value; }
        }
        /// <summary>
        /// CVData and CVDataInd sit under CardData beside TrackData; the indicator is set on its
        /// own, so assigning CVData alone leaves it at NO_DATA.
        /// </summary>
        [Payment("PINDEBIT", "RETURN", "TenderData", "/ppbcp:CardData/ppbcp:CVData")]
        public string CVData
        {
            get { return _cvData; }
            set { _cvData = value; }
        }
        [Payment("PINDEBIT", "RETURN", "TenderData", "/ppbcp:CardData/ppbcp:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return _cvDataInd; }
            set { _cvDataInd = value; }
        }
    }
}
