using System;
using SecurePayments.Framework.ModuleTransactions.Shared;
using QuavaNor.Common;
                 
namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// This class wraps the secure payments ReversalOrVoid transaction.
    /// </summary>
    public class ReversalOrVoidFromCheck
    {
        /// <remarks>
        /// ReversalOrVoidFromCheck
        /// </remarks>
        private string _socketTxnId = "";

        /// <summary>
        /// The Payment attribute binds this property to the ACH types REVERSAL and VOID. The types
        /// are '|'-separated with a trailing '|'.
        /// </summary>
        [Payment("ACH", "REVERSAL|VOID|", "TxnData", "/ppeck:SocketTxnId")]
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
