// Stand-in for the SecurePayments SDK: namespaces the check files import but take no type from
// (a namespace exists for the compiler only while it holds a type).
namespace SecurePayments.Framework.Crypto { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Service.Xml { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKConstants { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKPayload { internal static class NamespaceMarker { } }
namespace SecurePayments.SecurePaymentsAPI.Client { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Security { internal static class NamespaceMarker { } }
