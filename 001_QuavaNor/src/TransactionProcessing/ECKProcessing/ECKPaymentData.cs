/*
 * Holds the request fields for electronic check operations (ACCTVAL, CHECK, BATCH, EVENTS,
 * QUERYTXN) as plain get/set properties on a PaymentData subclass. Most properties carry Payment
 * attributes that name the operations they belong to, a message section (TenderData, TxnData or
 * ControlParams) and a ppeck-prefixed element path. Compound values such as Name, Address and
 * PersonalInfo carry one attribute for their own element plus one per member, where Field names
 * the member whose value belongs at that child path. The setters do no checking or conversion and
 * store whatever they are given, including null.
 */
using System;
using System.Net;
using System.Net.Sockets;

using QuavaNor.Common;

using SecurePayments.SecurePaymentsAPI.Client;
using SecurePayments.Schema.Messaging.Security;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using Name = SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
	/// <summary>
	/// Payment data for electronic check transactions.
	/// </summary>
	public class ECKPaymentData : PaymentData
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public ECKPaymentData() {}

		#endregion

		#region Public Properties

		/// <summary>
		/// These fields have no initializer, so the strings and the Name, Address, ContactInfo,
		/// PersonalInfo and NetworkInfo objects start null until a caller assigns them. MICRFields
		/// and MICRLines below are created eagerly instead.
		/// </summary>
		private string _checkNumber;
		private string _invNum;
		private Name _name;
		private Address _address;
		private ContactInfo _contactInfo;
		private PersonalInfo _personalInfo;
		private NetworkInfo _networkInfo;
		
		private string _consumerId;
		private string _eventId;
		private string _batchDescription;

		/// <summary>
		/// Backs SearchByEventId, which has no Payment attribute, so no message path is attached to
		/// this flag here. It defaults to false.
		/// </summary>
		private bool _searchByEventId;

		/// <summary>
		/// ConsumerId and the consumer blocks after it are listed for both ACCTVAL and CHECK, under
		/// TenderData.
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerId")]
		public string ConsumerId
		{
			get { return _consumerId; }
			set { _consumerId = value; }
		}

		/// <summary>
		/// The first attribute targets the Name element itself. Each later one uses Field to pick a
		/// member of the Name object for its child path; for example, Field="LastName" pairs
		/// Name.LastName with .../Name/LastName. The obsolete LastName property below points at
		/// that same path.
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName", Field="FirstName")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:MiddleName", Field="MiddleName")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName", Field="LastName")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Suffix", Field="Suffix")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Prefix", Field="Prefix")]
		public Name Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Same pattern as Name: one attribute for the Address element, then one per member through
		/// Field, from Addr1 to CntryCode.
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1", Field="Addr1")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr2", Field="Addr2")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City", Field="City")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State", Field="State")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode", Field="PostalCode")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode", Field="CntryCode")]
		public Address Address
		{
			get { return _address; }
			set { _address = value; }
		}

		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone", Field="Telephone")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Email", Field="Email")]
		public ContactInfo ContactInfo
		{
			get { return _contactInfo; }
			set { _contactInfo = value; }
		}

		/// <summary>
		/// The last four entries go one level deeper, under DriversLicense, yet their Field values
		/// are plain member names such as State and Number. Address also uses Field="State", so
		/// only the path tells those two entries apart.
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DOB", Field="DOB")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Gender", Field="Gender")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:TaxId", Field="TaxId")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:SSN", Field="SSN")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Company", Field="Company")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:EmployeeIdNum", Field="EmployeeIdNum")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:GovernmentIdNum", Field="GovernmentIdNum")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:MilitaryIdNum", Field="MilitaryIdNum")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense", Field="DriversLicense")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:State", Field="State")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Number", Field="Number")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track1", Field="Track1")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track2", Field="Track2")]
		public PersonalInfo PersonalInfo
		{
			get { return _personalInfo; }
			set { _personalInfo = value; }
		}

		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo/ppeck:IPAddress", Field="IPAddress")]
		public NetworkInfo NetworkInfo
		{
			get { return _networkInfo; }
			set { _networkInfo = value; }
		}

		/// <summary>
		/// Empty by default instead of null, and mapped into TxnData rather than TenderData.
		/// </summary>
		private string _echoBack = "";
		[Payment("ECK", "ACCTVAL|CHECK", "TxnData", "/ppeck:EchoBack")]
		public string EchoBack
		{
			get { return _echoBack; }
			set { _echoBack = value; }
		}

		/// <summary>
		/// Created up front, so members can be set right after construction without a null check.
		/// Assigning the property replaces this instance. Its CheckNumber entry targets
		/// /ECheck/MICRFields/CheckNumber, which is a different element from the top-level
		/// CheckNumber property's /ECheck/CheckNumber.
		/// </summary>
		private MICRFields _MICRFields = new MICRFields();
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:ExtProcCode", Field="ExtProcCode")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:RoutingNumber", Field="RoutingNumber")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:OnUs", Field="OnUs")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:CheckNumber", Field="CheckNumber")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:AccountNumber", Field="AccountNumber")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:AuxOnUs", Field="AuxOnUs")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:ItemElementName", Field="ItemElementName")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:Item", Field="Item")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRFields/ppeck:CheckToken", Field="CheckToken")]
		public MICRFields MICRFields
		{
			get { return _MICRFields; }
			set { _MICRFields = value; }
		}

		/// <summary>
		/// Also created up front. Its Field entries map the MICR format, the raw and repaired line
		/// text, and the raw format.
		/// </summary>
		private MICRLines _MICRLines = new MICRLines();
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRLines")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRLines/ppeck:MICRFormat", Field="MICRFormat")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRLines/ppeck:RawMICRLine", Field="RawMICRLine")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRLines/ppeck:RepairedMICRLine", Field="RepairedMICRLine")]
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:MICRLines/ppeck:RawMICRFormat", Field="RawMICRFormat")]
		public MICRLines MICRLines
		{
			get { return _MICRLines; }
			set { _MICRLines = value; }
		}

		/// <summary>
		/// Check amount as a decimal. It is 0 until set and goes under ECheck/Amt in TenderData.
		/// </summary>
		private decimal _amt = 0;
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:Amt")]
		public decimal Amt
		{
			get { return _amt; }
			set { _amt = value; }
		}

		/// <summary>
		/// OwnerType and UseType together fill the AcctType element, so an untouched object
		/// describes a personal checking account.
		/// </summary>
		private OwnerType _ownerType = OwnerType.Personal;
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:AcctType/ppeck:OwnerType")]
		public OwnerType OwnerType
		{
			get { return _ownerType; }
			set { _ownerType = value; }
		}

		private UseType _useType = UseType.Checking;
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:AcctType/ppeck:UseType")]
		public UseType UseType
		{
			get { return _useType; }
			set { _useType = value; }
		}

		/// <summary>
		/// Writes to the same path as Name's FirstName Field entry, so a caller can fill that
		/// element either way. The Obsolete attribute makes the compiler warn wherever this
		/// property is used.
		/// </summary>
		private String _firstName = "";
		/// <summary>
		/// Property: To be obsolete
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName")]
		[Obsolete("This property is obsolete.  Set FirstName on the Name object")]
		public string FirstName
		{
			get { return _firstName; }
			set { _firstName = value; }
		}

		/// <summary>
		/// Overlaps with Name.LastName in the same way FirstName overlaps with Name.FirstName.
		/// </summary>
		private String _lastName = "";
		/// <summary>
		/// Property: To be obsolete
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName")]
		[Obsolete("This property is obsolete.  Set LastName on the Name object")]
		public string LastName
		{
			get { return _lastName; }
			set { _lastName = value; } 
		}

		/// <summary>
		/// Backs TransactionId, the only property listed for all of ACCTVAL, CHECK, BATCH, EVENTS
		/// and QUERYTXN.
		/// </summary>
		private String _socketTxnId = "";
		/// <summary>
		/// Property: Transaction ID
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK|BATCH|EVENTS|QUERYTXN", "TxnData", "/ppeck:SocketTxnId")]
		public string TransactionId
		{
			get { return _socketTxnId; }
			set { _socketTxnId = value; }
		}

		/// <summary>
		/// Backs EndDate even though it sits above StartDate. Both dates are set to DateTime.Today
		/// when the object is constructed, so the default range covers a single day; an object
		/// built at 15:00 holds midnight of that day in both.
		/// </summary>
		private DateTime _endDate = DateTime.Today;
		/// <summary>
		/// Property: Start date
		/// </summary>
		[Payment("ECK", "EVENTS|QUERYTXN", "TxnData", "/ppeck:DateRange/ppeck:StartDate")]
		public DateTime StartDate
		{
			get { return _startDate; }
			set { _startDate = value; }
		}

		/// <summary>
		/// Backs StartDate, declared below its property. Both dates are listed only for EVENTS and
		/// QUERYTXN.
		/// </summary>
		private DateTime _startDate = DateTime.Today;
		/// <summary>
		/// Property: End date
		/// </summary>
		[Payment("ECK", "EVENTS|QUERYTXN", "TxnData", "/ppeck:DateRange/ppeck:EndDate")]
		public DateTime EndDate
		{
			get { return _endDate; }
			set { _endDate = value; }
		}

		/// <summary>
		/// Property: Event Id
		/// </summary>
		[Payment("ECK", "EVENTS", "TxnData", "/ppeck:EventId")]
		public string EventId
		{
			// Listed for EVENTS alone; _eventId starts null.
			get { return _eventId; }
			set { _eventId = value; }
		}

		/// <summary>
		/// Defaults to CheckCntryCode.US until a caller sets another country.
		/// </summary>
		private CheckCntryCode _checkCntryCode = CheckCntryCode.US;
		/// <summary>
		/// Property: Check country code
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:CheckCntryCode")]
		public CheckCntryCode CheckCntryCode
		{
			get { return _checkCntryCode; }
			set { _checkCntryCode = value; }
		}

		/// <summary>
		/// Property: Search by Event Id
		/// </summary>
		public bool SearchByEventId
		{
			get { return _searchByEventId; }
			set { _searchByEventId = value; }
		}

		/// <summary>
		/// Property: Invoice number
		/// </summary>
		[Payment("ECK", "ACCTVAL", "TxnData", "/ppeck:InvNum")]
		public string InvoiceNumber
		{
			// Listed for ACCTVAL only, so unlike the consumer fields it is not tied to CHECK, and
			// it goes in TxnData.
			get { return _invNum; }
			set { _invNum = value; }
		}

		/// <summary>
		/// Property: Batch description
		/// </summary>
		[Payment("ECK", "BATCH", "TxnData", "/ppeck:BatchInfo/ppeck:Description")]
		public string BatchDescription
		{
			// Listed only for BATCH, and starts null.
			get { return _batchDescription; }
			set { _batchDescription = value; }
		}

		/// <summary>
		/// Property: Check number
		/// </summary>
		[Payment("ECK", "ACCTVAL|CHECK", "TenderData", "/ppeck:ECheck/ppeck:CheckNumber")]
		public string CheckNumber
		{
			// This top-level check number is separate from the CheckNumber member inside
			// MICRFields; each maps to its own element.
			get { return _checkNumber; }
			set { _checkNumber = value; }
		}
		/// <summary>
		/// The only property in the ControlParams section, listed for QUERYTXN alone. It starts
		/// false.
		/// </summary>
		private bool _sendImgViews = false;
		[Payment("ECK", "QUERYTXN", "ControlParams", "/ppeck:SendImgViews")]
		public bool SendImgViews
		{
			get { return _sendImgViews; }
			set { _sendImgViews = value; }
		}
		#endregion
	}
}
