/*
 * Wraps the session's Settings to load, validate, save and copy common configuration data, either
 * as lists of CommonConfigurationDataItem or as a DataTable. Most methods set
 * Settings.CommonConfigDataProfile to a profile name and make one or more Settings calls that act
 * under that profile. They then reset the profile to an empty string, so it is shared state that
 * each such method leaves empty. The load methods also adjust which merchant phone and internet
 * fields are required, based on the MOTO and e-commerce flags. CreateIndustryTypeProfiles writes
 * one merchant copy and one settlement copy per supported industry and mirrors BANKCARD data under
 * CREDIT.
 */
using System;
using System.Collections.Generic;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using System.Data;

namespace QuavaNor.CommonConfiguration
{
    public static class DataSetupProcessor
    {
        public static List<CommonConfigurationDataItem> GetConfigurationData(string txnClass, DataType dataType,
          PaymentSolution paymentSolution, string profileName,
          bool supportsMOTO, bool supportsEcommerce)
        {
          // The profile has to be set before the Settings read so the data comes from that
          // profile; it is reset just before returning.
          paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
          List<CommonConfigurationDataItem> retval = paymentSolution.ApplicationSession.Settings.GetConfigurationData(txnClass, dataType);
         
          // Only Merchant data is adjusted. With MOTO or e-commerce support, CustServicePhone and
          // MerchPhone become required and CustServiceInternet keeps its loaded flag. Without
          // either, all three become optional. Other data types come back as loaded.
          if (dataType == DataType.Merchant &&
              (supportsEcommerce || supportsMOTO))
          {
            foreach (CommonConfigurationDataItem item in retval)
            {
              // string.Equals is ordinal and case-sensitive, so a node name differing only in case
              // is left untouched.
              if (item.NodeName.Equals("CustServicePhone"))
              {
                item.IsRequired = true;
              }
              else if (item.NodeName.Equals("MerchPhone"))
              {
                item.IsRequired = true;
              }
            }
          }
          else if (dataType == DataType.Merchant &&
              !(supportsEcommerce || supportsMOTO))
          {
            foreach (CommonConfigurationDataItem item in retval)
            {
              if (item.NodeName.Equals("CustServicePhone"))
              {
                item.IsRequired = false;
              }
              else if (item.NodeName.Equals("MerchPhone"))
              {
                item.IsRequired = false;
              }
              else if (item.NodeName.Equals("CustServiceInternet"))
              {
                item.IsRequired = false;
              }
            }
          }
          paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
          return retval;
        }

        public static DataTable GetConfigurationDataTable(string txnClass, DataType dataType,
          PaymentSolution paymentSolution, string profileName,
          bool supportsMOTO, bool supportsEcommerce)
        {
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
          // Applies the same rules as GetConfigurationData to DataTable rows; for each node name
          // only the first row returned by Select is changed.
          DataTable retval = paymentSolution.ApplicationSession.Settings.GetConfigurationDataTable(txnClass, dataType);
          DataRow[] rows;
          if (dataType == DataType.Merchant &&
              (supportsEcommerce || supportsMOTO))
          {
            rows = retval.Select("NodeName = 'CustServicePhone'");
            if (rows != null && rows.Length > 0)
              rows[0]["IsRequired"] = true;
            rows = retval.Select("NodeName = 'MerchPhone'");
            if (rows != null && rows.Length > 0)
                rows[0]["IsRequired"] = true;
            }
            else if (dataType == DataType.Merchant &&
                !(supportsEcommerce || supportsMOTO))
            {
                rows = retval.Select("NodeName = 'CustServicePhone'");
                if (rows != null && rows.Length > 0)
                    rows[0]["IsRequired"] = false;
                rows = retval.Select("NodeName = 'MerchPhone'");
                if (rows != null && rows.Length > 0)
                    rows[0]["IsRequired"] = false;
                rows = retval.Select("NodeName = 'CustServiceInternet'");
                if (rows != null && rows.Length > 0)
                    rows[0]["IsRequired"] = false;
          }
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
            return retval;
        }

