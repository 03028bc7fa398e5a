// Stand-in for the SecurePayments SDK: the platform-wide schema types (currency and country codes,
// the addendum that carries user credentials).
using SecurePayments.Schema.Messaging.Service.TxnBodyAddenda;

namespace SecurePayments.Schema.Messaging.Service.PTLSDom
{
    public enum TypeISOCurrencyCode_A3 { USD }

    public enum TypeISOCountryCode_A3 { USA }

    public class AddendumType
    {
        public UserCred UserCred { get; set; }
    }
}

namespace SecurePayments.Schema.Messaging.Service.TxnBodyAddenda
{
    public class Addendum : PTLSDom.AddendumType
    {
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
