// Stand-in for the SecurePayments SDK: the remote deposit capture options of a service, the <RDC>
// child of its <ElectronicCheckingConfiguration> element in SocketSettings.xml (how follow-ups
// name their target, and the depositors a fetch answers with).
using System.Collections.Generic;
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Framework.Configuration
{
    public partial class ElectronicCheckingConfiguration
    {
        public RDCConfig RDC { get; set; } = new RDCConfig();
    }

    public class RDCConfig
    {
        [XmlAttribute]
        public TypeTxnIdSupport QueryByTxnId { get; set; }

        [XmlAttribute]
        public TypeTxnIdSupport ResubmitByTxnId { get; set; }

        [XmlElement("DepositorIdCfg")]
        public List<DepositorIdCfg> DepositorIdCfgs { get; set; } = new List<DepositorIdCfg>();
    }
}
