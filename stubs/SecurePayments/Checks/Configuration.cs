// Stand-in for the SecurePayments SDK: the electronic-checking options of a service, read from its
// <ElectronicCheckingConfiguration> element in SocketSettings.xml (attributes; ACH, ECK and RDC children).
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Schema.Messaging.Service.PTLSDom
{
    /// <summary>Whether checks are sent one by one, kept for a batch, or both.</summary>
    public enum ECKConfigBatchType { Sockets, SocketsOnly, Both, BatchOnly, Realtime, Store_and_forward, Offline_full, Real_time_with_offline_back_up }

    /// <summary>The raw MICR formats a service accepts (the names of MICRCharacters).</summary>
    public enum ECKConfigRawMICRFormatFormat { E13B, CMC7 }

    /// <summary>How events are searched for.</summary>
    public enum ECKConfigEventsQueryType { DateRange, EventId, Both }
}

namespace SecurePayments.Framework.Configuration
{
    public partial class ElectronicCheckingConfiguration
    {
        [XmlAttribute]
        public ECKConfigBatchType BatchType { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport BatchByTxnId { get; set; }

        [XmlAttribute]
        public ECKConfigEventsQueryType EventsQueryType { get; set; }

        /// <summary>The raw MICR formats accepted; null when any is.</summary>
        public ECKConfigRawMICRFormat RawMICRFormat { get; set; }

        public ACHConfig ACH { get; set; } = new ACHConfig();

        public ECKConfig ECK { get; set; } = new ECKConfig();
    }

    public class ECKConfigRawMICRFormat
    {
        [XmlElement("Format")]
        public System.Collections.Generic.List<ECKConfigRawMICRFormatFormat> Format { get; set; }
    }

    public class ECKConfig
    {
        /// <summary>A check must be made from an account validation.</summary>
        [XmlAttribute]
        public bool AcctValRequired { get; set; }

        /// <summary>Account validations and checks must carry consumer data.</summary>
        [XmlAttribute]
        public bool AddtlConsumerInfo { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport QueryByTxnId { get; set; }

        public ECKConfigFollowUp Void { get; set; } = new ECKConfigFollowUp();

        public ECKConfigFollowUp Reversal { get; set; } = new ECKConfigFollowUp();
    }

    /// <summary>How a void or reversal names its target, and whether it may take part of the amount.</summary>
    public class ECKConfigFollowUp
    {
        [XmlAttribute]
        public bool Partial { get; set; }

        [XmlAttribute]
        public bool UseReferenceId { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport RequestByTxnId { get; set; }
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
        private ElectronicCheckingConfiguration _electronicCheckingConfiguration;

        /// <summary>Read once per session; an application may change it for the session.</summary>
        public ElectronicCheckingConfiguration ElectronicCheckingConfiguration
        {
            get { return _electronicCheckingConfiguration ?? (_electronicCheckingConfiguration = Option<ElectronicCheckingConfiguration>("ElectronicCheckingConfiguration")); }
        }
    }
}
