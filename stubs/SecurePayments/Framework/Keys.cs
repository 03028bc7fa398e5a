// Stand-in for the SecurePayments SDK: the instance's session encryption keys, kept in its
// instance file. Card and account numbers in serialized transactions are stored encrypted under
// the key whose id the transaction carries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Framework.Security;

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        /// <summary>Days a session key stays current before it is due for rotation.</summary>
        internal const int KeyDays = 365;

        /// <summary>
        /// Loads the instance's keys, making the first one (and the master key) on the first
        /// logon; returns the days left until rotation. A master key past its days must be
        /// rotated first.
        /// </summary>
        internal int StartKeys(PaymentSolution solution)
        {
            XDocument instance = solution.LoadInstance();
            if (instance.Root.Attribute("masterKeyCreated") == null)
                new OfflineSession(solution).RotateKey();
            else if ((DateTime.Now - (DateTime)instance.Root.Attribute("masterKeyCreated")).TotalDays > KeyDays)
                throw new SecurePaymentMasterKeyExpiredException("The master encryption key has expired and must be rotated.");
            if (!solution.LoadInstance().Root.Elements("Key").Any(k => (string)k.Attribute("state") == "current"))
                AddKey(solution);
            XElement current = null;
            foreach (XElement key in solution.LoadInstance().Root.Elements("Key"))
            {
                KeyRing.Add((Guid)key.Attribute("id"), Convert.FromBase64String((string)key.Attribute("secret")));
                if ((string)key.Attribute("state") == "current")
                    current = key;
            }
            EncryptionKeyId = (Guid)current.Attribute("id");
            return KeyDays - (int)(DateTime.Now - (DateTime)current.Attribute("created")).TotalDays;
        }

        private static void AddKey(PaymentSolution solution)
        {
            XDocument instance = solution.LoadInstance();
            foreach (XElement key in instance.Root.Elements("Key"))
                key.SetAttributeValue("state", "expired");
            byte[] secret = new byte[32];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(secret);
            instance.Root.Add(new XElement("Key", new XAttribute("id", Guid.NewGuid()), new XAttribute("state", "current"),
                new XAttribute("created", DateTime.Now.ToString("o")), new XAttribute("secret", Convert.ToBase64String(secret))));
            instance.Save(solution.InstanceFile);
        }

        /// <summary>Makes a new current key; the old one is expired until it is destroyed.</summary>
        public DataRotator RotateKey()
        {
            AddKey(_solution);
            StartKeys(_solution);
            return new DataRotator(this, EncryptionKeyId);
        }

        public List<Guid> GetExpiredEncryptionKeyIds()
        {
            return _solution.LoadInstance().Root.Elements("Key").Where(k => (string)k.Attribute("state") == "expired")
                .Select(k => (Guid)k.Attribute("id")).ToList();
        }

        public IDataRotator GetDataRotator(Guid keyId)
        {
            return new DataRotator(this, keyId);
        }

        /// <summary>Deletes a key: data still under it can no longer be read.</summary>
        internal void DestroyKey(Guid keyId)
        {
            XDocument instance = _solution.LoadInstance();
            instance.Root.Elements("Key").Where(k => (Guid)k.Attribute("id") == keyId).Remove();
            instance.Save(_solution.InstanceFile);
            KeyRing.Remove(keyId);
        }
    }

    /// <summary>The keys of the instances logged on in this process, by id.</summary>
    internal static class KeyRing
    {
        private static readonly Dictionary<Guid, byte[]> Keys = new Dictionary<Guid, byte[]>();

        /// <summary>The elements that hold card and account numbers.</summary>
        private static readonly string[] Protected = { "PAN", "AcctNum", "AccountNumber" };

        internal static void Add(Guid id, byte[] secret)
        {
            lock (Keys)
                Keys[id] = secret;
        }

        internal static void Remove(Guid id)
        {
            lock (Keys)
                Keys.Remove(id);
        }

        private static byte[] Get(Guid id)
        {
            lock (Keys)
            {
                byte[] secret;
                if (!Keys.TryGetValue(id, out secret))
                    throw new SecurePaymentEncryptionKeyExpiredException("The encryption key " + id + " is not available.", id);
                return secret;
            }
        }

        private static IEnumerable<XmlElement> ProtectedElements(XmlDocument document)
        {
            return document.GetElementsByTagName("*").OfType<XmlElement>()
                .Where(e => Protected.Contains(e.LocalName) && e.ChildNodes.Count == 1 && e.FirstChild is XmlText).ToList();
        }

        /// <summary>Encrypts the card and account numbers of a serialized transaction under its key.</summary>
        internal static void Protect(XmlDocument document, Guid keyId)
        {
            if (keyId == Guid.Empty)
                return;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Get(keyId);
                foreach (XmlElement element in ProtectedElements(document))
                {
                    aes.GenerateIV();
                    byte[] plain = Encoding.UTF8.GetBytes(element.InnerText);
                    byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                    element.InnerText = "enc:" + Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                }
            }
        }

        /// <summary>Decrypts them again; throws when the key is gone.</summary>
        internal static void Unprotect(XmlDocument document, Guid keyId)
        {
            List<XmlElement> elements = ProtectedElements(document).Where(e => e.InnerText.StartsWith("enc:")).ToList();
            if (elements.Count == 0)
                return;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Get(keyId);
                foreach (XmlElement element in elements)
                {
                    byte[] data = Convert.FromBase64String(element.InnerText.Substring(4));
                    aes.IV = data.Take(16).ToArray();
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
                    element.InnerText = Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}

namespace SecurePayments.Framework.Security
{
    public interface IDataRotator
    {
        Schema.Messaging.Service.ActionBase RotateData(Schema.Messaging.Service.ActionBase action);

        void DestroyCryptoKey();
    }

    /// <summary>Moves data from one key to the session's current key.</summary>
    public class DataRotator : IDataRotator
    {
        private readonly ApplicationSession _session;
        private readonly Guid _keyId;

        internal DataRotator(ApplicationSession session, Guid keyId)
        {
            _session = session;
            _keyId = keyId;
        }

        /// <summary>The transaction is serialized under the current key from now on.</summary>
        public Schema.Messaging.Service.ActionBase RotateData(Schema.Messaging.Service.ActionBase action)
        {
            action.EncryptionKeyId = _session.EncryptionKeyId;
            return action;
        }

        public void DestroyCryptoKey()
        {
            _session.DestroyKey(_keyId);
        }
    }
}
