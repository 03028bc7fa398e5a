// Stand-in for the SecurePayments SDK: common configuration data (merchant, socket and settlement
// data) that an application sets once and the builders put into new requests. The items of each
// data type are listed in SocketSettings.xml (the socket's CommonConfiguration element); saved
// values persist per profile, data type, class and type in a file in the stand-in's folder.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SecurePayments.Schema.Messaging.Service.XPathDataCopier;

namespace SecurePayments.Framework.Configuration
{
    /// <summary>Members that mean the same data share a value.</summary>
    public enum DataType
    {
        Merchant,
        MerchantData = Merchant,
        Socket,
        SocketData = Socket,
        Settlement
    }

    public class CommonConfigurationDataItem
    {
        public string NodeName { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }
    }

    /// <summary>The socket data an application hands in: values by node name.</summary>
    public class CommonConfigurationSocketData : Dictionary<string, string>
    {
    }

    public partial class Settings
    {
        /// <summary>The application whose folder holds the saved data.</summary>
        internal string ApplicationName { get; set; }

        private string SavedDataFile
        {
            get { return Storage.File(ApplicationName, "commonconfiguration.xml"); }
        }

        private XDocument LoadSavedData()
        {
            return File.Exists(SavedDataFile) ? XDocument.Load(SavedDataFile) : new XDocument(new XElement("CommonConfiguration"));
        }

        /// <summary>The saved records of the current profile for a class, in the order given.</summary>
        private IEnumerable<XElement> SavedRecords(XDocument saved, string txnClass)
        {
            return saved.Root.Elements("Data").Where(d => (string)d.Attribute("profile") == (CommonConfigDataProfile ?? "") && (string)d.Attribute("class") == txnClass);
        }

        /// <summary>The class-wide saved values of one data type, by node name.</summary>
        private Dictionary<string, string> SavedValues(DataType dataType, string txnClass)
        {
            XElement record = SavedRecords(LoadSavedData(), txnClass).FirstOrDefault(d => Is(d, "dataType", dataType) && (string)d.Attribute("type") == "");
            return record == null ? new Dictionary<string, string>() : record.Elements("Item").ToDictionary(i => (string)i.Attribute("node"), i => (string)i.Attribute("value"));
        }

        /// <summary>Whether the element's attribute names the data type (by any of its names).</summary>
        private static bool Is(XElement element, string attribute, DataType dataType)
        {
            return (DataType)Enum.Parse(typeof(DataType), (string)element.Attribute(attribute)) == dataType;
        }

        /// <summary>The items a data type holds, as the socket's settings list them.</summary>
        private IEnumerable<XElement> Definitions(DataType dataType)
        {
            XElement socket = FindSocket(IppfSocketId);
            XElement data = socket == null || socket.Element("CommonConfiguration") == null ? null :
                socket.Element("CommonConfiguration").Elements("Data").FirstOrDefault(d => Is(d, "type", dataType));
            return data == null ? Enumerable.Empty<XElement>() : data.Elements("Item");
        }

        /// <summary>The items of the data type, holding the class's saved values or else their defaults.</summary>
        public List<CommonConfigurationDataItem> GetConfigurationData(string txnClass, DataType dataType)
        {
            Dictionary<string, string> saved = SavedValues(dataType, txnClass);
            List<CommonConfigurationDataItem> items = new List<CommonConfigurationDataItem>();
            foreach (XElement item in Definitions(dataType))
            {
                string node = (string)item.Attribute("node");
                items.Add(new CommonConfigurationDataItem
                {
                    NodeName = node,
                    IsRequired = (bool?)item.Attribute("required") ?? false,
                    DefaultValue = saved.ContainsKey(node) ? saved[node] : (string)item.Attribute("default") ?? ""
                });
            }
            return items;
        }

