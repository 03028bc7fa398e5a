using System;
using SecurePayments.Framework.ModuleTransactions.Shared;
using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// This class wraps the secure payments VoidBatch transaction.
    /// </summary>
    public class VoidBatchFromBatch
    {
        /// <remarks>
        /// VoidBatchFromBatch
        /// </remarks>
        private string _socketTxnId = "";
        /// <summary>
        /// The Payment attribute binds this property to the ACH VOIDBATCH type. The type string
        /// ends with '|' like the others.
        /// </summary>
        [Payment("ACH", "VOIDBATCH|", "TxnData", "/ppeck:SocketTxnId")]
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
