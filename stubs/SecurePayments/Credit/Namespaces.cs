// Stand-in for the SecurePayments SDK: namespaces the credit card files import but take no type
// from (a namespace exists for the compiler only while it holds a type), and the one type they
// name only in an alias.
namespace SecurePayments.Common { public static class PropertyStringConverterPopulator { } }
namespace SecurePayments.Framework.Support { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.Messaging { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.Messaging.Messaging.Service.BankCard { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.Messaging.RecurringBilling.Service.ItemManagement { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.ProviderOptionedServices { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.ServiceProvider { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.ServiceProvider.PaymentPath.Service.TransactionProcessing.BankCard { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Service.DatacipherDom { internal static class NamespaceMarker { } }
namespace Ptls.XmlDataValidator.Common.Exceptions { internal static class NamespaceMarker { } }
