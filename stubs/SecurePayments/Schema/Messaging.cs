// Stand-in for the SecurePayments SDK: the base types of every transaction message.
namespace SecurePayments.Schema.Messaging.Service
{
    public abstract partial class ResponseBase
    {
    }
}

namespace SecurePayments.Schema.Messaging.Service.XPathDataCopier
{
    /// <summary>One data rule of a service: the field's label, default, whether it is required and its check.</summary>
    public class DataRule
    {
        public string Label { get; set; }
        public string DefaultValue { get; set; }
        public string InvalidMsg { get; set; }
        public bool IsRequired { get; set; }
        public string Regex { get; set; }
    }
}
