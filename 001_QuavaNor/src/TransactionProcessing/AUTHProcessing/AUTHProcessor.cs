/*
 * Runs authentication exchanges (sign-on, credential change, sign-off) for a payment solution and
 * links AUTH data rules and validation errors to properties of AUTHData. Each public action checks
 * its arguments and the solution's status. It then builds a request from AUTHData through the
 * session's AUTH action builder for the first configured AUTH service, sends it with
 * ProcessTransaction, and reports the outcome through exactly one of two out arguments. Sign-on
 * writes the returned token and expiry back into AUTHData, and sign-off sends whatever token
 * AUTHData holds, normally the one a prior sign-on stored. GetDataRules and
 * CreateValidationDictionary both scan AUTHData's properties by reflection, using their
 * PaymentAttribute metadata to map between property names and message XPaths.
 */
using System;
using System.Collections.Generic;

using SecurePayments.Framework.Configuration;
using SecurePayments.Schema.Messaging.Service.Identity.Authentication;
using SecurePayments.Schema.Messaging.Service.Identity.IDTDom;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Framework;

using QuavaNor.Common;

using Ptls.XmlDataValidator.Engine;
using Ptls.XmlDataValidator.Common;
using System.Reflection;

namespace QuavaNor.TransactionProcessing.AUTHProcessing
{
    /// <summary>
    /// Holds no state of its own; everything a call needs or changes lives in the AUTHData and
    /// PaymentSolution passed in.
    /// </summary>
    public static class AUTHProcessor
    {
        /// <summary>
        /// Signs on with the user name and password held in authData. On an OK response it copies
        /// the token and its expiry from the response into authData. On failure authData is left
        /// unchanged and serviceProviderErrors carries the status code and message.
        /// </summary>
        public static void SignOn(AUTHData authData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            if (authData == null)
                throw new System.ArgumentNullException("authData", "paymentData cannot be null.");
            if (paymentSolution == null)
                throw new System.ArgumentNullException("paymentSolution", "paymentSolution cannot be null.");
            // Only these two statuses allow a transaction; any other status throws before a
            // request is built or sent.
            if (paymentSolution.Status != PaymentSolutionStatus.ReadyToTransact && paymentSolution.Status != PaymentSolutionStatus.ReadyToTransactLimited)
                throw new System.Exception("Payment Solution status must be ReadyToTransact or ReadyToTransactLimited");

            AUTHSignOn authTransaction = BuildSignOnTransaction(authData, paymentSolution);
            ProcessTransaction(authTransaction, paymentSolution, out successArgs, out serviceProviderErrors);
            // successArgs is non-null only when ProcessTransaction saw an OK response, so the
            // response data is read only in that case.
            if (successArgs != null)
            {
                authData.AUTHLogonToken = authTransaction.Response.SuccessRespData.Token;
                authData.AUTHLogonTokenExpiresOn = authTransaction.Response.SuccessRespData.ExpiresOn;
            }
        }

