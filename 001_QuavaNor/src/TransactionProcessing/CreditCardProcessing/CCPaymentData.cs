/*
 * Holds the values of one credit card payment as plain fields behind get/set properties, with no
 * validation or logic of its own. Most properties carry one or more Payment attributes. Their
 * arguments give "CREDIT", a pipe-separated list of transaction kinds, a node name such as
 * TenderData, TxnData, CustomerData, ControlParams or Addendum, and a path beneath that node.
 * Grouped objects such as AVSData or RestaurantData add one attribute per child element, naming it
 * through Field. Values are filled either property by property after the parameterless
 * constructor, or all at once through the ten-argument constructor.
 */
using System;
using System.Xml.Serialization;
using System.Data.Common;
using QuavaNor.Common;
using PSCP = SecurePayments.Common.PropertyStringConverterPopulator;

using TenderDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.TenderData_TPasType;
using TxnData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.TxnData_TPasType;
using RetailData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.RetailData_TPasType;
using RestaurantData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.RestaurantData_TPasType;
using MOTOData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.MOTOData_TPasType;
using E_Data_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.EcommerceData_TPasType;
using AVSDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AVSData_TPasType;
using CustomerDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CustomerData_TPasType;
using ControlParamsNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.ControlParams_TPasType;
using ReportingDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.ReportingData_TPasType;
using Level2DataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.Level2Data_TPasType;
using AddendumNode = SecurePayments.Schema.Messaging.Service.PTLSDom.AddendumType;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
	/// <summary>
	/// The PaymentData class stores data relevant to the processing of a credit card payment.
	/// </summary>
	public class CCPaymentData : PaymentData
	{
		//member variables
		//	TxnData Node
		private IndustryType			_industryType				= IndustryType.NONE;
		/// <summary>
		/// Field initializers give each unset value a neutral default (NONE or UNSPECIFIED enums,
		/// empty strings, zero amounts), so a payment built with the parameterless constructor
		/// starts with no null in these fields.
		/// </summary>
		private POSEntryMode			_posEntryMode				= POSEntryMode.UNSPECIFIED;
		private TypeCardType			_cardType					= TypeCardType.NONE;
		private string					_pan						= "";
		private string					_trackData					= "";
		private string					_expiration					= "";
		private CVDataInd				_cvDataInd					= CVDataInd.NONE;
		private string					_cvData						= "";
		/// <summary>
		/// AVSData, MOTOData and EcommerceData start as new empty objects, so their members can be
		/// read and filled without a null check until a caller replaces them.
		/// </summary>
		private AVSData					_avsData					= new AVSData();
		private string					_socketTxnId				= "";
		private string					_orderId					= "";
		private decimal					_amt						= 0.00M;
		/// <summary>
		/// Currency defaults to USD; only the ten-argument constructor or the CurrencyCode setter
		/// changes it.
		/// </summary>
		private SecurePayments.Schema.Messaging.Service.PTLSDom.TypeISOCurrencyCode_A3						_currencycode				= 
			SecurePayments.Schema.Messaging.Service.PTLSDom.TypeISOCurrencyCode_A3.USD;
		/// <summary>
		/// DateTime.Now is read once, when the object is built, so the default transaction time is
		/// the local construction time, not the time the payment is sent; set TxnDateTime to change
		/// it.
		/// </summary>
		private DateTime				_txnDateTime				= DateTime.Now;
		private bool					_sigCaptured				= false;
		private ReqACI					_reqACI						= ReqACI.NO;
		private string					_employeeId					= "";

		//	CustomerData Node
		private PhoneType				_customerPhonetype			= PhoneType.UNSPECIFIED;

		//	xxxData Node
		private MOTOData				_motoData					= new MOTOData();
		private EcommerceData			_ecommerceData				= new EcommerceData();
		/// <summary>
		/// ReportingData starts null, unlike the MOTO and e-commerce objects, and so do the retail
		/// and restaurant objects declared further down; callers must check for null before reading
		/// their members.
		/// </summary>
		private ReportingData			_reportingData				= null;

		//	TxnResponseData Node
		private string					_ApprovalCode				= "";

		//	ControlParams Node
		private bool					_printInd					= false;

		// Customer email addr
		private string					_customerEmail				= "";
		// Customer phone
		private string					_customerPhone				= "";

		// Tokenized card number
		private string					_token						= "";

		//ADDENDUM ELEMENTS

		// logon token
		private string					_AUTHLogonToken				= "";
		/// <summary>
		/// Kept as a string, so no date parsing or expiry check happens here.
		/// </summary>
		private string					_AUTHLogonTokenExpiresOn	= "";

		public IndustryType IndustryType
		{
			get
			{
				return _industryType;
			}
			set
			{
				_industryType = value;
			}
		}

		/// <summary>
		/// The kinds list ends in a trailing pipe, as in every attribute in this file; the path
		/// under the named node here is /ppbcp:POSEntryMode.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:POSEntryMode")]
		public POSEntryMode POSEntryMode
		{
			get
			{
				return _posEntryMode;
			}
			set
			{
				_posEntryMode = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:CardData/ppbcp:CardType")]
		public TypeCardType CardType
		{
			get
			{
				return _cardType;
			}
			set
			{
				_cardType = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:CardData/ppbcp:CVDataInd")]
		public CVDataInd CVDataInd
		{
			get
			{
				return _cvDataInd;
			}
			set
			{
				_cvDataInd = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:CardData/ppbcp:CVData")]
		public string CVData
		{
			get
			{
				return _cvData;
			}
			set
			{
				_cvData = value;
			}
		}
		/// <summary>
		/// AVSData has one attribute for the whole /ppbcp:AVSData node, with no Field, plus one per
		/// child element (CardholderName, City, State, Country, PostalCode, Street, Phone) that
		/// names the child through Field. The same pattern of a parent-node attribute plus
		/// per-field attributes repeats for the retail, restaurant, MOTO, e-commerce and reporting
		/// objects below.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:CardholderName", Field = "CardholderName" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:City", Field = "City" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:State", Field = "State" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:Country", Field = "Country" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:PostalCode", Field = "PostalCode" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:Street", Field = "Street" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "CustomerData", "/ppbcp:AVSData/ppbcp:Phone" , Field = "Phone" )]
		public AVSData AVSData
		{
			get
			{			
				return _avsData;
			}
			set
			{
				_avsData = value;
			}
		}
		/// <summary>
		/// PAN, TrackData, CVData and Expiration are plain strings under TenderData/CardData and
		/// are neither masked nor checked for format here.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:CardData/ppbcp:PAN")]
		public string PAN
		{
			get
			{
				return _pan;
			}
			set
			{
				_pan = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:CardData/ppbcp:Expiration")]
		public string Expiration
		{
			get
			{
				return _expiration;
			}
			set
			{
				_expiration = value;
			}
		}
		/// <summary>
		/// ApprovalCode's attribute lists only AUTHONLY and AUTH, so unlike the card properties it
		/// is not tagged for RETURN or AVSONLY.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|", "TxnData", "/ppbcp:ApprovalCode")]
		public string ApprovalCode
		{
			get
			{
				return _ApprovalCode;
			}
			set
			{
				_ApprovalCode = value;
			}
		}
		/// <summary>
		/// The public name TransactionId maps to the SocketTxnId path; the value lives in
		/// _socketTxnId.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TxnData", "/ppbcp:SocketTxnId")]
		public string TransactionId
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
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TxnData", "/ppbcp:TxnDateTime")]
		public DateTime TxnDateTime
		{
			get
			{
				return _txnDateTime;
			}
			set
			{
				_txnDateTime = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Amt")]
		public decimal Amt
		{
			get
			{
				return _amt;
			}
			set
			{
				_amt = value;
			}
		}

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:CurrencyCode")]
		public SecurePayments.Schema.Messaging.Service.PTLSDom.TypeISOCurrencyCode_A3 CurrencyCode
		{
			get
			{
				return _currencycode;
			}
			set
			{
				_currencycode = value;
			}
		}
		/// <summary>
		/// The two attributes point one value at two paths and tell them apart by IndustryType:
		/// Retail goes to RetailData/ClerkId, Restaurant to RestaurantData/ServerId.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RetailData/ppbcp:ClerkId", IndustryType = "Retail" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:ServerId", IndustryType = "Restaurant" )]
		[Obsolete("This property is obsolete.  Set ID on either Retail object (ClerkId) or Restaurant object (ServerId).")]
		public string EmployeeId
		{
			// We're setting this simply because the original property passed the value to it's own encompassing class
			//   note that this field is not part of the BCP DOM
			get
			{				
				return _employeeId;
			}
			set
			{
				_employeeId = value;
			}
		}
		/// <summary>
		/// PrintInd, CustomerEmail, CustomerPhone and PhoneType carry IndustryType = "MOTO" in
		/// their attributes, while the card and amount properties name no industry.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:PrintInd", IndustryType = "MOTO" )]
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

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "CustomerData", "/ppbcp:CustEmail", IndustryType = "MOTO" )]
		public string CustomerEmail
		{
			get
			{
				return _customerEmail;
			}
			set
			{
				_customerEmail = value;
			}
		}

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "CustomerData", "/ppbcp:Phone", IndustryType = "MOTO" )]
		public string CustomerPhone
		{
			get
			{
				return _customerPhone;
			}
			set
			{
				_customerPhone = value;
			}
		}

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "CustomerData", "/ppbcp:PhoneType", IndustryType = "MOTO" )]
		public PhoneType PhoneType
		{
			get
			{				
				return _customerPhonetype;
			}
			set
			{
				_customerPhonetype = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:ReqACI")]
		public ReqACI ReqACI
		{
			get
			{				
				return _reqACI;
			}
			set
			{
				_reqACI = value;
			}
		}
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:SigCaptured" )]
		public bool SigCaptured
		{
			get 
			{
				return _sigCaptured;
			}
			set 
			{
				_sigCaptured = value;
			}
		}

		private RetailData _retailData;
	 
		/// <summary>
		/// RetailData's attributes list only AUTHONLY and AUTH, while RestaurantData's below also
		/// list RETURN.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|", "TxnData", "/ppbcp:RetailData/ppbcp:ShiftId", Field = "ShiftId" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|", "TxnData", "/ppbcp:RetailData/ppbcp:TipAmt", Field = "TipAmt" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|", "TxnData", "/ppbcp:RetailData/ppbcp:ClerkId" , Field = "ClerkId")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|", "TxnData", "/ppbcp:RetailData")]
		public RetailData RetailData
		{
			get
			{
				return _retailData;
			}
			set
			{
				_retailData = value;
			}
		}
		
		private RestaurantData _restaurantData;

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:TicketNum", Field="TicketNum" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:ServerId", Field="ServerId")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:ShiftId", Field = "ShiftId" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:TipAmt", Field="TipAmt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:AcquirerId", Field="AcquirerId")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:BatchId", Field="BatchId")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:FBAmt", Field="FBAmt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:RestaurantData/ppbcp:MiscAmt", Field="MiscAmt")]
		public RestaurantData RestaurantData
		{
			get
			{
				return _restaurantData;
			}
			set
			{
				_restaurantData = value;
			}
		}
		
		

		/// <summary>
		/// MOTOData and EcommerceData each map OrderNum, MerchSKU, ShipMethod and ShipToCountry,
		/// but each under its own node path, so the same field name lands in a different place
		/// depending on which object holds it.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MOTOData/ppbcp:OrderNum" , Field = "OrderNum")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MOTOData/ppbcp:MerchSKU" , Field = "MerchSKU")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MOTOData/ppbcp:ShipMethod" , Field = "ShipMethod")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MOTOData/ppbcp:ShipToCountry" , Field = "ShipToCountry")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MOTOData")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MOTOData/ppbcp:ClerkId", Field = "ClerkId" )]
		public MOTOData MOTOData
		{
			get
			{
				return _motoData;
			}
			set
			{
				_motoData = value;
			}
		}
		
		

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:MerchSKU" , Field = "MerchSKU")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:ShipToCountry" , Field = "ShipToCountry")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:GoodsInd" , Field = "GoodsInd")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:InternetTxnData", Field = "InternetTxnData" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:OrderNum" , Field = "OrderNum")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:PayTypeInd" , Field = "PayTypeInd")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:EcommerceData/ppbcp:ShipMethod" , Field = "ShipMethod")]
		public EcommerceData EcommerceData
		{
			get
			{
				return _ecommerceData;
			}
			set
			{
				_ecommerceData = value;
			}
		}

		/// <summary>
		/// Besides AVSData, ReportingData is the only grouped object here tagged for AVSONLY as
		/// well; because it defaults to null, a caller must assign an object before setting Ref,
		/// Comment or Desc.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TxnData", "/ppbcp:ReportingData" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TxnData", "/ppbcp:ReportingData/ppbcp:Ref", Field = "Ref" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TxnData", "/ppbcp:ReportingData/ppbcp:Comment", Field = "Comment" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TxnData", "/ppbcp:ReportingData/ppbcp:Desc", Field = "Desc" )]
		public ReportingData ReportingData
		{
			get
			{
				return _reportingData;
			}
			set
			{
				_reportingData = value;
			}
		}

		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "TenderData", "/ppbcp:CardData/ppbcp:TrackData")]
		public string TrackData
		{
			get
			{
				return _trackData;
			}
			set
			{
				_trackData = value;
			}
		}

		/// <summary>
		/// Token maps to CardDataToken, a TenderData path separate from CardData/PAN; nothing here
		/// clears one when the other is set, so both can hold values at once.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TenderData", "/ppbcp:CardDataToken")]
		public string Token
		{
			get
			{
				return _token;
			}
			set
			{
				_token = value;
			}
		}

		/// <summary>
		/// OrderId maps to /ppbcp:Order/ppbcp:Id under TxnData, apart from the OrderNum fields held
		/// in MOTOData and EcommerceData.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Order/ppbcp:Id")]
		public string OrderId
		{
			get
			{
				return _orderId;
			}
			set
			{
				_orderId = value;
			}
		}


		/// <summary>
		/// AUTHLogonToken is the only property mapped to the Addendum node, and its path uses the
		/// txnadd: prefix rather than ppbcp:.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|AVSONLY|", "Addendum", "/txnadd:UserCred/txnadd:UnencryptedData/txnadd:Token" )]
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

		/// <summary>
		/// Carries no Payment attribute, unlike AUTHLogonToken, so it is a plain value on the
		/// object with no node path.
		/// </summary>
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


		/// <summary>
		/// Leaves every field at its initializer; the base PaymentData constructor runs first.
		/// </summary>
		public CCPaymentData() : 
			base()
		{
		}

		/// <summary>
		/// Sets the ten card and amount fields directly, bypassing the property setters. Every
		/// other field keeps its initializer, so IndustryType stays NONE, TxnDateTime holds the
		/// construction time, and the reporting, retail and restaurant objects stay null. The base
		/// parameterless constructor still runs first, implicitly.
		/// </summary>
		public CCPaymentData ( POSEntryMode posEntryMode, 
								TypeCardType cardType, 
								string pan, 
								string trackData, 
								string expiration, 
								CVDataInd cvDataInd, 
								string cvData, 
								string socketTxnId, 
								decimal amt, 
								SecurePayments.Schema.Messaging.Service.PTLSDom.TypeISOCurrencyCode_A3 currencyCode ) 
		{ 
			_posEntryMode	= posEntryMode;
			_cardType		= cardType; 
			_pan			= pan; 
			_trackData		= trackData;  
			_expiration		= expiration; 
			_cvDataInd		= cvDataInd; 
			_cvData			= cvData; 
			_socketTxnId    = socketTxnId;
			_amt			= amt;
			_currencycode	= currencyCode;
		}
	}
}
