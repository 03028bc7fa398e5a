// Stand-in for the SecurePayments SDK: sending a transaction. The request is checked against the
// data rules of its service, then the simulated host (in-process, no network) answers it.
using System;
using System.Collections.Generic;
using System.Xml;
using Ptls.XmlDataValidator.Common;
using Ptls.XmlDataValidator.Engine;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Framework.Net;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;

namespace SecurePayments.Framework.Net
{
    public class TxnControlParameters
    {
    }
}

namespace SecurePayments.Framework.Exceptions
{
    [Serializable]
    public class SecurePaymentMessageValidationException : SecurePaymentException
    {
        public SecurePaymentMessageValidationException(ValidationResult result)
            : base("The transaction failed validation.")
        {
            Result = result;
        }

        public ValidationResult Result { get; private set; }
    }
}

namespace SecurePayments.Framework
{
    public partial class ApplicationSession
    {
        public void SendTxn(ActionBase action)
        {
            SendTxn(action, new TxnControlParameters(), false, true, null);
        }

        public void SendTxn(ActionBase action, TxnControlParameters parameters, bool async, bool validate)
        {
            SendTxn(action, parameters, async, validate, null);
        }

        public void SendTxn(ActionBase action, TxnControlParameters parameters, bool async, bool validate, object state)
        {
            if (validate)
            {
                ValidationResult result = Validate(action);
                if (result.Count > 0)
                    throw new SecurePaymentMessageValidationException(result);
            }
            action.ResponseHeaderData.PtlsHeader.SocketTime = DateTime.Now;
            action.TxnGUID = Guid.NewGuid().ToString();
            action.EncryptionKeyId = EncryptionKeyId;
            action.Answer(SimulatedHost.Instance, this);
        }

        /// <summary>
        /// Checks the request against the rules of the action's service for its class and type: a
        /// required field must hold a value, and a value must match the rule's pattern.
        /// </summary>
        internal ValidationResult Validate(ActionBase action)
        {
            ValidationResult result = new ValidationResult();
            object body = action.RequestBody;
            if (body == null || Settings == null)
                return result;
            List<Configuration.Service> services = Settings.GetServicesByServiceId(action.ServiceId);
            if (services.Count == 0)
                return result;
            XmlDocument request = SimulatedHost.ToXml(body);
            foreach (KeyValuePair<string, DataRule> rule in services[0].GetClassTypeDataRules(action.TxnClass, action.TxnType))
            {
                string value = SimulatedHost.Find(request.DocumentElement, rule.Key);
                string message = null;
                if (string.IsNullOrEmpty(value))
                {
                    if (rule.Value.IsRequired)
                        message = rule.Value.Label + " is required.";
                }
                else if (!string.IsNullOrEmpty(rule.Value.Regex) && !System.Text.RegularExpressions.Regex.IsMatch(value, rule.Value.Regex))
                    message = string.IsNullOrEmpty(rule.Value.InvalidMsg) ? rule.Value.Label + " is not valid." : rule.Value.InvalidMsg;
                if (message != null)
                    result.Add(new ValidationError(rule.Key, message, string.IsNullOrEmpty(value) ? "Required" : "Invalid",
                        LocationKey.For(action.GetType().Name, rule.Key, action.LocationKeepsPrefixes)));
            }
            return result;
        }
    }
}
