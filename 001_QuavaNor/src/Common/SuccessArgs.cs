/*
 * Event data for a successful transaction: its serialized text, keys, amount, type, class and
 * time, the status and processor ids, the approval code, and card-verification and
 * address-verification results. It also holds an OCDSData with the token and masked card details.
 * Every member is a plain get/set with no checks. Value-type members keep their defaults until
 * set: Guid.Empty, false, zero and DateTime.MinValue.
 */
using System;
using SecurePayments.Framework;
using SecurePayments.Framework.BuiltInPlugins.ServiceProvider;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.Common
{
	public class SuccessArgs : EventArgs
	{
		#region Fields

		private string _transaction;
        private Guid _key;
        /// <summary>
        /// Guid.Empty unless a caller assigns the key of a related transaction.
        /// </summary>
        private Guid _parentKey;
        private bool _requiresSettlement;
        private string _socketTxnId;
        /// <summary>
        /// Decimal amount, zero until set; no currency or sign rule is applied here.
        /// </summary>
        private decimal _amt;
        private string _txnType;
        private string _txnClass;
        private DateTime _txnDateTime;
        /// <summary>
        /// Set only by callers; nothing in this class derives it from CVResult or the AVS results.
        /// </summary>
        private bool _cvAVSResultIndicatesVoid = false;
        /// <summary>
        /// default(...) leaves each result at its type's default value until a response is copied
        /// in.
        /// </summary>
        private CVResult _cvResult = default(CVResult);
        private AddrResult _avsAddrResult = default(AddrResult);
        private PostalCodeResult _avsPostalCodeResult = default(PostalCodeResult);
		private Guid _encryptionKey;
		private string _status;
		private string _txnStatusCode;
		private string _txnStatusMessage;
		private string _txnGUID;
		private string _procTxnId;
	    private string _approvalCode;
				
		#endregion

        /// <summary>
        /// Starts as a fresh empty OCDSData, so reading its members works without a prior set, but
        /// the setter accepts null.
        /// </summary>
        public OCDSData OCDSData
        {
            get
            {
                return _ocdsData;
            }
            set
            {
                _ocdsData = value;
            }
        }

        /// <summary>
        /// Initialized at construction, so each SuccessArgs gets its own OCDSData rather than a
        /// shared one.
        /// </summary>
        private OCDSData _ocdsData = new OCDSData();

	    public string ApprovalCode
	    {
            get
            {
                return _approvalCode;
            }
            set
            {
                _approvalCode = value;
            }
	    }

	    #region Public Properties

	    public string Transaction
		{
			get { return _transaction; }
			set { _transaction = value; }
		}

		public Guid Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public Guid ParentKey
		{
			get { return _parentKey; }
			set { _parentKey = value; }
		}

		public bool RequiresSettlement 
		{
			get { return _requiresSettlement; }
			set { _requiresSettlement = value; }
		}

		public string SocketTxnId
		{
			get { return _socketTxnId; }
			set { _socketTxnId = value; }
		}

		public decimal Amt
		{
			get { return _amt; }
			set { _amt = value; }
		}

		public string TxnType
		{
			get { return _txnType; }
			set { _txnType = value; }
		}

		public string TxnClass
		{
			get { return _txnClass; }
			set { _txnClass = value; }
		}

		public DateTime TxnDateTime
		{
			get { return _txnDateTime; }
			set { _txnDateTime = value; }
		}

		public Guid EncryptionKey
		{
			get { return _encryptionKey; }
			set { _encryptionKey = value; }
		}

		public string Status
		{
			get { return _status; }
            set { _status = value; }
		}

		/// <summary>
		/// The setter stores the flag as given; it does not re-read CVResult or the AVS results.
		/// </summary>
		public bool CV_AVSResultIndicatesVoid
		{
			get { return _cvAVSResultIndicatesVoid; }
            set { _cvAVSResultIndicatesVoid = value; }
		}

		public CVResult CVResult
		{
			get { return _cvResult; }
            set { _cvResult = value; }
		}

		public AddrResult AVSAddrResult
		{
			get { return _avsAddrResult; }
            set { _avsAddrResult = value; }
		}

		public PostalCodeResult AVSPostalCodeResult
		{
			get { return _avsPostalCodeResult; }
            set { _avsPostalCodeResult = value; }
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

		public string TxnGUID
		{
			get { return _txnGUID; }
			set { _txnGUID = value; }
		}

		public string ProcTxnId
		{
			get { return _procTxnId; }
			set { _procTxnId = value; }
		}

		#endregion
	}
}
