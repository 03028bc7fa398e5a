// Stand-in for the SecurePayments SDK: securing a transaction after it was sent, so the card and
// account numbers it holds stay encrypted under the session key.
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
            System.Xml.XmlDocument document = SimulatedHost.ToXml(action);
            KeyRing.Protect(document, session.EncryptionKeyId);
            ActionBase secured;
            using (System.Xml.XmlNodeReader reader = new System.Xml.XmlNodeReader(document))
                secured = (ActionBase)new System.Xml.Serialization.XmlSerializer(action.GetType()).Deserialize(reader);
            foreach (PropertyInfo property in action.GetType().GetProperties())
                if (property.CanRead && property.CanWrite)
                    property.SetValue(action, property.GetValue(secured, null), null);
        }
    }
}
