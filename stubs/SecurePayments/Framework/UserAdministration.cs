// Stand-in for the SecurePayments SDK: an administrator's user management on the payment solution.
using System.Text;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Framework.UserManagement;

namespace SecurePayments.Framework
{
    public partial class PaymentSolution
    {
        private void CheckAdmin()
        {
            if (ApplicationSession.CurrentUser == null || !ApplicationSession.CurrentUser.IsAdmin)
                throw new SecurePaymentUserAccountException("Only an administrator may manage users.");
        }

        /// <summary>Adds a user; the password must meet the complexity rule and the name be new.</summary>
        public void AddUser(string username, string password, bool isAdmin)
        {
            CheckAdmin();
            Users.Add(username, password, isAdmin);
        }

        public void AddUser(byte[] principal, byte[] credential, bool isAdmin)
        {
            AddUser(Encoding.UTF8.GetString(principal), Encoding.UTF8.GetString(credential), isAdmin);
        }

        /// <summary>Sets a password the user must change at the next logon.</summary>
        public void ResetPassword(string username, string newPassword)
        {
            CheckAdmin();
            Users.SetPassword(username, newPassword, true);
        }

        public void RemoveUser(string username)
        {
            CheckAdmin();
            Users.Remove(username);
        }
    }
}

namespace SecurePayments.Framework.UserManagement
{
    public partial class UserManager
    {
        public IUser[] GetUsers(User currentUser)
        {
            return _store.GetUsers(currentUser);
        }
    }
}

namespace SecurePayments.Framework.Settings
{
    internal static class NamespaceMarker { }
}
