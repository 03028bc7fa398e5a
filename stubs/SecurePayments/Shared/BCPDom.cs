// Stand-in for the SecurePayments SDK: the bankcard schema (BCPDom) that credit card and PIN debit
// requests are built from. Element classes derive from their schema type (Xxx_TPasType); a
// choice of industry data sits in TxnData.Item.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Schema.Messaging.Service.BankCard.BCPDom
{
    public enum IndustryType { Unspecified, NONE = Unspecified, NOT_SET = Unspecified, Retail, RETAIL = Retail, Restaurant, RESTAURANT = Restaurant, Moto, MOTO = Moto, Ecommerce, ECOMMERCE = Ecommerce, Mail, Tax, DIRECTMARKET }

    public enum POSEntryMode { NotSpecified, UNSPECIFIED = NotSpecified, NOT_SET = NotSpecified, UNKNOWN, TRACK_DATA }

    /// <summary>The card types the BIN table names.</summary>
    public enum TypeCardType { NONE, UNKNOWN = NONE, CREDIT, DEBIT }

    public enum CVDataInd { NoCVDataPresent, NONE = NoCVDataPresent, NO_DATA = NoCVDataPresent, CVDATAPROVIDED }

    public enum PhoneType { Unspecified, UNSPECIFIED = Unspecified }

    public enum ReqACI { NO, NOT_PRESENT_USED }

    public enum CustPresentFlag { Present, PRESENT = Present, TelephoneOrder, Ecommerce, RecurringPayment }

    public enum TypeTxnCode { Normal, Authorization = Normal, Store_And_Forward, Auth, AUTH = Auth, AVS_only, Return, RETURN = Return, BR, BALINQ }

    public enum AdviceReq { NotSet, No_Payment_Processor_Involvement }

    public enum PayTypeInd { NotSet }

    public enum BillPayInd { NotPayment, UNSPECIFIED = NotPayment, Yes, LastRecurringTxn }

    public enum ChargeType { NotSet, Tax, MailOrder }

    public enum ConfStatus { PINBlockPresent, PINBlockVerifiedByTerminalDRBValidated }

    public enum ExistingDebt { NoDebt, NONE = NoDebt }

    public enum Interval { NONE }

    public enum CVResult { Not_processed, Match, No_match, No_code_present, Should_have_been_present, Issuer_not_certified, Invalid, No_response, Not_applicable }

    public enum AddrResult { Address_not_included_not_checked, Match, No_match, Bad_format, Issuer_not_certified, No_response, Unavailable_not_verified }

    public enum PostalCodeResult { Address_data_not_included, Match, No_match, Bad_format, Issuer_not_certified, No_response, Unavailable_not_verified }

    public class MerchantData_TPasType
    {
        public IndustryType IndustryType { get; set; }
        public string MerchId { get; set; }
        public string MerchName { get; set; }
        public CTypeAddress MerchAddress { get; set; }
        public string MerchPhone { get; set; }
        public string CustServicePhone { get; set; }
        public string CustServiceInternet { get; set; }
        public string MerchLocation { get; set; }
        public string MerchTaxId { get; set; }
        public string MerchType { get; set; }
        public string StoreId { get; set; }
        public string SIC { get; set; }
        public string AcquirerBIN { get; set; }
        public string AgentBank { get; set; }
        public string AgentChain { get; set; }
        public string ClientNum { get; set; }
        public string QualCodes { get; set; }
        public string ReimbAttribute { get; set; }
        public string SocketId { get; set; }
        public string SocketNum { get; set; }
        public string LangInd { get; set; }
        public string TimeZoneDifferential { get; set; }
        public TypeISOCountryCode_A3 CntryCode { get; set; }
        public TypeISOCurrencyCode_A3 CurrencyCode { get; set; }

        internal void CopyFrom(MerchantData_TPasType other)
        {
            foreach (System.Reflection.PropertyInfo property in typeof(MerchantData_TPasType).GetProperties())
                property.SetValue(this, property.GetValue(other));
        }

        /// <summary>Takes the common configuration data saved for new requests of the class and type.</summary>
        internal void CopySaved(Framework.Configuration.Settings settings, string txnClass, string txnType)
        {
            foreach (System.Reflection.PropertyInfo property in typeof(MerchantData_TPasType).GetProperties())
            {
                string value = settings.GetSavedValue(txnClass, txnType, property.Name);
                if (property.PropertyType == typeof(string) && value != null)
                    property.SetValue(this, value);
                else if (property.PropertyType.IsEnum && !string.IsNullOrEmpty(value))
                    property.SetValue(this, System.Enum.Parse(property.PropertyType, value, true));
            }
        }
    }

    public class ControlParams_TPasType
    {
        public bool PrintInd { get; set; }
    }

    public class TenderData_TPasType
    {
        public POSEntryMode POSEntryMode { get; set; }
        public string CardDataToken { get; set; }
        public CardData CardData { get; set; }
    }

    public class CardData
    {
        public CardData() { }

        public CardData(TypeCardType cardType, string cardholderName, string trackData, string pan, string expire, CVDataInd cvDataInd, bool cvDataIndSpecified, string cvData)
        {
            CardType = cardType;
            CardholderName = cardholderName;
            TrackData = trackData;
            PAN = pan;
            Expire = expire;
            CVDataInd = cvDataInd;
            CVDataIndSpecified = cvDataIndSpecified;
            CVData = cvData;
        }

        public TypeCardType CardType { get; set; }
        public string CardholderName { get; set; }
        public string TrackData { get; set; }
        public string PAN { get; set; }
        [XmlElement("Expiration")]
        public string Expire { get; set; }
        public CVDataInd CVDataInd { get; set; }
        public bool CVDataIndSpecified { get; set; }
        public string CVData { get; set; }
    }

    public class CustomerData_TPasType
    {
        public AVSData AVSData { get; set; }
        public string CustEmail { get; set; }
        public string Phone { get; set; }
        public PhoneType PhoneType { get; set; }
    }

    public class AVSData_TPasType
    {
        public string CardholderName { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
    }

    public class AVSData : AVSData_TPasType
    {
        public AVSData() { }

        public AVSData(string cardholderName, string street, string city, string state, string postalCode, string country, string phone)
        {
            CardholderName = cardholderName;
            Street = street;
            City = city;
            State = state;
            PostalCode = postalCode;
            Country = country;
            Phone = phone;
        }
    }

    public class CommonTxnData
    {
        public TypeTxnCode TxnCode { get; set; }
    }

    public class TxnData_TPasType : CommonTxnData
    {
        public long SeqNum { get; set; }
        public string SocketTxnId { get; set; }
        public string TargetTxnId { get; set; }
        public Order Order { get; set; }
        public string ApprovalCode { get; set; }
        public AdviceReq AdviceReq { get; set; }
        public DateTime TxnDateTime { get; set; }
        public decimal Amt { get; set; }
        public TypeISOCurrencyCode_A3 CurrencyCode { get; set; }
        public ReqACI ReqACI { get; set; }
        public bool SigCaptured { get; set; }
        public CustPresentFlag CustPresentFlag { get; set; }
        public bool MultiPartialCaptureInd { get; set; }
        public BillPayInd BillPayInd { get; set; }
        public int MultiClearSeqCnt { get; set; }
        public int MultiClearSeqNum { get; set; }
        public ExistingDebt ExistingDebt { get; set; }
        public ConfStatus ConfStatus { get; set; }
        public bool ConfStatusSpecified { get; set; }
        public string PromotionCodes { get; set; }
        public Level2Data Level2Data { get; set; }
        public ReportingData ReportingData { get; set; }

        /// <summary>The industry data sent: one of RetailData, RestaurantData, MOTOData, EcommerceData.</summary>
        [XmlElement("RetailData", typeof(RetailData))]
        [XmlElement("RestaurantData", typeof(RestaurantData))]
        [XmlElement("MOTOData", typeof(MOTOData))]
        [XmlElement("EcommerceData", typeof(EcommerceData))]
        public object Item { get; set; }

        [XmlIgnore]
        public RetailData RetailData { get { return Item as RetailData; } set { Item = value; } }

        [XmlIgnore]
        public RestaurantData RestaurantData { get { return Item as RestaurantData; } set { Item = value; } }

        [XmlIgnore]
        public MOTOData MOTOData { get { return Item as MOTOData; } set { Item = value; } }

        [XmlIgnore]
        public EcommerceData EcommerceData { get { return Item as EcommerceData; } set { Item = value; } }
    }

    public class Order
    {
        public Order() { }

        public Order(string id, bool followUp)
        {
            Id = id;
            FollowUp = followUp;
        }

        public string Id { get; set; }
        public bool FollowUp { get; set; }
    }

    public class RetailData_TPasType
    {
        public string ClerkId { get; set; }
        public string ShiftId { get; set; }
        public decimal TipAmt { get; set; }
        public bool TipAmtSpecified { get; set; }
    }

    public class RetailData : RetailData_TPasType
    {
        public RetailData() { }

        public RetailData(string clerkId, string shiftId, decimal tipAmt, bool tipAmtSpecified)
        {
            ClerkId = clerkId;
            ShiftId = shiftId;
            TipAmt = tipAmt;
            TipAmtSpecified = tipAmtSpecified;
        }
    }

    public class RestaurantData_TPasType
    {
        public string ServerId { get; set; }
        public string BatchId { get; set; }
        public string AcquirerId { get; set; }
        public decimal TipAmt { get; set; }
    }

    public class RestaurantData : RestaurantData_TPasType
    {
    }

    public class MOTOData_TPasType
    {
        public string OrderNum { get; set; }
    }

    public class MOTOData : MOTOData_TPasType
    {
    }

    public class EcommerceData_TPasType
    {
        public string OrderNum { get; set; }
        public PayTypeInd PayTypeInd { get; set; }
    }

    public class EcommerceData : EcommerceData_TPasType
    {
    }

    public class ReportingData_TPasType
    {
        public string Comment { get; set; }
        public string Desc { get; set; }
        public string Ref { get; set; }
    }

    public class ReportingData : ReportingData_TPasType
    {
        public ReportingData() { }

        public ReportingData(string comment, string desc, string reference)
        {
            Comment = comment;
            Desc = desc;
            Ref = reference;
        }
    }

    public class Level2Data_TPasType
    {
        public decimal BaseAmt { get; set; }
        public string CommodityCode { get; set; }
        public string CompanyName { get; set; }
        public string CustCode { get; set; }
        public TypeISOCountryCode_A3 DestinationCntryCode { get; set; }
        public string DestinationPostal { get; set; }
        public string Desc { get; set; }
        public decimal DutyAmt { get; set; }
        public decimal FreightAmt { get; set; }
        public decimal MiscHandlingAmt { get; set; }
        public DateTime OrderDate { get; set; }
        public string OrderNum { get; set; }
        public string RequesterName { get; set; }
        public string ShipFromPostalCode { get; set; }
        public string ShipmentId { get; set; }
        public TaxExempt TaxExempt { get; set; }
        public Tax Tax { get; set; }
    }

    public class Level2Data : Level2Data_TPasType
    {
    }

    public class TaxExempt
    {
        public bool TaxExemptInd { get; set; }
        public string TaxExemptNum { get; set; }
    }

    public class Tax
    {
        public decimal Amt { get; set; }
        public decimal Rate { get; set; }
        public string InvNum { get; set; }
        public List<ItemizedTax> ItemizedTaxes { get; set; }
    }

    public class ItemizedTax
    {
    }

    public class InstallmentConfig
    {
        public decimal DownPayment { get; set; }
        public InstallmentConfigInstallments Installments { get; set; }
        public Interval Interval { get; set; }
        public int Period { get; set; }
        public DateTime StartDate { get; set; }
    }

    public class InstallmentConfigInstallments
    {
        public InstallmentConfigInstallments() { }

        public InstallmentConfigInstallments(decimal amt, int cnt)
        {
            Amt = amt;
            Cnt = cnt;
        }

        public decimal Amt { get; set; }
        public int Cnt { get; set; }
    }

    public class AVSResult
    {
        /// <summary>The one-letter code of both results: Y both match, A address only, Z postal code only, N neither.</summary>
        public string ActualResult { get; set; }
        public AddrResult AddrResult { get; set; }
        public PostalCodeResult PostalCodeResult { get; set; }
    }
}
