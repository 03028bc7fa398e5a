// Stand-in for the SecurePayments SDK: namespaces that the project imports but takes no type from.
// A namespace exists for the compiler only while it holds a type, so each holds an empty marker.
namespace SecurePayments.Schema.Messaging.Service.Status { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.BuiltInPlugins.ServiceProvider { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.Applications.Keys { internal static class NamespaceMarker { } }
namespace SecurePayments.Schema.Messaging.Service.CompletionProcessing { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.ExceptionHandling { internal static class NamespaceMarker { } }
