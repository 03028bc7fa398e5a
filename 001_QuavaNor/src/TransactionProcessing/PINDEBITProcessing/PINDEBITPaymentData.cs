/*
 * Holds the values of a PIN debit transaction. Each public property is tagged by Payment
 * attributes that give the transaction class PINDEBIT, the transaction types it applies to joined
 * by '|', the root aggregate (TenderData, TxnData or Addendum) and the XPath of the element it
 * fills. A caller either sets properties one by one after the empty constructor or passes the
 * card, entry and amount values to the second constructor, and everything left out keeps the field
 * defaults below. Because a property can carry several attributes, ReportingData maps both to its
 * aggregate and to three child elements.
 */
using System;
using System.Diagnostics;

using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    public class PINDEBITPaymentData : PaymentData
    {
        #region Local Variables

        /// <summary>
        /// These defaults hold unless set: industry DIRECTMARKET, account CHECKING, card type and
        /// entry mode UNKNOWN, CV indicator NO_DATA, currency USD, ReqACI NOT_PRESENT_USED and
        /// amount zero; (decimal)00.00 is simply 0m.
        /// </summary>
        private IndustryType _industryType = IndustryType.DIRECTMARKET;
        private AcctType _acctType = AcctType.CHECKING ;
        private TypeCardType _cardType = TypeCardType.UNKNOWN;
        private string _trackData = "";
        private string _pan = "";
        private string _expiration = "";
        private CVDataInd _cvDataInd = CVDataInd.NO_DATA;
        private string _cvData = "";
        private string _cardholderId = "";
        private string _keySerialNum = "";
        private POSEntryMode _posEntryMode = POSEntryMode.UNKNOWN;
        private string _socketTxnId = "";
        /// <summary>
        /// _batchId has no initializer and starts null, as does _cardHolderName below, while the
        /// other string fields start empty.
        /// </summary>
        private string _batchId;
        private string _orderId = "";
        private decimal _amt = (decimal)00.00;
        private TypeISOCurrencyCode_A3 _currencycode = TypeISOCurrencyCode_A3.USD;
        private string _invoiceNum = "";
        private string _cardHolderName;
        private ReqACI _reqACI = ReqACI.NOT_PRESENT_USED;
        private RetailData _retailData;
        private RestaurantData _restaurantData;
        private ReportingData _reportingData;
        private string _employeeId= "";      
        private string _AUTHLogonToken="";
        private string _AUTHLogonTokenExpiresOn="";
        #endregion


        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TenderData", "/ppbcp:CardData/ppbcp:CardholderName")]
        public string CardHolderName
        {
            get { return _cardHolderName; }
            set { _cardHolderName = value; }
        }

        /// <summary>
        /// BatchId is the only property in this class whose scope lists REVERSAL.
        /// </summary>
        [Payment("PINDEBIT", "AUTH|REVERSAL|RETURN|BALINQ|", "TxnData", "/ppbcp:BatchId")]
        public string BatchId
        {
            get { return _batchId; }
            set { _batchId = value; }
        }

        /// <summary>
        /// AcctType, CardholderId and InvNum are scoped to AUTH alone, so they carry no mapping for
        /// RETURN or BALINQ.
        /// </summary>
        [Payment("PINDEBIT", "AUTH|", "TenderData", "/ppbcp:AcctType")]
        public AcctType AcctType
        {
            get { return _acctType; }
            set { _acctType = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TenderData", "/ppbcp:IndustryType")]
        public IndustryType IndustryType
        {
            get { return _industryType; }
            set { _industryType = value; }
        }

        [Payment("PINDEBIT", "AUTH|", "TenderData", "/ppbcp:CardholderId")]
        public string CardholderId
        {
            get { return _cardholderId; }
            set { _cardholderId = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TenderData", "/ppbcp:POSEntryMode")]
        public POSEntryMode POSEntryMode
        {
            get { return _posEntryMode; }
            set { _posEntryMode = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TenderData", "/ppbcp:CardData/ppbcp:CardType")]
        public TypeCardType CardType
        {
            get { return _cardType; }
            set { _cardType = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TenderData", "/ppbcp:CardData/ppbcp:PAN")]
        public string PAN
        {
            get { return _pan; }
            set { _pan = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TenderData", "/ppbcp:CardData/ppbcp:Expire")]
        public string Expiration
        {
            get { return _expiration; }
            set { _expiration = value; }
        }

        /// <summary>
        /// The property is named TransactionId, but its XPath and backing field use SocketTxnId, so
        /// code matching on the XML element name and code matching on the property name see
        /// different names.
        /// </summary>
        [Payment("PINDEBIT", "AUTH|RETURN|", "TxnData", "/ppbcp:SocketTxnId")]
        public string TransactionId
        {
            get { return _socketTxnId; }
            set { _socketTxnId = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TxnData", "/ppbcp:Amt")]
        public decimal Amt
        {
            get { return _amt; }
            set { _amt = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TxnData", "/ppbcp:CurrencyCode")]
        public TypeISOCurrencyCode_A3 CurrencyCode
        {
            get { return _currencycode; }
            set { _currencycode = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TxnData", "/ppbcp:ReqACI")]
        public ReqACI ReqACI
        {
            get { return _reqACI; }
            set { _reqACI = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TxnData", "/ppbcp:RetailData")]
        public RetailData RetailData
        {
            get { return _retailData; }
            set { _retailData = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData")]
        public RestaurantData RestaurantData
        {
            get { return _restaurantData; }
            set { _restaurantData = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TenderData", "/ppbcp:CardData/ppbcp:TrackData")]
        public string TrackData
        {
            get { return _trackData; }
            set { _trackData = value; }
        }

        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TxnData", "/ppbcp:Order/ppbcp:Id")]
        public string OrderId
        {
            get { return _orderId; }
            set { _orderId = value; }
        }

        /// <summary>
        /// KeySerialNum is scoped to AUTH and BALINQ but not RETURN.
        /// </summary>
        [Payment("PINDEBIT", "AUTH|BALINQ", "TenderData", "/ppbcp:KeySerialNum")]
        public string KeySerialNum
        {
            get { return _keySerialNum; }
            set { _keySerialNum = value; }
        }

        [Payment("PINDEBIT", "AUTH", "TxnData", "/ppbcp:InvNum")]
        public string InvNum
        {
            get { return _invoiceNum; }
            set { _invoiceNum = value; }
        }


        /// <summary>
        /// This is the only property mapped into the Addendum aggregate, under the txnadd prefix
        /// rather than ppbcp.
        /// </summary>
        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "Addendum", "/txnadd:UserCred/txnadd:UnencryptedData/txnadd:Token")]
        public string AUTHLogonToken
        {
            get { return _AUTHLogonToken; }
            set { _AUTHLogonToken = value; }
        }

        /// <summary>
        /// AUTHLogonTokenExpiresOn has no Payment attribute, so it carries no XPath, and the value
        /// is a plain string with no date parsing.
        /// </summary>
        public String AUTHLogonTokenExpiresOn
        {
            get { return _AUTHLogonTokenExpiresOn; }
            set { _AUTHLogonTokenExpiresOn = value; }
        }

        /// <summary> 
        /// Unstructured Reporting data attributes that will be provided in the reporting report 
        /// with this transaction.  
        /// Some example attributes are included: 
        ///     This can be used for such things as invoice 
        ///     numbers, or employee numbers. 
        /// </summary> 
        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TxnData", "/ppbcp:ReportingData")]
        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TxnData", "/ppbcp:ReportingData/ppbcp:Ref", Field = "Ref")]
        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TxnData", "/ppbcp:ReportingData/ppbcp:Desc", Field = "Desc")]
        [Payment("PINDEBIT", "AUTH|RETURN|BALINQ", "TxnData", "/ppbcp:ReportingData/ppbcp:Comment", Field = "Comment")]
        public ReportingData ReportingData
        {
            // Of the four attributes on ReportingData, the first maps the whole object to
            // /ppbcp:ReportingData. The other three map Ref, Desc and Comment, named through
            // Field, to child elements of the same names.
            get { return _reportingData; }
            set { _reportingData = value; }
        }

        public PINDEBITPaymentData()
        {
            //EmptyConstructor
        }
        /// <summary>
        /// Sets ten fields from its arguments and leaves the rest at their defaults, so
        /// IndustryType, AcctType, ReqACI, OrderId, InvNum, BatchId and the reporting, retail and
        /// restaurant data have to be set through properties afterwards when wanted.
        /// </summary>
        public PINDEBITPaymentData(POSEntryMode posEntryMode, TypeCardType cardType, string pan, string trackData,
                                    string expiration, string keySerialNum, string cardholderId, string socketTxnId, decimal amt, TypeISOCurrencyCode_A3 currencyCode)
        {
            // Debug.WriteLine is conditional on DEBUG, so this trace line is dropped from release
            // builds.
            Debug.WriteLine("PaymentData Constructor called");
            _posEntryMode = posEntryMode;
            _cardType = cardType;
            _pan = pan;
            _trackData = trackData;
            _expiration = expiration;
            _keySerialNum = keySerialNum;
            _cardholderId = cardholderId;
            _socketTxnId = socketTxnId;
            _amt = amt;
            _currencycode = currencyCode;      
        }
    }
}
