// Stand-in for the SecurePayments SDK: the users of an application, kept in its users file with
// salted password hashes.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using SecurePayments.Framework.Exceptions;

namespace SecurePayments.Framework.UserManagement
{
    public interface IUser
    {
        string Username { get; }
        bool IsAdmin { get; }
    }

    public class User : IUser
    {
        internal readonly PaymentSolution Solution;

        internal User(string username, bool isAdmin, PaymentSolution solution)
        {
            Username = username;
            IsAdmin = isAdmin;
            Solution = solution;
        }

        public string Username { get; private set; }
        public bool IsAdmin { get; private set; }

        /// <summary>Ends the session: the solution must log on again before it transacts.</summary>
        public void Logout()
        {
            Solution.Status = PaymentSolutionStatus.NotConfigured;
            Solution.ApplicationSession.CurrentUser = null;
        }
    }

    public partial class UserManager
    {
        private readonly UserStore _store;

        internal UserManager(UserStore store)
        {
            _store = store;
        }

        public void ChangePassword(string username, string currentPassword, string newPassword)
        {
            _store.Check(username, currentPassword, true);
            _store.SetPassword(username, newPassword, false);
        }
    }

    /// <summary>The users file: one User element per user.</summary>
    internal class UserStore
    {
        /// <summary>At least 8 characters with a letter and a digit.</summary>
        internal const string ComplexityRule = "A password must be at least 8 characters long and hold both letters and digits.";

        private readonly string _path;

        internal UserStore(string path)
        {
            _path = path;
        }

        internal bool Exists
        {
            get { return System.IO.File.Exists(_path) && Load().Root.Elements("User").Any(); }
        }

        private XDocument Load()
        {
            return System.IO.File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("Users"));
        }

        internal XElement Find(string username)
        {
            return Load().Root.Elements("User").FirstOrDefault(u => (string)u.Attribute("name") == username);
        }

        internal static void CheckComplexity(string password)
        {
            if (password == null || password.Length < 8 || !password.Any(char.IsLetter) || !password.Any(char.IsDigit))
                throw new SecurePaymentPasswordComplexityException(ComplexityRule);
        }

        private static string Hash(string salt, string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
        }

        internal void Add(string username, string password, bool isAdmin)
        {
            CheckComplexity(password);
            XDocument document = Load();
            if (document.Root.Elements("User").Any(u => (string)u.Attribute("name") == username))
                throw new SecurePaymentUserAccountException("The user " + username + " already exists.");
            document.Root.Add(new XElement("User", new XAttribute("name", username), new XAttribute("admin", isAdmin)));
            document.Save(_path);
            SetPassword(username, password, false);
        }

        /// <summary>Stores a new password; changeRequired makes the next logon ask for another.</summary>
        internal void SetPassword(string username, string password, bool changeRequired)
        {
            CheckComplexity(password);
            XDocument document = Load();
            XElement user = document.Root.Elements("User").FirstOrDefault(u => (string)u.Attribute("name") == username);
            if (user == null)
                throw new SecurePaymentUserAccountException("Unknown user " + username + ".");
            string salt = Guid.NewGuid().ToString("N");
            user.SetAttributeValue("salt", salt);
            user.SetAttributeValue("hash", Hash(salt, password));
            user.SetAttributeValue("changeRequired", changeRequired);
            user.SetAttributeValue("passwordSet", DateTime.Now.ToString("o"));
            document.Save(_path);
        }

        internal void Remove(string username)
        {
            XDocument document = Load();
            XElement user = document.Root.Elements("User").FirstOrDefault(u => (string)u.Attribute("name") == username);
            if (user == null)
                throw new SecurePaymentUserAccountException("Unknown user " + username + ".");
            user.Remove();
            document.Save(_path);
        }

        /// <summary>
        /// The user of that name and password; a wrong one throws the account exception, and one
        /// whose password must change throws unless the caller is changing it.
        /// </summary>
        internal XElement Check(string username, string password, bool changing)
        {
            XElement user = Find(username);
            if (user == null || Hash((string)user.Attribute("salt"), password ?? "") != (string)user.Attribute("hash"))
                throw new SecurePaymentUserAccountException("Either the username or password is incorrect.");
            if (!changing && (bool)user.Attribute("changeRequired"))
                throw new SecurePaymentPasswordChangeRequiredException("The password must be changed.");
            return user;
        }

        /// <summary>The users as the current user sees them.</summary>
        internal IUser[] GetUsers(User currentUser)
        {
            return Load().Root.Elements("User").Select(u => (IUser)new User((string)u.Attribute("name"), (bool)u.Attribute("admin"), currentUser.Solution)).ToArray();
        }
    }
}
