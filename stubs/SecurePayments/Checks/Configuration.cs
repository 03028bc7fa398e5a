// Stand-in for the SecurePayments SDK: the electronic-checking options of a service, read from its
// <ElectronicCheckingConfiguration> element in SocketSettings.xml (attributes; ACH and ECK children).
using System.Xml.Linq;
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Schema.Messaging.Service.PTLSDom
{
    /// <summary>Whether checks are sent one by one, kept for a batch, or both.</summary>
    public enum ECKConfigBatchType { Sockets, SocketsOnly, Both, BatchOnly }
}

namespace SecurePayments.Framework.Configuration
{
    [XmlRoot("ElectronicCheckingConfiguration")]
    public partial class ElectronicCheckingConfiguration
    {
        [XmlAttribute]
        public ECKConfigBatchType BatchType { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport BatchByTxnId { get; set; }

        public ACHConfig ACH { get; set; } = new ACHConfig();
    }

    public class ACHConfig
    {
        /// <summary>Account validations and checks must carry a consumer id or first name.</summary>
        [XmlAttribute]
        public bool AddtlConsumerData { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport VoidByTxnId { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport ReverseByTxnId { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport QueryByTxnId { get; set; }
    }

    public partial class Service
    {
        public ElectronicCheckingConfiguration ElectronicCheckingConfiguration
        {
            get
            {
                XElement option = Element.Element("ElectronicCheckingConfiguration");
                if (option == null)
                    return new ElectronicCheckingConfiguration();
                using (System.Xml.XmlReader reader = option.CreateReader())
                    return (ElectronicCheckingConfiguration)new XmlSerializer(typeof(ElectronicCheckingConfiguration)).Deserialize(reader);
            }
        }
    }
}
