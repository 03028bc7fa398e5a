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
	/// Contains only properties which pertain to Query ECK
	/// </summary>
	public class ECKQueryDiff
	{
		/// <summary>
		/// A transaction query needs only the id and echo value. Both default to empty strings, not
		/// null, and both go in TxnData.
		/// </summary>
		private String _socketTxnId = "";
		/// <summary>
		/// Property: Transaction ID
		/// </summary>
		[Payment("ECK", "QUERYTXN|", "TxnData", "/ppeck:SocketTxnId")]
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
		[Payment("ECK", "QUERYTXN|", "TxnData", "/ppeck:EchoBack")]
		public string EchoBack
		{
			get { return _echoBack; }
			set { _echoBack = value ; }
		}
	}
}
