/*
 * Holds the two inputs for voiding an auth-only transaction, a transaction id and a print flag, as
 * plain properties tagged with request kind "VOID|". Its tags match those in VoidFromAuth, so the
 * two classes carry the same mapping and differ only in their class name.
 */
using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    /// <summary>
    /// Provides all information required for an transaction "void from authonly" 
    /// </summary>
    public class VoidFromAuthOnly
    {
        private string _socketTxnId = "";
        [Payment("CREDIT", "VOID|", "TxnData", "/ppbcp:SocketTxnId")]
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
        [Payment("CREDIT", "VOID|", "ControlParams", "/ppbcp:PrintInd")]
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
    }
}
