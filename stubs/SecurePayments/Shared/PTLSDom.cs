// Stand-in for the SecurePayments SDK: the platform-wide schema types (currency and country codes,
// how a follow-up names the transaction it refers to, the addendum that carries user credentials).
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;

namespace SecurePayments.Schema.Messaging.Service.PTLSDom
{
    public enum TypeISOCurrencyCode_A3 { USD }

    public enum TypeISOCountryCode_A3 { USA }

    /// <summary>Which id a follow-up carries as its target (the names differ by service).</summary>
    public enum TypeTxnIdSupport
    {
        Undefined, None, Unsupported, NotSupported, NoSocketTransactionId, UseProcTxnId, MerchantTxnId, SocketTxnId, SocketOnly, IppfId, ProcTxnId, ProcId, BothAccepted, BothMustMatch,
        NOT_SUPPORTED = None, ALTERNATIVE = UseProcTxnId, REQUIRED
    }

    public class CTypeAddress
    {
        public CTypeAddress() { }

        public CTypeAddress(string street1, string street2, string city, string stateProv, string postalCode, TypeISOCountryCode_A3 cntryCode)
        {
            Street1 = street1;
            Street2 = street2;
            City = city;
            StateProv = stateProv;
            PostalCode = postalCode;
            CntryCode = cntryCode;
        }

        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string StateProv { get; set; }
        public string PostalCode { get; set; }
        public TypeISOCountryCode_A3 CntryCode { get; set; }
    }

    public class AddendumType
    {
        public UserCred UserCred { get; set; }
    }
}

namespace SecurePayments.Schema.Messaging.Service.TxnBodyAddenda
{
    public class Addendum : PTLSDom.AddendumType
    {
        public System.Collections.Generic.List<string> AddtlDataColl { get; set; }
        public System.Collections.Generic.List<string> Imgs { get; set; }
        public System.Collections.Generic.List<string> Msgs { get; set; }
    }

    public class UserCred
    {
        public UserCredUnencryptedData1 UnencryptedData { get; set; }
    }

    public class UserCredUnencryptedData1
    {
        public string Token { get; set; }
    }
}
