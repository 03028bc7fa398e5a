// Stand-in for the SecurePayments SDK: the payment solution an application logs on to. Sign-in
// and the payments platform are not rebuilt: users, the instance's socket ids and keys live in
// files under the stand-in's folder (see Storage), and the socket's settings come from
// SocketSettings.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Framework.Persistence;
using SecurePayments.Framework.UserManagement;

namespace SecurePayments.Framework
{
    /// <summary>Members that mean the same state share a value.</summary>
    public enum PaymentSolutionStatus
    {
        NotConfigured,
        NotSetup,
        Enabled,
        ReadyToTransact = Enabled,
        Successful = Enabled,
        ReadyToTransactLimited,
        Busy,
        Disabled,
        Simulated,
        InstanceCredentialsExpired,
        OverrideMode,
        Updated
    }

    public class ApplicationDefinition
    {
        public ApplicationDefinition(string name, string description, string helpFileLocation, string executionPath, bool showInList)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public partial class PaymentSolution
    {
        private List<TxnClassTypePair> _expectations;

        public PaymentSolution(ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations)
        {
            ApplicationName = applicationDefinition.Name;
            _expectations = expectations ?? new List<TxnClassTypePair>();
            Status = PaymentSolutionStatus.NotConfigured;
            ApplicationSession = new ApplicationSession(this);
        }

        public PaymentSolution(ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, ISettingsPersistence instanceHandler, ISettingsPersistence usersHandler)
            : this(applicationDefinition, expectations)
        {
        }

        internal string ApplicationName { get; private set; }

        public PaymentSolutionStatus Status { get; set; }

        public ApplicationSession ApplicationSession { get; private set; }

        public bool IsServer { get; set; }

        /// <summary>The instance file (socket ids, keys); by default in the application's folder.</summary>
        public string ConfigFile { get; set; }

        public string UsersFile { get; set; }

        /// <summary>The expected class/type pairs the configured socket supports.</summary>
        public List<TxnClassTypePair> SupportedTransactions { get; private set; } = new List<TxnClassTypePair>();

        internal UserStore Users
        {
            get { return new UserStore(string.IsNullOrEmpty(UsersFile) ? Storage.File(ApplicationName, "users.xml") : UsersFile); }
        }

        internal string InstanceFile
        {
            get { return string.IsNullOrEmpty(ConfigFile) ? Storage.File(ApplicationName, "instance.xml") : ConfigFile; }
        }

        internal XDocument LoadInstance()
        {
            return System.IO.File.Exists(InstanceFile) ? XDocument.Load(InstanceFile) : new XDocument(new XElement("Instance"));
        }

        /// <summary>
        /// Logs the user on. On the first setup the user is created as the first administrator;
        /// later logons check the stored password.
        /// </summary>
        public void Logon(string username, string password, bool isFirstTimeSetup, out int numDaysRotation, out int numDaysPassword)
        {
            UserStore users = Users;
            if (isFirstTimeSetup && !users.Exists)
                users.Add(username, password, true);
            XElement user = users.Check(username, password, false);
            Start(user, out numDaysRotation, out numDaysPassword);
        }

        /// <summary>Logs on while changing the password: the old one must match.</summary>
        public void Logon(string username, string oldPassword, string newPassword, out int numDaysRotation, out int numDaysPassword)
        {
            UserStore users = Users;
            users.Check(username, oldPassword, true);
            users.SetPassword(username, newPassword, false);
            Start(users.Find(username), out numDaysRotation, out numDaysPassword);
        }

        /// <summary>Token logon: principal and credential are the UTF-8 user name and password.</summary>
        public void Logon(byte[] principal, byte[] credential, bool isFirstTimeSetup, out int numDaysRotation, out int numDaysPassword)
        {
            Logon(Encoding.UTF8.GetString(principal), Encoding.UTF8.GetString(credential), isFirstTimeSetup, out numDaysRotation, out numDaysPassword);
        }

        public void Logon(byte[] principal, byte[] credential, bool isFirstTimeSetup, out int numDaysRotation)
        {
            int numDaysPassword;
            Logon(principal, credential, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);
        }

        /// <summary>Opens the session: the user, and the socket the instance was configured with.</summary>
        private void Start(XElement user, out int numDaysRotation, out int numDaysPassword)
        {
            ApplicationSession.CurrentUser = new User((string)user.Attribute("name"), (bool)user.Attribute("admin"), this);
            numDaysPassword = PasswordDays - (int)(DateTime.Now - (DateTime)user.Attribute("passwordSet")).TotalDays;
            numDaysRotation = ApplicationSession.StartKeys(this);
            string socketId = (string)LoadInstance().Root.Attribute("ippfSocketId");
            Status = PaymentSolutionStatus.NotConfigured;
            if (!string.IsNullOrEmpty(socketId))
                Configure(socketId);
        }

        /// <summary>Days a password stays valid.</summary>
        internal const int PasswordDays = 90;

        /// <summary>
        /// Loads the socket's settings: Enabled when its services support any expected pair (those
        /// become SupportedTransactions), Disabled when none.
        /// </summary>
        private bool Configure(string socketId)
        {
            XElement socket = Configuration.Settings.FindSocket(socketId);
            if (socket == null)
                throw new SecurePaymentSocketConfigurationFailedException("The socket could not be configured.",
                    new ArgumentException("Unknown IPPF socket id " + socketId + "."));
            Configuration.Settings settings = new Configuration.Settings(socket);
            settings.PtlsSocketId = ApplicationSession.Settings.PtlsSocketId;
            settings.ApplicationName = ApplicationName;
            List<TxnClassTypePair> supported = _expectations.Where(p => settings.GetServices(p.TxnClass).Any(s => s.Defines(p.TxnClass, p.TxnType))).ToList();
            if (supported.Count == 0)
            {
                Status = PaymentSolutionStatus.Disabled;
                return false;
            }
            ApplicationSession.Settings = settings;
            ApplicationSession.BinTable = new BinTable(socket);
            SupportedTransactions = supported;
            Status = PaymentSolutionStatus.Enabled;
            return true;
        }

        /// <summary>Sets up the secure transport socket and the IPPF socket the instance holds.</summary>
        public void Setup(byte[] ptlsSocketId, ref bool certReq, ref List<TxnClassTypePair> actualTxnsSupported)
        {
            ApplicationSession.Settings.PtlsSocketId = Convert.ToBase64String(ptlsSocketId);
            string socketId = (string)LoadInstance().Root.Attribute("ippfSocketId");
            if (string.IsNullOrEmpty(socketId) || !Configure(socketId))
            {
                Status = PaymentSolutionStatus.Disabled;
                return;
            }
            certReq = ApplicationSession.Settings.Services.Any(s => s.CertificateRequired);
            actualTxnsSupported = SupportedTransactions;
        }

        /// <summary>Moves the instance to another IPPF socket; an unknown id throws.</summary>
        public void ChangeIppfSocketID(string ippfSocketId, List<TxnClassTypePair> expectations, out bool certReq, out List<TxnClassTypePair> actualTxnClassesAndTypes)
        {
            certReq = false;
            actualTxnClassesAndTypes = new List<TxnClassTypePair>();
            _expectations = expectations ?? new List<TxnClassTypePair>();
            if (!Configure(ippfSocketId))
                return;
            XDocument instance = LoadInstance();
            instance.Root.SetAttributeValue("ippfSocketId", ippfSocketId);
            instance.Save(InstanceFile);
            certReq = ApplicationSession.Settings.Services.Any(s => s.CertificateRequired);
            actualTxnClassesAndTypes = SupportedTransactions;
        }

        /// <summary>Reloads the configured socket's settings.</summary>
        public PaymentSolutionStatus UpdateConfiguration(bool updateNow)
        {
            Configure(ApplicationSession.Settings.IppfSocketId);
            return Status;
        }

        public PaymentSolutionStatus UpdateConfiguration(byte[] newPtlsSocketId)
        {
            ApplicationSession.Settings.PtlsSocketId = Convert.ToBase64String(newPtlsSocketId);
            return UpdateConfiguration(true);
        }

        public void ValidateCredentials(ref bool isCertReq, ref bool isIppfReq, ref bool isSpReq)
        {
            isCertReq = ApplicationSession.Settings.Services.Any(s => s.CertificateRequired);
            isIppfReq = ServicesThatRequirePlatformCredentials().Count > 0;
            isSpReq = ServicesThatRequireProviderCredentials().Count > 0;
        }

        /// <summary>Services that need a provider credential and have none yet.</summary>
        public List<string> ServicesThatRequireProviderCredentials()
        {
            return ApplicationSession.Settings.Services.Where(s => s.ProviderCredentialsRequired && s.Creds == null)
                .Select(s => s.IppfServiceId.ToString()).ToList();
        }

        /// <summary>Services that need a platform credential and have none yet.</summary>
        public List<string> ServicesThatRequirePlatformCredentials()
        {
            return ApplicationSession.Settings.Services.Where(s => s.PlatformCredentialsRequired && !ApplicationSession.Settings.CredentialManager.HasCredential(s.IppfServiceId.ToString()))
                .Select(s => s.IppfServiceId.ToString()).ToList();
        }
    }

    public partial class ApplicationSession
    {
        private readonly PaymentSolution _solution;

        internal ApplicationSession(PaymentSolution solution)
        {
            _solution = solution;
            Settings = new Configuration.Settings(new XElement("Socket", new XAttribute("id", "")));
        }

        public Configuration.Settings Settings { get; internal set; }

        public BinTable BinTable { get; internal set; }

        public User CurrentUser { get; internal set; }

        public UserManager UserManager
        {
            get { return new UserManager(_solution.Users); }
        }

        /// <summary>The id of the session key that protects card and account numbers.</summary>
        public Guid EncryptionKeyId { get; internal set; }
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

        public override string ToString()
        {
            return TxnClass + "/" + TxnType;
        }
    }
}

namespace SecurePayments.Framework.Persistence
{
    /// <summary>A handler an application may hand in to keep the settings elsewhere.</summary>
    public interface ISettingsPersistence
    {
    }
}
