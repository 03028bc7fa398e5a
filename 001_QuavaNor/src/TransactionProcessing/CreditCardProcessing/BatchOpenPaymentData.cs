using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
	//Data requred for a Batch Open Request

    /// <summary>
    /// Provides all information necessary for a batch open payment
    /// </summary>
    public class BatchOpenPaymentData
    {
        private string _socketTxnId = "";
        /// <summary>
        /// Uses group BANKCARD and type BATCHOPEN with no trailing bar, unlike the type names in
        /// the CREDIT classes.
        /// </summary>
        [Payment("BANKCARD", "BATCHOPEN", "TxnData", "/ppbcp:SocketTxnId")]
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

        /// <summary>
        /// Empty rather than null until set, and no check ties it to SocketTxnId.
        /// </summary>
        private string _acquirerId = "";
        [Payment("BANKCARD", "BATCHOPEN", "TxnData", "/ppbcp:AcquirerId")]
        public string AcquirerId
        {
            get
            {
                return _acquirerId;
            }
            set
            {
                _acquirerId = value;
            }
        }
    }
}
