/*
 * Plain holder for card account details (token, masked card and account numbers, card type,
 * account type and expiration date), all kept as strings with no parsing or checking.
 */
using SecurePayments.Framework;
using SecurePayments.Framework.BuiltInPlugins.ServiceProvider;

namespace QuavaNor.Common
{
	public class OCDSData
	{
		#region Fields

        private string _acctType;
        private string _token;
        private string _maskedPAN;
        private string _cardType;
        private string _maskedAcctNum;
        private string _expirationDate;
				
		#endregion

        #region Properties

        /// <summary>
        /// The value is stored exactly as assigned; nothing in this class masks a number itself.
        /// </summary>
        public string MaskedPAN
        {
            get { return _maskedPAN; }
            set { _maskedPAN = value; }
        }

        public string CardType
        {
            get { return _cardType; }
            set { _cardType = value; }
        }

        public string MaskedAcctNum
        {
            get { return _maskedAcctNum; }
            set { _maskedAcctNum = value; }
        }

        public string AcctType
        {
            get { return _acctType; }
            set { _acctType = value; }
        }

        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }

        /// <summary>
        /// Kept as an unparsed string, so its format is whatever the setter supplied.
        /// </summary>
        public string ExpirationDate
        {
            get { return _expirationDate; }
            set { _expirationDate = value; }
        }

        #endregion
	}
}
