// Stand-in for the Ptls.XmlDataValidator library of the SecurePayments SDK.
using System.Collections.Generic;
using System.Linq;

namespace Ptls.XmlDataValidator.Common
{
    /// <summary>
    /// Where a rule applies: the root element of the message (with the rules' namespace prefix),
    /// then each step of the rule's path.
    /// </summary>
    public class LocationKey
    {
        public class Node
        {
            public string Element { get; set; }
        }

        private readonly List<Node> _nodes = new List<Node>();

        public bool IsDefined
        {
            get { return _nodes.Count > 0; }
        }

        public Node[] ToArray()
        {
            return _nodes.ToArray();
        }

        public string ToXpath()
        {
            return "/" + string.Join("/", _nodes.Select(n => n.Element));
        }

        /// <summary>
        /// The key of a rule such as "TenderData/ppbcp:CardData/ppbcp:PAN" on the message
        /// CreditAuth: nodes "ppbcp:CreditAuth", "TenderData", "CardData", "PAN" (one prefix taken
        /// off each step unless keepPrefixes). A key that starts with "/" starts at the request, so
        /// the node "Request" stands before its steps.
        /// </summary>
        public static LocationKey For(string rootName, string ruleKey, bool keepPrefixes)
        {
            string[] steps = ruleKey.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
            string prefix = steps.Where(s => s.Contains(":")).Select(s => s.Substring(0, s.IndexOf(':'))).FirstOrDefault();
            LocationKey key = new LocationKey();
            key._nodes.Add(new Node { Element = prefix == null ? rootName : prefix + ":" + rootName });
            if (ruleKey.StartsWith("/"))
                key._nodes.Add(new Node { Element = "Request" });
            foreach (string step in steps)
            {
                string element = step;
                if (!keepPrefixes && step.Contains(":"))
                    element = step.Substring(step.IndexOf(':') + 1);
                key._nodes.Add(new Node { Element = element });
            }
            return key;
        }
    }
}

namespace Ptls.XmlDataValidator.Engine
{
    public class ValidationError
    {
        public ValidationError(string ruleKey, string ruleMessage, string errorType, Ptls.XmlDataValidator.Common.LocationKey location)
        {
            RuleKey = ruleKey;
            RuleMessage = ruleMessage;
            ErrorType = errorType;
            RuleLocationKey = location;
        }

        public string RuleKey { get; private set; }
        public string RuleMessage { get; private set; }
        public string ErrorType { get; private set; }
        public Ptls.XmlDataValidator.Common.LocationKey RuleLocationKey { get; private set; }
    }

    public class ValidationResult : List<ValidationError>
    {
    }
}
