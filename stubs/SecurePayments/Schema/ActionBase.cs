// Stand-in for the SecurePayments SDK: the base of every transaction message. A concrete action
// has a Request and, once sent, a Response; Serialize and Deserialize round-trip both as XML, the
// root element named after the action's type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SecurePayments.Framework;

namespace SecurePayments.Schema.Messaging.Service
{
    public class RequestHeader
    {
        public long SeqNum { get; set; }
        public TxnMeta TxnMeta { get; set; } = new TxnMeta();
        public ServiceHeader ServiceHeader { get; set; } = new ServiceHeader();
    }

    public class ServiceHeader
    {
        public TxnMeta TxnMeta { get; set; } = new TxnMeta();
    }

    public class TxnMeta
    {
        public decimal Amt { get; set; }
    }

    public class PtlsHeader
    {
        public DateTime? SocketTime { get; set; }
    }

    public class ResponseHeader
    {
        public PtlsHeader PtlsHeader { get; set; } = new PtlsHeader();
        public ServiceHeader ServiceHeader { get; set; } = new ServiceHeader();
    }

    public abstract partial class ActionBase
    {
        /// <summary>The transaction class and type the service's data rules are kept under.</summary>
        [XmlIgnore]
        public abstract string TxnClass { get; }

        [XmlIgnore]
        public abstract string TxnType { get; }

        /// <summary>The IPPF service the action was built for.</summary>
        public string ServiceId { get; set; }

        public Guid Key { get; set; } = Guid.NewGuid();
        public Guid ParentKey { get; set; }
        public Guid EncryptionKeyId { get; set; }
        public string TxnGUID { get; set; }
        public string TxnStatusCode { get; set; }
        public string TxnStatusMsg { get; set; }
        public RequestHeader RequestHeaderData { get; set; } = new RequestHeader();
        public ResponseHeader ResponseHeaderData { get; set; } = new ResponseHeader();

        /// <summary>The host answered and approved: status code "0".</summary>
        [XmlIgnore]
        public bool IsResponseOk
        {
            get { return TxnStatusCode == SimulatedHost.Approved; }
        }

        /// <summary>The part the data rules are checked against: the Request property.</summary>
        internal object RequestBody
        {
            get
            {
                System.Reflection.PropertyInfo request = GetType().GetProperty("Request");
                return request == null ? null : request.GetValue(this, null);
            }
        }

        /// <summary>Validation errors locate their field with the rule's prefixes kept on every step.</summary>
        protected internal virtual bool LocationKeepsPrefixes
        {
            get { return false; }
        }

        /// <summary>The simulated host's answer: fill the response and the status.</summary>
        internal abstract void Answer(SimulatedHost host, ApplicationSession session);

        public XmlDocument Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, this);
            XmlDocument document = new XmlDocument();
            document.LoadXml(writer.ToString());
            KeyRing.Protect(document, EncryptionKeyId);
            return document;
        }

        public static ActionBase Deserialize(XmlDocument document)
        {
            string name = document.DocumentElement.LocalName;
            Type type = ActionTypes.FirstOrDefault(t => t.Name == name);
            if (type == null)
                throw new Framework.Exceptions.SecurePaymentException("Unknown transaction type " + name + ".");
            document = (XmlDocument)document.CloneNode(true);
            XmlNode keyId = document.DocumentElement["EncryptionKeyId"];
            KeyRing.Unprotect(document, keyId == null ? Guid.Empty : new Guid(keyId.InnerText));
            XmlSerializer serializer = new XmlSerializer(type);
            using (XmlNodeReader reader = new XmlNodeReader(document))
                return (ActionBase)serializer.Deserialize(reader);
        }

        private static readonly List<Type> ActionTypes = typeof(ActionBase).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && typeof(ActionBase).IsAssignableFrom(t)).ToList();
    }
}