        public static void UpdateCommonConfigurationDataWithProvisionedData(List<CommonConfigurationDataItem> configData, string txnClass, PaymentSolution paymentSolution)
        {
            // These pass-throughs set no profile, so they run under whatever profile Settings
            // holds at the time of the call.
            paymentSolution.ApplicationSession.Settings.UpdateCommonConfigurationDataWithProvisionedData(configData, txnClass);
        }

        public static void UpdateCommonConfigurationDataWithProvisionedData(ref DataTable configData, string txnClass, PaymentSolution paymentSolution)
        {
            paymentSolution.ApplicationSession.Settings.UpdateCommonConfigurationDataWithProvisionedData(ref configData, txnClass);
        }

        public static bool IsValid(List<CommonConfigurationDataItem> configData, DataType dataType, out Dictionary<string, List<string>> errors)
        {
            // Validation goes through static Settings methods and needs no session, so no profile
            // is set; errors is filled by Settings.IsValid.
            return Settings.IsValid(configData, dataType, out errors);
        }

        public static bool IsValid(CommonConfigurationDataItem configData, DataType dataType, out Dictionary<string, List<string>> errors)
        {
            return Settings.IsValid(configData, dataType, out errors);
        }

        public static bool IsValid(DataTable configData, DataType dataType, out Dictionary<string, List<string>> errors)
        {
            return Settings.IsValid(configData, dataType, out errors);
        }

        public static void SaveConfigurationData(List<CommonConfigurationDataItem> configData, DataType dataType, string txnClass,
                                          PaymentSolution paymentSolution, string profileName)
        {
          // The save runs under profileName and the profile is reset to empty afterwards; the
          // overloads that take actualTransactionsSupported pass that list on to Settings
          // unchanged.
          paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
            paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, dataType, txnClass);
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        public static void SaveConfigurationData(List<CommonConfigurationDataItem> configData, DataType dataType, string txnClass,
                                                 List<TxnClassTypePair> actualTransactionsSupported,
                                                 PaymentSolution paymentSolution, string profileName)
        {
          paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
            paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, dataType, txnClass, actualTransactionsSupported);
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        public static void SaveConfigurationDataTable(DataTable configData, DataType type, string txnClass,
                                          PaymentSolution paymentSolution, string profileName)
        {
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
            paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, type, txnClass);
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        public static void SaveConfigurationDataTable(DataTable configData, DataType type, string txnClass,
                                                 List<TxnClassTypePair> actualTransactionsSupported,
                                                 PaymentSolution paymentSolution, string profileName)
        {
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
            paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, type, txnClass, actualTransactionsSupported);
          paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        public static void SaveCommonConfigurationSocketData(string txnClass, CommonConfigurationSocketData socketData,
                                                             List<TxnClassTypePair> actualTransactionsSupported,
                                                             PaymentSolution paymentSolution, string profileName)
        {
          // When actualTransactionsSupported is given, the txnClass argument is not used. Socket
          // data is built and saved once per distinct TxnClass, in list order. Pairs with classes
          // CREDIT, CREDIT, BANKCARD lead to two saves, first CREDIT and then BANKCARD.
          paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
            if (actualTransactionsSupported != null)
            {
                List<String> classesProcessed = new List<string>();
                foreach (TxnClassTypePair pair in actualTransactionsSupported)
                {
                    if (classesProcessed.Contains(pair.TxnClass))
                        continue; //only one record is required per txnclass

                    List<CommonConfigurationDataItem> items = paymentSolution.ApplicationSession.Settings.GetCommonSocketData(pair.TxnClass, socketData);
                    paymentSolution.ApplicationSession.Settings.SaveConfigurationData(items, DataType.Socket, pair.TxnClass);
                    classesProcessed.Add(pair.TxnClass);
                }
            }
            else
            {
                // With no list, a single save is made for txnClass.
                List<CommonConfigurationDataItem> items = paymentSolution.ApplicationSession.Settings.GetCommonSocketData(txnClass, socketData);
                paymentSolution.ApplicationSession.Settings.SaveConfigurationData(items, DataType.Socket, txnClass);
            }
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        /// <summary>
        /// merchantConfigData is edited in place and the edits accumulate across profiles, so the
        /// order of the blocks below decides what each profile receives.
        /// </summary>
        public static void CreateIndustryTypeProfiles(string txnClass, bool supportsEcommerce, bool supportsMOTO, bool supportsRetail, bool supportsRestaurant, PaymentSolution paymentSolution, DataTable merchantConfigData)
        {
            // This local is reused below to hold each node name being looked up, not only
            // IndustryType.
            string CONST_INDUSTRY_TYPE = "IndustryType";

            DataRow[] indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
            List<CommonConfigurationDataItem> commonSettings;

            if ((indusTypeRows != null) && (indusTypeRows.Length > 0))
            {
                // IndustryType starts at Ecommerce even when e-commerce is not supported; each
                // later block overwrites it before its own save.
                indusTypeRows[0]["DefaultValue"] = "Ecommerce";
            }

            if (supportsEcommerce)
            {
                SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, txnClass, paymentSolution, "Ecommerce");
                // BANKCARD data is saved a second time under CREDIT, so both classes get the same
                // profile content.
                if (txnClass.Equals("BANKCARD")) SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, "CREDIT", paymentSolution, "Ecommerce");
            }

