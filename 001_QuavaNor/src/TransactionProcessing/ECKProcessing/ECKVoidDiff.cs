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
	/// Contains only properties which pertain to Void ECK
	/// </summary>
	public class ECKVoidDiff
	{
		/// <summary>
		/// Only the id, amount and echo value of a void, all in TxnData and tagged for VOID alone.
		/// The id defaults to an empty string.
		/// </summary>
		private String _socketTxnId = "";
		/// <summary>
		/// Property: Transaction ID
		/// </summary>
		[Payment("ECK", "VOID|", "TxnData", "/ppeck:SocketTxnId")]
		public string SocketTxnId
		{
			get { return _socketTxnId; }
			set { _socketTxnId = value; }
		}

		/// <summary>
		/// Defaults to zero.
		/// </summary>
		private decimal _amt = 0;
		[Payment("ECK", "VOID|", "TxnData", "/ppeck:Amt")]
		public decimal Amount
		{
			get { return _amt; }
			set { _amt = value; }
		}

		private String _echoBack = "";
		/// <summary>
		/// Property: Send anything to the socket api and it will be echoed
		/// </summary>
		[Payment("ECK", "VOID|", "TxnData", "/ppeck:EchoBack")]
		public string EchoBack
		{
			get { return _echoBack; }
			set { _echoBack = value ; }
		}
	}
}