        /// <summary>
        /// The same items as a table: the columns the grid binds (NodeName, Label, DefaultValue,
        /// IsRequired), the allowed values as a list in the fourth column (a grid makes no column
        /// of a list), and the columns the grid generates and hides: IsEnum, ReadOnly,
        /// SpecificLabel and ValidationDataRetrieved.
        /// </summary>
        public DataTable GetConfigurationDataTable(string txnClass, DataType dataType)
        {
            DataTable table = new DataTable(dataType.ToString());
            table.Columns.Add("NodeName", typeof(string));
            table.Columns.Add("Label", typeof(string));
            table.Columns.Add("DefaultValue", typeof(string));
            table.Columns.Add("Values", typeof(List<string>));
            table.Columns.Add("IsRequired", typeof(bool));
            table.Columns.Add("IsEnum", typeof(bool));
            table.Columns.Add("ReadOnly", typeof(bool));
            table.Columns.Add("SpecificLabel", typeof(string));
            table.Columns.Add("ValidationDataRetrieved", typeof(bool));
            Dictionary<string, XElement> definitions = Definitions(dataType).ToDictionary(d => (string)d.Attribute("node"));
            foreach (CommonConfigurationDataItem item in GetConfigurationData(txnClass, dataType))
            {
                XElement definition = definitions[item.NodeName];
                string values = (string)definition.Attribute("values");
                List<string> allowed = values == null ? new List<string>() : values.Split(' ').ToList();
                string label = (string)definition.Attribute("label") ?? item.NodeName;
                table.Rows.Add(item.NodeName, label, item.DefaultValue, allowed, item.IsRequired, allowed.Count > 0, false, label, values != null);
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>Puts the class's saved values into the items.</summary>
        public void UpdateCommonConfigurationDataWithProvisionedData(List<CommonConfigurationDataItem> configData, string txnClass)
        {
            Dictionary<string, string> saved = SavedValues(DataType.Merchant, txnClass);
            foreach (CommonConfigurationDataItem item in configData)
                if (saved.ContainsKey(item.NodeName))
                    item.DefaultValue = saved[item.NodeName];
        }

        /// <summary>Puts the class's saved values into the table's rows.</summary>
        public void UpdateCommonConfigurationDataWithProvisionedData(ref DataTable configData, string txnClass)
        {
            Dictionary<string, string> saved = SavedValues(DataType.Merchant, txnClass);
            foreach (DataRow row in configData.Rows)
                if (saved.ContainsKey((string)row["NodeName"]))
                    row["DefaultValue"] = saved[(string)row["NodeName"]];
        }

        /// <summary>Each required item needs a value; errors are listed by node name.</summary>
        public static bool IsValid(List<CommonConfigurationDataItem> configData, DataType dataType, out Dictionary<string, List<string>> errors)
        {
            errors = new Dictionary<string, List<string>>();
            foreach (CommonConfigurationDataItem item in configData)
                if (item.IsRequired && string.IsNullOrEmpty(item.DefaultValue))
                    errors[item.NodeName] = new List<string> { "a value is required" };
            return errors.Count == 0;
        }

        public static bool IsValid(CommonConfigurationDataItem configData, DataType dataType, out Dictionary<string, List<string>> errors)
        {
            return IsValid(new List<CommonConfigurationDataItem> { configData }, dataType, out errors);
        }

        public static bool IsValid(DataTable configData, DataType dataType, out Dictionary<string, List<string>> errors)
        {
            return IsValid(Items(configData), dataType, out errors);
        }

        private static List<CommonConfigurationDataItem> Items(DataTable configData)
        {
            return configData.Rows.Cast<DataRow>().Select(r => new CommonConfigurationDataItem
            {
                NodeName = (string)r["NodeName"],
                IsRequired = r["IsRequired"] is bool && (bool)r["IsRequired"],
                DefaultValue = r["DefaultValue"] as string ?? ""
            }).ToList();
        }

        /// <summary>Saves the items under the current profile for the class.</summary>
        public void SaveConfigurationData(List<CommonConfigurationDataItem> configData, DataType dataType, string txnClass)
        {
            SaveConfigurationData(configData, dataType, txnClass, new List<TxnClassTypePair>());
        }

        /// <summary>Saves the items for the class, and a copy for each class and type listed.</summary>
        public void SaveConfigurationData(List<CommonConfigurationDataItem> configData, DataType dataType, string txnClass, List<TxnClassTypePair> actualTransactionsSupported)
        {
            XDocument saved = LoadSavedData();
            Save(saved, configData, dataType, txnClass, "");
            foreach (TxnClassTypePair pair in actualTransactionsSupported)
                Save(saved, configData, dataType, pair.TxnClass, pair.TxnType);
            saved.Save(SavedDataFile);
        }

        public void SaveConfigurationData(DataTable configData, DataType dataType, string txnClass)
        {
            SaveConfigurationData(Items(configData), dataType, txnClass);
        }

        public void SaveConfigurationData(DataTable configData, DataType dataType, string txnClass, List<TxnClassTypePair> actualTransactionsSupported)
        {
            SaveConfigurationData(Items(configData), dataType, txnClass, actualTransactionsSupported);
        }

        private void Save(XDocument saved, List<CommonConfigurationDataItem> configData, DataType dataType, string txnClass, string txnType)
        {
            SavedRecords(saved, txnClass).Where(d => Is(d, "dataType", dataType) && (string)d.Attribute("type") == txnType).Remove();
            saved.Root.Add(new XElement("Data", new XAttribute("profile", CommonConfigDataProfile ?? ""), new XAttribute("dataType", dataType),
                new XAttribute("class", txnClass), new XAttribute("type", txnType),
                configData.Select(i => new XElement("Item", new XAttribute("node", i.NodeName), new XAttribute("value", i.DefaultValue ?? "")))));
        }

        /// <summary>The socket data items, holding the values the application handed in or else their defaults.</summary>
        public List<CommonConfigurationDataItem> GetCommonSocketData(string txnClass, CommonConfigurationSocketData socketData)
        {
            List<CommonConfigurationDataItem> items = GetConfigurationData(txnClass, DataType.Socket);
            foreach (CommonConfigurationDataItem item in items)
                if (socketData.ContainsKey(item.NodeName))
                    item.DefaultValue = socketData[item.NodeName];
            return items;
        }

        public List<CommonConfigurationDataItem> GetCommonSocketData(string txnClass, List<string> txnTypes, CommonConfigurationSocketData socketData)
        {
            return GetCommonSocketData(txnClass, socketData);
        }

        /// <summary>Under the current profile, the one class's saved data of the type replaces the other's.</summary>
        public void CopyFromSavedCommonConfigData(string fromTxnClass, string toTxnClass, DataType dataType)
        {
            XDocument saved = LoadSavedData();
            XElement from = SavedRecords(saved, fromTxnClass).FirstOrDefault(d => Is(d, "dataType", dataType) && (string)d.Attribute("type") == "");
            if (from == null)
                return;
            SavedRecords(saved, toTxnClass).Where(d => Is(d, "dataType", dataType)).Remove();
            XElement copy = new XElement(from);
            copy.SetAttributeValue("class", toTxnClass);
            saved.Root.Add(copy);
            saved.Save(SavedDataFile);
        }

        /// <summary>The class's saved values of the current profile, keyed by data type and node name.</summary>
        public IDictionary<string, DataItem> GetCommonConfigurationData(string txnClass)
        {
            Dictionary<string, DataItem> data = new Dictionary<string, DataItem>();
            foreach (XElement record in SavedRecords(LoadSavedData(), txnClass).Where(d => (string)d.Attribute("type") == ""))
                foreach (XElement item in record.Elements("Item"))
                    data[(string)record.Attribute("dataType") + "/" + (string)item.Attribute("node")] = new DataItem();
            return data;
        }

        /// <summary>
        /// For the builders: the saved value of a node (of any data type) for a new request of the
        /// class and type under the current profile: what was saved for that type, else for the
        /// whole class, else for another type of the class; null when nothing was saved.
        /// </summary>
        internal string GetSavedValue(string txnClass, string txnType, string nodeName)
        {
            XElement item = SavedRecords(LoadSavedData(), txnClass)
                .OrderBy(d => (string)d.Attribute("type") == txnType ? 0 : (string)d.Attribute("type") == "" ? 1 : 2)
                .SelectMany(d => d.Elements("Item")).FirstOrDefault(i => (string)i.Attribute("node") == nodeName);
            return item == null ? null : (string)item.Attribute("value");
        }
    }
}

namespace SecurePayments.Schema.Messaging.Service.XPathDataCopier
{
    /// <summary>One saved common configuration value.</summary>
    public class DataItem
    {
    }
}

namespace SecurePayments.Framework.Schemas.SPS.SetTransaction.Request { internal static class NamespaceMarker { } }
namespace SecurePayments.Framework.Schemas.SPS.SetTransaction.Response { internal static class NamespaceMarker { } }
