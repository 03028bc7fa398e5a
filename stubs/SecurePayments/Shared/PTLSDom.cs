// Stand-in for the SecurePayments SDK: the platform-wide schema types (country codes, how a
// follow-up names the transaction it refers to).
namespace SecurePayments.Schema.Messaging.Service.PTLSDom
{
    public enum TypeISOCountryCode_A3 { USA }

    /// <summary>Which id a follow-up carries as its target (the names differ by service).</summary>
    public enum TypeTxnIdSupport
    {
        Undefined, None, Unsupported, NotSupported, MerchantTxnId, SocketTxnId, SocketOnly, IppfId, ProcTxnId, ProcId, BothAccepted, BothMustMatch
    }
}
