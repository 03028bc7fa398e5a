/*
 * Holds the data for one remote deposit capture check. Each public property reads and writes one
 * private field. Its Payment attributes tie it to a path in a message section (MerchantData,
 * TenderData, TxnData or Addendum) for the pipe-separated operations that the attribute lists.
 * Values arrive through the setters or through one of two constructors. The shorter constructor
 * covers MICR data, amount, identifiers and token, and the longer one adds image settings and
 * image bytes. Nothing is validated or derived, so any value, including null, is stored as given,
 * and fields left unset keep the defaults declared beside them.
 */
namespace QuavaNor.TransactionProcessing.RDCProcessing
{
    using System;
    using QuavaNor.Common;
    using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

    public class RDCPaymentData: QuavaNor.Common.PaymentData
    {
        #region Mambers

        /// <summary>
        /// String fields start as empty strings, so an unset string property returns "" rather than
        /// null; it becomes null only if null is assigned.
        /// </summary>
        private string _depositorId = "";

        private string _rawMICRLine = "";
        private string _routingNumber = "";
        private string _accountNumber = "";
        private string _onUs = "";
        private string _auxOnUs = "";
        private string _checkNumber = "";
        /// <summary>
        /// The initializer runs for each new instance, so an unset check date is the local date on
        /// which this object was built, with a midnight time part.
        /// </summary>
        private DateTime _checkDate = DateTime.Today;
        /// <summary>
        /// The literal 0.00m carries a scale of two, so an unset amount formats as 0.00 rather than
        /// 0.
        /// </summary>
        private decimal _amount = 0.00m;

        /// <summary>
        /// Neither constructor sets these three deposit fields. A deposit type other than
        /// BEST_EFFORT, a window other than 1, or a deposit id has to be set through the
        /// properties.
        /// </summary>
        private DepositType _depositType = DepositType.BEST_EFFORT;
        private int _depositWindow = 1;
        private string _depositId = "";

        private string _businessName = "";
        private string _firstName = "";
        private string _lastName = "";
        /// <summary>
        /// The image arrays have no initializer and stay null unless the longer constructor or a
        /// setter supplies them.
        /// </summary>
        private byte[] _frontImgData;
        private byte[] _backImgData;

        private string _transactionId = "";
        private string _batchName = "";

        /// <summary>
        /// The shorter constructor leaves all three image settings at these defaults.
        /// </summary>
        private DocType _docType = DocType.False;
        private ImgFormatType _formatType = ImgFormatType.TIFFG4_CONT;
        private ImgCompressionType _imgCompressionType = ImgCompressionType.NONE;

        /// <summary>
        /// The expiry is kept as an unparsed string and has no Payment attribute, so this class
        /// maps it to no path.
        /// </summary>
        private string _AUTHLogonToken = "";
        private string _AUTHLogonTokenExpiresOn = "";
        #endregion

        #region Properites

        /// <summary>
        /// The depositor id is listed for account validation, batch and event operations under
        /// MerchantData, but not for CHECK.
        /// </summary>
        [Payment("RDC", "ACCTVAL|BATCH|EVENTS|", "MerchantData", "/ppeck:DepositorId")]
        public string DepositerId
        { 
            get
            {
                return _depositorId;
            }
            set
            {
                _depositorId = value;
            }
        }

