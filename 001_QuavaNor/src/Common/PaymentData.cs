/*
 * Builds, by reflection over this object's public properties, a map from property path to DataRule
 * for one transaction type and one industry or check type. Initialize clears the map and calls
 * FillDataRules, either with a service id passed in or with the IppfServiceId of the first CREDIT
 * service in the session settings. FillDataRules reads the CREDIT data rules of the first service
 * for that id. It keeps the rules whose key matches a PaymentAttribute on a property. Callers read
 * the result through DataRules, whose indexer returns null for a missing key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SecurePayments.Framework;
using DataRule = SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataRule;

namespace QuavaNor.Common
{
    public class PaymentData
    {
        private string _typeName = "";
        /// <summary>
        /// The same instance is cleared and refilled by each Initialize rather than replaced.
        /// </summary>
        private PaymentDataRules _datarules = new PaymentDataRules();

        public PaymentDataRules DataRules
        {
            get { return _datarules; }
        }

        public PaymentData(string typeName)
        {
            _typeName = typeName; 
        }

        public PaymentData()
        {
        }

        public void Initialize(PaymentSolution paymentSolution, string txnType, string industryType)
        {
            // Clearing first keeps rules from an earlier call out of the map and stops Add below
            // from failing on a key that is already present.
            _datarules.DataRules.Clear();

            string ippfServiceId = GetFirstServiceId(paymentSolution);
            FillDataRules(paymentSolution, txnType, industryType, ippfServiceId);
        }    

        public void Initialize(PaymentSolution paymentSolution, string txnType, string industryType, string ippfServiceId)
        {
          _datarules.DataRules.Clear();

            FillDataRules(paymentSolution, txnType, industryType, ippfServiceId);
        }

        private void FillDataRules(PaymentSolution paymentSolution, string txnType, string categoryType, string serviceId)
        {
            // Uses the first service returned for serviceId; each rule's lookup key is an
            // attribute's RootAggregate joined directly to its XPath, with no separator.
            Dictionary<string, DataRule> aDataRules = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0].GetClassTypeDataRules("CREDIT", txnType);

            // GetType gives the runtime type, so properties declared in a derived class are
            // scanned too.
            PropertyInfo[] obj = this.GetType().GetProperties();
            foreach (PropertyInfo prop in obj)          
            {
              object[] atts = prop.GetCustomAttributes(false);
              foreach (object att in atts)
              {
                if (att is PaymentAttribute)
                {
                    string paymentAttrTxnTypeScope = ((PaymentAttribute)att).TxnTypeScope;
                    // TxnTypeScope lists types separated by "|". A scope of "Sale|Void|"
                    // matches txnType "Void"; only a whole entry matches.
                    if (("|" + paymentAttrTxnTypeScope + "|").Contains("|" + txnType + "|"))
                    {
                        if (aDataRules.ContainsKey(((PaymentAttribute)att).RootAggregate + ((PaymentAttribute)att).XPath))
                        {
                            DataRule dataRule = aDataRules[((PaymentAttribute)att).RootAggregate + ((PaymentAttribute)att).XPath];

                            // An attribute with IndustryType or CheckType set applies only when
                            // that value equals categoryType; continue moves to the property's
                            // next attribute, so IndustryType "Retail" with categoryType "MOTO"
                            // adds nothing.
                            if (!string.IsNullOrEmpty(((PaymentAttribute)att).IndustryType))
                            {
                                if (((PaymentAttribute)att).IndustryType != categoryType)
                                    continue;
                            }
                            if (!string.IsNullOrEmpty(((PaymentAttribute)att).CheckType))
                            {
                                if (((PaymentAttribute)att).CheckType != categoryType)
                                    continue;
                            }

                            // With no Field the key is the property name, otherwise "Name.Field",
                            // so one property can map to several rules; Dictionary.Add throws if
                            // two attributes yield the same key.
                            if (string.IsNullOrEmpty(((PaymentAttribute)att).Field))
                            {
                                _datarules.DataRules.Add(prop.Name, dataRule);
                            }
                            else
                            {
                                _datarules.DataRules.Add(prop.Name + "." + ((PaymentAttribute)att).Field, dataRule);
                            }  
                        }
                    }
                }                  
              }
            }
        }

        /// <summary>
        /// Throws when the settings list no CREDIT services, so Initialize without a service id
        /// fails for such a session.
        /// </summary>
        private static string GetFirstServiceId(PaymentSolution paymentSolution)
        {
            List<SecurePayments.Framework.Configuration.Service> services = paymentSolution.ApplicationSession.Settings.GetServices("CREDIT");
            if (services != null && 
                services.Count > 0)
            {
                return paymentSolution.ApplicationSession.Settings.GetServices("CREDIT")[0].IppfServiceId.ToString();
            }
            else
            {
                throw new Exception("CREDIT transaction class not supported by this IPPF Socket Id.");
            }
        }

        public class PaymentDataRules
        {
            private Dictionary<string, DataRule>
                _dataRules = new Dictionary<string, DataRule>();

            /// <summary>
            /// Reads return null for an unknown key instead of throwing; writes add or overwrite.
            /// </summary>
            public DataRule this[string key]
            {
                get
                {
                    if (_dataRules.ContainsKey(key))
                        return _dataRules[key];
                    else
                        return null;
                }
                set
                {
                    _dataRules[key] = value;
                }
            }

            public Dictionary<string, DataRule> DataRules
            {
                get
                {
                    return _dataRules;
                }
                set
                {
                    _dataRules = value;
                }
            }
        }
    }
}
