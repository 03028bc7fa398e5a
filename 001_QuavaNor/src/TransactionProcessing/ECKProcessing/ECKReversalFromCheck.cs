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
	/// Contains only properties which pertain to ECK NRS from Check
	/// </summary>
	public class ECKReversalFromCheck
	{
		/// <summary>
		/// Holds only what a reversal needs: the transaction id, amount and echo value, all in
		/// TxnData. The id defaults to an empty string, not null.
		/// </summary>
		private String _socketTxnId = "";
		/// <summary>
		/// Property: Transaction ID
		/// </summary>
		[Payment("ECK", "REVERSAL|", "TxnData", "/ppeck:SocketTxnId")]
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
		/// Defaults to zero. This amount goes in TxnData, whereas ECKPaymentData puts its amount
		/// under TenderData.
		/// </summary>
		private decimal _amt = 0;
		/// <summary>
		/// Property: Amount
		/// </summary>
		[Payment("ECK", "REVERSAL|", "TxnData", "/ppeck:Amt")]
		public decimal Amount
		{
			get { return _amt; }
			set { _amt = value; }
		}

		private String _echoBack = "";
		/// <summary>
		/// Property: Send anything to the socket api and it will be echoed
		/// </summary>
		[Payment("ECK", "REVERSAL|", "TxnData", "/ppeck:EchoBack")]
		public string EchoBack
		{
			get { return _echoBack; }
			set { _echoBack = value ; }
		}
	}
}
