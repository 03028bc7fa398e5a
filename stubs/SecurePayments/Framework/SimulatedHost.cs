// Stand-in for the SecurePayments SDK: the simulated payment host. It answers in-process from
// what each request holds and keeps in memory what it approved in this process, so follow-ups
// answer from what was sent before. Each kind of transaction adds its own ledger in a partial file.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service;

namespace SecurePayments.Framework
{
    internal partial class SimulatedHost
    {
        internal const string Approved = "0";
        internal const string Declined = "5";

        internal static readonly SimulatedHost Instance = new SimulatedHost();

        private static int _lastId = Environment.TickCount & 0xFFFFF;

        internal readonly object Lock = new object();

        /// <summary>A new host transaction id.</summary>
        internal static string NewTxnId()
        {
            return Interlocked.Increment(ref _lastId).ToString("D10");
        }

        /// <summary>A six-digit approval code derived from the transaction id.</summary>
        internal static string NewApprovalCode(string txnId)
        {
            return (Math.Abs(txnId.GetHashCode()) % 1000000).ToString("D6");
        }

        internal static void Approve(ActionBase action, string message)
        {
            action.TxnStatusCode = Approved;
            action.TxnStatusMsg = message ?? "Approved";
        }

        internal static void Decline(ActionBase action, string message)
        {
            action.TxnStatusCode = Declined;
            action.TxnStatusMsg = message;
        }

        internal static XmlDocument ToXml(object value)
        {
            XmlSerializer serializer = new XmlSerializer(value.GetType());
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, value);
            XmlDocument document = new XmlDocument();
            document.LoadXml(writer.ToString());
            return document;
        }

        /// <summary>
        /// The text at a rule's path below the request element, prefixes ignored
        /// ("TenderData/ppbcp:CardData/ppbcp:PAN" -> TenderData/CardData/PAN); null when absent.
        /// </summary>
        internal static string Find(XmlElement request, string path)
        {
            XmlElement node = request;
            foreach (string step in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = step.Substring(step.LastIndexOf(':') + 1);
                node = node.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
                if (node == null)
                    return null;
            }
            return node.InnerText;
        }
    }
}
