/*
 * Runs remote deposit capture through RDCProcessor: depositor fetch, account validation, checks
 * built offline and deposited in batches, and follow-up query, resubmit, void and events calls.
 * xUnit creates a new class instance for each test, so each test logs on its own solution. Every
 * processor call writes its out results into the shared success and error fields, so an assertion
 * always reads the result of the latest call. Batch builds checks with BuildCheck, sends their
 * serialized XML with ProcessBatch, and deserializes the stored result back into an RDCBatch.
 */
using System;
using System.Collections.Generic;
using Ptls.XmlDataValidator.Engine;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.RDCProcessing;
using SecurePayments.Framework;
using SecurePayments.Framework.Exceptions;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture;
using Xunit;

namespace QuavaNor.Tests
{
    public class RDCTests
    {
        private const string GoodRouting = "021000021";
        private const string BadRouting = "021000022";

        /// <summary>
        /// Runs once per test instance, so settings changed by one test stay out of the others.
        /// </summary>
        private readonly PaymentSolution solution = TestSession.LogOn();
        /// <summary>
        /// Every processor call in the class overwrites these two fields, including calls made
        /// inside Batch.
        /// </summary>
        private SuccessArgs success;
        private SPErrorArgs error;

        /// <summary>
        /// Depositor D1001, the account, aux on-us 0042, serial 1001, today's date and the short
        /// image arrays are fixed. Only the deposit id, amount and routing number vary.
        /// </summary>
        private static RDCPaymentData Check(string id, decimal amount, string routing = GoodRouting)
        {
            return new RDCPaymentData("D1001", "", "123456789", routing, "", "0042", "1001", DateTime.Today, amount, id, "Deposits", DocType.False,
                ImgFormatType.TIFFG4_CONT, ImgCompressionType.NONE, new byte[] { 1, 2 }, new byte[] { 3 }, "") { FirstName = "Ann", LastName = "Lee" };
        }

        /// <summary>
        /// Query and events calls are expected to store a CheckResponse, whose Txns list the
        /// follow-up test inspects.
        /// </summary>
        private static CheckResponse Answer(SuccessArgs args)
        {
            return (CheckResponse)RDCProcessor.GetResponseBase(args.Transaction);
        }

        /// <summary>Builds the checks and deposits them in one batch with that id.</summary>
        private RDCBatch Batch(string id, params RDCPaymentData[] checks)
        {
            // Each BuildCheck overwrites success, but only the serialized check is kept. The batch
            // header reuses Check with the batch id and amount 0.
            List<string> serialized = new List<string>();
            foreach (RDCPaymentData check in checks)
                serialized.Add(RDCProcessor.BuildCheck(check, solution, out success).Serialize().InnerXml);
            RDCProcessor.ProcessBatch(Check(id, 0), serialized, solution, out success, out error);
            // A refused batch returns null and leaves the reason in error.
            return success == null ? null : (RDCBatch)ActionBase.Deserialize(Xml(success.Transaction));
        }

        private static System.Xml.XmlDocument Xml(string text)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(text);
            return document;
        }

        [Fact]
        public void FetchListsTheDepositorsAndKeepsTheHostsErrorWhenThereAreNone()
        {
            List<string> ids;
            string text;
            // Expects two depositor ids, a text block listing each depositor's fields, and a
            // second depositor without a max batch size.
            RDCProcessor.ProcessFetch(new RDCPaymentData { TransactionId = "F1" }, solution, out ids, out text, out success, out error);
            Assert.Equal(new[] { "D1001", "D1002" }, ids);
            Assert.Contains("Depositor Name : Main Street Store\r\n", text);
            Assert.Contains("Depositor Max Batch Size : 50\r\nDepositor Max Batch Size Specified : True\r\n", text);
            Assert.Contains("Depositor Max Batch Size Specified : False\r\n", text);

            // Clearing the depositor settings for service 303 is expected to give an empty id list
            // and the host's no-depositor message in error.
            solution.ApplicationSession.Settings.GetServicesByServiceId("303")[0].ElectronicCheckingConfiguration.RDC.DepositorIdCfgs.Clear();
            RDCProcessor.ProcessFetch(new RDCPaymentData { TransactionId = "F2" }, solution, out ids, out text, out success, out error);
            Assert.Empty(ids);
            Assert.Equal("No depositor is set up for this merchant.", error.TxnStatusMessage);
        }

        [Fact]
        public void AccountValidationChecksTheMicrRoutingNumber()
        {
            // A good routing number is approved with its amount, and the bad one is named in the
            // error message.
            RDCProcessor.ProcessAcctVal(Check("A1", 10m), solution, out success, out error);
            Assert.Equal(10m, success.Amt);
            RDCProcessor.ProcessAcctVal(Check("A2", 10m, BadRouting), solution, out success, out error);
            Assert.Contains(BadRouting, error.TxnStatusMessage);

            // An empty routing number fails message validation with an exception.
            // CreateValidationDictionary keys its errors by field, here RoutingNumber.
            SecurePaymentMessageValidationException invalid = Assert.Throws<SecurePaymentMessageValidationException>(
                () => RDCProcessor.ProcessAcctVal(Check("A3", 10m, ""), solution, out success, out error));
            Dictionary<string, List<ValidationError>> errors = RDCProcessor.CreateValidationDictionary(invalid.Result);
            Assert.Equal("Routing Number is required.", errors["RoutingNumber"][0].RuleMessage);
        }

