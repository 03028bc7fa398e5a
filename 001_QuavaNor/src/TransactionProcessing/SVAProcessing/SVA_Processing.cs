/*
 * Defines plain data holders for stored-value card requests: SVAPaymentData covers several
 * operations at once, while each other class serves a narrower set named in its attributes, such
 * as REDEEM, BALTXFR, VOID, DEACTIVATE, REVERSAL, BALINQ or RELOAD. Every property is a bare
 * get/set over a private field with an initial value, and no member validates, trims or converts
 * what it stores. Most properties carry one or more Payment attributes whose arguments pair the
 * property with the group "SVA", a pipe-separated list of operation names, a section name
 * (TenderData or TxnData) and a prefixed path. Card identities are kept in lists of
 * ConsumerDataInfo, each built with its id type, id text and entry code.
 */
using System;
using System.Collections.Generic;
using QuavaNor.Common;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.StoredValue.SVADom;

namespace QuavaNor.TransactionProcessing.SVAProcessing
{
    /// <summary>
    /// Multi-operation holder that extends PaymentData; each property's attribute lists the
    /// operations it applies to, so one instance can describe an ACTIVATE, DEACTIVATE, BALINQ,
    /// VOID, REVERSAL or BATCH request depending on which operation name is matched.
    /// </summary>
    public class SVAPaymentData : PaymentData
    {
        /// <summary>
        /// Explicit parameterless constructor with an empty body; all state comes from the field
        /// initializers below, which run before this body.
        /// </summary>
        public SVAPaymentData()
        {
        }

        /// <summary>
        /// Starts as an empty string rather than null, so reading AcctNumber on a fresh instance
        /// never yields null unless a caller assigns null.
        /// </summary>
        private string _acctNumber = "";

