/*
 * Carries the inputs of an incremental authorization as independent read/write properties, each
 * mapped through a Payment attribute with request kind "INCAUTH|" to a section and a
 * ppbcp-prefixed path. Each property reads and writes its own field and the setters do no
 * checking, so the object reports back exactly what a caller last assigned.
 */
using QuavaNor.Common;

using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;


namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    /// <summary>
    /// Provides all information necessary for an incremental authorization
    /// </summary>
    public class IncAuthFromAuth
    {
        private string _socketTxnId = "";
        [Payment("CREDIT", "INCAUTH|", "TxnData", "/ppbcp:SocketTxnId")]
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
        [Payment("CREDIT", "INCAUTH|", "ControlParams", "/ppbcp:PrintInd")]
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
        /// Written as 0.00M, which is a decimal with scale 2, so an untouched Amt formats as "0.00"
        /// rather than the "0" that TipAmt gives from its plain 0.
        /// </summary>
        private decimal _amt = 0.00M;
        [Payment("CREDIT", "INCAUTH|", "TxnData", "/ppbcp:Amt")]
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

        private decimal _tipAmt = 0;
        /// <summary>
        /// This path goes one level deeper than the others and places TipAmt under a Restaurant
        /// element inside TxnData.
        /// </summary>
        [Payment("CREDIT", "INCAUTH|", "TxnData", "/ppbcp:Restaurant/ppbcp:TipAmt")]
        public decimal TipAmt
        {
            get
            {
                return _tipAmt;
            }
            set
            {
                _tipAmt = value;
            }
        }

        private POSEntryMode _posEntryMode = default(POSEntryMode);
        [Payment("CREDIT", "INCAUTH|", "TenderData", "/ppbcp:POSEntryMode")]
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