        [Fact]
        public void ChecksBuiltOfflineAreDepositedInABatchWithTheirNamesAndSecuredAccounts()
        {
            // With SecureTransactionAfterSend set, the built check's account number is expected to
            // carry the enc: prefix. BuildCheck alone is answered as offline and waits to be sent
            // in a batch.
            solution.ApplicationSession.SecureTransactionAfterSend = true;
            RDCCheck check = RDCProcessor.BuildCheck(Check("B1-1", 100m), solution, out success);
            Assert.Equal(100m, success.Amt);
            Assert.Equal("OFFLINE - Send in BATCH", success.TxnStatusMessage);
            Assert.StartsWith("enc:", check.Request.TenderData.Deposit.CheckImg.MICRFields.AccountNumber);

            // Checks of 100 and 25.50 give a batch count of 2 and a total of 125.50. The second
            // deposit keeps its id, names and aux on-us field.
            RDCBatch batch = Batch("B1", Check("B1-1", 100m), Check("B1-2", 25.50m));
            Assert.Equal(125.50m, success.Amt);
            Assert.Equal(2, batch.Response.SuccessRespData.BatchSummary.Cnt);
            Assert.Equal(125.50m, batch.Response.SuccessRespData.BatchSummary.TotalAmt);
            Deposit deposit = batch.Request.TenderData.Deposits[1];
            Assert.Equal("B1-2", deposit.DepositId);
            Assert.Equal("Ann", deposit.CheckImg.Name.FirstName);
            Assert.Equal("Lee", deposit.CheckImg.Name.LastName);
            Assert.Equal("0042", deposit.CheckImg.MICRFields.AuxOnUs);

            // A batch containing a check with the bad routing number is refused, and the error
            // names that check's deposit id.
            Assert.Null(Batch("B2", Check("B2-1", 5m, BadRouting)));
            Assert.Contains("B2-1", error.TxnStatusMessage);
        }

        [Fact]
        public void BatchCountsTheChecksSentAndSkipsAStoredAccountValidation()
        {
            // A stored account validation mixed into the batch list is skipped, so only the built
            // check becomes a deposit and the count is 1.
            List<string> stored = new List<string> { RDCProcessor.BuildCheck(Check("C1-1", 30m), solution, out success).Serialize().InnerXml };
            RDCProcessor.ProcessAcctVal(Check("C1-2", 10m), solution, out success, out error);
            stored.Add(success.Transaction);
            RDCProcessor.ProcessBatch(Check("C1", 0), stored, solution, out success, out error);
            RDCBatch batch = (RDCBatch)ActionBase.Deserialize(Xml(success.Transaction));
            Assert.Single(batch.Request.TenderData.Deposits);
            Assert.Equal(1, batch.Request.TxnData.BatchSummary.Cnt);
        }

        [Fact]
        public void FollowUpsAnswerFromTheDepositsTheHostTook()
        {
            RDCCheck check = RDCProcessor.BuildCheck(Check("Q1-1", 40m), solution, out success);
            string storedCheck = success.Transaction;
            // This ProcessBatch overload takes the RDCCheck object directly. The stored check and
            // batch texts are kept for the follow-up calls.
            RDCProcessor.ProcessBatch(Check("Q1", 0), check, solution, out success, out error);
            string storedBatch = success.Transaction;

            // Querying the check is expected to return its deposit id and amount, and querying the
            // batch a BATCH transaction.
            RDCProcessor.ProcessQueryTxn(storedCheck, "Q2", "", solution, out success, out error);
            Assert.Equal("Q1-1", Answer(success).SuccessRespData.Txns[0].SocketTxnId);
            Assert.Equal(40m, success.Amt);
            RDCProcessor.ProcessQueryBatch(storedBatch, "Q3", "", solution, out success, out error);
            Assert.Equal("BATCH", Answer(success).SuccessRespData.Txns[0].TxnType);

            // Resubmitting the stored check returns its amount. A check never sent in a batch is
            // answered as not found.
            RDCProcessor.ProcessResubmit(storedCheck, "Q4", "", solution, out success, out error);
            Assert.Equal(40m, success.Amt);
            RDCProcessor.ProcessResubmit(RDCProcessor.BuildCheck(Check("Q-unknown", 1m), solution, out success).Serialize().InnerXml, "Q5", "", solution, out success, out error);
            Assert.Contains("Q-unknown not found", error.TxnStatusMessage);

            // The first void of the batch is expected to succeed and the second to be refused as
            // already voided.
            RDCProcessor.ProcessVoidBatch(storedBatch, "Q6", solution, out success, out error);
            Assert.NotNull(success);
            RDCProcessor.ProcessVoidBatch(storedBatch, "Q7", solution, out success, out error);
            Assert.Contains("already voided", error.TxnStatusMessage);

            // The events list is expected to show the batch Q1 as VOIDED and the resubmit Q4 by
            // its type.
            RDCProcessor.ProcessEvents(Check("Q8", 0), solution, out success, out error);
            Assert.Contains(Answer(success).SuccessRespData.Txns, t => t.SocketTxnId == "Q1" && t.TxnState == "VOIDED");
            Assert.Contains(Answer(success).SuccessRespData.Txns, t => t.SocketTxnId == "Q4" && t.TxnType == "RESUBMIT");
        }
    }
}
