/*
 * Carries the two values of a BANKCARD BATCHOPEN request. Each is tagged with a Payment attribute
 * naming the TxnData aggregate and the XPath it fills, and both start as empty strings.
 */
using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    public class BatchOpenPaymentData
    {
        #region Local Variables

        private string _acquirerId = "";
        private string _socketTxnId = "";

        #endregion

        [Payment("BANKCARD", "BATCHOPEN", "TxnData", "/ppbcp:SocketTxnId")]
        public string SocketTxnId
        {
            get { return _socketTxnId; }
            set { _socketTxnId = value; }
        }

        [Payment("BANKCARD", "BATCHOPEN", "TxnData", "/ppbcp:AcquirerId")]
        public string AcquirerId
        {
            get { return _acquirerId; }
            set { _acquirerId = value; }
        }
    }
}
