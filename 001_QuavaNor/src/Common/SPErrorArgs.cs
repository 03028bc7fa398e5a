/*
 * Event data for an error reported by the service provider: its status code and message, the
 * processor, socket and GUID transaction ids, a Guid key and the serialized transaction. An
 * instance is carried in ErrorArgs.ServiceProviderError.
 */
using System;

namespace QuavaNor.Common
{
	public class SPErrorArgs : EventArgs
	{
		#region Fields

		private string _txnStatusCode;
		private string _txnStatusMessage;
        private string _proctxnid;
        /// <summary>
        /// A Guid value type, so it reads Guid.Empty until set, while the string ids read null.
        /// </summary>
        private Guid _key;
        private string _txnGuid;
	    private string _sockettxnId;
        private string _serializedTxn;


		#endregion

        #region Properties

        public string ProcTxnId
        {
            get { return _proctxnid; }
            set { _proctxnid = value; }
        }

        /// <summary>
        /// Exposes the serialized transaction text held in _serializedTxn.
        /// </summary>
        public string Transaction { get { return _serializedTxn; } set { _serializedTxn = value; } }

	    public string SocketTxnId
	    {
            get { return _sockettxnId; }
            set { _sockettxnId = value; }
	    }

        public Guid Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string TxnGuid
        {
            get { return _txnGuid; }
            set { _txnGuid = value; }
        }

        public string TxnStatusCode
        {
            get { return _txnStatusCode; }
            set { _txnStatusCode = value; }
        }

        public string TxnStatusMessage
        {
            get { return _txnStatusMessage; }
            set { _txnStatusMessage = value; }
        }
        #endregion
	}
}
