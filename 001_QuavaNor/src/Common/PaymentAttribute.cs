using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.Status;
using SecurePayments.Framework;

namespace QuavaNor.Common
{
    /// <summary>
    /// AllowMultiple lets one property map to several elements. ReportingData, for example, maps
    /// the whole aggregate and also its Ref, Desc and Comment members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class PaymentAttribute : Attribute
    {
        /*
		 * Attribute constructor - sets required aspects of any
		 * implementation
		 */
        public PaymentAttribute(string txnClass, string txnTypeScope,
                                string rootAggregate, string xPath)
        {
            this.txnClass = txnClass;
            this.txnTypeScope = txnTypeScope;
            this.rootAggregate = rootAggregate;
            this.xPath = xPath;
        }

        /*
		 * Transaction class for a field setter 
		 */
        public string TxnClass
        {
            get
            {
                return (this.txnClass);
            }
        }

        /*
		 * Transaction type for a field setter 
		 */
        public string TxnTypeScope
        {
            get
            {
                return (this.txnTypeScope);
            }
        }

        /*
		 * The root aggregate name for a setter 
		 */
        public string RootAggregate
        {
            get
            {
                return (this.rootAggregate);
            }
        }

        /*
		 * An XPath reference for a field in the PSI based transaction
		 * object.
		 */
        public string XPath
        {
            get
            {
                return (this.xPath);
            }
        }

        /*
		 * The field name from the underlying StructuredData object
		 * for a PSI transaction.
		 */
        public string Field
        {
            get
            {
                return (this.field);
            }
            set
            {
                this.field = value;
            }
        }

        /*
		 * An industry specification string - this is opaque to BRANELOR Express Lane,
		 * and simply is a string match operation in an attribute
		 */
        public string IndustryType
        {
            get
            {
                return (this.industryType);
            }
            set
            {
                this.industryType = value;
            }
        }

        public string CheckType
        {
            get
            {
                return (this.checkType);
            }
            set
            {
                this.checkType = value;
            }
        }

        /*
		 * An annotation provided by a property attribute being used to provide
		 * requirements information for a tokenized data element
		 */
        public string Annotation
        {
            get
            {
                return (this.annotation);
            }
            set
            {
                annotation = value;
            }
        }

        /// <summary>
        /// Only non-empty Field and IndustryType values are appended. RootAggregate, Annotation and
        /// CheckType never appear. Example for BatchId: "TxnClass:PINDEBIT
        /// TxnType:AUTH|REVERSAL|RETURN|BALINQ| XPath:/ppbcp:BatchId".
        /// </summary>
        public override string ToString()
        {
            string formatted;

            // TxnTypeScope is printed exactly as declared, including any trailing pipe.
            formatted = "TxnClass:" + this.txnClass +
                        " TxnType:" + this.txnTypeScope +
                        " XPath:" + this.xPath;

            if (!String.IsNullOrEmpty(this.field))
                formatted = formatted + " Field:" + this.field;

            if (!String.IsNullOrEmpty(this.industryType))
                formatted = formatted + " IndustryType:" + this.industryType;

            return (formatted);
        }

        #region "Local Variables"

        private string txnClass;
        private string txnTypeScope;
        private string rootAggregate;
        private string xPath;
        private string field;
        private string industryType;
        private string annotation;
        private string checkType;

        #endregion
    }
}