        /// <summary>
        /// Sends the current password and the new one from authData as a credential change. Nothing
        /// is written back to authData, so the outcome reaches the caller only through the out
        /// arguments.
        /// </summary>
        public static void ChangeRDCPassword(AUTHData authData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            if (authData == null)
                throw new System.ArgumentNullException("authData", "paymentData cannot be null.");
            if (paymentSolution == null)
                throw new System.ArgumentNullException("paymentSolution", "paymentSolution cannot be null.");
            // Same status rule as for sign-on.
            if (paymentSolution.Status != PaymentSolutionStatus.ReadyToTransact && paymentSolution.Status != PaymentSolutionStatus.ReadyToTransactLimited)
                throw new System.Exception("Payment Solution status must be ReadyToTransact or ReadyToTransactLimited");

            AUTHChangeCredentials authTransaction = BuildChangeRDCPasswordTransaction(authData, paymentSolution);
            ProcessTransaction(authTransaction, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Sends the token held in authData.AUTHLogonToken. The stored token and its expiry stay in
        /// authData after the call whatever the outcome.
        /// </summary>
        public static void SignOff(AUTHData authData, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            if (authData == null)
                throw new System.ArgumentNullException("authData", "paymentData cannot be null.");
            if (paymentSolution == null)
                throw new System.ArgumentNullException("paymentSolution", "paymentSolution cannot be null.");
            if (paymentSolution.Status != PaymentSolutionStatus.ReadyToTransact && paymentSolution.Status != PaymentSolutionStatus.ReadyToTransactLimited)
                throw new System.Exception("Payment Solution status must be ReadyToTransact or ReadyToTransactLimited");

            AUTHSignOff authTransaction = BuildSignOffTransaction(authData, paymentSolution);
            ProcessTransaction(authTransaction, paymentSolution, out successArgs, out serviceProviderErrors);
        }

        /// <summary>
        /// Builds the action but does not send it. The builder is chosen by the first AUTH service
        /// id, so this throws when no AUTH service is configured.
        /// </summary>
        private static AUTHSignOn BuildSignOnTransaction(AUTHData authData, PaymentSolution paymentSolution)
        {
            string serviceId = GetFirstServiceId(paymentSolution);

            // Assigning a new request object replaces any request the builder may have attached,
            // so only the fields set below are sent.
            AUTHSignOn authTransaction = paymentSolution.ApplicationSession.GetAUTHActionBuilder(serviceId).BuildSignOn();
            authTransaction.Request = new AUTHSignOnRequest();
            authTransaction.Request.Credential = new CTypeCredData();
            authTransaction.Request.Credential.Data = authData.AUTHUserPassword;
            authTransaction.Request.Principal = authData.AUTHUserName;

            return authTransaction;
        }

        private static AUTHChangeCredentials BuildChangeRDCPasswordTransaction(AUTHData authData, PaymentSolution paymentSolution)
        {
            string serviceId = GetFirstServiceId(paymentSolution);

            AUTHChangeCredentials authTransaction = paymentSolution.ApplicationSession.GetAUTHActionBuilder(serviceId).BuildChangeCredentials();
            authTransaction.Request = new AUTHChangeCredentialsRequest();
            authTransaction.Request.Credential = new CTypeCredData();
            authTransaction.Request.Credential.Data = authData.AUTHUserPassword;
            // The new password travels in its own CTypeCredData, separate from the current one in
            // Credential.
            authTransaction.Request.NewCredential = new CTypeCredData();
            authTransaction.Request.NewCredential.Data = authData.AUTHNewPassword;
            authTransaction.Request.Principal = authData.AUTHUserName;

            return authTransaction;
        }

        private static AUTHSignOff BuildSignOffTransaction(AUTHData authData, PaymentSolution paymentSolution)
        {
            string serviceId = GetFirstServiceId(paymentSolution);

            AUTHSignOff authTransaction = paymentSolution.ApplicationSession.GetAUTHActionBuilder(serviceId).BuildSignOff();
            authTransaction.Request = new AUTHSignOffRequest();
            // Only the token is sent; the user name and password are not part of a sign-off.
            authTransaction.Request.Token = authData.AUTHLogonToken;

            return authTransaction;
        }

        /// <summary>
        /// Sends the action and turns its outcome into one of the two out arguments.
        /// </summary>
        private static void ProcessTransaction(ActionBase transaction, PaymentSolution paymentSolution, out SuccessArgs successArgs, out SPErrorArgs serviceProviderErrors)
        {
            // Both outputs start as null, and every branch below sets exactly one of them, so
            // callers can test successArgs alone.
            successArgs = null;
            serviceProviderErrors = null;

            paymentSolution.ApplicationSession.SendTxn(transaction);

            // A sign-on, credential change or sign-off counts as successful only when the response is OK.
            if ((transaction is AUTHSignOn || transaction is AUTHChangeCredentials) && transaction.IsResponseOk)
            {
                successArgs = new SuccessArgs();
                successArgs.Transaction = transaction.Serialize().InnerXml;
                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.EncryptionKey = transaction.EncryptionKeyId;
                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                successArgs.TxnGUID = transaction.TxnGUID;
                // The recorded time comes from the response header's socket time, not from the
                // local clock.
                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;
            }
            else if (transaction is AUTHSignOff && transaction.IsResponseOk)
            {
                // A successful sign-off fills the same fields as the branch above.
                successArgs = new SuccessArgs();
                successArgs.Transaction = transaction.Serialize().InnerXml;
                successArgs.Key = transaction.Key;
                successArgs.ParentKey = transaction.ParentKey;
                successArgs.TxnClass = transaction.TxnClass;
                successArgs.TxnType = transaction.TxnType;
                successArgs.EncryptionKey = transaction.EncryptionKeyId;
                successArgs.TxnStatusCode = transaction.TxnStatusCode;
                successArgs.TxnStatusMessage = transaction.TxnStatusMsg;
                successArgs.TxnGUID = transaction.TxnGUID;
                successArgs.TxnDateTime = transaction.ResponseHeaderData.PtlsHeader.SocketTime.Value;
            }
            else
            {
                // Any response that is not OK, for any of the three action types, ends here; only
                // the status message and code are kept.
                serviceProviderErrors = new SPErrorArgs();
                serviceProviderErrors.TxnStatusMessage = transaction.TxnStatusMsg;
                serviceProviderErrors.TxnStatusCode = transaction.TxnStatusCode;
            }
        }

        /// <summary>
        /// Picks the first AUTH service in the order settings return them. A null or empty list
        /// throws SecurePaymentsTxnTypeNotSupportedException, which all three builders pass on to
        /// the caller.
        /// </summary>
        private static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            List<Service> services = paymentSolution.ApplicationSession.Settings.GetServices("AUTH");
            if (services == null || services.Count <= 0)
                throw new SecurePaymentsTxnTypeNotSupportedException("AUTH Transaction Class not supported.");
            else
                return services[0].IppfServiceId;
        }

        /// <summary>
        /// Returns the application's data rules for one AUTH transaction type, keyed by AUTHData
        /// property name. The result is empty, not an error, when paymentSolution is null or no
        /// AUTH service exists.
        /// </summary>
        public static Dictionary<string, DataRule> GetDataRules(string txnType, string industryType, PaymentSolution paymentSolution)
        {
            System.Collections.Generic.Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> dataRules = new System.Collections.Generic.Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule>();
            if (paymentSolution == null)
                return dataRules;

            String serviceId = null;
            try
            {
                serviceId = GetFirstServiceId(paymentSolution);

            }
            catch
            {
                // Any failure to find an AUTH service gives an empty result instead of an
                // exception.
                return dataRules;
            }
            // Rules come from the first service returned for that id, and their keys are matched
            // against an attribute's RootAggregate joined directly to its XPath.
            System.Collections.Generic.Dictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule> applicationRules =
                paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].GetClassTypeDataRules("AUTH", txnType);

            AUTHData authData = new AUTHData();

            // The new AUTHData is only a way to reach its type; none of its values are read.
            PropertyInfo[] props = authData.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                object[] atts = prop.GetCustomAttributes(false);
                foreach (object att in atts)
                {
                    if (att is QuavaNor.Common.PaymentAttribute)
                    {
                        string scope = ((QuavaNor.Common.PaymentAttribute)att).TxnTypeScope;

                        // Scope entries are separated by "|". Only a whole entry matches, so
                        // "Sign" does not match "SignOn|".
                        if (("|" + scope + "|").Contains("|" + txnType + "|"))
                        {
                            // For example, scope "SignOn|SignOff" with txnType "SignOff" passes
                            // the scope check. The property is then kept only if the application
                            // defines a rule under that RootAggregate plus XPath.
                            if (applicationRules.ContainsKey(((QuavaNor.Common.PaymentAttribute)att).RootAggregate + ((QuavaNor.Common.PaymentAttribute)att).XPath))
                            {
                                SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule rule = applicationRules[((QuavaNor.Common.PaymentAttribute)att).RootAggregate + ((QuavaNor.Common.PaymentAttribute)att).XPath];

                                // An attribute with no IndustryType applies to every industry; one
                                // with a value is skipped unless it equals industryType exactly.
                                if (!string.IsNullOrEmpty(((QuavaNor.Common.PaymentAttribute)att).IndustryType) && ((QuavaNor.Common.PaymentAttribute)att).IndustryType != industryType)
                                    continue;

                                // The key is the property name, or "Name.Field" when Field is set,
                                // so several attributes on one property can give separate entries.
                                // Dictionary.Add throws ArgumentException if two attributes
                                // produce the same key.
                                if (string.IsNullOrEmpty(((QuavaNor.Common.PaymentAttribute)att).Field))
                                    dataRules.Add(prop.Name, rule);
                                else
                                    dataRules.Add(prop.Name + "." + ((QuavaNor.Common.PaymentAttribute)att).Field, rule);
                            }
                        }
                    }
                }
            }

