/*
 * Tests the ACH and ECK check controls and their processors against the session that
 * TestSession.LogOn gives, covering account validation, checks, voids, reversals, batches,
 * queries, events, data rules and validation errors. The OnSuccess and OnError handlers store
 * their args in the success and error fields, and Send clears both first, so each assertion reads
 * the outcome of the last send only. The good routing number is approved and the bad one is
 * declined by the service provider. Answers are read back by handing the transaction string of a
 * success to GetResponseBase and casting the result to CheckResponse. Some tests switch the ECK
 * service between store-and-forward and realtime in the session settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.ACHProcessing;
using QuavaNor.TransactionProcessing.AUTHProcessing;
using QuavaNor.TransactionProcessing.ECKProcessing;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.PTLSDom;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using Xunit;

namespace QuavaNor.Tests
{
    public class ChecksTests
    {
        /// <summary>
        /// Only GoodRouting is approved in these tests. BadRouting differs only in its last digit,
        /// passes validation and is declined by the service provider, whose message quotes it.
        /// </summary>
        private const string GoodRouting = "021000021";
        private const string BadRouting = "021000022";

        /// <summary>
        /// xUnit creates a new instance of the class for each test. So every test calls LogOn again
        /// and starts with its own ach control and empty success and error fields.
        /// </summary>
        private readonly PaymentSolution solution = TestSession.LogOn();
        private readonly ACHControl ach;
        private SuccessArgs success;
        private ErrorArgs error;

        /// <summary>
        /// The default ach control has routing number, account, check number and amount filled in,
        /// so a plain send passes validation. Tests change single fields to provoke a decline or a
        /// validation error.
        /// </summary>
        public ChecksTests()
        {
            ach = NewAch();
            ach.AccountNumber = "123456789";
            ach.CheckNumber = "1001";
            ach.Amount = 25.50m;
        }

        private ACHControl NewAch()
        {
            ACHControl control = new ACHControl { PaymentSolution = solution };
            // CreateControl creates the handle and child controls without a form, so tests can
            // find child controls by name and send from the control.
            control.CreateControl();
            control.OnSuccess += (s, e) => success = e;
            control.OnError += (s, e) => error = e;
            control.RoutingNumber = GoodRouting;
            return control;
        }

        /// <summary>Runs a send; the success args, or null when OnError came (its args in error).</summary>
        private SuccessArgs Send(Action send)
        {
            // Clearing both fields first means that a result left over from an earlier send is
            // never read as this send's result.
            success = null;
            error = null;
            send();
            return success;
        }

        private static CheckSuccessRespData Answer(SuccessArgs args)
        {
            // The cast to CheckResponse means this helper only suits transactions whose answer is
            // a check response.
            return ((CheckResponse)ACHProcessor.GetResponseBase(args.Transaction)).SuccessRespData;
        }

        [Fact]
        public void AchAccountValidationApprovesAGoodRoutingNumberOnly()
        {
            // An approved validation carries a processor id. The same control with BadRouting then
            // gets OnError from the service provider, not from validation.
            Assert.False(string.IsNullOrEmpty(Send(ach.SendAcctVal).ProcTxnId));
            ach.RoutingNumber = BadRouting;
            Assert.Null(Send(ach.SendAcctVal));
            Assert.Equal(ErrorArgs.ErrorType.ServiceProvider, error.Error);
            Assert.Contains(BadRouting, error.ServiceProviderError.TxnStatusMessage);

            // A new control has only the good routing number and no account number, so validation
            // stops it before the host. The first broken rule is then the account-number rule.
            Assert.Null(Send(NewAch().SendAcctVal));
            Assert.Equal(ErrorArgs.ErrorType.Validation, error.Error);
            Assert.Equal("TenderData/ppeck:ReceiverAcctInfo/ppeck:AcctNum", error.ValidationError[0].RuleKey);
        }

        [Fact]
        public void DataRulesMatchWholeTypeNamesAndNameTheElementsTheBuildersWrite()
        {
            // The counts expect rules to be matched on the whole type name: CHANGECRED with an
            // empty subtype gives three rules, and CHECK with Debit gives two.
            Assert.Equal(3, AUTHProcessor.GetDataRules("CHANGECRED", "", solution).Count);
            Assert.Equal(2, ACHProcessor.GetDataRules("CHECK", "Debit", solution).Count);
            ach.AccountNumber = "12";
            Assert.Null(Send(ach.SendAcctVal));
            // A two-digit account number breaks its rule. CreateValidationDictionary must key that
            // error by the control field it belongs to, AccountNumber, not by the rule path.
            Assert.Equal(new[] { "AccountNumber" }, ACHProcessor.CreateValidationDictionary(error.ValidationError).Keys);
        }

        [Fact]
        public void AchNameAddressAndPhoneTypedIntoHandedInObjectsReachTheRequests()
        {
            // The control is shown on a form so that Load runs with live data bindings. Load hands
            // in new Name, Address and ContactInfo objects, and text typed into the boxes must
            // then reach both requests.
            using (Form form = new Form())
            {
                ACHControl control = new ACHControl { PaymentSolution = solution };
                control.Load += (s, e) => { control.CustomerName = new Name(); control.Address = new Address(); control.ContactInfo = new ContactInfo(); };
                control.OnSuccess += (s, e) => success = e;
                form.Controls.Add(control);
                form.Show();
                control.RoutingNumber = GoodRouting;
                control.AccountNumber = "123456789";
                control.Amount = 9m;
                foreach (string[] entry in new[] { new[] { "firstNameTxtBox", "Jo" }, new[] { "custAddress", "1 Main St" }, new[] { "custPhone", "555-0100" } })
                {
                    Control box = control.Controls.Find(entry[0], true)[0];
                    box.Text = entry[1];
                    // WriteValue pushes the box's text into the bound object at once, without
                    // waiting for focus to leave the box.
                    box.DataBindings["Text"].WriteValue();
                }
                // The account validation and the check must both carry the typed name, street and
                // phone in their request XML.
                foreach (Action send in new Action[] { control.SendAcctVal, control.SendCheck })
                {
                    string request = Send(send).Transaction;
                    Assert.All(new[] { "<FirstName>Jo</FirstName>", "<Addr1>1 Main St</Addr1>", "<Telephone>555-0100</Telephone>" }, value => Assert.Contains(value, request));
                }
            }
        }

        [Fact]
        public void AchAmountAndNameSetBeforeTheControlLoadsAreSent()
        {
            using (Form form = new Form())
            {
                // Amount and name are set in the initializer, before the form loads the control.
                // The check must still carry 12 and Jo after Load has run.
                ACHControl control = new ACHControl { PaymentSolution = solution, Amount = 12m, CustomerName = new Name { FirstName = "Jo" } };
                control.OnSuccess += (s, e) => success = e;
                form.Controls.Add(control);
                form.Show();
                control.RoutingNumber = GoodRouting;
                control.AccountNumber = "123456789";
                SuccessArgs check = Send(control.SendCheck);
                Assert.Equal(12m, check.Amt);
                Assert.Contains("<FirstName>Jo</FirstName>", check.Transaction);
            }
        }

        [Fact]
        public void AchTwoPartyPickedInTheAccountTypeBoxIsSent()
        {
            ((ComboBox)ach.Controls.Find("acctUserType", true)[0]).SelectedItem = "Two-Party";
            // Picking Two-Party in the account type box must appear as the TwoParty use type in
            // the sent check.
            Assert.Contains("<UseType>TwoParty</UseType>", Send(ach.SendCheck).Transaction);
        }

        [Fact]
        public void EckAccountTypePickedAndNameAndRoutingTypedIntoObjectsHandedInAfterLoadAreSent()
        {
            ECKControl eck = NewEck();
            Action<string, string> type = (name, text) =>
            {
                Control box = eck.Controls.Find(name, true)[0];
                box.Text = text;
                box.DataBindings["Text"].WriteValue();
            };
            // MICRFields and CustomerName are replaced after the control was created, and only
            // then are the boxes typed into. The request must carry the typed routing number and
            // first name, so the boxes must write into the latest objects handed in.
            eck.MICRFields = new MICRFields { AccountNumber = "987654321" };
            type("micrF_routingNum", GoodRouting);
            eck.CustomerName = new Name { FirstName = "Jo" };
            // A second Name handed in right after the first one checks that the first-name box
            // follows the newest object, not the one holding Jo.
            eck.CustomerName = new Name();
            type("firstNameTxtBox", "Al");
            ((ComboBox)eck.Controls.Find("acctUserType", true)[0]).SelectedItem = "Savings";
            string request = Send(eck.SendCheck).Transaction;
            Assert.All(new[] { "<UseType>Savings</UseType>", "<FirstName>Al</FirstName>", "<RoutingNumber>" + GoodRouting + "</RoutingNumber>" }, value => Assert.Contains(value, request));
        }

        [Fact]
        public void AchCheckIsVoidedOnceAndADeclinedCheckReachesOnError()
        {
            // The first void of a check is approved. A second void of the same check is declined
            // by the host as already voided.
            SuccessArgs check = Send(ach.SendCheck);
            Assert.Equal(25.50m, check.Amt);
            Assert.False(string.IsNullOrEmpty(check.ProcTxnId));
            Assert.NotNull(Send(() => ach.SendVoid(check.Transaction, "V1")));
            Assert.Null(Send(() => ach.SendVoid(check.Transaction, "V2")));
            Assert.Contains("already voided", error.ServiceProviderError.TxnStatusMessage);

            // A check with the bad routing number is declined at the host, so the error type is
            // ServiceProvider, not Validation.
            ach.RoutingNumber = BadRouting;
            Assert.Null(Send(ach.SendCheck));
            Assert.Equal(ErrorArgs.ErrorType.ServiceProvider, error.Error);
        }

        [Fact]
        public void AchReversalOfAStoredCheck()
        {
            // SendReversal takes the stored transaction string of the approved check, and the
            // reversal answers with the check's full 25.50.
            string stored = Send(ach.SendCheck).Transaction;
            SuccessArgs reversal = Send(() => ach.SendReversal(stored, "R1"));
            Assert.Equal("REVERSAL", reversal.TxnType);
            Assert.Equal(25.50m, reversal.Amt);
        }

        [Fact]
        public void AchBatchOfTwoStoredChecksThenVoidBatchAndReversalBatch()
        {
            // Two stored checks of 25.50 and 10 make a batch of 35.50 with a count of 2.
            List<string> stored = new List<string> { Send(ach.SendCheck).Transaction };
            ach.Amount = 10m;
            stored.Add(Send(ach.SendCheck).Transaction);

            SuccessArgs batch = Send(() => ach.SendBatch(stored));
            Assert.Equal(35.50m, batch.Amt);
            Assert.Equal(2, Answer(batch).BatchSummary.Cnt);
            // Once the batch is voided, reversing that same batch is declined. A new batch of the
            // same stored checks can then be sent and reversed.
            Assert.NotNull(Send(() => ach.SendVoidBatch(batch.Transaction, "VB1")));
            Assert.Null(Send(() => ach.SendRevBatch(batch.Transaction, "RB1")));

            SuccessArgs second = Send(() => ach.SendBatch(stored));
            Assert.NotNull(Send(() => ach.SendRevBatch(second.Transaction, "RB2")));
        }

        [Fact]
        public void AchQueriesAndEventsAnswerFromTheLedger()
        {
            SuccessArgs check = Send(ach.SendCheck);
            Send(() => ach.SendVoid(check.Transaction, "V1"));
            // Querying the voided check gives exactly one transaction, in state VOIDED. The query
            // of all transactions must list the check by its processor id.
            Assert.Equal("VOIDED", Assert.Single(Answer(Send(() => ach.SendQueryTxn(check.Transaction, "Q1"))).Txns).TxnState);

            Assert.Contains(Answer(Send(ach.SendQueryTxns)).Txns, t => t.ProcTxnId == check.ProcTxnId);

            // ProcessEvents is called directly. Searching by event id finds exactly that check,
            // and a date range wholly in the future finds nothing.
            ACHPaymentData events = new ACHPaymentData { SearchByEventId = true, EventId = check.ProcTxnId };
            SuccessArgs byId;
            SPErrorArgs errors;
            ACHProcessor.ProcessEvents(events, solution, out byId, out errors);
            Assert.Equal(check.ProcTxnId, Assert.Single(Answer(byId).Txns).ProcTxnId);
            events = new ACHPaymentData { StartDate = DateTime.Today.AddDays(1), EndDate = DateTime.Today.AddDays(2) };
            ACHProcessor.ProcessEvents(events, solution, out byId, out errors);
            Assert.Empty(Answer(byId).Txns);
        }

        [Fact]
        public void AchUpdateDataRulesShowsTheRulesLabels()
        {
            // UpdateDataRules for ACCTVAL must relabel the fields with the rules' own labels; two
            // labels are checked by their designer names.
            ach.UpdateDataRules("ACCTVAL");
            Control label = ach.Controls.Find("label12", true)[0];
            Assert.Equal("Consumer First Name", label.Text);
            Assert.Equal("ZIP Code", ach.Controls.Find("label4", true)[0].Text);
        }

        /// <summary>
        /// Works like NewAch, but puts the routing and account numbers in MICR fields and sets
        /// amount 40 and transaction id E1. Passing an empty or bad routing number provokes a
        /// validation error or a host decline.
        /// </summary>
        private ECKControl NewEck(string routing = GoodRouting)
        {
            ECKControl control = new ECKControl { PaymentSolution = solution };
            control.CreateControl();
            control.OnSuccess += (s, e) => success = e;
            control.OnError += (s, e) => error = e;
            control.MICRFields = new MICRFields { RoutingNumber = routing, AccountNumber = "987654321" };
            control.Amount = 40m;
            control.TransactionId = "E1";
            return control;
        }

        private static byte[] Picture()
        {
            // A 4 by 2 PNG built in memory serves as the check image. Its content does not matter,
            // only that it is a valid picture.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(4, 2))
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void EckAccountValidationAnswersApprovalCodeAndIdOrAValidationError()
        {
            SuccessArgs acctVal = Send(NewEck().SendAcctVal);
            Assert.False(string.IsNullOrEmpty(acctVal.ApprovalCode));
            Assert.False(string.IsNullOrEmpty(acctVal.ProcTxnId));
            // An empty routing number fails validation, and the first rule's message names the
            // Routing Number.
            Assert.Null(Send(NewEck("").SendAcctVal));
            Assert.Equal(ErrorArgs.ErrorType.Validation, error.Error);
            Assert.Contains("Routing Number", error.ValidationError[0].RuleMessage);
        }

        [Fact]
        public void EckCheckRealTimeOfflineAndFromAStoredAccountValidationWithImages()
        {
            ECKControl eck = NewEck();
            // With the settings LogOn gives, a check is answered at once and needs no settlement.
            Assert.False(Send(eck.SendCheck).RequiresSettlement);
            Assert.Null(Send(NewEck(BadRouting).SendCheck));
            Assert.Equal(ErrorArgs.ErrorType.ServiceProvider, error.Error);
            // Switching the ECK service to store-and-forward makes the next check an offline
            // approval for the full 40 that still requires settlement in a batch.
            solution.ApplicationSession.Settings.GetServices("ECK")[0].ElectronicCheckingConfiguration.BatchType = ECKConfigBatchType.Store_and_forward;
            SuccessArgs offline = Send(eck.SendCheck);
            Assert.True(offline.RequiresSettlement);
            Assert.Equal("OFFLINE - Send in BATCH", offline.TxnStatusMessage);
            Assert.Equal(40m, offline.Amt);

            // Back in realtime, a check built from a stored account validation with front and back
            // images has the validation's amount of 40 and carries a Back element.
            solution.ApplicationSession.Settings.GetServices("ECK")[0].ElectronicCheckingConfiguration.BatchType = ECKConfigBatchType.Realtime;
            string acctVal = Send(eck.SendAcctVal).Transaction;
            SuccessArgs check;
            SPErrorArgs errors;
            ECKProcessor.ProcessCheck(acctVal, new ECKCheckFromAcctVal { SocketTxnId = "C1", FrontImgData = Picture(), BackImgData = Picture() }, solution, out check, out errors);
            Assert.Equal(40m, check.Amt);
            Assert.Contains("<Back>", check.Transaction);
            // SetCheckImage with true must put the picture into the front image box.
            eck.SetCheckImage(Picture(), true);
            Assert.NotNull(eck.checkFrontImg.Image);
        }

        [Fact]
        public void EckVoidWholeAndPartialReversalAndVoidOfAnUnknownCheck()
        {
            ECKControl eck = NewEck();
            string check = Send(eck.SendCheck).Transaction;
            // A void with an amount of 15 answers 15, and a void without an amount still succeeds
            // afterwards. A third void of the same check is declined.
            Assert.Equal(15m, Send(() => eck.SendVoid(check, new ECKVoidDiff { SocketTxnId = "V1", Amount = 15m })).Amt);
            Assert.NotNull(Send(() => eck.SendVoid(check, new ECKVoidDiff { SocketTxnId = "V2" })));
            Assert.Null(Send(() => eck.SendVoid(check, new ECKVoidDiff { SocketTxnId = "V3" })));

            string reversed = Send(eck.SendCheck).Transaction;
            // A reversal without an amount answers the check's full 40.
            Assert.Equal(40m, Send(() => eck.SendReversal(reversed, new ECKReversalFromCheck { SocketTxnId = "R1" })).Amt);

            // A check made under store-and-forward was never sent to the host, so after switching
            // back to realtime, its void is declined as not found.
            solution.ApplicationSession.Settings.GetServices("ECK")[0].ElectronicCheckingConfiguration.BatchType = ECKConfigBatchType.Store_and_forward;
            string neverSent = Send(eck.SendCheck).Transaction;
            solution.ApplicationSession.Settings.GetServices("ECK")[0].ElectronicCheckingConfiguration.BatchType = ECKConfigBatchType.Realtime;
            Assert.Null(Send(() => eck.SendVoid(neverSent, new ECKVoidDiff { SocketTxnId = "V4" })));
            Assert.Contains("not found", error.ServiceProviderError.TxnStatusMessage);
        }

        [Fact]
        public void EckBatchOfStoredChecksThenVoidBatchAndQueryBatch()
        {
            ECKControl eck = NewEck();
            List<string> stored = new List<string> { Send(eck.SendCheck).Transaction };
            eck.Amount = 2.25m;
            stored.Add(Send(eck.SendCheck).Transaction);

            SuccessArgs batch = Send(() => eck.SendBatch(stored));
            // 40 plus 2.25 gives the batch total of 42.25 over two checks. After the batch is
            // voided, querying it gives one transaction, in state VOIDED.
            Assert.Equal(42.25m, batch.Amt);
            Assert.Equal(2, ((CheckResponse)ECKProcessor.GetResponseBase(batch.Transaction)).SuccessRespData.BatchSummary.Cnt);
            Assert.NotNull(Send(() => eck.SendVoidBatch(batch.Transaction, new ECKVoidBatchFromBatch { SocketTxnId = "VB1" })));
            SuccessArgs query = Send(() => eck.SendQueryBatch(batch.Transaction, new ECKQueryBatchFromBatch { SocketTxnId = "QB1" }));
            Assert.Equal("VOIDED", Assert.Single(((CheckResponse)ECKProcessor.GetResponseBase(query.Transaction)).SuccessRespData.Txns).TxnState);
        }

        [Fact]
        public void EckQueriesAndEventsAnswerFromTheLedger()
        {
            ECKControl eck = NewEck();
            SuccessArgs check = Send(eck.SendCheck);
            // Querying a new check gives exactly one transaction, in state APPROVED, and the query
            // of all transactions lists it.
            Assert.Equal("APPROVED", Assert.Single(((CheckResponse)ECKProcessor.GetResponseBase(Send(() => eck.SendQueryTxn(check.Transaction, new ECKQueryDiff { SocketTxnId = "Q1" })).Transaction)).SuccessRespData.Txns).TxnState);
            Assert.Contains(((CheckResponse)ECKProcessor.GetResponseBase(Send(eck.SendQueryTxns).Transaction)).SuccessRespData.Txns, t => t.ProcTxnId == check.ProcTxnId);

            // Events are searched by id only or by date only. By the check's id one transaction
            // comes back, and a range of yesterday alone finds none.
            eck.ShowEventsInfo = EventsDataType.ShowIDonly;
            eck.EventId = check.ProcTxnId;
            Assert.Single(((CheckResponse)ECKProcessor.GetResponseBase(Send(eck.SendEvents).Transaction)).SuccessRespData.Txns);
            eck.ShowEventsInfo = EventsDataType.ShowDateOnly;
            eck.StartDate = eck.EndDate = DateTime.Today.AddDays(-1);
            Assert.Empty(((CheckResponse)ECKProcessor.GetResponseBase(Send(eck.SendEvents).Transaction)).SuccessRespData.Txns);
        }

        [Fact]
        public void AchCreditWithAnAddressOnlyAsksForAdditionalConsumerData()
        {
            // No socket in the stand-in's settings turns AddtlConsumerData on.
            solution.ApplicationSession.Settings.GetServices("ACH")[0].ElectronicCheckingConfiguration.ACH.AddtlConsumerData = true;
            // This is a credit whose only consumer data is an empty Address, with
            // AddtlConsumerData turned on. ProcessCheck must throw the additional-data exception
            // instead of sending it.
            ACHPaymentData credit = new ACHPaymentData { IsCredit = true, RoutingNumber = GoodRouting, AccountNumber = "123456789", Amount = 5m, Address = new Address() };
            SuccessArgs args;
            SPErrorArgs errors;
            Assert.Throws<SecurePaymentsAdditionalDataRequiredException>(() => ACHProcessor.ProcessCheck(credit, solution, out args, out errors));
        }
    }
}
