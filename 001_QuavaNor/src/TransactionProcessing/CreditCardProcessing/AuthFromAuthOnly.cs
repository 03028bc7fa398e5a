/*
 * Holds the values for an auth-from-authonly credit request as plain read/write properties, each
 * tagged with a Payment attribute naming the card type, the request kind "AUTH|", a section
 * (TenderData, TxnData or ControlParams) and a ppbcp-prefixed path. No property depends on
 * another, so callers can set them in any order.
 */
using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    /// <summary>
    /// Provides all information required for an transaction "auth from authonly" 
    /// </summary>
    public class AuthFromAuthOnly
    {
        /// <summary>
        /// Starts at default(POSEntryMode), so an entry mode that is never assigned stays at
        /// whatever that type's default is.
        /// </summary>
        private POSEntryMode _posEntryMode = default(POSEntryMode);
        [Payment("CREDIT", "AUTH|", "TenderData", "/ppbcp:POSEntryMode")]
        public POSEntryMode POSEntryMode
        {
            get
            {
                return _posEntryMode;
            }
            set
            {
                _posEntryMode = value;
            }
        }

        /// <summary>
        /// Starts empty rather than null, but the setter stores whatever it is given, null
        /// included.
        /// </summary>
        private string _socketTxnId = "";
        [Payment("CREDIT", "AUTH|", "TxnData", "/ppbcp:SocketTxnId")]
        public string SocketTxnId
        {
            get
            {
                return _socketTxnId;
            }
            set
            {
                _socketTxnId = value;
            }
        }

        private bool _multiPartialCaptureInd = false; //init to false
        [Payment("CREDIT", "AUTH|", "TxnData", "/ppbcp:MultiPartialCaptureInd")]
        public bool MultiPartialCaptureInd
        {
            get
            {
                return _multiPartialCaptureInd;
            }
            set
            {
                _multiPartialCaptureInd = value;
            }
        }

        private bool _printInd = false;
        [Payment("CREDIT", "AUTH|", "ControlParams", "/ppbcp:PrintInd")]
        public bool PrintInd
        {
            get
            {
                return _printInd;
            }
            set
            {
                _printInd = value;
            }
        }

        /// <summary>
        /// The setter keeps any decimal exactly as given, with no check on its sign or scale.
        /// </summary>
        private decimal _amt = 0;
        [Payment("CREDIT", "AUTH|", "TxnData", "/ppbcp:Amt")]
        public decimal Amt
        {
            get
            {
                return _amt;
            }
            set
            {
                _amt = value;
            }
        }
    }
}
