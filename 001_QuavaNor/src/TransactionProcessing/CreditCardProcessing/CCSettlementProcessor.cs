/*
 * Builds and sends bank-card settlement messages through a PaymentSolution's application session.
 * CreateSettlement deserializes XML transactions, has the session's BankCardSettlement group them
 * under "serviceId-IndustryType" keys, and adjusts fields per group. Its dictionary and out
 * settlement object then go to a SettleTransactions overload, and every overload funnels into the
 * seven-parameter version. For services set to batch release, SettleTransactionsWithBatchRelease
 * may send a batch open through SendBatchOpen before the release, and returns both responses.
 * Batch numbers pass between calls through the session settings' per-service next batch number,
 * and the helper predicates read the settlement control of the first BANKCARD service.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.Messaging.Service.BCP.BankCard;
using SecurePayments.Framework.Net;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using QuavaNor.Common;

namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
	/// <summary>
	/// Holds no state of its own; everything it changes lives in the session settings or in the
	/// objects passed in.
	/// </summary>
	public static class CCSettlementProcessor
	{
		/// <summary>
		/// Obtains the settlement object from the session and returns it through bcpSettlement,
		/// stamps it, groups the transactions, then edits each group. The out object and the
		/// dictionary are the pair the SettleTransactions overloads expect.
		/// </summary>
		public static Dictionary<string, List<SettlementTxn>> CreateSettlement(List<string> serializedTransactions, string socketTxnId, PaymentSolution paymentSolution, out BankCardSettlement bcpSettlement)
		{
			bcpSettlement = paymentSolution.ApplicationSession.GetBankCardSettlement();
			// DateTime.Now keeps the time of day here, while the batch open and release requests
			// use DateTime.Today.
			bcpSettlement.BatchDate = DateTime.Now;
			bcpSettlement.SocketTxnId = socketTxnId;
			// Currency is fixed to USD whatever the transactions carry.
			bcpSettlement.CurrencyCode = TypeISOCurrencyCode_A3.USD;
			Dictionary<string, List<SettlementTxn>> txnDictionary = bcpSettlement.CreateSettlement(DeserializeTransactions(serializedTransactions), paymentSolution.ApplicationSession);

			foreach (KeyValuePair<string, List<SettlementTxn>> keyValuePair in txnDictionary)
			{
				// Example: key "SVC-Retail" gives service id "SVC" and industry name "Retail". The
				// split is at the first hyphen. A key with no hyphen makes IndexOf return -1 and
				// Substring throw. A name outside IndustryType makes Enum.Parse throw
				// ArgumentException.
				string serviceId = keyValuePair.Key.Substring(0, keyValuePair.Key.IndexOf("-"));
				string indType = keyValuePair.Key.Substring(keyValuePair.Key.IndexOf("-") + 1);
				IndustryType industryType = (IndustryType)Enum.Parse(typeof(IndustryType), indType);
				// Only the first matching service is used; an empty list makes the [0] indexer
				// throw ArgumentOutOfRangeException.
				Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0];
				List<SettlementTxn> transactions = keyValuePair.Value;
				foreach (SettlementTxn settleTxn in transactions)
				{
					// Each bill-pay transaction is marked as clearing sequence 1 of 1.
					if (settleTxn.SettleTxn.TxnData.BillPayInd == BillPayInd.Yes)
					{
						settleTxn.MultiClearSeqNum = 1;
						settleTxn.MultiClearSeqCnt = 1;
					}
					// When the group's service has MultiPartialCapture switched on, the indicator
					// on each of its transactions is set to false.
					if (service.BankcardConfiguration.SettlementControl.MultiPartialCapture)
						settleTxn.MultiPartialCaptureInd = false;
					// Retail groups get today's date as ship date and reversal status 0.
					if (industryType == IndustryType.Retail)
					{
						settleTxn.ShipDate = DateTime.Today;
						settleTxn.ReversalStatus = 0;
					}
					// Only groups keyed with the Tax industry type get ChargeType.Tax.
					if (industryType == IndustryType.Tax)
						settleTxn.ChargeType = ChargeType.Tax;
				}
			}
			return txnDictionary;
		}

		/// <summary>
		/// Overloads from here to the seven-parameter version only supply defaults: null merchant
		/// data, no industry profiles, and batchId 0.
		/// </summary>
		public static List<BankCardSettlementResponse> SettleTransactions(Dictionary<string, List<SettlementTxn>> txnDictionary, PaymentSolution paymentSolution, BankCardSettlement bcpSettlement, string acquirerId)
		{
			return SettleTransactions(txnDictionary, paymentSolution, bcpSettlement, acquirerId, (SettlementMerchantData)null);
		}

		public static List<BankCardSettlementResponse> SettleTransactions(Dictionary<string, List<SettlementTxn>> txnDictionary, PaymentSolution paymentSolution, BankCardSettlement bcpSettlement, string acquirerId, long batchId)
		{
			return SettleTransactions(txnDictionary, paymentSolution, bcpSettlement, acquirerId, null, batchId);
		}
		
		[Obsolete("This method is obsolete; Common configuration profiles are no longer required to support multiple industry types.")]
		public static List<BankCardSettlementResponse> SettleTransactions(Dictionary<string, List<SettlementTxn>> txnDictionary, PaymentSolution paymentSolution, BankCardSettlement bcpSettlement, string acquirerId, bool useIndustryTypeProfiles)
		{
			return SettleTransactions(txnDictionary, paymentSolution, bcpSettlement, acquirerId, null, false, 0);
		}

		public static List<BankCardSettlementResponse> SettleTransactions(Dictionary<string, List<SettlementTxn>> txnDictionary, PaymentSolution paymentSolution, BankCardSettlement bcpSettlement, string acquirerId, SettlementMerchantData merchantData)
		{
			return SettleTransactions(txnDictionary, paymentSolution, bcpSettlement, acquirerId, merchantData, false, 0);
		}

		public static List<BankCardSettlementResponse> SettleTransactions(Dictionary<string, List<SettlementTxn>> txnDictionary, PaymentSolution paymentSolution, BankCardSettlement bcpSettlement, string acquirerId, SettlementMerchantData merchantData, long batchId)
		{
			return SettleTransactions(txnDictionary, paymentSolution, bcpSettlement, acquirerId, merchantData, false, batchId);
		}

		/// <summary>
		/// Returns an empty list when bcpSettlement is null, without touching the dictionary.
		/// Responses from every key are collected in dictionary iteration order.
		/// </summary>
		public static List<BankCardSettlementResponse> SettleTransactions(Dictionary<string, List<SettlementTxn>> txnDictionary, PaymentSolution paymentSolution, BankCardSettlement bcpSettlement, string acquirerId, SettlementMerchantData merchantData, bool useIndustryTypeProfiles, long batchId)
		{
			List<BankCardSettlementResponse> settlementResponses = new List<BankCardSettlementResponse>();
			if (bcpSettlement != null)
			{
				// The acquirer-id check reads the first BANKCARD service, not the service named in
				// each dictionary key.
				if (IsAcquirerIdRequired(paymentSolution))
					bcpSettlement.AcquirerId = acquirerId;
				if (merchantData != null)
					bcpSettlement.MerchantData = merchantData;
				// A batchId of 0 leaves whatever BatchNumber the settlement object already holds.
				if (batchId != 0)
					bcpSettlement.BatchNumber = batchId;

				foreach (KeyValuePair<string, List<SettlementTxn>> keyValuePair in txnDictionary)
				{
					string serviceId = keyValuePair.Key.Substring(0, keyValuePair.Key.IndexOf("-"));
					string indType = keyValuePair.Key.Substring(keyValuePair.Key.IndexOf("-") + 1);
					IndustryType industryType = (IndustryType)Enum.Parse(typeof(IndustryType), indType);

					// Reversal status is reset for Ecommerce as well as Retail here;
					// CreateSettlement resets it only for Retail.
					if (industryType == IndustryType.Retail || industryType == IndustryType.Ecommerce)
					{
						foreach (SettlementTxn settleTxn in keyValuePair.Value)
						{
							settleTxn.ReversalStatus = 0;
						}
					}

					// The session's common profile is switched to each key's industry name before
					// that key is settled, and cleared after the loop.
					if (useIndustryTypeProfiles)
						paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = indType;

					// perform settlement for the txn set for given service id & industry type
					List<BankCardSettlementResponse> responses = bcpSettlement.Settle(serviceId, industryType, txnDictionary);
					// Settle receives the whole dictionary together with this key's service id and
					// industry type.
					foreach (BankCardSettlementResponse response in responses)
					{
						settlementResponses.Add(response);
					}
				}
				// The reset runs only after the loop ends normally; an exception from Settle
				// leaves the profile set to the last industry name.
				if (useIndustryTypeProfiles)
					paymentSolution.ApplicationSession.Settings.CommonConfigDataProfile = "";
			}
			return settlementResponses;
		}

		/// <summary>
		/// Uses the first BANKCARD service; with none, the service id is an empty string.
		/// </summary>
		public static bool IsBatchRelease(PaymentSolution paymentSolution)
		{
			return IsBatchRelease(paymentSolution, GetServiceId(paymentSolution));
		}

		private static bool IsBatchRelease(PaymentSolution paymentSolution, string serviceId)
		{
			// An empty match gives false instead of throwing, so callers may index [0] after a
			// true result.
			List<Service> services = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId);
			if (services.Count == 0)
				return false;
			Service service = services[0];

			// True only for BatchMethod BatchRelease; every other method gives false.
			if (service.BankcardConfiguration.SettlementControl.BatchMethod == BCPConfigSettlementControlBatchMethod.BatchRelease)
				return true;
			return false;
		}

		/// <summary>
		/// Settle transactions prefaced by batch release.
		/// </summary>
		public static List<BankCardSettlementResponse> SettleTransactionsWithBatchRelease(PaymentSolution paymentSolution, string socketTxnId, IndustryType industryType, string acquirerId)
		{
			// Passes null merchant data, batchId 0 and an empty service id, so the first BANKCARD
			// service is used.
			return SettleTransactionsWithBatchRelease(paymentSolution, null, socketTxnId, industryType, 0, acquirerId, "");
		}

		public static List<BankCardSettlementResponse> SettleTransactionsWithBatchRelease(PaymentSolution paymentSolution, BANKCARDBATCHRELEASEMerchantData merchantData, string socketTxnId, IndustryType industryType, string acquirerId, string ippfServiceId)
		{
			return SettleTransactionsWithBatchRelease(paymentSolution, merchantData, socketTxnId, industryType, 0, acquirerId, ippfServiceId);
		}
		/// <summary>
		/// A nonzero batchId skips both the batch open and the lookup of the next batch number.
		/// </summary>
		public static List<BankCardSettlementResponse> SettleTransactionsWithBatchRelease(PaymentSolution paymentSolution, string socketTxnId, IndustryType industryType, long batchId, string acquirerId)
		{
			return SettleTransactionsWithBatchRelease(paymentSolution, null, socketTxnId, industryType, batchId, acquirerId, "");
		}

		/// <summary>
		/// Resolves the service id, checks that its service supports batch release, opens a batch when the
		/// configuration asks for it and no batchId was given, then sends the release. The result
		/// lists the open response first, if one was sent, and then the release response.
		/// </summary>
		public static List<BankCardSettlementResponse> SettleTransactionsWithBatchRelease(PaymentSolution paymentSolution, BANKCARDBATCHRELEASEMerchantData merchantData, string socketTxnId, IndustryType industryType, long batchId, string acquirerId, string ippfServiceId)
		{
			List<BankCardSettlementResponse> allResponses = new List<BankCardSettlementResponse>();
			// A null or empty service id falls back to the first BANKCARD service.
			if (string.IsNullOrEmpty(ippfServiceId))
				ippfServiceId = GetServiceId(paymentSolution);

			// Throws when the service sent to is not configured for BatchRelease, or when no
			// socketTxnId is given, before anything is sent.
			if (!IsBatchRelease(paymentSolution, ippfServiceId))
				throw new SecurePaymentsTxnTypeNotSupportedException("This service provider does not accept Batch Release");
			if (string.IsNullOrEmpty(socketTxnId))
				throw new Exception("You must indicate SocketTxnId for the Settlement.");
			
			// Indexing [0] cannot fail here, because IsBatchRelease returned true only for a
			// non-empty list.
			Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(ippfServiceId)[0];
			BCPConfig bankcardConfig = service.BankcardConfiguration;
			// A batch open is sent only when the configuration asks for one and the caller gave no
			// batch id.
			if (bankcardConfig.SettlementControl.BatchOpen && batchId == 0)
			{
				long batchNumber = -1;

				BANKCARDBATCHOPENMerchantData openMerchantData = null;
				if (merchantData != null)
				{
					openMerchantData = new BANKCARDBATCHOPENMerchantData();
					openMerchantData.AcquirerBIN = merchantData.AcquirerBIN;
					openMerchantData.AgentBank = merchantData.AgentBank;
					openMerchantData.AgentChain = merchantData.AgentChain;
					openMerchantData.ClientNum = merchantData.ClientNum;
					openMerchantData.CntryCode = merchantData.CntryCode;
					openMerchantData.CurrencyCode = merchantData.CurrencyCode;
					openMerchantData.CustServiceInternet = merchantData.CustServiceInternet;
					openMerchantData.CustServicePhone = merchantData.CustServicePhone;
					openMerchantData.IndustryType = merchantData.IndustryType;
					openMerchantData.LangInd = merchantData.LangInd;
					if (merchantData.MerchAddress != null)
						openMerchantData.MerchAddress = new CTypeAddress(merchantData.MerchAddress.Street1, merchantData.MerchAddress.Street2, merchantData.MerchAddress.City, merchantData.MerchAddress.StateProv, merchantData.MerchAddress.PostalCode, merchantData.MerchAddress.CntryCode);
					openMerchantData.MerchId = merchantData.MerchId;
					openMerchantData.MerchLocation = merchantData.MerchLocation;
					openMerchantData.MerchName = merchantData.MerchName;
					openMerchantData.MerchPhone = merchantData.MerchPhone;
					openMerchantData.MerchTaxId = merchantData.MerchTaxId;
					openMerchantData.MerchType = merchantData.MerchType;
					openMerchantData.QualCodes = merchantData.QualCodes;
					openMerchantData.ReimbAttribute = merchantData.ReimbAttribute;
					openMerchantData.SIC = merchantData.SIC;
					openMerchantData.SocketId = merchantData.SocketId;
					openMerchantData.SocketNum = merchantData.SocketNum;
					openMerchantData.StoreId = merchantData.StoreId;
					openMerchantData.TimeZoneDifferential = merchantData.TimeZoneDifferential;
				}
				// Here batchId is 0, so the -1 is replaced by 0. SendBatchOpen overwrites it only
				// when the host returns a batch id under Received management. Otherwise batchId
				// stays 0 for the release.
				batchNumber = batchId;
				BankCardSettlementResponse batchOpenResponse = SendBatchOpen(paymentSolution, openMerchantData, bankcardConfig, socketTxnId, acquirerId, ref batchNumber, industryType, ippfServiceId);
				// The open response is added even when it is an error or missing, and the release
				// is still sent afterwards.
				allResponses.Add(batchOpenResponse);
				if (batchNumber > 0)
					batchId = batchNumber;
			}
			else if (batchId == 0)
				batchId = paymentSolution.ApplicationSession.Settings.GetNextBatchNumber(ippfServiceId);
			BankCardActionBuilder bankCardActionBuilder = paymentSolution.ApplicationSession.GetBankCardActionBuilder(ippfServiceId);
			BankCardBatchRelease releaseAction = bankCardActionBuilder.BuildBatchRelease();

			// Without caller data the builder's default merchant data is kept, and the industry
			// edits below apply to it.
			if (merchantData != null)
				releaseAction.Request.MerchantData = merchantData;
					
			releaseAction.Request.TxnData.BatchDate = DateTime.Today;
			releaseAction.Request.TxnData.BatchId = batchId.ToString();
			// AcquirerId is sent only when the service's AcquirerId setting is nonzero and a
			// non-empty id was given.
			if (bankcardConfig.SettlementControl.AcquirerId != 0)
			{
				if (!string.IsNullOrEmpty(acquirerId))
					releaseAction.Request.TxnData.AcquirerId = acquirerId;
			}
			releaseAction.Request.TxnData.SocketTxnId = socketTxnId;
			releaseAction.Request.TxnData.TxnCode = TypeTxnCode.BR;

			// MOTO and Tax clear the merchant phone. The customer-service phone is kept only for
			// Retail, and the internet address only for Ecommerce. Example: Ecommerce keeps
			// MerchPhone and CustServiceInternet and clears CustServicePhone.
			releaseAction.Request.MerchantData.IndustryType = industryType;
			if (industryType == IndustryType.MOTO || industryType == IndustryType.Tax)
				releaseAction.Request.MerchantData.MerchPhone = "";
			if (industryType != IndustryType.Retail)
				releaseAction.Request.MerchantData.CustServicePhone = "";
			if (industryType != IndustryType.Ecommerce)
				releaseAction.Request.MerchantData.CustServiceInternet = "";

			paymentSolution.ApplicationSession.SendTxn(releaseAction, new TxnControlParameters(), false, true, null);
			if (releaseAction.Response != null)
			{
				// On an error response, the batch id just sent is parsed back and stored as the
				// service's next batch number.
				if (releaseAction.Response.Item is BANKCARDBATCHRELEASEErrorRespData)
				{
					paymentSolution.ApplicationSession.Settings.SetNextBatchNumber(ippfServiceId, long.Parse(releaseAction.Request.TxnData.BatchId));
				}
			}
			BankCardSettlementResponse response = new BankCardSettlementResponse();
			// The serialized action XML is kept as SettlementMessage in every outcome, including a
			// missing response.
			response.SettlementMessage = releaseAction.Serialize().InnerXml;
			// A missing response becomes a BatchRelease error with no status code, message or
			// SocketTxnId.
			if (releaseAction.Response == null)
			{
				response.ErrorResponseData = new BankCardSettlementErrorResponseData();
				response.ErrorResponseData.ErrorType = ErrorOnType.BatchRelease;
				allResponses.Add(response);
				return allResponses;
			}
			response.StatusCode = releaseAction.Response.StatusCode;
			response.StatusMsg = releaseAction.Response.StatusMsg;

			// On success the summary is built from the response totals, while batch id and date
			// echo the request; BatchTxnsSent is false.
			if (releaseAction.Response.Item is BANKCARDBATCHRELEASESuccessRespData)
			{
				response.SuccessResponseData = new BankCardSettlementSuccessResponseData();
				response.SuccessResponseData.SocketTxnId = releaseAction.Response.SuccessRespData.SocketTxnId;
				response.SuccessResponseData.MerchantData = releaseAction.Request.MerchantData;
				response.SuccessResponseData.BatchTxnsSent = false;
				response.SuccessResponseData.BatchDate = releaseAction.Request.TxnData.BatchDate;
				response.SuccessResponseData.BatchSummaryData = new SummaryData(
					releaseAction.Response.SuccessRespData.BatchCnt,
					releaseAction.Response.SuccessRespData.BatchTotals,
					releaseAction.Response.SuccessRespData.PINDebitItemsCnt,
					releaseAction.Response.SuccessRespData.EBTItemsCnt,
					releaseAction.Response.SuccessRespData.NetAmt,
					releaseAction.Response.SuccessRespData.HashedAmt,
					releaseAction.Response.SuccessRespData.CashBackTotal,
					releaseAction.Response.SuccessRespData.CardTotals);
				response.SuccessResponseData.BatchId = releaseAction.Request.TxnData.BatchId;
			}
			else if (releaseAction.Response.Item is BANKCARDBATCHRELEASEErrorRespData)
			{
				// An error response keeps only the host's SocketTxnId and the BatchRelease error
				// type besides the status fields above.
				response.ErrorResponseData = new BankCardSettlementErrorResponseData();
				response.ErrorResponseData.SocketTxnId = releaseAction.Response.ErrorRespData.SocketTxnId;
				response.ErrorResponseData.ErrorType = ErrorOnType.BatchRelease;
			}
			// If Item is neither the success type nor the error type, the response carries only
			// the status code, message and XML.
			allResponses.Add(response);
			return allResponses;
		}

		/// <summary>
		/// Each string must be a complete XML document. Whitespace is preserved and the resolver is
		/// set to null before loading. One string that fails to parse throws XmlException and no
		/// list is returned.
		/// </summary>
		private static List<ActionBase> DeserializeTransactions(List<string> serializedTransactions)
		{
			List<ActionBase> actions = new List<ActionBase>();
			foreach (string serializedTransaction in serializedTransactions)
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.PreserveWhitespace = true;
				doc.LoadXml(serializedTransaction);
				actions.Add(ActionBase.Deserialize(doc));
			}
			return actions;
		}

		/// <summary>
		/// Calls SendTxn on BankCardBatchOpen object, returnes BankCardSettlementResponse with the results.
		/// </summary>
		private static BankCardSettlementResponse SendBatchOpen(PaymentSolution paymentSolution, BANKCARDBATCHOPENMerchantData merchantData, BCPConfig bankcardConfig, string socketTxnId, string acquirerId, ref long batchNumber, IndustryType industryType, string ippfServiceId)
		{
			// The builder is taken for the same service id as the release, so both requests go to
			// one service.
			BankCardActionBuilder bankCardActionBuilder = paymentSolution.ApplicationSession.GetBankCardActionBuilder(ippfServiceId);
			BankCardBatchOpen batchOpen = bankCardActionBuilder.BuildBatchOpen();

			if (merchantData != null)
				batchOpen.Request.MerchantData = merchantData;

			batchOpen.Request.TxnData.BatchDate = DateTime.Today;
			batchOpen.Request.TxnData.SocketTxnId = socketTxnId;
			// Under Host management the id comes from the settings' next batch number; otherwise
			// the caller's batchNumber is sent, which is 0 from
			// SettleTransactionsWithBatchRelease.
			if (bankcardConfig.SettlementControl.BatchIdMgt == BCPConfigSettlementControlBatchIdMgt.Host)
				batchOpen.Request.TxnData.BatchId = paymentSolution.ApplicationSession.Settings.GetNextBatchNumber(ippfServiceId).ToString();
			else
				batchOpen.Request.TxnData.BatchId = batchNumber.ToString();
			if (bankcardConfig.SettlementControl.AcquirerId != 0)
			{
				if (!string.IsNullOrEmpty(acquirerId))
					batchOpen.Request.TxnData.AcquirerId = acquirerId;
			}
			batchOpen.Request.MerchantData.IndustryType = industryType;
			if (industryType == IndustryType.MOTO || industryType == IndustryType.Tax)
				batchOpen.Request.MerchantData.MerchPhone = "";
			if (industryType != IndustryType.Retail)
				batchOpen.Request.MerchantData.CustServicePhone = "";
			if (industryType != IndustryType.Ecommerce)
				batchOpen.Request.MerchantData.CustServiceInternet = "";

			paymentSolution.ApplicationSession.SendTxn(batchOpen, new TxnControlParameters(), false, true, null);
			if (batchOpen.Response != null)
			{
				if (batchOpen.Response.Item is BANKCARDBATCHOPENSuccessRespData)
				{
					// Only under Received management is the host's BatchId parsed, stored as the
					// next batch number and written back through the ref parameter. long.Parse
					// throws if that id is not numeric.
					if (bankcardConfig.SettlementControl.BatchIdMgt == BCPConfigSettlementControlBatchIdMgt.Received)
					{
						long number = long.Parse(batchOpen.Response.SuccessRespData.BatchId);
						paymentSolution.ApplicationSession.Settings.SetNextBatchNumber(ippfServiceId, number);
						batchNumber = number;
					}
				}
			}

			BankCardSettlementResponse response = new BankCardSettlementResponse();
			response.SettlementMessage = batchOpen.Serialize().InnerXml;
			if (batchOpen.Response == null)
			{
				response.ErrorResponseData = new BankCardSettlementErrorResponseData();
				// Open failures are also tagged ErrorOnType.BatchRelease; in the caller's list the
				// open response comes before the release response.
				response.ErrorResponseData.ErrorType = ErrorOnType.BatchRelease;
				return response;
			}
			response.StatusCode = batchOpen.Response.StatusCode;
			response.StatusMsg = batchOpen.Response.StatusMsg;

			if (batchOpen.Response.Item is BANKCARDBATCHOPENSuccessRespData)
			{
				response.SuccessResponseData = new BankCardSettlementSuccessResponseData();
				response.SuccessResponseData.SocketTxnId = batchOpen.Response.SuccessRespData.SocketTxnId;
				response.SuccessResponseData.MerchantData = batchOpen.Request.MerchantData;
				response.SuccessResponseData.BatchTxnsSent = false;
				// An open carries no totals, so the summary is empty; unlike the release, no
				// BatchDate is set on the success data.
				response.SuccessResponseData.BatchSummaryData = new SummaryData();
				response.SuccessResponseData.BatchId = batchOpen.Request.TxnData.BatchId;
			}
			else if (batchOpen.Response.Item is BANKCARDBATCHOPENErrorRespData)
			{
				response.ErrorResponseData = new BankCardSettlementErrorResponseData();
				response.ErrorResponseData.SocketTxnId = batchOpen.Response.ErrorRespData.SocketTxnId;
				response.ErrorResponseData.ErrorType = ErrorOnType.BatchRelease;
			}

			return response;
		}

		/// <summary>
		/// Unlike DeserializeTransactions, whitespace is not preserved here. Each action becomes
		/// one CCSettlementData holding its class, type, amount, response status and the action
		/// itself.
		/// </summary>
		public static List<CCSettlementData> BuildBankcardTxnList(List<string> serializedTransactions)
		{
			List<CCSettlementData> ccTxnList = new List<CCSettlementData>();
			foreach (string serializedTransaction in serializedTransactions)
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(serializedTransaction);
				ActionBase action = ActionBase.Deserialize(doc);

				CCSettlementData ccTxn = new CCSettlementData(action.TxnClass, action.TxnType, GetAmount(action), action.IsResponseOk, action.TxnStatusCode, action.TxnStatusMsg, action);

				ccTxnList.Add(ccTxn);
			}
			return ccTxnList;
		}

		/// <summary>
		/// True only when the capture method is Host or Both and AutoBatch is AutoPreserveAll;
		/// Terminal-style capture or any other AutoBatch value gives false.
		/// </summary>
		public static bool IsHostCapture(PaymentSolution paymentSolution)
		{
			string serviceId = GetServiceId(paymentSolution);
			Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0];
			if (service.BankcardConfiguration.SettlementControl.BatchCaptureMethod == BCPConfigSettlementControlBatchCaptureMethod.Host || service.BankcardConfiguration.SettlementControl.BatchCaptureMethod == BCPConfigSettlementControlBatchCaptureMethod.Both)
			{
				if (service.BankcardConfiguration.SettlementControl.AutoBatch == BCPConfigSettlementControlAutoBatch.AutoPreserveAll)
					return true;
			}
			return false;
		}

		public static bool IsBankcardSettlementSupported(PaymentSolution paymentSolution)
		{
			// True when at least one service of type "BANKCARD" is configured.
			List<Service> services = paymentSolution.ApplicationSession.Settings.GetServices("BANKCARD");
			if (services.Count == 0)
				return false;
			return true;
		}

		public static bool IsAcquirerIdRequired(PaymentSolution paymentSolution)
		{
			string serviceId = GetServiceId(paymentSolution);
			// No BANKCARD service gives an empty id, and the result is false without a lookup.
			if (!string.IsNullOrEmpty(serviceId))
			{
				Service service = paymentSolution.ApplicationSession.Settings.GetServicesByServiceId(serviceId)[0];
				if (service.BankcardConfiguration.SettlementControl.AcquirerId == BCPConfigSettlementControlAcquirerId.Required)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only the first BANKCARD service counts. The empty string it returns when none exists is
		/// what the callers test for.
		/// </summary>
		private static string GetServiceId(PaymentSolution paymentSolution)
		{
			List<Service> services = paymentSolution.ApplicationSession.Settings.GetServices("BANKCARD");
			if (services.Count > 0)
				return services[0].IppfServiceId;
			return string.Empty;
		}

		/// <summary>
		/// Reads action.Request.TxnData.Amt through reflection on public instance properties, since
		/// the concrete action type is known only at run time. A missing property makes
		/// InvokeMember throw. The final cast throws InvalidCastException unless Amt holds a boxed
		/// decimal, and NullReferenceException if it is null.
		/// </summary>
		private static decimal GetAmount(ActionBase action)
		{
			object request = action.GetType().InvokeMember("Request", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, action, new object[] { });
			object txnData = request.GetType().InvokeMember("TxnData", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, request, new object[] { });
			object amt = txnData.GetType().InvokeMember("Amt", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, txnData, new object[] { });
			return (decimal)amt;
		}
	}
}