        /// <summary>
        /// The second argument is the set of operations this value belongs to, joined with pipes;
        /// adding or removing an operation name here changes which requests the property is
        /// attached to, not the property itself.
        /// </summary>
        [Payment("SVA", "ACTIVATE|DEACTIVATE|BALINQ|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        /// <summary>
        /// DateTime.Today is evaluated when the instance is built, so the default is midnight of
        /// the local date at construction time, not of the moment the request is sent.
        /// </summary>
        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "ACTIVATE|DEACTIVATE|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        /// <summary>
        /// Defaults to PresentPerDevice; callers that send no card verification data must set this
        /// themselves, because nothing in this class links it to whether CVData is empty.
        /// </summary>
        private CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        [Payment("SVA", "ACTIVATE|DEACTIVATE|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        private string _cvData = "";
        /// <summary>
        /// Unlike CVDataInd, this attribute lists BALINQ and omits DEACTIVATE, so the two card
        /// verification properties are tied to different operation sets.
        /// </summary>
        [Payment("SVA", "ACTIVATE|BALINQ|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }

        /// <summary>
        /// A new empty list is created per instance; the getter hands back this same list, so
        /// callers can add entries directly instead of assigning a new one.
        /// </summary>
        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();

        /// <summary>
        /// Two attributes on one property: the same list is paired with an IdType path and an
        /// IdData path, matching the two values each ConsumerDataInfo entry holds.
        /// </summary>
        [Payment("SVA", "ACTIVATE|DEACTIVATE|BALINQ|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:IdType")]
        [Payment("SVA", "ACTIVATE|DEACTIVATE|BALINQ|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:IdData")]
        public List<ConsumerDataInfo> ConsumerDataInfoList
        {
            get { return _idData; }
            // The setter replaces the list without copying it and accepts null, after which the
            // getter returns null.
            set { _idData = value; }
        }

        private string _clerkId = "";

        /// <summary>
        /// This is the only attribute in the class that names BATCH alongside card operations, with
        /// the value placed under TxnData rather than TenderData.
        /// </summary>
        [Payment("SVA", "ACTIVATE|BATCH|DEACTIVATE|BALINQ|VOID", @"TxnData", "/ppsva:ClerkId")]
        public string ClerkId
        {
            get { return this._clerkId; }
            set { this._clerkId = value; }
        }

        /// <summary>
        /// Amounts are decimal so values such as 12.50 stay exact; the default 0.00M keeps two
        /// decimal places of scale.
        /// </summary>
        decimal _amt = 0.00M;

        [Payment("SVA", "ACTIVATE|REVERSAL|VOID|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        /// <summary>
        /// The property is named TransactionId but its attribute pairs it with the SocketTxnId
        /// path; code that searches by path must use that name.
        /// </summary>
        [Payment("SVA", "ACTIVATE|DEACTIVATE|BALINQ|BATCH", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }

        /// <summary>
        /// Defaults to USD; a request in another currency needs this set explicitly, since Amt
        /// carries no currency of its own.
        /// </summary>
        private TypeISOCurrencyCode_A3 _currencyCode = TypeISOCurrencyCode_A3.USD;
        [Payment("SVA", "ACTIVATE|DEACTIVATE|BALINQ|", @"TxnData", "/ppsva:CurrencyCode")]
        public TypeISOCurrencyCode_A3 CurrencyCode
        {
            get { return this._currencyCode; }
            set { this._currencyCode = value; }
        }

        /// <summary>
        /// The only string field here without an initializer, so AcquirerId is null, not empty,
        /// until assigned; it is attributed for ACTIVATE only.
        /// </summary>
        private string _acquirerId;
        [Payment("SVA", "ACTIVATE|", @"TxnData", "/ppsva:AcquirerId")]
        public string AcquirerId
        {
            get { return this._acquirerId; }
            set { this._acquirerId = value; }
        }
    }

    /// <summary>
    /// Holder whose attributes name REDEEM and BALTXFR; amount, transaction id, server id and tip
    /// are tagged REDEEM, while the card fields are tagged BALTXFR.
    /// </summary>
    public class SVARedeemFromActivate
    {
        private decimal _amt = 0.00M;

        [Payment("SVA", "REDEEM|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "REDEEM|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }

        /// <summary>
        /// The getter reads _idData, declared at the end of the class; field order does not matter
        /// because all field initializers run when the object is created, so the list is never null
        /// before first use.
        /// </summary>
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        /// <summary>
        /// Carries no Payment attribute, so unlike its neighbours it is not paired with any
        /// operation, section or path; it defaults to Retail.
        /// </summary>
        private IndustryType _industryType = IndustryType.Retail;
        public IndustryType IndustryType
        {
            get { return this._industryType; }
            set { this._industryType = value; }
        }

        private string _acctNumber = "";
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        private string _serverId = "";
        /// <summary>
        /// Placed under a RestaurantData path, whereas TipAmt below is paired with both a
        /// RetailData and a RestaurantData path.
        /// </summary>
        [Payment("SVA", "REDEEM|", @"TxnData", "/ppsva:RestaurantData/ppsva:ServerId")]
        public string ServerId
        {
            get { return this._serverId; }
            set { this._serverId = value; }
        }

        private decimal _tipAmt = 0.00M;
        /// <summary>
        /// Two attributes give the same tip value two paths, one under RetailData and one under
        /// RestaurantData; both are tagged REDEEM, so one property feeds either layout.
        /// </summary>
        [Payment("SVA", "REDEEM|", @"TxnData", "/ppsva:RetailData/ppsva:TipAmt")]
        [Payment("SVA", "REDEEM|", @"TxnData", "/ppsva:RestaurantData/ppsva:TipAmt")]
        public decimal TipAmt
        {
            get { return this._tipAmt; }
            set { this._tipAmt = value; }
        }

        private CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        private string _cvData = "";
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }

        /// <summary>
        /// Backing list for the ConsumerDataInfo property above; created empty for each instance
        /// and replaceable through that property's setter.
        /// </summary>
        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();


    }

    /// <summary>
    /// Holder whose attributes all name BALTXFR only; besides the destination card it keeps a
    /// separate account number, entry code and id type for the source of the transfer.
    /// </summary>
    public class SVABalTxfrFromActivate
    {
        private decimal _amt = 0.00M;

        [Payment("SVA", "BALTXFR|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "BALTXFR|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }

        /// <summary>
        /// The attribute pairs the whole list with the ConsumerIds path, in contrast to
        /// SVAPaymentData, which pairs its list with separate IdType and IdData paths.
        /// </summary>
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();

        private string _acctNumber = "";
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        /// <summary>
        /// Backing field for TransferFromAcctNumber; starts empty like the other account strings.
        /// </summary>
        string _balTxnfFrom = "";

        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string TransferFromAcctNumber
        {
            get { return this._balTxnfFrom; }
            set { this._balTxnfFrom = value; }
        }

        /// <summary>
        /// Defaults to KeyEntered, the same default ConsumerDataInfo uses for its entry code.
        /// </summary>
        private EntryCode _transferFromEntryCode = EntryCode.KeyEntered;
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:EntryCode")]
        public EntryCode TransferFromEntryCode
        {
            get { return this._transferFromEntryCode; }
            set { this._transferFromEntryCode = value; }
        }

        /// <summary>
        /// Defaults to CardNumber, matching the default id type in ConsumerDataInfo.
        /// </summary>
        private IdType _transferFromIdType = IdType.CardNumber;
        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:IdType")]
        public IdType TransferFromIdType
        {
            get { return this._transferFromIdType; }
            set { this._transferFromIdType = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        DateTime _txfrExpiration = DateTime.Today;

        CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        string _cvData = "";

        [Payment("SVA", "BALTXFR|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }
    }

    /// <summary>
    /// Void holder; its account, expiration, identity list, amount and transaction id are tagged
    /// VOID only, while its two card verification properties carry wider operation lists.
    /// </summary>
    public class SVAVoidFromRedeemOrActivate
    {
        private string _acctNumber = "";

        [Payment("SVA", "VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        private CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        /// <summary>
        /// This attribute also names ACTIVATE and DEACTIVATE, so this property is paired with more
        /// operations than the rest of this class.
        /// </summary>
        [Payment("SVA", "ACTIVATE|DEACTIVATE|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        private string _cvData = "";
        [Payment("SVA", "ACTIVATE|BALINQ|VOID|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }

        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();
        [Payment("SVA", "VOID|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        decimal _amt = 0.00M;

        [Payment("SVA", "VOID|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "VOID|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }
    }

    /// <summary>
    /// Deactivate holder; every attribute names DEACTIVATE only, and it has no card verification
    /// properties, unlike the void and reversal holders.
    /// </summary>
    public class SVADeactivateFromActivate
    {
        private string _acctNumber = "";

        [Payment("SVA", "DEACTIVATE|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "DEACTIVATE|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();
        [Payment("SVA", "DEACTIVATE|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        decimal _amt = 0.00M;

        [Payment("SVA", "DEACTIVATE|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "DEACTIVATE|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }
    }

    /// <summary>
    /// Reversal holder; every attribute names REVERSAL only, and it adds a reason code to the card,
    /// amount and transaction fields.
    /// </summary>
    public class SVAReversal
    {
        /// <summary>
        /// Starts as Unknown; a caller that knows why the reversal happens has to set this, since
        /// nothing else in the class derives it.
        /// </summary>
        private ReversalReasonCode _reversalReason = ReversalReasonCode.Unknown;

        [Payment("SVA", "REVERSAL|", @"TxnData", "/ppsva:ReversalReasonCode")]
        public ReversalReasonCode ReversalReasonCode
        {
            get { return this._reversalReason; }
            set { this._reversalReason = value; }
        }
        private string _acctNumber = "";

        [Payment("SVA", "REVERSAL|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "REVERSAL|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        private CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        [Payment("SVA", "REVERSAL|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        private string _cvData = "";
        [Payment("SVA", "REVERSAL|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }

        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();
        [Payment("SVA", "REVERSAL|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        decimal _amt = 0.00M;
        [Payment("SVA", "REVERSAL|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "REVERSAL|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }
    }

    /// <summary>
    /// Balance inquiry holder; every attribute names BALINQ only, and it has no amount property,
    /// since an inquiry carries only card data and a transaction id.
    /// </summary>
    public class SVABalInq
    {
        private string _acctNumber = "";

        [Payment("SVA", "BALINQ|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "BALINQ|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        private CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        [Payment("SVA", "BALINQ|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        private string _cvData = "";
        [Payment("SVA", "BALINQ|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }

        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();
        [Payment("SVA", "BALINQ|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "BALINQ|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }
    }

    /// <summary>
    /// Reload holder; every attribute names RELOAD only, and its fields mirror the reversal holder
    /// apart from the reason code.
    /// </summary>
    public class SVAReload
    {

        private string _acctNumber = "";

        [Payment("SVA", "RELOAD|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:AcctNum")]
        public string AcctNumber
        {
            get { return this._acctNumber; }
            set { this._acctNumber = value; }
        }

        DateTime _expiration = DateTime.Today;

        [Payment("SVA", "RELOAD|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:Expire")]
        public DateTime Expiration
        {
            get { return this._expiration; }
            set { this._expiration = value; }
        }

        private CVDataInd _cvDataInd = CVDataInd.PresentPerDevice;

        [Payment("SVA", "RELOAD|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVDataInd")]
        public CVDataInd CVDataInd
        {
            get { return this._cvDataInd; }
            set { this._cvDataInd = value; }
        }

        private string _cvData = "";
        [Payment("SVA", "RELOAD|", @"TenderData", "/ppsva:ConsumerIds/ppsva:ppsva:ConsumerId/ppsva:CardData/ppsva:CVData")]
        public string CVData
        {
            get { return this._cvData; }
            set { this._cvData = value; }
        }

        private List<ConsumerDataInfo> _idData = new List<ConsumerDataInfo>();
        [Payment("SVA", "RELOAD|", @"TenderData", "/ppsva:ConsumerIds")]
        public List<ConsumerDataInfo> ConsumerDataInfo
        {
            get { return _idData; }
            set { _idData = value; }
        }

        decimal _amt = 0.00M;

        [Payment("SVA", "RELOAD|", @"TxnData", "/ppsva:Amt")]
        public decimal Amt
        {
            get { return this._amt; }
            set { this._amt = value; }
        }

        private string _transactionId = "";
        [Payment("SVA", "RELOAD|", @"TxnData", "/ppsva:SocketTxnId")]
        public string TransactionId
        {
            get { return this._transactionId; }
            set { this._transactionId = value; }
        }
    }

    /// <summary>
    /// One identity entry for a card or consumer, held in the ConsumerDataInfo lists of the classes
    /// above; its only constructor takes all three values, so an entry cannot be created without
    /// naming them.
    /// </summary>
    public class ConsumerDataInfo
    {
        /// <summary>
        /// These defaults are always overwritten by the constructor, so they matter only to code
        /// that reads the fields before assignment, which cannot happen from outside.
        /// </summary>
        IdType _idType = IdType.CardNumber;

        public IdType IdType
        {
            get { return _idType; }
            set { _idType = value; }
        }

        string _idData = "";

        public string IdData
        {
            get { return _idData; }
            set { _idData = value; }
        }

        /// <summary>
        /// The setter below lets the entry code change after construction, even though the
        /// constructor already requires one.
        /// </summary>
        EntryCode _entryCode = EntryCode.KeyEntered;

        public EntryCode EntryCode
        {
            get { return _entryCode; }
            set { _entryCode = value; }
        }

        /// <summary>
        /// Parameter order is entry code, id type, id text, which differs from the order the
        /// properties are declared; for example new ConsumerDataInfo(EntryCode.KeyEntered,
        /// IdType.CardNumber, "…") sets IdType to CardNumber and EntryCode to KeyEntered.
        /// </summary>
        public ConsumerDataInfo(EntryCode entryCode, IdType idType, string idData)
        {
            _idType = idType;
            // The id text is stored as given, so passing null leaves IdData null instead of the
            // empty-string default used elsewhere in this file.
            _idData = idData;
            _entryCode = entryCode;
        }
    }
}
