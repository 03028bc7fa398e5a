using System;

using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
	//Data required for a Void from a Authorization


    /// <summary>
    /// Provides all information necessary for a void from authorization
    /// </summary>
    public class VoidFromAuth
    {
        /// <summary>
        /// Empty rather than null until set. The setter stores any value, null included, without
        /// checks.
        /// </summary>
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
        /// <summary>
        /// Uses the same VOID| tags as VoidFromAuthOnly, so both classes describe identical request
        /// fields.
        /// </summary>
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
