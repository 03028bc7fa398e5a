// Stand-in for the SecurePayments SDK: offline sessions, credentials and admin-message
// registration.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SecurePayments.Framework.Persistence;
using SecurePayments.Framework.UserManagement;

namespace SecurePayments.Framework.Security
{
    public class SessionParameters
    {
        public SessionParameters(string applicationName, string merchantId)
        {
            ApplicationName = applicationName;
            MerchantId = merchantId;
        }

        public string ApplicationName { get; private set; }
        public string MerchantId { get; private set; }
        public ISettingsPersistence LocalSettingsPersistenceHandler { get; set; }
        public ISettingsPersistence LocalUserPersistenceHandler { get; set; }
        public string LocalSettingsFilename { get; set; }
        public string LocalUserFilename { get; set; }
    }

    public static class Authentication
    {
        public static string ApplicationName { get; set; }

        public static string MerchantId { get; set; }

        /// <summary>True once the application named in ApplicationName has its first user.</summary>
        public static bool IsConfigurationInitialized()
        {
            return new UserStore(Storage.File(ApplicationName, "users.xml")).Exists;
        }

        public static OfflineSession CreateOfflineSession(string username, string password)
        {
            return CreateOfflineSession(username, password, new SessionParameters(ApplicationName, MerchantId));
        }

        /// <summary>Checks the user's credentials; a wrong password throws the account exception.</summary>
        public static OfflineSession CreateOfflineSession(string username, string password, SessionParameters parameters)
        {
            PaymentSolution solution = new PaymentSolution(new ApplicationDefinition(parameters.ApplicationName, "", "", "", false), null);
            solution.ConfigFile = parameters.LocalSettingsFilename;
            solution.UsersFile = parameters.LocalUserFilename;
            solution.Users.Check(username, password, true);
            return new OfflineSession(solution);
        }
    }
}

namespace SecurePayments.Framework
{
    /// <summary>An administrator's session without the payments platform, for key maintenance.</summary>
    public class OfflineSession
    {
        internal OfflineSession(PaymentSolution solution)
        {
            Solution = solution;
        }

        internal PaymentSolution Solution { get; private set; }

        /// <summary>Makes a new master key for the instance's stored keys.</summary>
        public void RotateKey()
        {
            XDocument instance = Solution.LoadInstance();
            instance.Root.SetAttributeValue("masterKeyId", Guid.NewGuid());
            instance.Root.SetAttributeValue("masterKeyCreated", DateTime.Now.ToString("o"));
            instance.Save(Solution.InstanceFile);
        }
    }
}

namespace SecurePayments.Framework.CredentialManagement
{
    public class CredentialInfo
    {
        public CredentialInfo(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
    }

    /// <summary>The platform credentials set per service.</summary>
    public class CredentialManager
    {
        private readonly Dictionary<string, CredentialInfo> _credentials = new Dictionary<string, CredentialInfo>();

        public void SetCredential(string ippfServiceId, string username, string password)
        {
            _credentials[ippfServiceId] = new CredentialInfo(username, password);
        }

        internal bool HasCredential(string ippfServiceId)
        {
            return _credentials.ContainsKey(ippfServiceId);
        }
    }
}

namespace SecurePayments.Framework.ModuleTransactions.Shared
{
    public enum DefaultMessageType
    {
        AdminQuery
    }
}

namespace SecurePayments.Framework.ModuleTransactions
{
    /// <summary>Which admin messages a socket pair has asked for; the simulated host sends none.</summary>
    public static class MessageHandler
    {
        internal static readonly List<string> Registrations = new List<string>();

        public static void RegisterForMessageType(string messageType, string ippfSocketId, string ptlsSocketId)
        {
            lock (Registrations)
                Registrations.Add(messageType + " " + ippfSocketId + " " + ptlsSocketId);
        }
    }
}
