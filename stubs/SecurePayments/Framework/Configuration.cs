// Stand-in for the SecurePayments SDK: socket settings, services and the BIN table.
using System.Collections.Generic;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;

namespace SecurePayments.Framework.Configuration
{
    public partial class Settings
    {
        public List<Service> Services { get; } = new List<Service>();

        public List<Service> GetServices(string txnClass)
        {
            return Services.FindAll(s => s.Supports(txnClass));
        }

        public List<Service> GetServicesByServiceId(string ippfServiceId)
        {
            return Services.FindAll(s => s.IppfServiceId.ToString() == ippfServiceId);
        }
    }

    public partial class Service
    {
        public int IppfServiceId { get; set; }

        /// <summary>Class -> type -> rules keyed by root aggregate and XPath.</summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, DataRule>>> Rules { get; } =
            new Dictionary<string, Dictionary<string, Dictionary<string, DataRule>>>();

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
