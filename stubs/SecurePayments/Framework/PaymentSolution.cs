// Stand-in for the SecurePayments SDK: the payment solution an application logs on to.
namespace SecurePayments.Framework
{
    public enum PaymentSolutionStatus
    {
        NotConfigured,
        NotSetup,
        Enabled,
        ReadyToTransact = Enabled,
        ReadyToTransactLimited,
        Busy,
        Disabled,
        Simulated,
        Successful,
        InstanceCredentialsExpired
    }

    public partial class PaymentSolution
    {
        public PaymentSolutionStatus Status { get; set; }

        public ApplicationSession ApplicationSession { get; set; }
    }

    public partial class ApplicationSession
    {
        public Configuration.Settings Settings { get; set; }

        public Configuration.BinTable BinTable { get; set; }

        /// <summary>The id of the session key that protects card and account numbers.</summary>
        public System.Guid EncryptionKeyId { get; internal set; }
    }
}
