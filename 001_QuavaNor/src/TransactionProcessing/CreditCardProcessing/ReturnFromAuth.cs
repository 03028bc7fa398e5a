/*
 * Holds the inputs for a return against a prior authorization, with each property mapped by a
 * Payment attribute with request kind "RETURN|" to a section and a ppbcp-prefixed path. The
 * properties are independent, so callers can set them in any order.
 */
using QuavaNor.Common;

using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;


namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    /// <summary>
    /// Provides all information necessary for a return from authorization
    /// </summary>
    public class ReturnFromAuth
    {
        private string _socketTxnId = "";
        [Payment("CREDIT", "RETURN|", "TxnData", "/ppbcp:SocketTxnId")]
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
        [Payment("CREDIT", "RETURN|", "ControlParams", "/ppbcp:PrintInd")]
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

        private POSEntryMode _posEntryMode = default(POSEntryMode);
        [Payment("CREDIT", "RETURN|", "TenderData", "/ppbcp:POSEntryMode")]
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
        /// There is no initializer, so the field starts at 0, the default for decimal. The property
        /// is named ReturnAmt, but its attribute path ends in Amt, so the name a caller sets
        /// differs from the element it is tagged with.
        /// </summary>
        private decimal _amt;
        [Payment("CREDIT", "RETURN|", "TxnData", "/ppbcp:Amt")]
        public decimal ReturnAmt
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
