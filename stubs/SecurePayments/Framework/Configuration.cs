// Stand-in for the SecurePayments SDK: socket settings, services and the BIN table.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;

namespace SecurePayments.Framework.Configuration
{
    /// <summary>
    /// The settings the host hands out for one socket id: its services and BIN table, read from
    /// SocketSettings.xml (embedded in this assembly).
    /// </summary>
    public partial class Settings
    {
        internal static XDocument Document
        {
            get
            {
                using (System.IO.Stream stream = typeof(Settings).Assembly.GetManifestResourceStream("SecurePayments.SocketSettings.xml"))
                    return XDocument.Load(stream);
            }
        }

        /// <summary>The socket element of that id in the settings file, or null.</summary>
        internal static XElement FindSocket(string socketId)
        {
            return Document.Root.Elements("Socket").FirstOrDefault(e => (string)e.Attribute("id") == socketId);
        }

        internal Settings(XElement socket)
        {
            IppfSocketId = (string)socket.Attribute("id");
            foreach (XElement service in socket.Elements("Service"))
                Services.Add(new Service(service));
        }

        public string IppfSocketId { get; private set; }

        /// <summary>The secure transport socket, as Base64.</summary>
        public string PtlsSocketId { get; internal set; }

        public bool UseSettingsCache { get; set; }

        public CredentialManagement.CredentialManager CredentialManager { get; } = new CredentialManagement.CredentialManager();

        internal List<Service> Services { get; } = new List<Service>();

        public List<Service> GetServices(string txnClass)
        {
            return Services.FindAll(s => s.Supports(txnClass));
        }

        public List<Service> GetServicesByServiceId(string ippfServiceId)
        {
            return Services.FindAll(s => s.IppfServiceId == ippfServiceId);
        }
    }

    public partial class Service
    {
        /// <summary>
        /// A Service element: Class elements with Type elements holding Rule elements (key, label,
        /// required, regex, invalidMsg, default); other children are the service's options.
        /// </summary>
        internal Service(XElement service)
        {
            Element = service;
            IppfServiceId = (string)service.Attribute("id");
            foreach (XElement txnClass in service.Elements("Class"))
            {
                Dictionary<string, Dictionary<string, DataRule>> types = new Dictionary<string, Dictionary<string, DataRule>>();
                foreach (XElement txnType in txnClass.Elements("Type"))
                    types[(string)txnType.Attribute("name")] = txnType.Elements("Rule").ToDictionary(r => (string)r.Attribute("key"), r => new DataRule
                    {
                        Label = (string)r.Attribute("label") ?? "",
                        IsRequired = (bool?)r.Attribute("required") ?? false,
                        Regex = (string)r.Attribute("regex"),
                        InvalidMsg = (string)r.Attribute("invalidMsg") ?? "",
                        DefaultValue = (string)r.Attribute("default") ?? ""
                    });
                Rules[(string)txnClass.Attribute("name")] = types;
            }
        }

        /// <summary>The service's element in the settings file, for the options each part reads.</summary>
        internal XElement Element { get; private set; }

        public string IppfServiceId { get; set; }

        /// <summary>Class -> type -> rules keyed by root aggregate and XPath.</summary>
        internal Dictionary<string, Dictionary<string, Dictionary<string, DataRule>>> Rules { get; } =
            new Dictionary<string, Dictionary<string, Dictionary<string, DataRule>>>();

        internal bool CertificateRequired
        {
            get { return (bool?)Element.Attribute("certificateRequired") ?? false; }
        }

        internal bool ProviderCredentialsRequired
        {
            get { return (bool?)Element.Attribute("providerCredentials") ?? false; }
        }

        internal bool PlatformCredentialsRequired
        {
            get { return (bool?)Element.Attribute("platformCredentials") ?? false; }
        }

        /// <summary>The provider (merchant) credential set for the service.</summary>
        public CredentialManagement.CredentialInfo Creds { get; set; }

        internal bool Defines(string txnClass, string txnType)
        {
            Dictionary<string, Dictionary<string, DataRule>> types;
            return Rules.TryGetValue(txnClass.ToUpperInvariant(), out types) && types.ContainsKey(txnType.ToUpperInvariant());
        }

        internal bool Supports(string txnClass)
        {
            return Rules.ContainsKey(txnClass.ToUpperInvariant());
        }

        public Dictionary<string, DataRule> GetClassTypeDataRules(string txnClass, string txnType)
        {
            Dictionary<string, Dictionary<string, DataRule>> types;
            Dictionary<string, DataRule> rules;
            if (Rules.TryGetValue(txnClass.ToUpperInvariant(), out types) && types.TryGetValue(txnType.ToUpperInvariant(), out rules))
                return new Dictionary<string, DataRule>(rules);
            return new Dictionary<string, DataRule>();
        }
    }

    public class BinRange
    {
        public string Low { get; set; }
        public string High { get; set; }
        public string CardType { get; set; }
    }

    public class BinTable
    {
        internal BinTable(XElement socket)
        {
            foreach (XElement range in socket.Elements("BinRange"))
                Ranges.Add(new BinRange { Low = (string)range.Attribute("low"), High = (string)range.Attribute("high"), CardType = (string)range.Attribute("cardType") });
        }

        public List<BinRange> Ranges { get; } = new List<BinRange>();

        /// <summary>The range whose bounds hold the PAN's prefix of the same length, or null.</summary>
        public BinRange GetBinRange(string pan)
        {
            foreach (BinRange range in Ranges)
            {
                if (pan == null || pan.Length < range.Low.Length)
                    continue;
                string prefix = pan.Substring(0, range.Low.Length);
                if (string.CompareOrdinal(prefix, range.Low) >= 0 && string.CompareOrdinal(prefix, range.High) <= 0)
                    return range;
            }
            return null;
        }
    }
}