            if (supportsMOTO)
            {
                CONST_INDUSTRY_TYPE = "IndustryType";
                indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
                if ((indusTypeRows != null) && (indusTypeRows.Length > 0))
                {
                    indusTypeRows[0]["DefaultValue"] = "MOTO";
                }

                // CustServiceInternet's default is cleared for MOTO and stays cleared for the
                // Retail and Restaurant saves that follow. AcceptChanges runs only when exactly
                // one row matches and accepts every pending change in the table, including the
                // IndustryType edit.
                CONST_INDUSTRY_TYPE = "CustServiceInternet";
                indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
                if ((indusTypeRows != null) && (indusTypeRows.Length == 1))
                {
                    indusTypeRows[0]["DefaultValue"] = "";
                    merchantConfigData.AcceptChanges();
                }

                SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, txnClass, paymentSolution, "MOTO");
                if (txnClass.Equals("BANKCARD")) SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, "CREDIT", paymentSolution, "MOTO");
            }

            if (supportsRestaurant || supportsRetail)
            {
                // Both phone defaults are cleared before the Retail and Restaurant saves. When
                // both industries are supported, Retail is saved first, then IndustryType is
                // switched to Restaurant and the same table is saved again.
                CONST_INDUSTRY_TYPE = "CustServicePhone";
                indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
                if ((indusTypeRows != null) && (indusTypeRows.Length == 1))
                {
                    indusTypeRows[0]["DefaultValue"] = "";
                    merchantConfigData.AcceptChanges();
                }

                CONST_INDUSTRY_TYPE = "MerchPhone";
                indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
                if ((indusTypeRows != null) && (indusTypeRows.Length == 1))
                {
                    indusTypeRows[0]["DefaultValue"] = "";
                    merchantConfigData.AcceptChanges();
                }
              
                if (supportsRetail)
                {
                    CONST_INDUSTRY_TYPE = "IndustryType";
                    indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
                    if ((indusTypeRows != null) && (indusTypeRows.Length > 0))
                    {
                        indusTypeRows[0]["DefaultValue"] = "Retail";
                    }
                    SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, txnClass, paymentSolution, "Retail");
                    if (txnClass.Equals("BANKCARD")) SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, "CREDIT", paymentSolution, "Retail");
                }

                if (supportsRestaurant)
                {
                    CONST_INDUSTRY_TYPE = "IndustryType";
                    indusTypeRows = merchantConfigData.Select("NodeName = '" + CONST_INDUSTRY_TYPE + "'");
                    if ((indusTypeRows != null) && (indusTypeRows.Length > 0))
                    {
                        indusTypeRows[0]["DefaultValue"] = "Restaurant";
                    }
                    SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, txnClass, paymentSolution, "Restaurant");
                    if (txnClass.Equals("BANKCARD")) SaveConfigurationDataTable(merchantConfigData, DataType.Merchant, "CREDIT", paymentSolution, "Restaurant");
                }
            }
            // Settlement data is read once with an empty profile; because the data type is
            // Settlement, the phone rules in GetConfigurationData do not apply. The same list is
            // then saved under each supported profile in the order Retail, Restaurant, MOTO,
            // Ecommerce.
            commonSettings = GetConfigurationData("CREDIT", DataType.Settlement, paymentSolution, "",
                                                  supportsMOTO, supportsEcommerce);

            if (supportsRetail)
            {
              // Settings is called directly here, so the profile is set by hand for each save and
              // cleared once at the end.
              paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "Retail";
              paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, txnClass);
              if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, "CREDIT");
            }
            if (supportsRestaurant)
            {
              paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "Restaurant";
              paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, txnClass);
              if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, "CREDIT");
            }
            if (supportsMOTO)
            {
              paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "MOTO";
              paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, txnClass);
              if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, "CREDIT");
            }
            if (supportsEcommerce)
            {
              paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "Ecommerce";
              paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, txnClass);
              if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(commonSettings, DataType.Settlement, "CREDIT");
            }
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        /// <summary>
        /// List form. For Merchant data it follows the same cumulative sequence as the DataTable
        /// form and edits configData in place. For Settlement it saves configData unchanged under
        /// each supported profile. Any other data type saves nothing and only resets the profile.
        /// </summary>
        public static void CreateIndustryTypeProfiles(string txnClass, DataType dataType, bool supportsEcommerce, bool supportsMOTO, bool supportsRetail, bool supportsRestaurant, PaymentSolution paymentSolution, List<CommonConfigurationDataItem> configData)
        {
            string CONST_INDUSTRY_TYPE;

            if (dataType == DataType.Merchant)
            {
                CONST_INDUSTRY_TYPE = "IndustryType";
                foreach (CommonConfigurationDataItem itm in configData)
                {
                    // Only the first IndustryType item is set here and in the Retail and
                    // Restaurant loops, while the MOTO loop sets every item with that node name.
                    if (itm.NodeName.Equals(CONST_INDUSTRY_TYPE))
                    {
                        itm.DefaultValue = "Ecommerce";
                        break;
                    }
                }

                if (supportsEcommerce)
                {
                    // SaveConfigurationData sets and resets the profile itself, so no reset is
                    // needed between profiles in this branch.
                    SaveConfigurationData(configData, dataType, txnClass, paymentSolution, "Ecommerce");
                    if (txnClass.Equals("BANKCARD")) SaveConfigurationData(configData, dataType, "CREDIT", paymentSolution, "Ecommerce");
                }

                if (supportsMOTO)
                {
                    CONST_INDUSTRY_TYPE = "IndustryType";
                    foreach (CommonConfigurationDataItem itm in configData)
                    {
                        if (itm.NodeName.Equals(CONST_INDUSTRY_TYPE))
                        {
                            itm.DefaultValue = "MOTO";
                        }
                        else if (itm.NodeName.Equals("CustServiceInternet"))
                        {
                            itm.DefaultValue = "";
                        }
                    }
                    SaveConfigurationData(configData, dataType, txnClass, paymentSolution, "MOTO");
                    if (txnClass.Equals("BANKCARD")) SaveConfigurationData(configData, dataType, "CREDIT", paymentSolution, "MOTO");
                }

                if (supportsRestaurant || supportsRetail)
                {
                    CONST_INDUSTRY_TYPE = "CustServicePhone";
                    foreach (CommonConfigurationDataItem itm in configData)
                    {
                        if (itm.NodeName.Equals(CONST_INDUSTRY_TYPE))
                        {
                            itm.DefaultValue = "";
                        }
                        else if (itm.NodeName.Equals("MerchPhone"))
                        {
                            itm.DefaultValue = "";
                        }
                    }

                    if (supportsRetail)
                    {
                        CONST_INDUSTRY_TYPE = "IndustryType";
                        foreach (CommonConfigurationDataItem itm in configData)
                        {
                            if (itm.NodeName.Equals(CONST_INDUSTRY_TYPE))
                            {
                                itm.DefaultValue = "Retail";
                                break;
                            }
                        }
                        SaveConfigurationData(configData, dataType, txnClass, paymentSolution, "Retail");
                        if (txnClass.Equals("BANKCARD")) SaveConfigurationData(configData, dataType, "CREDIT", paymentSolution, "Retail");
                    }

                    if (supportsRestaurant)
                    {
                        CONST_INDUSTRY_TYPE = "IndustryType";
                        foreach (CommonConfigurationDataItem itm in configData)
                        {
                            if (itm.NodeName.Equals(CONST_INDUSTRY_TYPE))
                            {
                                itm.DefaultValue = "Restaurant";
                                break;
                            }
                        }
                        SaveConfigurationData(configData, dataType, txnClass, paymentSolution, "Restaurant");
                        if (txnClass.Equals("BANKCARD")) SaveConfigurationData(configData, dataType, "CREDIT", paymentSolution, "Restaurant");
                    }
                }
            }
            else if (dataType == DataType.Settlement)
            {
                // BANKCARD is mirrored to CREDIT as in the merchant saves. Any other class is also
                // saved under BANKCARD when IsBankcardSettlementSupported returns true for the
                // session.
                if (supportsRetail)
                {
                  paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "Retail";
                  paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, txnClass);
                  if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "CREDIT");
                  else if (QuavaNor.TransactionProcessing.CreditCardProcessing.CCSettlementProcessor.IsBankcardSettlementSupported(paymentSolution))
                    paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "BANKCARD");
                }
                if (supportsRestaurant)
                {
                  paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "Restaurant";
                  paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, txnClass);
                  if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "CREDIT");
                  else if (QuavaNor.TransactionProcessing.CreditCardProcessing.CCSettlementProcessor.IsBankcardSettlementSupported(paymentSolution))
                    paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "BANKCARD");
                }
                if (supportsMOTO)
                {
                  paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "MOTO";
                  paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, txnClass);
                  if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "CREDIT");
                  else if (QuavaNor.TransactionProcessing.CreditCardProcessing.CCSettlementProcessor.IsBankcardSettlementSupported(paymentSolution))
                    paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "BANKCARD");
                }
                if (supportsEcommerce)
                {
                  paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "Ecommerce";
                  paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, txnClass);
                  if (txnClass.Equals("BANKCARD")) paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "CREDIT");
                  else if (QuavaNor.TransactionProcessing.CreditCardProcessing.CCSettlementProcessor.IsBankcardSettlementSupported(paymentSolution))
                    paymentSolution.ApplicationSession.Settings.SaveConfigurationData(configData, DataType.Settlement, "BANKCARD");
                }
            }
            // Reached on every path, including a data type that matched neither branch.
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        /// <summary>
        /// Sets the profile before copying and clears it afterwards.
        /// </summary>
        public static void CopyFromSavedCommonConfigData(string fromTxnClass, string toTxnClass, DataType dataType,
                                                         PaymentSolution paymentSolution, string profileName)
        {
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = profileName;
            paymentSolution.ApplicationSession.Settings.CopyFromSavedCommonConfigData(fromTxnClass, toTxnClass, dataType);
            paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
        }

        public static void CopyFromSavedCommonConfigData(string fromTxnClass, string toTxnClass, string toTxnType, DataType dataType,
                                                         PaymentSolution paymentSolution)
        {
            // Unlike the overload above, this one leaves the profile alone, so the copy runs under
            // whatever profile Settings holds at the call.
            paymentSolution.ApplicationSession.Settings.CopyFromSavedCommonConfigData(fromTxnClass, toTxnClass, dataType);
        }

        private static List<CommonConfigurationDataItem> GetCommonConfigurationSocketData(string txnClass, List<string> txnTypes,
                                                                                          CommonConfigurationSocketData socketData,
                                                                                          PaymentSolution paymentSolution)
        {
            // Pass-throughs to Settings.GetCommonSocketData that set no profile.
            return paymentSolution.ApplicationSession.Settings.GetCommonSocketData(txnClass, txnTypes, socketData);
        }

        private static List<CommonConfigurationDataItem> GetCommonConfigurationSocketData(string txnClass, CommonConfigurationSocketData socketData,
                                                                                          PaymentSolution paymentSolution)
        {
            return paymentSolution.ApplicationSession.Settings.GetCommonSocketData(txnClass, socketData);
        }
    }
}
