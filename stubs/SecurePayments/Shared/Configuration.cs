// Stand-in for the SecurePayments SDK: what the payment processors ask a service about.
namespace SecurePayments.Framework.Configuration
{
    public partial class Service
    {
        /// <summary>The service's settings define the transaction type under the class.</summary>
        public bool IsSupported(string txnClass, string txnType)
        {
            return Defines(txnClass, txnType);
        }
    }
}
