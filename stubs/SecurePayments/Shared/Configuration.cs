// Stand-in for the SecurePayments SDK: what a service supports.
namespace SecurePayments.Framework.Configuration
{
    public partial class Service
    {
        public bool IsSupported(string txnClass, string txnType)
        {
            return Defines(txnClass, txnType);
        }
    }
}
