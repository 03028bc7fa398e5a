// Stand-in for the SecurePayments SDK: namespaces the PIN debit files import but take no type
// from (a namespace exists for the compiler only while it holds a type).
namespace SecurePayments.Schema.Application.Rules.Common { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Configuration.Rules.BankCard.PinDebit { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Configuration.Rules.Common { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Service.Data { internal static class NamespaceMarker { } }
namespace Ptls.XmlDataValidator.Engine.Response { internal static class NamespaceMarker { } }
