using System;
using SecurePayments.Framework.ModuleTransactions.Shared;
using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// This class wraps the secure payments RevBatch transaction.
    /// </summary>
    public class RevBatchFromBatch
    {

        /// <remarks>
        /// RevBatchFromBatch
        /// </remarks>
        private string _socketTxnId = "";
        /// <summary>
        /// The Payment attribute binds this property to the ACH REVBATCH type. The type string ends
        /// with '|' like the others.
        /// </summary>
        [Payment("ACH", "REVBATCH|", "TxnData", "/ppeck:SocketTxnId")]
        /// <remarks>
        /// SocketTxnId (String)
        /// </remarks>
        public string SocketTxnId
        {
            // The field starts as an empty string, so the getter returns null only if null was
            // assigned.
            get { return _socketTxnId; }
            set { _socketTxnId = value; }
        }

    }//end class def

}//end namespace def
