using System;
using System.Net.Sockets;
using QuavaNor.Common;
using SecurePayments.SecurePaymentsAPI.Client;
using SecurePayments.Schema.Messaging.Security;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
	/// <summary>
	/// Contains only properties which pertain to ECK Query Batch
	/// </summary>
	public class ECKQueryBatchFromBatch
	{
		/// <summary>
		/// A batch query carries just the id and echo value in TxnData. Both are empty strings by
		/// default, never null unless set so.
		/// </summary>
		private String _socketTxnId = "";
		/// <summary>
		/// Property: Transaction ID
		/// </summary>
		[Payment("ECK", "QUERYBATCH|", "TxnData", "/ppeck:SocketTxnId")]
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

		private String _echoBack = "";
		/// <summary>
		/// Property: Send anything to the socket api and it will be echoed
		/// </summary>
		[Payment("ECK", "QUERYBATCH|", "TxnData", "/ppeck:EchoBack")]
		public string EchoBack
		{
			get { return _echoBack; }
			set { _echoBack = value ; }
		}
	}
}
