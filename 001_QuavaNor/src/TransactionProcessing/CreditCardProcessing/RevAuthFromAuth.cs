/*
 * Gathers the inputs for reversing an authorization as independent read/write properties, each
 * tagged by a Payment attribute with request kind "REVAUTH|", a section and a ppbcp-prefixed path.
 * Only POSEntryMode is in TenderData and only PrintInd is in ControlParams; the other properties
 * go to TxnData.
 */
using QuavaNor.Common;

using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;


namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    /// <summary>
    /// Provides all information necessary for a reversal of an authorization
    /// </summary>
    public class RevAuthFromAuth
    {
        private string _socketTxnId = "";
        [Payment("CREDIT", "REVAUTH|", "TxnData", "/ppbcp:SocketTxnId")]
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

        private bool _printInd = false;
        [Payment("CREDIT", "REVAUTH|", "ControlParams", "/ppbcp:PrintInd")]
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
        /// Starts at 0 and accepts any decimal, so a reversal amount that is never set stays 0.
        /// </summary>
        private decimal _amt = 0;
        [Payment("CREDIT", "REVAUTH|", "TxnData", "/ppbcp:Amt")]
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

        /// <summary>
        /// Stays at default(POSEntryMode) until a caller assigns an entry mode.
        /// </summary>
        private POSEntryMode _posEntryMode = default(POSEntryMode);
        [Payment("CREDIT", "REVAUTH|", "TenderData", "/ppbcp:POSEntryMode")]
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
    }
}
