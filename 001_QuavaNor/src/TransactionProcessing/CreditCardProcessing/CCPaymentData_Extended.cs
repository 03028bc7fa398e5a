/*
 * Extends the credit card payment with two optional groups, Level 2 data and recurring-payment
 * data. Each group is held in a field that starts null and is exposed through a property tagged
 * with one Payment attribute per node path. RecurringPayment is a plain holder with no behavior of
 * its own; those attributes spread its values across TxnData and ControlParams paths. A caller
 * creates the extended object, then assigns a Level2Data or RecurringPayment instance before
 * setting any of its members.
 */
using System;
using QuavaNor.Common;

using PSCP = SecurePayments.Common.PropertyStringConverterPopulator;
using TenderDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.TenderData_TPasType;
using TxnData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.TxnData_TPasType;
using RetailData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.RetailData_TPasType;
using MOTOData_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.MOTOData_TPasType;
using E_Data_TPas = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.EcommerceData_TPasType;
using AVSDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.AVSData_TPasType;
using CustomerDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.CustomerData_TPasType;
using ControlParamsNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.ControlParams_TPasType;
using ReportingDataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.ReportingData_TPasType;
using Level2DataNode = SecurePayments.Schema.Messaging.Service.BankCard.BCPDom.Level2Data_TPasType;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
	/// <summary>
	/// The PaymentData class stores data relevant to the processing of a credit card payment.
	/// </summary>
	public class CCPaymentData_Extended : CCPaymentData
	{
	
		/// <summary>
		/// Starts null, so Level2Data members cannot be set until a Level2Data object is assigned;
		/// a payment that never assigns one simply has none.
		/// </summary>
		private Level2Data _level2Data = null;

		/// <summary>
		/// One attribute names the whole /ppbcp:Level2Data node; the rest name children by Field,
		/// including nested ones under Tax and TaxExempt, such as Tax/Amt and
		/// TaxExempt/TaxExemptInd. All list AUTHONLY, AUTH and RETURN but not AVSONLY.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:RequesterName", Field = "RequesterName" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:MiscHandlingAmt", Field="MiscHandlingAmt" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:OrderDate" , Field = "OrderDate")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:OrderNum" , Field = "OrderNum")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:ShipFromPostalCode" , Field = "ShipFromPostalCode")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:ShipmentId" , Field = "ShipmentId")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:Tax", Field="Tax" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:TaxExempt" , Field = "TaxExempt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:TaxExempt/ppbcp:TaxExemptInd", Field="TaxExemptInd")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:TaxExempt/ppbcp:TaxExemptNum", Field = "TaxExemptNum" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:Tax/ppbcp:Amt", Field="Amt" )]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:Tax/ppbcp:Rate" , Field = "Rate")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:Tax/ppbcp:InvNum" , Field = "InvNum")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:Tax/ppbcp:ItemizedTaxes" , Field = "ItemizedTaxes")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:BaseAmt" , Field = "BaseAmt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:CommodityCode" , Field = "CommodityCode")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:CompanyName" , Field = "CompanyName")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:CustCode" , Field = "CustCode")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:Desc" , Field = "Desc")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:DestinationCntryCode" , Field = "DestinationCntryCode")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:DestinationPostal" , Field = "DestinationPostal")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:DutyAmt" , Field = "DutyAmt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:Level2Data/ppbcp:FreightAmt" , Field = "FreightAmt")]
		public Level2Data Level2Data
		{
			get
			{
				return _level2Data;
			}
			set
			{
				_level2Data = value;
			}
		}

		/// <summary>
		/// Null until assigned, like the Level2Data field.
		/// </summary>
		private RecurringPayment _recurringPayment = null;

		/// <summary>
		/// These attributes spread one object across two nodes. MultiClearSeqNum, BillPayInd,
		/// MultiClearSeqCnt and ExistingDebt go under TxnData. StartDate, Period, Interval,
		/// DownPayment and the Installments Amt and Cnt go under ControlParams/InstallmentConfig.
		/// </summary>
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MultiClearSeqNum" , Field = "MultiClearSeqNum")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:InstallmentConfig/ppbcp:StartDate" , Field = "StartDate")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:BillPayInd" , Field = "BillPayInd")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:MultiClearSeqCnt" , Field = "MultiClearSeqCnt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:InstallmentConfig/ppbcp:Period" , Field = "Period")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:InstallmentConfig/ppbcp:Interval" , Field = "Interval")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:InstallmentConfig/ppbcp:DownPayment" , Field = "DownPayment")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "TxnData", "/ppbcp:ExistingDebt" , Field = "ExistingDebt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:InstallmentConfig/ppbcp:Installments/ppbcp:Amt" , Field = "Amt")]
		[Payment ( "CREDIT", "AUTHONLY|AUTH|RETURN|", "ControlParams", "/ppbcp:InstallmentConfig/ppbcp:Installments/ppbcp:Cnt" , Field = "Cnt")]
		public RecurringPayment RecurringPayment
		{
			get
			{
				return _recurringPayment;
			}
			set
			{
				_recurringPayment = value;
			}
		}

		/// <summary>
		/// Adds nothing to the base constructor; both optional groups stay null.
		/// </summary>
		public CCPaymentData_Extended() : base()
		{
		}
	}

	/// <summary>
	/// Holds installment setup values (the Setup_ properties) and per-transaction series values
	/// side by side as plain fields with no checks, so negative counts or amounts are kept as
	/// given.
	/// </summary>
	public class RecurringPayment
	{
		private decimal				_downPayment				= 0.00M;
		private decimal				_amtPerInstallment			= 0.00M;
		private int					_numberOfPayments			= 0;
		private Interval			_interval					= Interval.NONE;
		private int					_period						= 0;
		/// <summary>
		/// Has no initializer, so the start date is DateTime.MinValue until set.
		/// </summary>
		private DateTime			_startDate;
		private BillPayInd			_billPayInd					= BillPayInd.UNSPECIFIED;
		private int					_numberOfInstallmentsInSeries	= 0;
		private int					_installmentNumber			= 0;
		private ExistingDebt		_existingDebt				= ExistingDebt.NONE;

		public decimal Setup_DownPayment
		{
			get
			{
				return _downPayment;
			}
			set
			{
				_downPayment = value;
			}
		}
		
		public decimal Setup_AmtPerInstallment
		{
			get
			{
				return _amtPerInstallment;
			}
			set
			{
				_amtPerInstallment = value;
			}
		}
		
		/// <summary>
		/// Setup_NumberOfPayments and NumberOfPayments below are separate values: this one reads
		/// _numberOfPayments, the other reads _numberOfInstallmentsInSeries, so setting one leaves
		/// the other unchanged.
		/// </summary>
		public int Setup_NumberOfPayments
		{
			get
			{
				return _numberOfPayments;
			}
			set
			{
				_numberOfPayments = value;
			}
		}
		
		public Interval Setup_Interval
		{
			get
			{
				return _interval;
			}
			set
			{
				_interval = value;
			}
		}
		
		public int Setup_Period
		{
			get
			{
				return _period;
			}
			set
			{
				_period = value;
			}
		}
		
		public DateTime Setup_StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				_startDate = value;
			}
		}
		
		public BillPayInd BillPayInd
		{
			get
			{
				return _billPayInd;
			}
			set
			{
				_billPayInd = value;
			}
		}
		
		/// <summary>
		/// Backed by _numberOfInstallmentsInSeries, not _numberOfPayments; see
		/// Setup_NumberOfPayments.
		/// </summary>
		public int NumberOfPayments
		{
			get
			{
				return _numberOfInstallmentsInSeries;
			}
			set
			{
				_numberOfInstallmentsInSeries = value;
			}
		}
		
		/// <summary>
		/// InstallmentNumber defaults to 0, as do both payment counts, so a zero reads the same
		/// whether the value was never set or set to zero.
		/// </summary>
		public int InstallmentNumber
		{
			get
			{
				return _installmentNumber;
			}
			set
			{
				_installmentNumber = value;
			}
		}
		
		/// <summary>
		/// Defaults to ExistingDebt.NONE, while BillPayInd above starts as UNSPECIFIED and Interval
		/// as NONE.
		/// </summary>
		public ExistingDebt ExistingDebt
		{
			get
			{
				return _existingDebt;
			}
			set
			{
				_existingDebt = value;
			}
		}
	}
}