        /// <summary>
        /// Two attributes give one value two paths: under Deposit/CheckImg for CHECK and under
        /// Check for ACCTVAL. The routing number, account number and amount below follow the same
        /// pattern, so a single set of values serves both operations.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:MICRLines/ppeck:RawMICRLine")]
        [Payment("RDC", "ACCTVAL|", "TenderData", "/ppeck:Check/ppeck:MICRLines/ppeck:RawMICRLine")]
        public string RawMICRLine
        { 
            get
            {
                return _rawMICRLine;
            }
            set
            {
                _rawMICRLine = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:MICRFields/ppeck:RoutingNumber")]
        [Payment("RDC", "ACCTVAL|", "TenderData", "/ppeck:Check/ppeck:MICRFields/ppeck:RoutingNumber")]
        public string RoutingNumber
        { 
            get
            {
                return _routingNumber;
            }
            set
            {
                _routingNumber = value;
            }
        }

        [Payment("RDC", "ACCTVAL|", "TenderData", "/ppeck:Check/ppeck:MICRFields/ppeck:AccountNumber")]
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:MICRFields/ppeck:AccountNumber")]
        public string AccountNumber
        { 
            get
            {
                return _accountNumber;
            }
            set
            {
                _accountNumber = value;
            }
        }

        /// <summary>
        /// Neither constructor sets the business name, first name or last name. They reach the
        /// CHECK message only if they are assigned through these properties.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:BusinessName")]
        public string BusinessName
        {
            get
            {
                return _businessName;
            }
            set
            {
                _businessName = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:Name/ppeck:FirstName")]
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:Name/ppeck:LastName")]
        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
            }
        }

        /// <summary>
        /// The on-us and auxiliary on-us fields are mapped for CHECK only, although both
        /// constructors take them.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:MICRFields/ppeck:OnUs")]
        public string OnUs
        { 
            get
            {
                return _onUs;
            }
            set
            {
                _onUs = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:MICRFields/ppeck:AuxOnUs")]
        public string AuxOnUs
        { 
            get
            {
                return _auxOnUs;
            }
            set
            {
                _auxOnUs = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:MICRFields/ppeck:CheckNumber")]
        public string CheckNumber
        { 
            get
            {
                return _checkNumber;
            }
            set
            {
                _checkNumber = value;
            }
        }

        /// <summary>
        /// The check date goes to the CHECK path as a DateTime, with its time part as stored.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:Date")]
        public DateTime CheckDate
        { 
            get
            {
                return _checkDate;
            }
            set
            {
                _checkDate = value;
            }
        }

        /// <summary>
        /// The decimal amount maps to an Amt element for both ACCTVAL and CHECK.
        /// </summary>
        [Payment("RDC", "ACCTVAL|", "TenderData", "/ppeck:Check/ppeck:Amt")]
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:Amt")]
        public decimal Amount
        { 
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
            }
        }

        /// <summary>
        /// The transaction id lists five operations, the widest list in this class, and always maps
        /// to TxnData/SocketTxnId.
        /// </summary>
        [Payment("RDC", "BATCH|CHECK|FETCH|ACCTVAL|EVENTS", "TxnData", "/ppeck:SocketTxnId")]
        public string TransactionId
        { 
            get
            {
                return _transactionId;
            }
            set
            {
                _transactionId = value;
            }
        }

        /// <summary>
        /// The batch name is mapped only for the BATCH operation.
        /// </summary>
        [Payment("RDC", "BATCH|", "TxnData", "/ppeck:BatchName")]
        public string BatchName
        { 
            get
            {
                return _batchName;
            }
            set
            {
                _batchName = value;
            }
        }

        /// <summary>
        /// Arrays are stored by reference, so later changes to the caller's array show through this
        /// property.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Front/ppeck:ImgData")]
        public byte[] FrontImgData
        {
            get
            {
                return _frontImgData;
            }
            set
            {
                _frontImgData = value;
            }
        }

        /// <summary>
        /// One value is mapped to both the Back and the Front paths, so the two image views always
        /// share the same doc type. The same holds for format and compression below.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Back/ppeck:DocType")]
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Front/ppeck:DocType")]
        public DocType DocType
        {
            get
            {
                return _docType;
            }
            set
            {
                _docType = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Back/ppeck:FormatType")]
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Front/ppeck:FormatType")]
        public ImgFormatType FormatType
        {
            get
            {
                return _formatType;
            }
            set
            {
                _formatType = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Back/ppeck:CompressionType")]
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Front/ppeck:CompressionType")]
        public ImgCompressionType ImgCompressionType
        {
            get
            {
                return _imgCompressionType;
            }
            set
            {
                _imgCompressionType = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:CheckImg/ppeck:ImgViews/ppeck:Back/ppeck:ImgData")]
        public byte[] BackImgData
        {
            get
            {
                return _backImgData;
            }
            set
            {
                _backImgData = value;
            }
        }

        /// <summary>
        /// The deposit type, window and deposit id are mapped for CHECK only, under DepositInfo or
        /// Deposit.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:DepositInfo/ppeck:Type")]
        public DepositType DepositType
        {
            get
            {
                return _depositType;
            }
            set
            {
                _depositType = value;
            }
        }

        /// <summary>
        /// The window is a plain int with no range check, so zero or negative values are stored as
        /// given.
        /// </summary>
        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:DepositInfo/ppeck:Window")]
        public int DepositWindow
        {
            get
            {
                return _depositWindow;
            }
            set
            {
                _depositWindow = value;
            }
        }

        [Payment("RDC", "CHECK|", "TenderData", "/ppeck:Deposit/ppeck:DepositId")]
        public string DepositID
        {
            get
            {
                return _depositId;
            }
            set
            {
                _depositId = value;
            }
        }

        /// <summary>
        /// The token sits in the Addendum section under the txnadd prefix and is not listed for
        /// CHECK, unlike the transaction id.
        /// </summary>
        [Payment("RDC", "BATCH|FETCH|ACCTVAL|EVENTS|", "Addendum", "/txnadd:UserCred/txnadd:UnencryptedData/txnadd:Token")]
        public string AUTHLogonToken
        {
            get
            {
                return _AUTHLogonToken;
            }
            set
            {
                _AUTHLogonToken = value;
            }
        }

        public string AUTHLogonTokenExpiresOn
        {
            get
            {
                return _AUTHLogonTokenExpiresOn;
            }
            set
            {
                _AUTHLogonTokenExpiresOn = value;
            }
        }
        #endregion


        #region Constructors
        public RDCPaymentData()
        {
        }

        /// <summary>
        /// The account number comes before the routing number here. Both are strings, so swapped
        /// arguments still compile and land silently in the wrong fields. The image fields, deposit
        /// info and names keep their defaults.
        /// </summary>
        public RDCPaymentData( string depositorId,
                               string rawMICRLine,
                               string accountNumber,
                               string routingNumber,
                               string onUs,
                               string auxOnUs,
                               string checkNumber,
                               DateTime checkDate,
                               decimal amount,
                               string transactionId,
                               string batchName,
                               string authLogonToken)
        {
            _depositorId = depositorId;
            _rawMICRLine = rawMICRLine;
            _accountNumber = accountNumber;
            _routingNumber = routingNumber;
            _onUs = onUs;
            _auxOnUs = auxOnUs;
            _checkNumber = checkNumber;
            _checkDate = checkDate;
            _amount = amount;
            _transactionId = transactionId;
            _batchName = batchName;
            _AUTHLogonToken = authLogonToken;
        }

        /// <summary>
        /// This constructor takes the same leading parameters in the same order, then the image
        /// settings and both image arrays, with the token last. The deposit info and the names
        /// still come only from the setters.
        /// </summary>
        public RDCPaymentData( string depositorId,
                               string rawMICRLine,
                               string accountNumber,
                               string routingNumber,
                               string onUs,
                               string auxOnUs,
                               string checkNumber,
                               DateTime checkDate,
                               decimal amount,
                               string transactionId,
                               string batchName,
                               DocType docType,
                               ImgFormatType formatType,
                               ImgCompressionType compressionType,
                               Byte[] frontImgData,
                               Byte[] backImgData,
                               string authLogonToken)
        {
            _depositorId = depositorId;

            _rawMICRLine = rawMICRLine;
            _accountNumber = accountNumber;
            _routingNumber = routingNumber;
            _onUs = onUs;
            _auxOnUs = auxOnUs;
            _checkNumber = checkNumber;
            _checkDate = checkDate;
            _amount = amount;

            _transactionId = transactionId;
            _batchName = batchName;
            _AUTHLogonToken = authLogonToken;

            _docType = docType;
            _formatType = formatType;
            _imgCompressionType = compressionType;                               
            // The arrays are assigned without copying, so this object and the caller share them.
            _frontImgData = frontImgData;   
            _backImgData = backImgData;                   
        }

        #endregion
    }
}
