// Stand-in for the SecurePayments SDK: securing a transaction after it was sent, so the card and
// account numbers it holds stay encrypted under the session key, and unsecuring it to read them.
using System.Reflection;
using SecurePayments.Framework;

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        /// <summary>Transactions are secured after they are sent.</summary>
        public bool SecureTransactionAfterSend { get; set; }
    }
}

namespace SecurePayments.Schema.Messaging.Service
{
    public static class Protector
    {
        /// <summary>Encrypts the card and account numbers the action holds under the session key.</summary>
        public static void SecureObject(ActionBase action, ApplicationSession session)
        {
            action.EncryptionKeyId = session.EncryptionKeyId;
            Rewrite(action, document => KeyRing.Protect(document, action.EncryptionKeyId));
        }

        /// <summary>Decrypts them again; numbers that are not encrypted stay as they are.</summary>
        public static void UnsecureObject(ActionBase action, ApplicationSession session)
        {
            Rewrite(action, document => KeyRing.Unprotect(document, action.EncryptionKeyId));
        }

        /// <summary>Changes the action's serialized form and reads its properties back from it.</summary>
        private static void Rewrite(ActionBase action, System.Action<System.Xml.XmlDocument> change)
        {
            System.Xml.XmlDocument document = SimulatedHost.ToXml(action);
            change(document);
            ActionBase changed;
            using (System.Xml.XmlNodeReader reader = new System.Xml.XmlNodeReader(document))
                changed = (ActionBase)new System.Xml.Serialization.XmlSerializer(action.GetType()).Deserialize(reader);
            foreach (PropertyInfo property in action.GetType().GetProperties())
                if (property.CanRead && property.CanWrite)
                    property.SetValue(action, property.GetValue(changed, null), null);
        }
    }
}
