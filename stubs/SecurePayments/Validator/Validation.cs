// Stand-in for the Ptls.XmlDataValidator library of the SecurePayments SDK.
using System.Collections.Generic;

namespace Ptls.XmlDataValidator.Common
{
    /// <summary>Where a rule applies: the path of nodes from the root aggregate down.</summary>
    public class LocationKey
    {
        public class Node
        {
            public string Name { get; set; }
        }
    }
}

namespace Ptls.XmlDataValidator.Engine
{
    public class ValidationError
    {
        public Ptls.XmlDataValidator.Common.LocationKey RuleLocationKey { get; set; }
    }

    public class ValidationResult : List<ValidationError>
    {
    }
}
