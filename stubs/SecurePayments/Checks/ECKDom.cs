// Stand-in for the SecurePayments SDK: the electronic-checking records shared by ACH, ECK and RDC
// messages (consumer, account, check and MICR data, date ranges, batch summaries) and the answer
// the simulated host gives a check message.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom
{
    public enum SECCode { WEB, PPD, CCD, TEL }

    public enum CheckCntryCode { USA, US, CAN }

    public enum OwnerType { Personal, Business }

    /// <summary>The account's use; the names the controls offer in their account-type lists.</summary>
    public enum UseType { ECheck, Cash, Checking, Government, Null, Payroll, Savings, Travelers, TwoParty }

    /// <summary>Tells which element a receiver account number is sent as.</summary>
    public enum ItemChoiceType { Tag1 }

    /// <summary>Tells which element a MICR account number is sent as.</summary>
    public enum ItemChoiceType1 { Tag18, b }

    public class Name
    {
        public Name() { }

        public Name(string prefix, string firstName, string middleName, string lastName, string suffix)
        {
            Prefix = prefix;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            Suffix = suffix;
        }

        public string Prefix { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
    }

    public class Address
    {
        public Address() { }

        public Address(string addr1, string addr2, string city, string state, string postalCode, TypeISOCountryCode_A3 cntryCode)
        {
            Addr1 = addr1;
            Addr2 = addr2;
            City = city;
            State = state;
            PostalCode = postalCode;
            CntryCode = cntryCode;
        }

        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public TypeISOCountryCode_A3 CntryCode { get; set; }
    }

    public class ContactInfo
    {
        public ContactInfo() { }

        public ContactInfo(string telephone, string email)
        {
            Telephone = telephone;
            Email = email;
        }

        public string Telephone { get; set; }
        public string Email { get; set; }
    }

    public class PersonalInfo
    {
    }

    public class NetworkInfo
    {
    }

    public class ConsumerData
    {
        public Name Name { get; set; }
        public Address Address { get; set; }
        public ContactInfo ContactInfo { get; set; }
        public PersonalInfo PersonalInfo { get; set; }
        public NetworkInfo NetworkInfo { get; set; }
    }

    public class ConsumerInfo
    {
        public string ConsumerId { get; set; }
        public ConsumerData ConsumerData { get; set; }
    }

    public class CTypeAccountType
    {
        public CTypeAccountType() { }

        public CTypeAccountType(OwnerType ownerType, UseType useType)
        {
            OwnerType = ownerType;
            UseType = useType;
        }

        public OwnerType OwnerType { get; set; }
        public UseType UseType { get; set; }
    }

    /// <summary>The account a credit goes to (or an account validation names).</summary>
    public class ReceiverAcctInfo
    {
        public ReceiverAcctInfo() { }

        public ReceiverAcctInfo(string acctNum, ItemChoiceType itemElementName, string routingNum, CTypeAccountType acctType)
        {
            AcctNum = acctNum;
            RoutingNum = routingNum;
            AcctType = acctType;
        }

        public string RoutingNum { get; set; }
        public string AcctNum { get; set; }
        public CTypeAccountType AcctType { get; set; }
    }

    /// <summary>The fields of a check's MICR line.</summary>
    public class MICRFields
    {
        public MICRFields() { }

        public MICRFields(string routingNumber, string accountNumber, ItemChoiceType1 itemElementName, string auxOnUs, string epc, string transitField, string checkNumber)
        {
            RoutingNumber = routingNumber;
            AccountNumber = accountNumber;
            AuxOnUs = auxOnUs;
            CheckNumber = checkNumber;
        }

        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string CheckNumber { get; set; }
        public string OnUs { get; set; }
        public string AuxOnUs { get; set; }
    }

    public class CTypeBaseCheck
    {
        public CTypeBaseCheck() { }

        public CTypeBaseCheck(string checkNumber, string micrLine, MICRFields micrFields)
        {
            CheckNumber = checkNumber;
            MICRFields = micrFields;
        }

        public string CheckNumber { get; set; }
        public MICRFields MICRFields { get; set; }
    }

    /// <summary>The MICR font a raw MICR line was read in.</summary>
    public enum MICRCharacters { E13B, CMC7 }

    public class RawMICRFormat
    {
        [XmlElement("MICRCharacters", typeof(MICRCharacters))]
        public object Item { get; set; }

        [XmlIgnore]
        public MICRCharacters MICRCharacters
        {
            get { return (MICRCharacters)Item; }
            set { Item = value; }
        }
    }

    /// <summary>A check's MICR line as read, and its format.</summary>
    public class MICRLines
    {
        public string RawMICRLine { get; set; }
        public RawMICRFormat RawMICRFormat { get; set; }
    }

    public enum DocType { Personal, Business, False }

    public enum ImgFormatType { TIFF, JPEG, PNG, TIFFG4_CONT }

    public enum ImgCompressionType { None, Group4, NONE }

    public class CTypeImg
    {
        public ImgCompressionType CompressionType { get; set; }
        public DocType DocType { get; set; }
        public ImgFormatType FormatType { get; set; }
        public byte[] ImgData { get; set; }
        public int ImgSize { get; set; }
    }

    public class ImgViews
    {
        public CTypeImg Front { get; set; }
        public CTypeImg Back { get; set; }
    }

    /// <summary>The check of an ECK account validation or check.</summary>
    public class ECheck
    {
        public decimal Amt { get; set; }
        public CheckCntryCode CheckCntryCode { get; set; }
        public MICRFields MICRFields { get; set; }
        public MICRLines MICRLines { get; set; }
        public CTypeAccountType AcctType { get; set; }
        public string CheckNumber { get; set; }
        public Name Name { get; set; }
        public ConsumerInfo ConsumerInfo { get; set; }
        public ImgViews ImgViews { get; set; }

        /// <summary>The routing number of the MICR fields, or else the transit field of the raw MICR line.</summary>
        internal string RoutingNumber
        {
            get
            {
                if (MICRFields != null)
                    return MICRFields.RoutingNumber;
                return MICRLines == null ? null : System.Text.RegularExpressions.Regex.Match(MICRLines.RawMICRLine ?? "", "[0-9]{9}").Value;
            }
        }

        internal string AccountNumber
        {
            get { return MICRFields != null ? MICRFields.AccountNumber : MICRLines == null ? null : MICRLines.RawMICRLine; }
        }
    }

    public class CTypeDateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    /// <summary>The count and total of a batch's items.</summary>
    public class CTypeSummary
    {
        public int Cnt { get; set; }
        public decimal TotalAmt { get; set; }
    }

    public class BatchInfo
    {
        public DateTime SubmitDate { get; set; }
        public string Description { get; set; }
        public DateTime EffectiveDate { get; set; }
    }

    /// <summary>A transaction the host holds, as queries and events answer it.</summary>
    public class CheckRecord
    {
        public string TxnClass { get; set; }
        public string TxnType { get; set; }
        public string ProcTxnId { get; set; }
        public string SocketTxnId { get; set; }
        public decimal Amt { get; set; }
        public string TxnState { get; set; }
        public DateTime TxnDateTime { get; set; }

        internal CheckRecord Copy()
        {
            return (CheckRecord)MemberwiseClone();
        }
    }

    [XmlInclude(typeof(ElectronicChecking.ECKCHECKSuccessRespData)), XmlInclude(typeof(ElectronicChecking.ECKVOIDSuccessRespData)), XmlInclude(typeof(ElectronicChecking.ECKREVERSALSuccessRespData))]
    public class CheckSuccessRespData
    {
        public string ProcTxnId { get; set; }
        public string SocketTxnId { get; set; }
        public string ApprovalCode { get; set; }
        public string CheckToken { get; set; }
        public decimal Amt { get; set; }
        public string BatchId { get; set; }
        public CTypeSummary BatchSummary { get; set; }
        public List<CheckRecord> Txns { get; set; }
    }

    public class CheckErrorRespData
    {
        public string ProcTxnId { get; set; }
        public string SocketTxnId { get; set; }
    }

    /// <summary>The host's answer to a check message: success data when approved, error data otherwise.</summary>
    [XmlInclude(typeof(ElectronicChecking.ECKCheckResponse)), XmlInclude(typeof(ElectronicChecking.ECKVoidResponse)), XmlInclude(typeof(ElectronicChecking.ECKReversalResponse))]
    public class CheckResponse : ResponseBase
    {
        public string StatusCode { get; set; }
        public string StatusMsg { get; set; }
        public CheckSuccessRespData SuccessRespData { get; set; }
        public CheckErrorRespData ErrorRespData { get; set; }
    }
}
