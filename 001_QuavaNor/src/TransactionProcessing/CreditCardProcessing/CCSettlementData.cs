/*
 * Builds a settlement record for one card transaction. The constructor copies the caller's class,
 * type, amount and response status, then reads the remaining fields from a service action object
 * by reflection. Three private static helpers walk properties by name: Request.TxnData.SocketTxnId
 * for the id, and Response.SuccessRespData for the AVS and CV results. The action's concrete type
 * therefore only needs public instance properties with those names. A result that cannot be read
 * leaves its fields at their initial values.
 */
using System;
using System.Reflection;
using SecurePayments.Schema.Messaging.Service;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
	public class CCSettlementData
	{
		/// <summary>
		/// Defaults to true and the constructor never sets it, so a record counts toward settlement
		/// until a caller clears it.
		/// </summary>
		private bool _includeInSettlement = true;
		public bool IncludeInSettlement
		{
			get { return _includeInSettlement; }
			set { _includeInSettlement = value; }
		}

		private string _socketTxnId = "";
		public string SocketTxnId
		{
			get { return _socketTxnId; }
			set { _socketTxnId = value; }
		}

		private string _txnClass = "";
		public string TxnClass
		{
			get { return _txnClass; }
			set { _txnClass = value; }
		}

		private string _txnType = "";
		public string TxnType
		{
			get { return _txnType; }
			set { _txnType = value; }
		}

		private decimal _amt = 0.00M;
		public decimal Amt
		{
			get { return _amt; }
			set { _amt = value; }
		}

		private bool _isResponseOk = false;
		public bool IsResponseOk
		{
			get { return _isResponseOk; }
			set { _isResponseOk = value; }
		}

		private string _statusCode = "";
		public string StatusCode
		{
			get { return _statusCode; }
			set { _statusCode = value; }
		}

		private string _statusMsg = "";
		public string StatusMsg
		{
			get { return _statusMsg; }
			set { _statusMsg = value; }
		}

		/// <summary>
		/// Starts as null, unlike the other string fields, and stays null when no AVS result is
		/// found, so readers of AvsResult must allow for null.
		/// </summary>
		private string _avsResult = null;
		public string AvsResult
		{
			get { return _avsResult; }
			set { _avsResult = value; }
		}

		private string _avsAddrResult = "";
		public string AvsAddrResult
		{
			get { return _avsAddrResult; }
			set { _avsAddrResult = value; }
		}

		private string _avsPostalCodeResult = "";
		public string PostalCodeResult
		{
			get { return _avsPostalCodeResult; }
			set { _avsPostalCodeResult = value; }
		}

		private string _cvResult = "";
		public string CvResult
		{
			get { return _cvResult; }
			set { _cvResult = value; }
		}

		/// <summary>
		/// Neither this nor IncludeInSettlement is set by the constructor; it stays empty until
		/// assigned through the property.
		/// </summary>
		private string _transaction = "";
		public string Transaction
		{
			get { return _transaction; }
			set { _transaction = value; }
		}

		/// <summary>
		/// Each helper calls action.GetType() first, so a null action throws out of the
		/// constructor.
		/// </summary>
		public CCSettlementData(
			string txnClass, string txnType, decimal amt, bool isResponseOk, string statusCode, string statusMsg, ActionBase action)
		{
			_txnClass = txnClass;
			_txnType = txnType;
			_amt = amt;
			_isResponseOk = isResponseOk;
			_statusCode = statusCode;
			_statusMsg = statusMsg;
			_socketTxnId = GetSocketTxnId(action);
			SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AVSResult avsResult = GetAVSResult(action);
			// A null result leaves all three AVS fields at their defaults. Enum.GetName returns
			// null when the value matches no named member, so the address and postal-code texts
			// can end up null.
			if (avsResult != null)
			{
				_avsResult = avsResult.ActualResult;
				_avsAddrResult = Enum.GetName(typeof(SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AddrResult), avsResult.AddrResult);
				_avsPostalCodeResult = Enum.GetName(typeof(SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.PostalCodeResult), avsResult.PostalCodeResult);
			}
			SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CVResult cvResult = GetCVResult(action);
			// The enum's zero value is treated as no CV result. For example, when GetCVResult
			// falls back to default(CVResult), which is zero, CvResult stays empty instead of
			// holding the zero member's name.
			if (cvResult != 0)
			{
				_cvResult = Enum.GetName(typeof(SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CVResult), cvResult);
			}
		}

		/// <summary>
		/// Follows action.Request, then TxnData, then SocketTxnId; a null at either of the first
		/// two steps returns the empty string.
		/// </summary>
		private static string GetSocketTxnId(SecurePayments.Schema.Messaging.Service.ActionBase action)
		{
			string socketTxnId = "";
			object request = action.GetType().InvokeMember("Request", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, action, null);
			if (request != null) request = request.GetType().InvokeMember("TxnData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, request, null);
			// Only the last lookup is inside the try, so an exception from the Request or TxnData
			// lookups above reaches the constructor. A null SocketTxnId value makes the result
			// null rather than empty.
			try
			{
				if (request != null)
				{
					socketTxnId = (string)request.GetType().InvokeMember("SocketTxnId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, request, null);
				}
				return socketTxnId;
			}
			catch
			{
				return socketTxnId;
			}
		}

		/// <summary>
		/// Returns null when Response or SuccessRespData is null, or when reading or casting
		/// AVSResult throws.
		/// </summary>
		private static SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AVSResult GetAVSResult(SecurePayments.Schema.Messaging.Service.ActionBase action)
		{
			SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AVSResult avsResult = null;
			object request = action.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, action, null);
			if (request != null) request = request.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, request, null);
			try
			{
				if (request != null)
				{
					avsResult = (SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AVSResult)request.GetType().InvokeMember("AVSResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, request, null);
				}
				return avsResult;
			}
			catch
			{
				return avsResult;
			}
		}

		private static SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CVResult GetCVResult(SecurePayments.Schema.Messaging.Service.ActionBase action)
		{
			// The default of an enum is its zero value, which the constructor reads as no result.
			SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CVResult cvResult = default(SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CVResult);
			object request = action.GetType().InvokeMember("Response", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, action, null);
			if (request != null) request = request.GetType().InvokeMember("SuccessRespData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, request, null);
			try
			{
				if (request != null)
				{
					// Unboxing a null property value to the enum throws, so a null CVResult lands
					// in the catch and the method returns the zero default.
					cvResult = (SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CVResult)request.GetType().InvokeMember("CVResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, request, null);
				}
				return cvResult;
			}
			catch
			{
				return cvResult;
			}
		}
	}
}
