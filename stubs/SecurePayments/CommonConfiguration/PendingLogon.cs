// Stand-in for the SecurePayments SDK. TEMPORARY: the parts the logon issue adds on main; delete
// this file after merging main.
using System;
using System.Collections.Generic;
using System.IO;

namespace SecurePayments.Framework
{
    internal static class Storage
    {
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("SECUREPAYMENTS_HOME");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SecurePayments");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string File(string applicationName, string name)
        {
            string folder = Path.Combine(Folder, applicationName ?? "");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }

    public partial class PaymentSolution
    {
        public List<Configuration.TxnClassTypePair> SupportedTransactions { get; private set; } = new List<Configuration.TxnClassTypePair>();
    }
}

namespace SecurePayments.Framework.Configuration
{
    public class TxnClassTypePair
    {
        public TxnClassTypePair(string txnClass, string txnType)
        {
            TxnClass = txnClass;
            TxnType = txnType;
        }

        public string TxnClass { get; private set; }
        public string TxnType { get; private set; }
    }
}
