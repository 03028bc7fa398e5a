// Stand-in for the SecurePayments SDK: the instance's session encryption keys, kept in its
// instance file.
using System;
using System.Linq;
using System.Xml.Linq;

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        /// <summary>Days a session key stays current before it is due for rotation.</summary>
        internal const int KeyDays = 365;

        /// <summary>
        /// Loads the current key, making the first one (and the master key) on the first logon;
        /// returns the days left until rotation. A master key past its days must be rotated first.
        /// </summary>
        internal int StartKeys(PaymentSolution solution)
        {
            XDocument instance = solution.LoadInstance();
            if (instance.Root.Attribute("masterKeyCreated") == null)
                new OfflineSession(solution).RotateKey();
            else if ((DateTime.Now - (DateTime)instance.Root.Attribute("masterKeyCreated")).TotalDays > KeyDays)
                throw new Exceptions.SecurePaymentMasterKeyExpiredException("The master encryption key has expired and must be rotated.");
            instance = solution.LoadInstance();
            XElement key = instance.Root.Elements("Key").FirstOrDefault(k => (string)k.Attribute("state") == "current");
            if (key == null)
            {
                key = new XElement("Key", new XAttribute("id", Guid.NewGuid()), new XAttribute("state", "current"),
                    new XAttribute("created", DateTime.Now.ToString("o")), new XAttribute("secret", Convert.ToBase64String(Guid.NewGuid().ToByteArray())));
                instance.Root.Add(key);
                instance.Save(solution.InstanceFile);
            }
            EncryptionKeyId = (Guid)key.Attribute("id");
            return KeyDays - (int)(DateTime.Now - (DateTime)key.Attribute("created")).TotalDays;
        }
    }
}
