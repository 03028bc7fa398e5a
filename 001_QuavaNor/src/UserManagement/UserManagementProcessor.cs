/*
 * Static pass-throughs that send user-management calls to a PaymentSolution or its session's
 * UserManager. They add no validation or error handling of their own, so exceptions from those
 * calls reach the caller.
 */
using SecurePayments.Framework;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Framework.Settings;
using SecurePayments.Framework.UserManagement;

namespace QuavaNor.UserManagement
{
	public static class UserManagementProcessor
	{
        public static IUser[] GetUsers(PaymentSolution paymentSolution)
        {
            // The session's current user is passed along with the request to the user manager.
            return paymentSolution.ApplicationSession.UserManager.GetUsers(paymentSolution.ApplicationSession.CurrentUser);
        }

        public static void AddUser(string username, string password, bool isAdmin, PaymentSolution paymentSolution)
        {
            paymentSolution.AddUser(username, password, isAdmin);
            
        }

        /// <summary>
        /// Byte-array overload of AddUser; the arrays go to PaymentSolution.AddUser unchanged.
        /// </summary>
        public static void AddUser(byte []principle, byte []credential, bool isAdmin, PaymentSolution paymentSolution)
        {
            paymentSolution.AddUser(principle, credential, isAdmin);
            
        }

        public static void ResetPassword(string username, string newPassword, PaymentSolution paymentSolution)
        { 
            // Only this method checks for null; with a null solution it silently does nothing,
            // while the other methods would throw NullReferenceException.
            if (paymentSolution != null)
                paymentSolution.ResetPassword(username, newPassword);
        }

        public static void RemoveUser(string username, PaymentSolution paymentSolution)
        {
            // Removes by name alone, with no confirmation; the data control asks before calling
            // this.
            paymentSolution.RemoveUser(username);
        }
	}
}
