/*
 * Holds the values for one ACH payment request in plain fields behind get/set properties, with no
 * logic beyond storing them. All properties except IsCredit and SearchByEventId carry Payment
 * attributes. Each attribute gives the string "ACH", a pipe-separated list of request types such
 * as CHECK or ACCTVAL, a section name (TenderData, CustomerData, ControlParams or TxnData) and a
 * path under the ppeck prefix. Where CheckType is set, it splits the paths between Debit and
 * Credit, and Field names a member of a composite value. The composite properties (Name, Address,
 * ContactInfo, PersonalInfo, NetworkInfo) and the obsolete string properties name many of the same
 * paths but keep separate backing fields, so a value set through one is not seen through the
 * other. Nothing here validates input or checks that properties agree with each other.
 */
using System;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using QuavaNor.Common;
using System.Xml.XPath;

namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// Derives from PaymentData and adds the ACH values. An instance built with the parameterless
    /// constructor holds only the field defaults below.
    /// </summary>
    public class ACHPaymentData : PaymentData
    {
        /// <summary>
        /// Direction flag with no attribute of its own. It defaults to false, so an instance is a
        /// debit until it is set.
        /// </summary>
        bool _isCredit = false;
        /// <summary>
        /// Defaults to WEB; the SECCode property maps it under ControlParams.
        /// </summary>
        SECCode _secCode = SECCode.WEB;
        /// <summary>
        /// These fields back the obsolete CustomerFirstName and CustomerLastName. They start as
        /// empty strings rather than null and are independent of the Name object.
        /// </summary>
        string _customerFirstName = "";
        string _customerLastName = "";
        /// <summary>
        /// These fields back the obsolete Address1, City, State and PostalCode properties. They
        /// start empty and never read from or write to the Address object.
        /// </summary>
        string _customerAddr1 = "";
        string _customerCity = "";
        string _customerState = "";
        string _customerPostalCode = "";
        /// <summary>
        /// This is the customer's address country for the obsolete CntryCode property. It is kept
        /// apart from the check's own country code on the next line, and both default to USA.
        /// </summary>
        TypeISOCountryCode_A3 _customerCntryCode = TypeISOCountryCode_A3.USA;
        CheckCntryCode _checkCntryCode = CheckCntryCode.USA;
        /// <summary>
        /// DateTime.Today is read as each instance is built, so the default is local midnight on
        /// the day of construction. An object built just before midnight and used after it still
        /// carries the earlier day.
        /// </summary>
        DateTime _effectiveDate = DateTime.Today;
        /// <summary>
        /// Starts empty, not null; neither the constructor nor the setter checks its format or
        /// length.
        /// </summary>
        string _routingNumber = "";
        string _accountNumber = "";
        string _socketCity = "";
        string _socketState = "";
        bool _recurringInd = false;
        /// <summary>
        /// Starts empty; only the ACCTVAL and debit paths map it.
        /// </summary>
        string _checkNumber = "";
        /// <summary>
        /// Defaults to Personal. The debit path maps it under ConsumerAcctType, while credit and
        /// ACCTVAL map it under ReceiverAcctInfo/AcctType.
        /// </summary>
        OwnerType _ownerType = OwnerType.Personal;
        /// <summary>
        /// Defaults to ECheck; it is mapped along the same three paths as the owner type.
        /// </summary>
        UseType _useType = UseType.ECheck;
        decimal _amount = 0;
        /// <summary>
        /// Starts empty and is never set by either constructor, so it stays empty until
        /// TransactionId is assigned.
        /// </summary>
        string _transactionId = "";
        /// <summary>
        /// Both range ends use the same default as the effective date, so StartDate equals EndDate
        /// until one of them is assigned.
        /// </summary>
        DateTime _endDate = DateTime.Today;
        DateTime _startDate = DateTime.Today;
        /// <summary>
        /// Unlike the other obsolete string fields, this one starts as null, and neither
        /// constructor sets it.
        /// </summary>
        string _telephone;
        /// <summary>
        /// The five composite values start null, and neither constructor creates them. A caller
        /// must assign an object before reading its members through these properties.
        /// </summary>
        Name _name;
        Address _address;
        ContactInfo _contactInfo;
        PersonalInfo _personalInfo;
        NetworkInfo _networkInfo;
        /// <summary>
        /// Stays null unless the full constructor or the ConsumerId setter supplies a value.
        /// </summary>
        string _consumerId;

        /// <summary>
        /// Null by default and mapped only for EVENTS requests.
        /// </summary>
        string _eventId;
        /// <summary>
        /// False by default; it has no Payment attribute.
        /// </summary>
        bool _searchByEventId;

        /// <summary>
        /// Leaves every field at its initializer: empty strings, USA for both country codes, WEB,
        /// Personal, ECheck and a zero amount. All three dates fall on the day of construction, and
        /// the composites, telephone, consumer id and event id are null.
        /// </summary>
        public ACHPaymentData()
        {
        }

        /// <summary>
        /// Copies sixteen arguments into fields with no checks, so a null string replaces its
        /// empty-string default. The names go to the obsolete name fields, not to a Name object,
        /// which stays null along with the other four composites. TransactionId, the date range,
        /// telephone and the obsolete address strings keep their defaults.
        /// </summary>
        public ACHPaymentData(bool isCredit, SECCode secCode, string CustomerFirstName, string CustomerLastName, CheckCntryCode checkCntryCode, DateTime effectiveDate,
            string routingNumber, string accountNumber, string socketCity, string socketState, string consumerId, bool recurringInd, string checkNumber, OwnerType ownerType, UseType useType, decimal amount)
        {
            // Field initializers have already run by this point, so each assignment here
            // overwrites a default such as false or WEB.
            _isCredit = isCredit;
            _secCode = secCode;
            _customerFirstName = CustomerFirstName;
            _customerLastName = CustomerLastName;
            _checkCntryCode = checkCntryCode;
            _effectiveDate = effectiveDate;
            _routingNumber = routingNumber;
            _accountNumber = accountNumber;
            _socketCity = socketCity;
            _socketState = socketState;
            // Here consumerId gets its value at construction; the parameterless constructor leaves
            // it null.
            _consumerId = consumerId;
            _recurringInd = recurringInd;
            _checkNumber = checkNumber;
            _ownerType = ownerType;
            _useType = useType;
            _amount = amount;
        }

        #region Namespace PPECK Elements

        #region _consumerInfo

        // these must appear in this order
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:MiddleName", CheckType = "Credit", Field = "MiddleName")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName", CheckType = "Credit", Field = "FirstName")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName", CheckType = "Credit", Field = "LastName")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Suffix", CheckType = "Credit", Field = "Suffix")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Prefix", Field = "Prefix")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName", Field = "FirstName")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:MiddleName", Field = "MiddleName")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName", Field = "LastName")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name", CheckType="Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Prefix", Field = "Prefix", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName", Field = "FirstName", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:MiddleName", Field = "MiddleName", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName", Field = "LastName", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Suffix", Field = "Suffix", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name", CheckType = "Credit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:Prefix", Field = "Prefix", CheckType = "Credit")]
        public Name Name
        {
            // The attributes form three groups. CHECK TenderData under Debit and under Credit each
            // cover the Name element plus Prefix, FirstName, MiddleName, LastName and Suffix.
            // ACCTVAL CustomerData, with no direction, covers Name plus Prefix, FirstName,
            // MiddleName and LastName. Field matches the last step of each path, and the entry for
            // the Name element itself has none.
            get { return _name; }
            // Stores the reference as given; null is accepted and is also the default.
            set { _name = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode", CheckType = "Credit", Field = "PostalCode")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode", CheckType = "Debit", Field = "CntryCode")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1", CheckType = "Credit", Field = "Addr1")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr2", CheckType = "Credit", Field = "Addr2")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City", CheckType = "Credit", Field = "City")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State", CheckType = "Credit", Field = "State")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode", CheckType = "Credit", Field = "CntryCode")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address", CheckType = "Credit")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1", Field = "Addr1")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr2", Field = "Addr2")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City", Field = "City")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State", Field = "State")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode", Field = "PostalCode")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode", Field = "CntryCode")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1", CheckType = "Debit", Field = "Addr1")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr2", CheckType = "Debit", Field = "Addr2")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City", CheckType = "Debit", Field = "City")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State", CheckType = "Debit", Field = "State")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode", CheckType = "Debit", Field = "PostalCode")]
        public Address Address
        {
            // Each of the three groups (CHECK Debit, CHECK Credit and ACCTVAL) lists the Address
            // element plus Addr1, Addr2, City, State, PostalCode and CntryCode, which makes seven
            // paths per group and twenty-one in all. The obsolete Address1, City, State,
            // PostalCode and CntryCode properties name the same leaf paths but read their own
            // fields.
            get { return _address; }
            // Replacing the object does not touch the obsolete address strings, and setting those
            // strings does not change this object.
            set { _address = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone", CheckType = "Credit", Field = "Telephone" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo", CheckType = "Credit")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Email", CheckType = "Credit", Field = "Email" )]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone", Field = "Telephone")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Email", Field = "Email")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone", CheckType = "Debit", Field = "Telephone")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Email", CheckType = "Debit", Field = "Email" )]
        public ContactInfo ContactInfo
        {
            // Each group (Debit, Credit and ACCTVAL) lists the ContactInfo element plus Telephone
            // and Email, nine paths in all. The obsolete Telephone property names the same
            // Telephone paths from its own field.
            get { return _contactInfo; }
            // Null by default; the reference is stored unchanged.
            set { _contactInfo = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Company", CheckType = "Debit", Field = "Company")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:MilitaryIdNum", Field = "MilitaryIdNum")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Gender", CheckType = "Debit", Field = "Gender")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DOB", CheckType = "Debit", Field = "DOB")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense", CheckType = "Debit", Field = "DriversLicense")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Number", CheckType = "Debit", Field = "Number" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:State", CheckType = "Debit", Field = "State" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track1", CheckType = "Debit", Field = "Track1" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track2", CheckType = "Debit", Field = "Track2" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:SSN", CheckType = "Debit", Field = "SSN")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:EmployeeIdNum", CheckType = "Debit", Field = "EmployeeIdNum")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:GovernmentIdNum", CheckType = "Debit", Field = "GovernmentIdNum" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:MilitaryIdNum", CheckType = "Debit", Field = "MilitaryIdNum" )]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:TaxId", CheckType = "Debit", Field = "TaxId")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo", CheckType = "Credit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Gender", CheckType = "Credit", Field = "Gender")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Company", CheckType = "Credit", Field = "Company")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DOB", CheckType = "Credit", Field = "DOB")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense", CheckType = "Credit", Field = "DriversLicense")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Number", CheckType = "Credit", Field = "Number")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:State", CheckType = "Credit", Field = "State")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track1", CheckType = "Credit", Field = "Track1")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track2", CheckType = "Credit", Field = "Track2")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:SSN", CheckType = "Credit", Field = "SSN")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:EmployeeIdNum", CheckType = "Credit", Field = "EmployeeIdNum")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:GovernmentIdNum", CheckType = "Credit", Field = "GovernmentIdNum")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:MilitaryIdNum", CheckType = "Credit", Field = "MilitaryIdNum")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:TaxId", CheckType = "Credit", Field = "TaxId")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:TaxId", Field = "TaxId")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo", CheckType = "Debit")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Gender", Field = "Gender")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:Company", Field = "Company")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DOB", Field = "DOB")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense", Field = "DriversLicense")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Number", Field = "Number")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:State", Field = "State")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track1", Field = "Track1")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:DriversLicense/ppeck:Track2", Field = "Track2")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:SSN", Field = "SSN")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:EmployeeIdNum", Field = "EmployeeIdNum")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:PersonalInfo/ppeck:GovernmentIdNum", Field = "GovernmentIdNum")]
        public PersonalInfo PersonalInfo
        {
            // Each of the three groups has fourteen paths: the PersonalInfo element, then Company,
            // Gender, DOB, DriversLicense with its children Number, State, Track1 and Track2, then
            // SSN, EmployeeIdNum, GovernmentIdNum, MilitaryIdNum and TaxId. The PersonalInfo entry
            // has no Field, but DriversLicense carries one even though four paths sit below it.
            // Field "State" here is the same name used under Address, so only the path tells them
            // apart.
            get { return _personalInfo; }
            // Null by default; the reference is stored unchanged.
            set { _personalInfo = value; }
        }

        // these must appear in this order
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo/ppeck:IPAddress", Field = "IPAddress")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo", CheckType = "Credit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo/ppeck:IPAddress", CheckType = "Credit", Field = "IPAddress")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo/ppeck:IPAddress", CheckType = "Debit", Field = "IPAddress")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:NetworkInfo", CheckType="Debit")]
        public NetworkInfo NetworkInfo
        {
            // Each group (Debit, Credit and ACCTVAL) names the NetworkInfo element and its
            // IPAddress child, six paths in all.
            get { return _networkInfo; }
            set { _networkInfo = value; }
        }
        #endregion

        public bool IsCredit
        {
            // No Payment attribute sits on this property. The Debit/Credit split in the attributes
            // is expressed through CheckType, not through this flag.
            get { return _isCredit; }
            set { _isCredit = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK|BATCH|", "ControlParams", @"/ppeck:SECCode")]
        public SECCode SECCode
        {
            // The single attribute has no CheckType and lists both CHECK and BATCH. The same
            // ControlParams path therefore serves a debit and a credit alike.
            get { return _secCode; }
            set { _secCode = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName", CheckType = "Debit")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName", CheckType = "Credit")]
        [System.Obsolete("This property is obsolete.  Set FirstName on the Name object")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:FirstName")]
        public string CustomerFirstName 
        {
            // Obsolete: referencing this property gives callers a compiler warning pointing to
            // Name. Its paths repeat the FirstName entries on Name for Debit, Credit and ACCTVAL,
            // but without Field, since the value is the string itself, and it reads a separate
            // field.
            get { return _customerFirstName; }
            set { _customerFirstName = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName", CheckType = "Credit")]
        [System.Obsolete("This property is obsolete.  Set LastName on the Name object")]
        [Payment("ACH", "ACCTVAL|", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName")]
        [Payment("ACH", "CHECK|", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Name/ppeck:LastName", CheckType = "Debit")]
        public string CustomerLastName 
        {
            // Obsolete like CustomerFirstName. It repeats the three LastName paths on Name from
            // its own field, so setting Name.LastName leaves this value unchanged.
            get { return _customerLastName; }
            set { _customerLastName = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:CheckCntryCode", CheckType = "Credit")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:CheckCntryCode", CheckType = "Debit")]
        public CheckCntryCode CheckCntryCode 
        {
            // There is one TenderData path per direction and no ACCTVAL entry. This code is
            // independent of the customer's CntryCode, so the two can differ.
            get { return _checkCntryCode; }
            set { _checkCntryCode = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:EffectiveDate", CheckType = "Debit")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:EffectiveDate", CheckType = "Credit")]
        public DateTime EffectiveDate 
        {
            // Mapped only for CHECK, under Debit or Credit. An unset value sends the day the
            // object was constructed.
            get { return _effectiveDate; }
            set { _effectiveDate = value; }
        }

        // these must appear in this order
        [Payment("ACH", "ACCTVAL", "TenderData", "/ppeck:ReceiverAcctInfo/ppeck:RoutingNum")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:ReceiverAcctInfo/ppeck:RoutingNum", CheckType = "Credit")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:Check/ppeck:MICRFields/ppeck:RoutingNumber", CheckType = "Debit")]
        public string RoutingNumber 
        {
            // The debit path places the value in Check/MICRFields under the element name
            // RoutingNumber. Credit and ACCTVAL use ReceiverAcctInfo with the element name
            // RoutingNum.
            get { return _routingNumber; }
            set { _routingNumber = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:Check/ppeck:MICRFields/ppeck:AccountNumber", CheckType = "Debit")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:ReceiverAcctInfo/ppeck:AcctNum", CheckType = "Credit")]
        [Payment("ACH", "ACCTVAL", "TenderData", "/ppeck:ReceiverAcctInfo/ppeck:AcctNum")]
        public string AccountNumber 
        {
            // A credit and ACCTVAL write ReceiverAcctInfo/AcctNum, while a debit writes
            // Check/MICRFields/AccountNumber.
            get { return _accountNumber; }
            // Any string is accepted, including null, which replaces the empty default.
            set { _accountNumber = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerId", CheckType = "Debit")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerId", CheckType = "Credit")]
        public string ConsumerId 
        {
            // Both directions map this to ConsumerInfo/ConsumerId. The default is null, not empty,
            // so an unset id differs from the empty strings used elsewhere.
            get { return _consumerId; }
            set { _consumerId = value; }
        }

        // these must appear in this order
        [Payment("ACH", "ACCTVAL", "TenderData", "/ppeck:CheckNumber")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:Check/ppeck:CheckNumber", CheckType = "Debit")]
        public string CheckNumber 
        {
            // ACCTVAL maps this to a top-level CheckNumber in TenderData, while a debit nests it
            // under Check. No credit path exists for it.
            get { return _checkNumber; }
            set { _checkNumber = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:ConsumerAcctType/ppeck:OwnerType", CheckType = "Debit")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:ReceiverAcctInfo/ppeck:AcctType/ppeck:OwnerType", CheckType = "Credit")]
        [Payment("ACH", "ACCTVAL", "TenderData", "/ppeck:ReceiverAcctInfo/ppeck:AcctType/ppeck:OwnerType")]
        public OwnerType OwnerType 
        {
            // The enum is stored as given; the three attributes differ only in where AcctType or
            // ConsumerAcctType sits.
            get { return _ownerType; }
            set { _ownerType = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:ConsumerAcctType/ppeck:UseType", CheckType = "Debit")]
        [Payment("ACH", "ACCTVAL", "TenderData", "/ppeck:ReceiverAcctInfo/ppeck:AcctType/ppeck:UseType")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:ReceiverAcctInfo/ppeck:AcctType/ppeck:UseType", CheckType = "Credit")]
        public UseType UseType 
        {
            // Follows the same path layout as OwnerType: the debit path uses ConsumerAcctType,
            // while credit and ACCTVAL use ReceiverAcctInfo/AcctType.
            get { return _useType; }
            set { _useType = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Credit/ppeck:Amt", CheckType = "Credit")]
        [Payment("ACH", "ACCTVAL", "TxnData", "/ppeck:Amt")]
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:Amt", CheckType = "Debit")]
        public decimal Amount 
        {
            // ACCTVAL puts the amount directly in TxnData, while a check puts it in
            // TenderData under Debit or Credit by direction. The default 0 is sent as is when the
            // amount is never set.
            get { return _amount; }
            // The setter accepts any decimal, including zero and negative values, and does no
            // rounding.
            set { _amount = value; }
        }

        // these must appear in this order
        [Payment("ACH", "ACCTVAL|CHECK|BATCH|EVENTS|QUERYTXN", "TxnData", "/ppeck:SocketTxnId")]
        public string TransactionId
        {
            // The type list splits on pipes into five names: ACCTVAL, CHECK, BATCH, EVENTS and
            // QUERYTXN. This is the only property here whose attribute lists all five.
            get { return _transactionId; }
            set { _transactionId = value; }
        }

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", "/ppeck:Debit/ppeck:RecurringInd", CheckType = "Debit")]
        public bool RecurringInd 
        {
            // Mapped only for a debit. As a bool it always has a value, false unless set.
            get { return _recurringInd; }
            set { _recurringInd = value; }
        }

        // these must appear in this order
        [Payment("ACH", "EVENTS" + "|QUERYTXN", "TxnData", "/ppeck:DateRange/ppeck:StartDate")]
        public DateTime StartDate 
        {
            // "EVENTS" + "|QUERYTXN" is a constant expression joined at compile time into
            // "EVENTS|QUERYTXN", which an attribute argument requires. Both range ends sit under
            // TxnData/DateRange.
            get { return _startDate; }
            set { _startDate = value; }
        }
        
        // these must appear in this order
        [Payment("ACH", "EVENTS" + "|QUERYTXN", "TxnData", "/ppeck:DateRange/ppeck:EndDate")]
        public DateTime EndDate 
        {
            // Nothing checks EndDate against StartDate. For example, moving StartDate a week ahead
            // while EndDate keeps its default leaves the end a week before the start.
            get { return _endDate; }
            set { _endDate = value; }
        }

        // these must appear in this order
        [Payment("ACH", "EVENTS", "TxnData", "/ppeck:EventId")]
        public string EventId 
        {
            // Mapped only for EVENTS requests; null until it is set.
            get { return _eventId; }
            set { _eventId = value; }
        }

        public bool SearchByEventId
        {
            // This flag has no Payment attribute and defaults to false.
            get { return _searchByEventId; }
            set { _searchByEventId = value; }
        }
        #region obsolete properties/Express Lane 1.x properties

        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1", CheckType = "Credit")]
        [Obsolete("This property is obsolete.  Set Address1 on the Address object")]
        [Payment("ACH", "ACCTVAL", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:Addr1", CheckType="Debit")]
        public string Address1 
        {
            // Obsolete; it stores into its own field. Its paths repeat the Addr1 entries on the
            // Address object, written here as "CHECK" and "ACCTVAL" without a trailing pipe.
            get { return _customerAddr1; }
            set { _customerAddr1 = value; }
        }

        // these must appear in this order
        [Payment("ACH", "ACCTVAL", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City", CheckType="Debit")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:City", CheckType = "Credit")]
        [Obsolete("This property is obsolete.  Set City on the Address object")]
        public string City 
        {
            // Obsolete; it repeats the three City paths on Address from a separate field that
            // starts empty.
            get { return _customerCity; }
            set { _customerCity = value; }
        }
        
        // these must appear in this order
        [Payment("ACH", "ACCTVAL", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State", CheckType="Debit")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:State", CheckType = "Credit")]
        [Obsolete("This property is obsolete.  Set State on the Address object")]
        public string State 
        {
            // Its paths end in Address/State, not in the driver's license State under
            // PersonalInfo.
            get { return _customerState; }
            set { _customerState = value; }
        }
        
        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode", CheckType = "Debit")]
        [Payment("ACH", "ACCTVAL", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:PostalCode", CheckType = "Credit")]
        [Obsolete("This property is obsolete.  Set PostalCode on the Address object")]
        public string PostalCode 
        {
            // Obsolete; it repeats the three PostalCode paths on Address from its own field.
            get { return _customerPostalCode; }
            set { _customerPostalCode = value; }
        }
        
        // these must appear in this order
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode", CheckType = "Debit")]
        [Payment("ACH", "ACCTVAL", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:Address/ppeck:CntryCode", CheckType = "Credit")]
        [Obsolete("This property is obsolete.  Set CntryCode on the Address object")]
        public TypeISOCountryCode_A3 CntryCode 
        {
            // This enum defaults to USA and is the customer's country, distinct from
            // CheckCntryCode.
            get { return _customerCntryCode; }
            set { _customerCntryCode = value; }
        }

        // these must appear in this order
        [Payment("ACH", "ACCTVAL", "CustomerData", @"/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Credit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone", CheckType = "Credit")]
        [Obsolete("This property is obsolete.  Set Telephone on the ContactInfo object")]
        [Payment("ACH", "CHECK", "TenderData", @"/ppeck:Debit/ppeck:ConsumerInfo/ppeck:ConsumerData/ppeck:ContactInfo/ppeck:Telephone", CheckType = "Debit")]
        public string Telephone
        {
            // Obsolete; it repeats the three Telephone paths on ContactInfo. Its field defaults to
            // null, unlike the other obsolete strings.
            get { return _telephone; }
            set { _telephone = value; }
        }
        #endregion
        #endregion
    }
}
