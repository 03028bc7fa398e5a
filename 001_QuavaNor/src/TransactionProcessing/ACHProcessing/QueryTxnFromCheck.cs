using System;
using SecurePayments.Framework.ModuleTransactions.Shared;
using QuavaNor.Common;
               
namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// This class wraps the secure payments QueryTxn transaction.
    /// </summary>
    public class QueryTxnFromCheck
    {
        /// <remarks>
        /// QueryTxnFromCheck
        /// </remarks>
        private string _socketTxnId = "";
        /// <summary>
        /// The Payment attribute binds this property to the ACH QUERYTXN type. It keeps the same
        /// trailing '|' and TxnData path as the other ACH wrappers.
        /// </summary>
        [Payment("ACH", "QUERYTXN|", "TxnData", "/ppeck:SocketTxnId")]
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
