// Stand-in for the SecurePayments SDK: the bankcard options of a service (BCPConfig), read from the
// service's <BankcardConfiguration> element in SocketSettings.xml, and its merchant data.
using System.Xml.Linq;
using System.Xml.Serialization;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.PTLSDom;

namespace SecurePayments.Schema.Messaging.Service.BankCard.BCPDom
{
    public enum BCPConfigPurchaseCardLevel { None, Level2 }

    public enum TypeTxnSupport { None, Supported, REQUIRED }

    public enum BCPConfigSettlementControlAcquirerId { NOT_SET, AcquirerIdSupported, Required }

    public enum BCPConfigSettlementControlBatchIdMgt { Host, NOT_REQUIRED = Host, BatchIdMgtByClient, Received, EXPLICIT = Received }

    public enum BCPConfigSettlementControlAutoBatch { Disabled, NOT_REQUIRED = Disabled, AutoPreserveAll }

    public enum BCPConfigSettlementControlBatchCaptureMethod { Host, BatchCaptureMethodServerSide = Host, Both }

    public enum BCPConfigSettlementControlBatchMethod { Settlement, BatchRelease }

    public class BCPConfig
    {
        public bool ManagedBilling { get; set; }
        public BCPConfigPurchaseCardLevel PurchaseCardLevel { get; set; }
        public bool PurchaseCardLevelSpecified { get; set; }
        public BCPConfigTransactionSupport TransactionSupport { get; set; } = new BCPConfigTransactionSupport();
        public BCPConfigSettlementControl SettlementControl { get; set; } = new BCPConfigSettlementControl();
        public BCPConfigNumberRanges NumberRanges { get; set; } = new BCPConfigNumberRanges();
    }

    public class BCPConfigTransactionSupport
    {
        public BCPConfigTransactionTypes TransactionTypes { get; set; } = new BCPConfigTransactionTypes();
    }

    public class BCPConfigTransactionTypes
    {
        /// <summary>The industries that may send an auth-only; null when all may.</summary>
        public BCPConfigAuthOnly AuthOnly { get; set; }
        public BCPConfigTxnIdRequest Void { get; set; } = new BCPConfigTxnIdRequest();
        public BCPConfigTxnIdRequest Return { get; set; } = new BCPConfigTxnIdRequest();
        public TypeTxnSupport RevAuth { get; set; }
        public TypeTxnSupport IncAuth { get; set; }
        /// <summary>How a PIN debit reversal names the auth it reverses.</summary>
        public TypeTxnIdSupport Reversal { get; set; }
    }

    public class BCPConfigAuthOnly
    {
        public bool Retail { get; set; }
        public bool Restaurant { get; set; }
        public bool MOTO { get; set; }
        public bool Ecommerce { get; set; }
    }

    /// <summary>How a follow-up names the transaction it refers to.</summary>
    public class BCPConfigTxnIdRequest
    {
        public TypeTxnIdSupport RequestByTxnId { get; set; }
        public TypeTxnSupport OfflineTxn { get; set; }
    }

    public class BCPConfigSettlementControl
    {
        public bool MultiPartialCapture { get; set; }
        public BCPConfigSettlementControlAcquirerId AcquirerId { get; set; }
        public BCPConfigSettlementControlBatchIdMgt BatchIdMgt { get; set; }
        public bool BatchOpen { get; set; }
        public BCPConfigSettlementControlAutoBatch AutoBatch { get; set; }
        public BCPConfigSettlementControlBatchCaptureMethod BatchCaptureMethod { get; set; }
        public BCPConfigSettlementControlBatchMethod BatchMethod { get; set; }
    }

    public class BCPConfigNumberRanges
    {
        public long BatchNumRange { get; set; }
        public long BatchMaxItems { get; set; }
        public long DebitItemNumRange { get; set; }
    }

}

namespace SecurePayments.Framework.Configuration
{
    public partial class Settings
    {
        public string CommonConfigDataProfile { get; set; }
    }

    public partial class Service
    {
        private BCPConfig _bankcardConfiguration;

        public BCPConfig BankcardConfiguration
        {
            get { return _bankcardConfiguration ?? (_bankcardConfiguration = Option<BCPConfig>("BankcardConfiguration")); }
        }

        /// <summary>The merchant data the service's requests start with.</summary>
        internal MerchantData_TPasType MerchantData
        {
            get { return Option<MerchantData_TPasType>("MerchantData"); }
        }

        public bool IsSupported(string txnClass, string txnType)
        {
            return Defines(txnClass, txnType);
        }

        /// <summary>The option element of that name read as T, or a new T when the service has none.</summary>
        private T Option<T>(string name) where T : new()
        {
            XElement option = Element.Element(name);
            if (option == null)
                return new T();
            using (System.Xml.XmlReader reader = option.CreateReader())
                return (T)new XmlSerializer(typeof(T), new XmlRootAttribute(name)).Deserialize(reader);
        }
    }
}
