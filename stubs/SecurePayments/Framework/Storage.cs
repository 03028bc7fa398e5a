// Stand-in for the SecurePayments SDK: where it keeps its state (users, the instance's socket and
// keys, saved data). The environment variable SECUREPAYMENTS_HOME moves the folder.
using System;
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

        /// <summary>A file of one application's state.</summary>
        internal static string File(string applicationName, string name)
        {
            string folder = Path.Combine(Folder, applicationName ?? "");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