            return dataRules;
        }

        /// <summary>
        /// Groups validation errors by the AUTHData property whose PaymentAttribute XPath matches
        /// the error's location, or by the raw XPath when none matches. A null result set gives an
        /// empty dictionary, and errors without a RuleLocationKey are dropped.
        /// </summary>
        public static Dictionary<string, List<ValidationError>> CreateValidationDictionary(ValidationResult errors)
        {
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Ptls.XmlDataValidator.Engine.ValidationError>> aUTHErrors = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Ptls.XmlDataValidator.Engine.ValidationError>>();
            if (errors != null)
            {
                for (int x = 0; x < errors.Count; x++)
                {
                    bool rmreq = false;
                    if (errors[x].RuleLocationKey != null)
                    {
                        Ptls.XmlDataValidator.Common.LocationKey.Node[] nodes = errors[x].RuleLocationKey.ToArray();
                        // A colon in the first element means the location's elements already carry
                        // a prefix, which changes both where the path starts and whether a prefix
                        // is added.
                        if (nodes[0].Element.Contains(":"))
                            rmreq = true;

                        // Worked example: nodes A, B, C start at index 1 and give
                        // "/rmreq:B/rmreq:C". Nodes p:A, p:B, p:C skip two nodes and give "/p:C",
                        // with each element kept as it is.
                        string xPath = "";
                        int startIndex = 1;
                        if (rmreq == true)
                            startIndex = 2;
                        for (int y = startIndex; y < nodes.Length; y++)
                        {
                            if (rmreq == false)
                                xPath += "/rmreq:" + nodes[y].Element;
                            else
                                xPath += "/" + nodes[y].Element;
                        }
                        string propertyName = "";
                        AUTHData authData = new AUTHData();
                        PropertyInfo[] props = authData.GetType().GetProperties();

                        // Only XPath is compared, not RootAggregate. The break leaves just the
                        // attribute loop, so a later property whose XPath also matches replaces
                        // propertyName.
                        foreach (PropertyInfo prop in props)
                        {
                            object[] atts = prop.GetCustomAttributes(false);
                            foreach (object att in atts)
                            {
                                if (att is QuavaNor.Common.PaymentAttribute)
                                {
                                    if (((QuavaNor.Common.PaymentAttribute)att).XPath.Equals(xPath))
                                    {
                                        propertyName = prop.Name;
                                        break;
                                    }
                                }
                            }
                        }
                        // Property-name keys and raw-XPath keys share one dictionary. Each key
                        // holds every error for it, in input order.
                        if (!string.IsNullOrEmpty(propertyName))
                        {
                            if (aUTHErrors.ContainsKey(propertyName))
                                aUTHErrors[propertyName].Add(errors[x]);
                            else
                            {
                                System.Collections.Generic.List<Ptls.XmlDataValidator.Engine.ValidationError> errorList = new System.Collections.Generic.List<Ptls.XmlDataValidator.Engine.ValidationError>();
                                errorList.Add(errors[x]);
                                aUTHErrors.Add(propertyName, errorList);
                            }
                        }
                        else
                        {
                            if (aUTHErrors.ContainsKey(xPath))
                            {
                                aUTHErrors[xPath].Add(errors[x]);
                            }
                            else
                            {
                                System.Collections.Generic.List<Ptls.XmlDataValidator.Engine.ValidationError> errorList = new System.Collections.Generic.List<Ptls.XmlDataValidator.Engine.ValidationError>();
                                errorList.Add(errors[x]);
                                aUTHErrors.Add(xPath, errorList);
                            }
                        }
                    }
                }
            }    

            return aUTHErrors;
        }

        /// <summary>
        /// Returns true when settings list at least one AUTH service. Callers can check this before
        /// SignOn, ChangeRDCPassword or SignOff, which otherwise throw from GetFirstServiceId.
        /// </summary>
        public static bool IsAUTHSupported(PaymentSolution paymentSolution)
        {
            System.Collections.Generic.List<Service> services = paymentSolution.ApplicationSession.Settings.GetServices("AUTH");

            if (services.Count == 0)
            {
                return false;
            }
            else
                return true;
        }
    }
}
