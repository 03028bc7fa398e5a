using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SecurePayments.Framework;
using SecurePayments.Framework.Security;
using SecurePayments.Framework.Persistence;
using SecurePayments.Framework.Applications.Keys;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.CredentialManagement;
using SecurePayments.Framework.ModuleTransactions;
using SecurePayments.Framework.ModuleTransactions.Shared;
using Microsoft.Win32;

namespace QuavaNor.AuthenticationAndSetup     
{
    /// <summary>
    /// This class is used as a utility to move some of the setup steps out of the main forms.
    /// </summary>
    public static class SetupProcessor
    {
        /// <summary>
        /// This logon signature supports normal username/password sign on
        /// .NET version
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        public static PaymentSolution Logon(string username, string userpassword, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            // The first-time flag is read before the PaymentSolution is built, so it reflects the
            // configuration state from before this logon. It is passed to Logon as
            // isFirstTimeSetup.
            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // Empty strings mean no file override, because SetupPaymentSolution assigns ConfigFile
            // and UsersFile only when the config file name is non-empty.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, "", "");
            // IsServer has to be set before Logon, because the parameter description says it
            // governs whether logon waits and retries while another service performs setup.
            paymentSolution.IsServer = isServer;
            // Both out counts are filled here. The object is returned even when logon fails, so
            // callers must check its Status before using it.
            paymentSolution.Logon(username, userpassword, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);
            
            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports normal username/password sign on
        /// Allows for a config file to be specified...applicaiton must be deployed specifically for this scenario as it will cause conflicts to occur elsewhere
        /// .NET version
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="configFile">Configuration file to use, bypasses all other methods of configuration source determination</param>
        /// <param name="usersFile">User configuration file to use, if no file is specified settings reverts to settings handler</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        public static PaymentSolution Logon(string username, string userpassword, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, string configFile, string usersFile, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            // The flag is taken before the configuration file override is applied, so it reflects
            // the default configuration source, not configFile.
            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // If configFile is null or empty, usersFile is dropped as well and the default
            // configuration source applies.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, configFile, usersFile);
            // IsServer must be set before Logon so that the wait-and-retry choice is in effect
            // during setup.
            paymentSolution.IsServer = isServer;
            paymentSolution.Logon(username, userpassword, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);

            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports normal username/password sign on
        /// Allows for a config file to be specified...applicaiton must be deployed specifically for this scenario as it will cause conflicts to occur elsewhere
        /// .NET version
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="instanceHandler">Configuration instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="usersHandler">Configuration user instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        public static PaymentSolution Logon(string username, string userpassword, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, ISettingsPersistence instanceHandler, ISettingsPersistence usersHandler, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            // The flag is read before the handlers are attached, so it does not come from
            // instanceHandler or usersHandler.
            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // The handlers go straight to the PaymentSolution constructor. No null check happens
            // here, and the constructor decides what a null handler means.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, instanceHandler, usersHandler);
            // IsServer must be set before Logon so that the wait-and-retry choice is in effect
            // during setup.
            paymentSolution.IsServer = isServer;
            paymentSolution.Logon(username, userpassword, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);
            
            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports normal username/password sign on
        /// Used the case where the password has expired and needs to be changed
        /// .NET version
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password that has expired</param>
        /// <param name="newpassword">The new password to use for sign on</param>
        /// <param name="paymentSolution">The PaymentSolution object already returned from a previous Logon function</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>Status of the payment solution after the logon</returns>
        public static PaymentSolutionStatus Logon(string username, string userpassword, string newpassword, PaymentSolution paymentSolution, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            // This reuses the caller's object instead of building a new one, so its existing
            // settings and session carry over into the password change.
            paymentSolution.IsServer = isServer;
            // This Logon overload takes no first-time flag, so it cannot serve as initial account
            // setup.
            paymentSolution.Logon(username, userpassword, newpassword, out numDaysRotation, out numDaysPassword);

            // Only the status is returned because the object is changed in place. The caller keeps
            // using the same PaymentSolution reference.
            return paymentSolution.Status;
        }

        /// <summary>
        /// This logon signature supports password token logon and as a result cannot be used for first time account setup
        /// .NET version
        /// </summary>
        /// <param name="principal">Token to authenticate</param>
        /// <param name="credential">Password that belongs to the token</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        [Obsolete("This method is obsolete; use Logon overload that does not return numDaysPassword as a token will never expire.", false)]
        public static PaymentSolution Logon(byte[] principal, byte[] credential, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            // Token logon still passes the first-time flag on. The summary says token logon cannot
            // do first-time account setup.
            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, "", "");
            paymentSolution.IsServer = isServer;
            // This overload fills numDaysPassword as well. The non-obsolete token overloads return
            // only numDaysRotation.
            paymentSolution.Logon(principal, credential, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);
            
            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports password token logon and as a result cannot be used for first time account setup
        /// Allows for a config file to be specified...applicaiton must be deployed specifically for this scenario as it will cause conflicts to occur elsewhere
        /// .NET version
        /// </summary>
        /// <param name="principal">Token to authenticate</param>
        /// <param name="credential">Password that belongs to the token</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="configFile">Configuration file to use, bypasses all other methods of configuration source determination</param>
        /// <param name="usersFile">User configuration file to use, if no file is specified settings reverts to settings handler</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        [Obsolete("This method is obsolete; use Logon overload that does not return numDaysPassword as a token will never expire.", false)]
        public static PaymentSolution Logon(byte[] principal, byte[] credential, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, string configFile, string usersFile, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // A null or empty configFile makes this behave like the overload without file
            // parameters, and usersFile is ignored.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, configFile, usersFile);
            // IsServer must be set before Logon so that the wait-and-retry choice is in effect
            // during setup.
            paymentSolution.IsServer = isServer;
            paymentSolution.Logon(principal, credential, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);

            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports password token logon and as a result cannot be used for first time account setup
        /// Allows for a config file to be specified...applicaiton must be deployed specifically for this scenario as it will cause conflicts to occur elsewhere
        /// .NET version
        /// </summary>
        /// <param name="principal">Token to authenticate</param>
        /// <param name="credential">Password that belongs to the token</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="instanceHandler">Configuration instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="usersHandler">Configuration user instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until password expires and must be changed</param>
        /// <param name="numDaysPassword">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        [Obsolete("This method is obsolete; use Logon overload that does not return numDaysPassword as a token will never expire.", false)]
        public static PaymentSolution Logon(byte[] principal, byte[] credential, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, ISettingsPersistence instanceHandler, ISettingsPersistence usersHandler, out int numDaysRotation, out int numDaysPassword, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // The handlers go to the constructor unchecked, as in the username/password handler
            // overload.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, instanceHandler, usersHandler);
            // IsServer must be set before Logon so that the wait-and-retry choice is in effect
            // during setup.
            paymentSolution.IsServer = isServer;
            paymentSolution.Logon(principal, credential, isFirstTimeSetup, out numDaysRotation, out numDaysPassword);
            
            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports password token logon and as a result cannot be used for first time account setup
        /// Uses the local binary configuration file handler to obtain settings
        /// .NET version
        /// </summary>
        /// <param name="principal">Token to authenticate</param>
        /// <param name="credential">Password that belongs to the token</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        public static PaymentSolution Logon(byte[] principal, byte[] credential, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, out int numDaysRotation, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // Empty strings mean no file override, so the default configuration source applies.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, "", "");
            paymentSolution.IsServer = isServer;
            // The Logon overload used here has a single out count. The parameter text describes
            // numDaysRotation as credential expiry, not password expiry.
            paymentSolution.Logon(principal, credential, isFirstTimeSetup, out numDaysRotation);

            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports password token logon and as a result cannot be used for first time account setup
        /// Allows for a config file to be specified...applicaiton must be deployed specifically for this scenario as it will cause conflicts to occur elsewhere
        /// .NET version
        /// </summary>
        /// <param name="principal">Token to authenticate</param>
        /// <param name="credential">Password that belongs to the token</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="configFile">Configuration file to use, bypasses all other methods of configuration source determination</param>
        /// <param name="usersFile">User configuration file to use, if no file is specified settings reverts to settings handler</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        public static PaymentSolution Logon(byte[] principal, byte[] credential, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, string configFile, string usersFile, out int numDaysRotation, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // A null or empty configFile drops usersFile too.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, configFile, usersFile);
            paymentSolution.IsServer = isServer;
            // There is a single out count here, numDaysRotation, as in the other non-obsolete
            // token overloads.
            paymentSolution.Logon(principal, credential, isFirstTimeSetup, out numDaysRotation);
           
            return paymentSolution;
        }

        /// <summary>
        /// This logon signature supports password token logon and as a result cannot be used for first time account setup
        /// Allows for a config file to be specified...applicaiton must be deployed specifically for this scenario as it will cause conflicts to occur elsewhere
        /// .NET version
        /// </summary>
        /// <param name="principal">Token to authenticate</param>
        /// <param name="credential">Password that belongs to the token</param>
        /// <param name="applicationDefinition">Uniquely identifier for application based on roles required to perform the operation</param>
        /// <param name="expectations">ClassType pairs that the application expects to be able to use</param>
        /// <param name="instanceHandler">Configuration instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="usersHandler">Configuration user instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="numDaysRotation">Outparm, number of days left (if any) until credential expires and must be re-signed-in</param>
        /// <param name="isServer">Used for windows service applications; determines if the logon can wait and retry if another service is already performing setup</param>
        /// <returns>A payment solution object.  The object is validated (status member will equal Status::Valid) if the function succeeds.  The object may or may not be valid if the function fails.
        /// If the function succeeds, the caller is responsible for freeing the object using the DRANETRAShutdown function.</returns>
        public static PaymentSolution Logon(byte[] principal, byte[] credential, ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, ISettingsPersistence instanceHandler, ISettingsPersistence usersHandler, out int numDaysRotation, bool isServer)
        {
            bool isFirstTimeSetup = true;
            PaymentSolution paymentSolution;

            if (Authentication.IsConfigurationInitialized())
                isFirstTimeSetup = false;

            // The handlers are passed to the constructor without a null check here.
            paymentSolution = SetupPaymentSolution(applicationDefinition, expectations, instanceHandler, usersHandler);
            paymentSolution.IsServer = isServer;
            // IsServer was set on the line above, before Logon runs, as in every overload.
            paymentSolution.Logon(principal, credential, isFirstTimeSetup, out numDaysRotation);
            
            return paymentSolution;
        }

        /// <summary>
        /// This function takes in some minimal setup parameters and allows for authentication via username/password.  Returns an offline credential.
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        /// <param name="applicationName">Identifier for the current installation</param>
        /// <param name="merchantId">Merchant ID under which the installation is operating/logging in</param>
        /// <returns>OfflineSession object or null if it fails retrieving the object</returns>
        public static OfflineSession GetOfflineSession(string username, string userpassword, string applicationName, string merchantId)
        {
            // These are static Authentication properties, so they stay set after this call. Later
            // calls that read them, such as the IsConfigurationInitialized checks in Logon, see
            // these values.
            Authentication.ApplicationName = applicationName;
            Authentication.MerchantId = merchantId;
            return Authentication.CreateOfflineSession(username, userpassword);
        }

		/// <summary>
        /// This function takes in some minimal setup parameters and allows for authentication via username/password.  Returns an offline credential.
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        /// <param name="applicationName">Identifier for the current installation</param>
        /// <param name="merchantId">Merchant ID under which the installation is operating/logging in</param>
		/// <param name="instanceHandler">Configuration instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <param name="usersHandler">Configuration user instance to use as a handler, if none is specified local configuration file will be utilized</param>
        /// <returns>OfflineSession object or null if it fails retrieving the object</returns>
        public static OfflineSession GetOfflineSession(string username, string userpassword, string applicationName, string merchantId, ISettingsPersistence instanceHandler, ISettingsPersistence usersHandler)
        {
            // This overload leaves the static Authentication.ApplicationName and MerchantId
            // untouched. The values travel only inside SessionParameters.
            SessionParameters settings = new SessionParameters(applicationName, merchantId);
            // The handlers are stored as given. A null here is not replaced by this method.
            settings.LocalSettingsPersistenceHandler = instanceHandler;
            settings.LocalUserPersistenceHandler = usersHandler;

            return Authentication.CreateOfflineSession(username, userpassword, settings);
        }

		/// <summary>
        /// This function takes in some minimal setup parameters and allows for authentication via username/password.  Returns an offline credential.
        /// </summary>
        /// <param name="username">Username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        /// <param name="applicationName">Identifier for the current installation</param>
        /// <param name="merchantId">Merchant ID under which the installation is operating/logging in</param>
        /// <param name="localSettingsFilename">Full path to the local binary settings file</param>
        /// <param name="localUserFilename">Full path to the local binary user file</param>
        /// <returns>OfflineSession object or null if it fails retrieving the object</returns>
        public static OfflineSession GetOfflineSession(string username, string userpassword, string applicationName, string merchantId, string localSettingsFilename, string localUserFilename)
        {
            // Unlike the handler overload, this one sets the static values as well as
            // SessionParameters, so later calls in the process see this application name and
            // merchant ID.
            Authentication.ApplicationName = applicationName;
            Authentication.MerchantId = merchantId;
            SessionParameters settings = new SessionParameters(applicationName, merchantId);
            // The file paths are passed through unchecked. The parameter descriptions call for
            // full paths to the local binary files.
            settings.LocalSettingsFilename = localSettingsFilename;
            settings.LocalUserFilename = localUserFilename;

			return Authentication.CreateOfflineSession(username, userpassword, settings);
        }

        /// <summary>
        /// This logon signature supports normal username/password sign on
        /// .NET version
        /// Performs a logout on the logon profile
        /// </summary>
        /// <param name="paymentSolution">Payment solution object which contains the logon profile session</param>
        public static void Logout(PaymentSolution paymentSolution)
        {
            // This assumes a logged-on session. ApplicationSession and CurrentUser are
            // dereferenced without a null check, so a missing session raises
            // NullReferenceException.
            paymentSolution.ApplicationSession.CurrentUser.Logout();
        }

        /// <summary>
        /// This logon signature supports normal username/password sign on
        /// .NET version
        /// Changes the password of the user currently logged on
        /// </summary>
        /// <param name="currentPassword">The current password to assign as password credential</param>
        /// <param name="newPassword">The new password to assign as password credential</param>
        /// <param name="paymentSolution">Payment solution object which contains the logon profile session</param>
        public static void ChangePassword(string currentPassword, string newPassword, PaymentSolution paymentSolution)
        {
            // The username always comes from the current session, so only the logged-on user's
            // password can be changed through this method.
            string username = paymentSolution.ApplicationSession.CurrentUser.Username;
            paymentSolution.ApplicationSession.UserManager.ChangePassword(username, currentPassword, newPassword);
        }

        /// <summary>
        /// This builds a PaymentSolution without logging on. Callers still need Logon or Setup
        /// before the object is usable for transactions.
        /// </summary>
        public static PaymentSolution SetupPaymentSolution(ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, string configFile, string usersFile)
        {
            // The constructor is called without handlers. Any file override is applied afterwards
            // on the created object.
            PaymentSolution paymentSolution = new PaymentSolution(applicationDefinition, expectations);

            // apply local configuration files, they will either override configurations or if will revert to defaults if they do not exist
            if (!string.IsNullOrEmpty(configFile))
            {
                // UsersFile is set only together with ConfigFile. A users file given without a
                // config file is dropped.
                paymentSolution.ConfigFile = configFile;
                paymentSolution.UsersFile = usersFile;
            }

            return paymentSolution;
        }

        /// <summary>
        /// Setup a PaymentSolution object for usage in the wrapper sample
        /// </summary>
		/// <param name="applicationDefinition">Defines application behavior</param>
		/// <param name="expectations">Defines what transactions application will know how to process</param>
        /// <param name="instanceHandler">Custom local configuration properties handler.  Must implement the ISettingsPersistance interface.</param>
        /// <param name="usersHandler">Custom users configuration properties handler.  Must implement the ISettingsPersistance interface.</param>
        /// <returns></returns>
        private static PaymentSolution SetupPaymentSolution(ApplicationDefinition applicationDefinition, List<TxnClassTypePair> expectations, ISettingsPersistence instanceHandler, ISettingsPersistence usersHandler)
        {
            // Both handlers go to the constructor as given. There is no string-based override path
            // in this overload.
            PaymentSolution paymentSolution = new PaymentSolution(applicationDefinition, expectations, instanceHandler, usersHandler);
            return paymentSolution;
        }

        /// <summary>
        /// This function determines whether the configuration for the given installation has not been initialized yet.
        /// </summary>
		/// <param name="applicationName">Identifier for the current installation</param>
		/// <returns>Boolean indicating first use</returns>
        public static bool IsFirstUser(string applicationName)
        {
            // As a side effect, the static ApplicationName stays set after this returns and
            // applies to later Authentication calls.
            Authentication.ApplicationName = applicationName;
            if (Authentication.IsConfigurationInitialized())
                return false;
            else
                return true;
        }

        /// <summary>
        /// This method is used to establish the PaymentSolution object to use a socket
        /// </summary>
        /// <param name="paymentSolution">PaymentSolution object to be setup with the passed in socket</param>
        /// <param name="ptlsSocketIdStr">Base64 string version of the socket byte array</param>
        /// <param name="certReq">Boolean indicating if service requires a RTLS certificate.</param>
        /// <param name="actualTxnsSupported">The list of class/type txn pairs the server will process</param>
        /// <returns>PaymentSolution object</returns>
        public static PaymentSolution SetupSocket(PaymentSolution paymentSolution, string ptlsSocketIdStr, out bool certReq, out List<TxnClassTypePair> actualTxnsSupported)
        {
            PaymentSolutionStatus status;
            // The out parameters need values on every path. When setup is skipped, the caller gets
            // false and a null list.
            certReq = false;
            actualTxnsSupported = null;

            // Setup runs only while the status is anything but Successful. An already successful
            // object comes back untouched, with certReq false and actualTxnsSupported null.
            if (paymentSolution.Status != PaymentSolutionStatus.Successful)
            {
                // Convert.FromBase64String throws FormatException on malformed text and
                // ArgumentNullException on null, before Setup is reached.
                byte[] ptlsSocketID = Convert.FromBase64String(ptlsSocketIdStr);
                // Setup reports through ref arguments, which overwrite the false and null defaults
                // set above.
                paymentSolution.Setup(ptlsSocketID, ref certReq, ref actualTxnsSupported);
                status = paymentSolution.Status;
            }

            return paymentSolution;
        }

         
        
        /// <summary>
        /// This method is used to establish the PaymentSolution object to use a socket
        /// </summary>
        /// <param name="newSocketId">Hex string version of the win socket</param>
        /// <param name="actualTxnClassesAndTypes">Outparam, a list of the actual classes and types that the new IPPF Socket will support</param>
        /// <param name="paymentSolution"></param>
        /// <param name="certReq">Outparm the serivce requires a cetificate</param>
        /// <returns>The paymentSolution object passed in; it can be used to determine if the function was successful or not by checking the status property member</returns>
        public static PaymentSolution ChangeIppfSocketId(string newSocketId, List<TxnClassTypePair> expectations, PaymentSolution paymentSolution, out bool certReq, out List<TxnClassTypePair> actualTxnClassesAndTypes)
        {
            // Unlike SetupSocket, this passes the new ID as a string with no decoding and applies
            // no status check before the call.
            paymentSolution.ChangeIppfSocketID(newSocketId, expectations, out certReq, out actualTxnClassesAndTypes);
            return paymentSolution;
        }
        
        /// <summary>
        /// This method is designed to be called after a failed transaction that is a result of a signature mismatch.
        /// If an admin makes a change and the socket returned in the transaction response at that time is not the current socket, register for admin queries.
        /// This will subscribe the AdminQuery transaction to support admin changes while in use.
        /// </summary>
        /// <param name="paymentSolution">Payment solution object</param>
        public static void RegisterForAdminQueryMessages(PaymentSolution paymentSolution)
        {
            // The message type is the enum member name, "AdminQuery". Both socket IDs are read
            // from the session settings at the moment of the call.
            MessageHandler.RegisterForMessageType(DefaultMessageType.AdminQuery.ToString(), paymentSolution.ApplicationSession.Settings.IppfSocketId, paymentSolution.ApplicationSession.Settings.PtlsSocketId);
        }

        /// <summary>
        /// This method allows the application to setup periodic polling for updates to socket configuration
        /// </summary>
        /// <param name="updateNow">Flag indicating that client should update now</param>
        /// <param name="paymentSolution">Payment solution object</param>
        /// <returns>Payment lution status object indicating update succeeded</returns>
        public static PaymentSolutionStatus UpdateConfiguration(bool updateNow, PaymentSolution paymentSolution)
        {
            // This is a pass-through. Whether updateNow forces an immediate update is decided by
            // PaymentSolution.UpdateConfiguration.
            return paymentSolution.UpdateConfiguration(updateNow);
        }

        /// <summary>
        /// This method allows the application to update configuration on the client using a new SSL socket allowing the server to push out updates on demand
        /// </summary>
        /// <param name="newPtlsSocketId"></param>
        /// <param name="paymentSolution"></param>
        /// <returns>Payment lution status object indicating update succeeded</returns>
        public static PaymentSolutionStatus UpdateConfiguration(byte[] newPtlsSocketId, PaymentSolution paymentSolution)
        {
            // The raw socket bytes are passed as given. This overload does no Base64 decoding,
            // unlike SetupSocket.
            return paymentSolution.UpdateConfiguration(newPtlsSocketId);
        }

        /// <summary>
        /// This method returns a list of service IDs that require a provider (merchant) credential to be set before transactions can be processed
        /// </summary>
        /// <param name="paymentSolution">Payment solution object</param>
        /// <returns>List containing the IPPF Service IDs requiring a provider credential</returns>
        public static List<string> ServicesThatRequireProviderCredentials(PaymentSolution paymentSolution)
        {
            return paymentSolution.ServicesThatRequireProviderCredentials();
        }

        /// <summary>
        /// This method returns a list of service IDs that require a platform credential to be set before transactions can be processed
        /// </summary>
        /// <param name="paymentSolution">Payment solution object</param>
        /// <returns>List containing the IPPF Service IDs requiring a platform credential</returns>
        public static List<string> ServicesThatRequirePlatformCredentials(PaymentSolution paymentSolution)
        {
            return paymentSolution.ServicesThatRequirePlatformCredentials();
        }

        /// <summary>
        /// This method allows the application to set the provider (merchant) credential for a particular service
        /// </summary>
        /// <param name="paymentSolution">Payment solution object</param>
        /// <param name="ippfServiceId">IPPF service ID to set the merchant credentials for</param>
        /// <param name="username">The username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        public static void SetServiceProviderCredential(PaymentSolution paymentSolution, string ippfServiceId, string username, string userpassword)
        {
            // Only the first service matching the ID receives the credential. With a null or empty
            // list, the call does nothing and reports nothing.
            List<Service> serv = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId);

            if ((serv != null) && (serv.Count > 0))
                serv[0].Creds = new CredentialInfo(username, userpassword);
        }

        /// <summary>
        /// This method allows the application to set the platform credentials for a particular service
        /// </summary>
        /// <param name="paymentSolution">Payment solution object</param>
        /// <param name="ippfServiceId">IPPF service ID to set the platform credentials for</param>
        /// <param name="username">The username to authenticate</param>
        /// <param name="userpassword">Password for that username</param>
        public static void SetPlatformCredentials(PaymentSolution paymentSolution, string ippfServiceId, string username, string userpassword)
        {
            // Unlike the provider credential, this goes through the credential manager and does
            // not look up the service ID here first.
            paymentSolution.ApplicationSession.Settings.CredentialManager.SetCredential(ippfServiceId, username, userpassword);
        }

        /// <summary>
        /// This function is used to set whether or not transactions on the client should used the local binary configuration file for exchanging messages with PTLS
        /// This function is used so that an application's users do not need access rights to a secure network share in order to perform transactions
        /// </summary>
        /// <param name="paymentSolution">PaymentSolution object to be setup to prevent configuration updates through settings cache file, status must not equal Uninitialized</param>
        public static void UseSettingsCache(PaymentSolution paymentSolution)
        {
            // The call is silently ignored unless the status is Successful, OverrideMode or
            // Updated. Calling it before a successful setup has no effect and raises no error.
            if (paymentSolution.Status != PaymentSolutionStatus.Successful && paymentSolution.Status != PaymentSolutionStatus.OverrideMode && paymentSolution.Status != PaymentSolutionStatus.Updated)
                return;

            // The flag is set on the session settings, so it lasts as long as this session rather
            // than for one transaction.
            paymentSolution.ApplicationSession.Settings.UseSettingsCache = true;
        }

        /// <summary>
        /// This function is used to retrieve the bin table information that is downloaded to the client from the server
        /// </summary>
        /// <param name="paymentSolution">PaymentSolution object whose session holds the bin table</param>
        /// <returns>Returns SecurePayments.Framework.Configuration.BinTable object</returns>
        public static BinTable BINTable(PaymentSolution paymentSolution)
        {
            // This returns the session's table reference directly. It depends on
            // ApplicationSession being non-null.
            return paymentSolution.ApplicationSession.BinTable;
        }

    }// end class def

}// end namespace def
