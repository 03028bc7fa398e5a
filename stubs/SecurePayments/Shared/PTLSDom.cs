// Stand-in for the SecurePayments SDK: message types common to every service.
namespace SecurePayments.Schema.Messaging.Service.PTLSDom
{
    public enum TypeISOCurrencyCode_A3
    {
        USD
    }
}
