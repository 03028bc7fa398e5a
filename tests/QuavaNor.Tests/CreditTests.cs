/*
 * Runs credit card processing end to end on sessions from TestSession.LogOn. It covers direct
 * CCPaymentProcessor calls for sales, auth-only captures, returns, reversals, AVS-only requests
 * and risk checks, the CCPaymentControl driven on a shown form, and settlement through
 * CCSettlementProcessor and CCSettlementControl. Each processor call is wrapped in a Send lambda,
 * so Approved or Declined can run it and assert which of its two out arguments came back. Control
 * tests add the control's events to a list and use Raised to pump the message loop until an event
 * arrives. Most tests share one lazily logged-on PaymentSolution, while tests that change batch or
 * settings state log on to their own session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.CreditCardProcessing;
using SecurePayments.Framework;
using SecurePayments.Framework.Messaging.Service.BCP.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using Xunit;

namespace QuavaNor.Tests
{
    public class CreditTests
    {
        /// <summary>
        /// These are the card numbers passed to Card and to the control. Later assertions compare
        /// tokens against their last four digits.
        /// </summary>
        private const string Visa = "4111111111111111";
        private const string MasterCard = "5500000000000004";
        /// <summary>
        /// The logon runs on the first read of Solution and is then reused by every test that reads
        /// it. Lazy&lt;T&gt; in its default mode runs the factory at most once, even if two threads
        /// read Value at the same time.
        /// </summary>
        private static readonly Lazy<PaymentSolution> Session = new Lazy<PaymentSolution>(() => TestSession.LogOn());
        private static PaymentSolution Solution { get { return Session.Value; } }

        /// <summary>
        /// This matches the out-parameter shape of the processor calls, so a lambda can forward its
        /// own out arguments. Func and Action cannot declare out parameters.
        /// </summary>
        private delegate void Send(out SuccessArgs success, out SPErrorArgs error);

        /// <summary>
        /// Returns a transaction id made of the first 12 of the 32 hex digits that the "N" format
        /// gives for a fresh GUID, so each request carries a new id.
        /// </summary>
        private static string Id() { return Guid.NewGuid().ToString("N").Substring(0, 12); }

        /// <summary>
        /// Every card built here gets expiry 1230, provided CV data and a fixed cardholder address.
        /// Only cvData and postalCode can be varied, which the AVS-only and risk tests use to get a
        /// bad-format postal result or an invalid CV result.
        /// </summary>
        private static CCPaymentData Card(string pan, decimal amt, string cvData = "123", string postalCode = "94105")
        {
            return new CCPaymentData { PAN = pan, Amt = amt, Expiration = "1230", TransactionId = Id(), CVDataInd = CVDataInd.CVDATAPROVIDED, CVData = cvData,
                AVSData = new AVSData("Jo Buyer", "1 Main St", "Springfield", "CA", postalCode, "US", "") };
        }

        /// <summary>
        /// Passes only when success was set. The failure text is the error's status message, or "no
        /// answer" when the call set neither argument.
        /// </summary>
        private static SuccessArgs Approved(Send send)
        {
            SuccessArgs success;
            SPErrorArgs error;
            send(out success, out error);
            Assert.True(success != null, error == null ? "no answer" : error.TxnStatusMessage);
            return success;
        }

        /// <summary>
        /// Requires that no success came back and returns the error's status message, so callers
        /// can test its wording with Assert.Contains.
        /// </summary>
        private static string Declined(Send send)
        {
            SuccessArgs success;
            SPErrorArgs error;
            send(out success, out error);
            Assert.Null(success);
            return error.TxnStatusMessage;
        }

        /// <summary>
        /// Returns an approved AUTH for a fresh Card. Its Transaction string is the stored form
        /// that voids, returns, reversals and settlement take as input.
        /// </summary>
        private static SuccessArgs Sale(string pan, decimal amt)
        {
            return Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(Card(pan, amt), Solution, out s, out e));
        }

        /// <summary>A loaded control on a shown form, with its events recorded.</summary>
        private static CCPaymentControl ShowControl(Form form, List<object> events, CCPaymentControl control = null)
        {
            // A caller may pass in a control that was built with properties already set, as the
            // before-load test does.
            control = control ?? new CCPaymentControl();
            control.PaymentSolution = Solution;
            // All three events go into the same list, so Raised can check that exactly one of them
            // fired and what type it was.
            control.OnSuccess += (s, e) => events.Add(e);
            control.OnError += (s, e) => events.Add(e);
            control.OnBatchOpenSuccess += (s, e) => events.Add(e);
            // Adding the control to a form and showing the form loads it before any Send method is
            // called.
            form.Controls.Add(control);
            form.Show();
            return control;
        }

        /// <summary>Runs a Send method and pumps messages until the control raised an event.</summary>
        private static T Raised<T>(List<object> events, Action send)
        {
            // The list is cleared first, so the count reflects only the events from this send.
            events.Clear();
            send();
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents is called repeatedly so that events raised through the message loop get
            // delivered. If nothing arrives within 10 seconds, the list stays empty and
            // Assert.Single fails.
            while (events.Count == 0 && watch.Elapsed < TimeSpan.FromSeconds(10))
                Application.DoEvents();
            // Single also fails if a second event arrived during the wait. IsType checks the
            // argument's type and returns it cast.
            Assert.Single(events);
            return Assert.IsType<T>(events[0]);
        }

        [Fact]
        public void SaleIsApproved()
        {
            // Expects an AUTH that echoes the amount, a six-digit approval code, a processor id,
            // and CV and postal matches from Card's defaults. Substring(12) of the 16-digit Visa
            // is its last four digits, which the token must end with.
            SuccessArgs sale = Sale(Visa, 12.34m);
            Assert.Equal("AUTH", sale.TxnType);
            Assert.Equal(12.34m, sale.Amt);
            Assert.Matches("^[0-9]{6}$", sale.ApprovalCode);
            Assert.False(string.IsNullOrEmpty(sale.ProcTxnId));
            Assert.EndsWith(Visa.Substring(12), sale.OCDSData.Token);
            Assert.Equal(CVResult.Match, sale.CVResult);
            Assert.Equal(PostalCodeResult.Match, sale.AVSPostalCodeResult);
        }

        [Fact]
        public void ControlMarksTheCardNumberOnAValidationError()
        {
            using (Form form = new Form())
            {
                List<object> events = new List<object>();
                CCPaymentControl control = ShowControl(form, events);
                // The card number box is found by name anywhere in the control tree. The error
                // marks come from the control's non-public errorProvider1 field, read through
                // reflection.
                Control cardNumber = control.Controls.Find("cardNumber", true)[0];
                ErrorProvider marks = (ErrorProvider)typeof(CCPaymentControl).GetField("errorProvider1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(control);
                // A short, dashed PAN is expected to fail validation without reaching the host.
                // The first rule key is the PAN's path in the request.
                control.PAN = "4111-1111";
                ErrorArgs error = Raised<ErrorArgs>(events, control.SendAuth);
                Assert.Equal(ErrorArgs.ErrorType.Validation, error.Error);
                Assert.Equal("TenderData/ppbcp:CardData/ppbcp:PAN", error.ValidationError[0].RuleKey);
                // GetError returns an empty string when no mark is set, so any other value shows
                // that the card number box was flagged.
                Assert.NotEqual("", marks.GetError(cardNumber));
                // After PAN is corrected and Amt is set, the same control is expected to send an
                // approved sale of 5.
                control.PAN = Visa;
                control.Amt = 5m;
                Assert.Equal(5m, Raised<SuccessArgs>(events, control.SendAuth).Amt);
            }
        }

        [Fact]
        public void TwoControlsReportTheirOwnSalesAndASwipeWaitsForTheRunningSale()
        {
            using (Form form = new Form())
            {
                // Each control gets its own list, so a result raised by the wrong control would
                // land in the other list and fail Assert.Single.
                List<object> first = new List<object>(), second = new List<object>();
                CCPaymentControl one = ShowControl(form, first), two = ShowControl(form, second);
                one.PAN = Visa;
                one.Amt = 3m;
                two.PAN = MasterCard;
                two.Amt = 4m;
                // Both sales are started back to back before any messages are pumped. The loop
                // then waits up to 10 seconds until each list holds a result, and expects 3 to
                // come back to one and 4 to two.
                one.SendAuth();
                two.SendAuth();
                System.Threading.Thread.Sleep(1000);
                Stopwatch watch = Stopwatch.StartNew();
                while ((first.Count == 0 || second.Count == 0) && watch.Elapsed < TimeSpan.FromSeconds(10))
                    Application.DoEvents();
                Assert.Equal(3m, Assert.IsType<SuccessArgs>(Assert.Single(first)).Amt);
                Assert.Equal(4m, Assert.IsType<SuccessArgs>(Assert.Single(second)).Amt);

                first.Clear();
                // A new SendAuth starts a sale, then swipe text is put into the swipedCardData
                // box. The control's non-public _swipeTimer_Tick handler is invoked by reflection
                // instead of waiting for the timer to fire.
                one.SendAuth();
                one.Controls.Find("swipedCardData", true)[0].Text = "%B5500000000000004^BUYER/JO^3012101?";
                typeof(CCPaymentControl).GetMethod("_swipeTimer_Tick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(one, new object[] { null, EventArgs.Empty });
                watch.Restart();
                // Waits for two events: the running sale's result and the swiped sale. The second
                // result's token must end in 0004, the last digits of MasterCard, which shows the
                // swipe was sent after the running sale finished.
                while (first.Count < 2 && watch.Elapsed < TimeSpan.FromSeconds(10))
                    Application.DoEvents();
                Assert.Equal(2, first.Count);
                Assert.EndsWith("0004", Assert.IsType<SuccessArgs>(first[1]).OCDSData.Token);
            }
        }

        [Fact]
        public void AuthOnlyIsCapturedOnceForAtMostItsAmount()
        {
            // An auth-only of 50 opens an amount that AuthFromAuthOnly captures draw on. A capture
            // of 60 exceeds it and is declined, while 40 fits and comes back as an AUTH of 40.
            SuccessArgs authOnly = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuthOnly(Card(Visa, 50m), Solution, out s, out e));
            Assert.Contains("exceeds", Declined((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessAuth(authOnly.Transaction, new AuthFromAuthOnly { SocketTxnId = Id(), Amt = 60m }, null, Solution, out s, out e)));
            SuccessArgs capture = Approved((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessAuth(authOnly.Transaction, new AuthFromAuthOnly { SocketTxnId = Id(), Amt = 40m }, null, Solution, out s, out e));
            Assert.Equal(40m, capture.Amt);
            Assert.Equal("AUTH", capture.TxnType);
            // A second capture from the same auth-only is declined because it is no longer open,
            // even with no amount given.
            Assert.Contains("not an open auth-only", Declined((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessAuth(authOnly.Transaction, new AuthFromAuthOnly { SocketTxnId = Id() }, null, Solution, out s, out e)));
            // Using the capture's AUTH as the source is expected to throw
            // SecurePaymentsInvalidTxnTypeException rather than return a decline through the out
            // arguments.
            Assert.Throws<SecurePaymentsInvalidTxnTypeException>(() => Approved((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessAuth(capture.Transaction, new AuthFromAuthOnly { SocketTxnId = Id() }, null, Solution, out s, out e)));
        }

        [Fact]
        public void VoidOfASaleAndOfAnAuthOnlyThenASecondVoidIsDeclined()
        {
            // One sale and one auth-only are stored first, then both are voided through the
            // control.
            SuccessArgs sale = Sale(Visa, 20m);
            SuccessArgs authOnly = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuthOnly(Card(MasterCard, 30m), Solution, out s, out e));
            using (Form form = new Form())
            {
                List<object> events = new List<object>();
                CCPaymentControl control = ShowControl(form, events);
                // Each void is expected to report the amount it voided: 20 for the sale and 30 for
                // the auth-only.
                Assert.Equal(20m, Raised<SuccessArgs>(events, () => control.SendVoid(sale.Transaction, Id())).Amt);
                Assert.Equal(30m, Raised<SuccessArgs>(events, () => control.SendVoidFromAuthOnly(authOnly.Transaction, Id())).Amt);
                // A repeat void of the sale is expected to come back as a ServiceProvider error
                // saying it was already voided.
                ErrorArgs again = Raised<ErrorArgs>(events, () => control.SendVoid(sale.Transaction, Id()));
                Assert.Equal(ErrorArgs.ErrorType.ServiceProvider, again.Error);
                Assert.Contains("already been voided", again.ServiceProviderError.TxnStatusMessage);
            }
        }

        [Fact]
        public void ReturnStandaloneAndAgainstASaleUpToWhatRemains()
        {
            // A standalone return takes a full card and is answered as a RETURN of its amount.
            SuccessArgs standalone = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessReturn(Card(MasterCard, 7.5m), Solution, out s, out e));
            Assert.Equal("RETURN", standalone.TxnType);
            Assert.Equal(7.5m, standalone.Amt);
            SuccessArgs sale = Sale(Visa, 25m);
            // A return against a stored sale uses ReturnFromAuth. Of the 25 sale, 15 is returned,
            // leaving 10, so a second return of 15 exceeds what remains and is declined.
            Assert.Equal(15m, Approved((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessReturn(sale.Transaction, new ReturnFromAuth { SocketTxnId = Id(), ReturnAmt = 15m }, null, Solution, out s, out e)).Amt);
            Assert.Contains("exceeds", Declined((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessReturn(sale.Transaction, new ReturnFromAuth { SocketTxnId = Id(), ReturnAmt = 15m }, null, Solution, out s, out e)));
        }

        [Fact]
        public void ReversalAndIncrementalAuthAnswerTheNewAmount()
        {
            // Each answer is the running authorized amount. From 100, reversing 30 gives 70 and an
            // incremental 20 gives 90. A further reversal of 95 exceeds 90 and is declined.
            SuccessArgs sale = Sale(Visa, 100m);
            Assert.Equal(70m, Approved((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessRevAuth(sale.Transaction, new RevAuthFromAuth { SocketTxnId = Id(), Amt = 30m }, null, Solution, out s, out e)).Amt);
            Assert.Equal(90m, Approved((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessIncAuth(sale.Transaction, new IncAuthFromAuth { SocketTxnId = Id(), Amt = 20m }, null, Solution, out s, out e)).Amt);
            Assert.Contains("exceeds", Declined((out SuccessArgs s, out SPErrorArgs e) =>
                CCPaymentProcessor.ProcessRevAuth(sale.Transaction, new RevAuthFromAuth { SocketTxnId = Id(), Amt = 95m }, null, Solution, out s, out e)));
        }

        [Fact]
        public void AvsOnlyAnswersTheAddressResult()
        {
            // A four-digit postal code is passed, so the postal result is expected to be
            // Bad_format while the street address still matches. The amount is 0.
            SuccessArgs avs = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAvsOnly(Card(Visa, 0m, postalCode: "9410"), Solution, out s, out e));
            Assert.Equal("AVSONLY", avs.TxnType);
            Assert.Equal(AddrResult.Match, avs.AVSAddrResult);
            Assert.Equal(PostalCodeResult.Bad_format, avs.AVSPostalCodeResult);
        }

        [Fact]
        public void BatchOpenRaisesOnBatchOpenSuccessWithTheBatchId()
        {
            using (Form form = new Form())
            {
                List<object> events = new List<object>();
                CCPaymentControl control = ShowControl(form, events);
                // A sale is sent first and its SuccessArgs consumed. Raised clears the list before
                // each send, so the batch open call is expected to raise only OnBatchOpenSuccess,
                // with an all-digit batch id.
                Raised<SuccessArgs>(events, () => { control.PAN = Visa; control.Amt = 1m; control.SendAuth(); });
                BatchOpenSuccessArgs batch = Raised<BatchOpenSuccessArgs>(events, () => control.SendBatchOpen(new BatchOpenPaymentData { SocketTxnId = Id() }));
                Assert.Matches("^[0-9]+$", batch.BatchId);
            }
        }

        [Fact]
        public void ControlShowsRulesAndReloadsAStoredSale()
        {
            using (Form form = new Form())
            {
                CCPaymentControl control = ShowControl(form, new List<object>());
                // Applying the AUTH data rules is expected to set the expiry and CV labels, which
                // are found by control name.
                control.UpdateDataRules("AUTH", "");
                Assert.Equal("Expiration (MMYY)", control.Controls.Find("CardExpirationDateLabel", true)[0].Text);
                Assert.Equal("Card Verification Value", control.Controls.Find("cvDataLabel", true)[0].Text);

                // SetTransaction loads a stored sale back into the control: card number, amount,
                // and the cardholder name that Card put in the AVS data.
                control.SetTransaction(Sale(MasterCard, 42m).Transaction);
                Assert.Equal(MasterCard, control.Controls.Find("cardNumber", true)[0].Text);
                Assert.Equal(42m, control.Amt);
                Assert.Equal("Jo Buyer", control.CardholderName);
            }
        }

        [Fact]
        public void ValuesSetBeforeLoadAreSoldAndAResetKeepsTheIndustryTypeAndTheExpiry()
        {
            using (Form form = new Form())
            {
                List<object> events = new List<object>();
                // PAN, amount, name and the Moto industry type are set before ShowControl adds the
                // control to the form, and the first sale is expected to send all of them.
                CCPaymentControl control = ShowControl(form, events, new CCPaymentControl { PAN = Visa, Amt = 7m, CardholderName = "Jo", IndustryType = IndustryType.Moto });
                SuccessArgs first = Raised<SuccessArgs>(events, control.SendAuth);
                Assert.Equal(7m, first.Amt);
                // SetPaymentDataFields reads the stored transaction back into payment data, so the
                // cardholder name that was actually sent can be compared.
                Assert.Equal("Jo", CCPaymentProcessor.SetPaymentDataFields(first.Transaction).AVSData.CardholderName);

                // Loading another stored sale is expected to show expiry 1230. After
                // ResetForNewSale, a second sale is sent with a new PAN and amount, and its stored
                // expiry is checked.
                control.SetTransaction(Sale(MasterCard, 8m).Transaction);
                Assert.Equal("1230", control.Expiration);
                control.ResetForNewSale();
                control.PAN = Visa;
                control.Amt = 3m;
                control.Expiration = "1230";
                SuccessArgs second = Raised<SuccessArgs>(events, control.SendAuth);
                Assert.Equal("1230", CCPaymentProcessor.SetPaymentDataFields(second.Transaction).Expiration);
                BankCardSettlement settlement;
                // CreateSettlement returns the stored sales grouped by key. Both sales falling
                // under the single key "201-" plus Moto shows the industry type survived the
                // reset.
                Assert.Equal(new[] { "201-" + IndustryType.Moto }, CCSettlementProcessor.CreateSettlement(new List<string> { first.Transaction, second.Transaction }, Id(), Solution, out settlement).Keys);
            }
        }

        [Fact]
        public void StoredSaleReadsBackAndAnUnspecifiedCvResultPassesTheCvRule()
        {
            CCPaymentData card = Card(Visa, 6m);
            // NoCVDataPresent gives a sale whose CV result was not supplied. The test expects it
            // to read back PAN, amount and expiry, and expects a check that voids only on a
            // not-processed CV result not to fail.
            card.CVDataInd = CVDataInd.NoCVDataPresent;
            string sale = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(card, Solution, out s, out e)).Transaction;
            CCPaymentData_Extended stored = CCPaymentProcessor.SetPaymentDataFields_Extended(sale);
            Assert.Equal(new object[] { Visa, 6m, "1230" }, new object[] { stored.PAN, stored.Amt, stored.Expiration });
            Assert.False(CCPaymentProcessor.FailsRiskAssessment(sale, new PaymentRiskIndicators { CVResult_VoidIOnNotProcessed = true }, Solution));
        }

        [Fact]
        public void RiskAssessmentFailsOnlyWhenAnIndicatorMatchesTheStoredResult()
        {
            // A two-digit CV value gives a stored invalid CV result. With no indicators set the
            // check passes, and with CVResult_VoidOnInvalid it fails. A normal sale passes even
            // with both the invalid-CV and bad-format indicators set.
            string badCv = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(Card(Visa, 9m, cvData: "12"), Solution, out s, out e)).Transaction;
            Assert.False(CCPaymentProcessor.FailsRiskAssessment(badCv, new PaymentRiskIndicators(), Solution));
            Assert.True(CCPaymentProcessor.FailsRiskAssessment(badCv, new PaymentRiskIndicators { CVResult_VoidOnInvalid = true }, Solution));
            Assert.False(CCPaymentProcessor.FailsRiskAssessment(Sale(Visa, 9m).Transaction, new PaymentRiskIndicators { CVResult_VoidOnInvalid = true, AVSResultVoidOnBadFormat = true }, Solution));
        }

        /// <summary>
        /// Makes a standalone return on the given solution, so the batch release test can post it
        /// to its own session.
        /// </summary>
        private static SuccessArgs Return(PaymentSolution solution, decimal amt)
        {
            return Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessReturn(Card(MasterCard, amt), solution, out s, out e));
        }

        [Fact]
        public void SettlementSendsTheNetOfSalesAndReturnsOnce()
        {
            // Settles sales of 20 and 30 and a return of 10. The summary is expected to show count
            // 3, returns 10 and net 40 (50 minus 10), while OnSuccess reports 50, the sale total.
            List<string> stored = new List<string> { Sale(Visa, 20m).Transaction, Sale(MasterCard, 30m).Transaction, Return(Solution, 10m).Transaction };
            CCSettlementControl control = new CCSettlementControl { PaymentSolution = Solution, TransactionsToSettle = stored, TransactionId = Id() };
            List<SuccessArgs> events = new List<SuccessArgs>();
            // Only amount, status code and message are copied from each event into a new
            // SuccessArgs.
            control.OnSuccess += (s, e) => events.Add(new SuccessArgs { Amt = e.Amt, TxnStatusCode = e.TxnStatusCode, TxnStatusMessage = e.TxnStatusMessage });

            // MessageBoxes is used here to capture the one message that SettleTransactions shows.
            string summary = Assert.Single(TestSession.MessageBoxes(control.SettleTransactions));
            Assert.Contains("Batch Count:  3", summary);
            Assert.Contains("Total Returns:  10", summary);
            Assert.Contains("Batch Net Amt:  40", summary);
            Assert.Matches("Batch Id:  [0-9]+", summary);
            Assert.Equal(50m, Assert.Single(events).Amt);

            // Settling the same list again is expected to show a refusal without a batch id and to
            // raise OnSuccess with a non-zero status code.
            string refusal = Assert.Single(TestSession.MessageBoxes(control.SettleTransactions));
            Assert.Contains("SETTLE - The transactions have already been settled.", refusal);
            Assert.DoesNotContain("Batch Id", refusal);
            Assert.NotEqual("0", events[1].TxnStatusCode);
        }

        [Fact]
        public void SettlementOfOnlyAnAuthOnlyShowsTheMessageAndEachGroupRaisesItsOwnAmount()
        {
            CCPaymentData moto = Card(Visa, 8m);
            moto.IndustryType = IndustryType.Moto;
            string motoSale = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(moto, Solution, out s, out e)).Transaction;
            string authOnly = Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuthOnly(Card(Visa, 6m), Solution, out s, out e)).Transaction;
            CCSettlementControl control = new CCSettlementControl { PaymentSolution = Solution, TransactionsToSettle = new List<string> { authOnly }, TransactionId = Id() };
            List<SuccessArgs> events = new List<SuccessArgs>();
            control.OnSuccess += (s, e) => events.Add(e);
            // A list holding only an auth-only is expected to produce just the no-settlement
            // message.
            Assert.Contains("There are no transactions requiring settlement", Assert.Single(TestSession.MessageBoxes(control.SettleTransactions)));

            // The Moto sale is settled alone first and its events are discarded.
            control.TransactionsToSettle = new List<string> { motoSale };
            TestSession.MessageBoxes(control.SettleTransactions);
            events.Clear();
            // Settling a new retail sale together with the settled Moto sale is expected to raise
            // one event per group in list order. The retail group gives 4, and the Moto group
            // gives 0 with an already-settled message.
            control.TransactionsToSettle = new List<string> { Sale(Visa, 4m).Transaction, motoSale };
            TestSession.MessageBoxes(control.SettleTransactions);
            Assert.Equal(new[] { 4m, 0m }, events.ConvertAll(e => e.Amt));
            Assert.Contains("already been settled", events[1].TxnStatusMessage);
        }

        [Fact]
        public void BatchReleaseAnswersTheTotalsOfTheOpenBatchOnce()
        {
            // Batch release on the shared session is expected to throw
            // SecurePaymentsTxnTypeNotSupportedException. The test then uses a separate session
            // logged on with socketId 100002.
            Assert.Throws<SecurePaymentsTxnTypeNotSupportedException>(() => CCSettlementProcessor.SettleTransactionsWithBatchRelease(Solution, Id(), IndustryType.Retail, ""));
            PaymentSolution solution = TestSession.LogOn(socketId: "100002");
            Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(Card(Visa, 30m), solution, out s, out e));
            Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(Card(MasterCard, 20m), solution, out s, out e));
            Return(solution, 10m);

            // Two responses are expected: a batch id first, then the summary. Sales of 30 and 20
            // less a return of 10 give count 3, sales 50, returns 10 and net 40.
            List<BankCardSettlementResponse> responses = CCSettlementProcessor.SettleTransactionsWithBatchRelease(solution, Id(), IndustryType.Retail, "");
            Assert.Equal(2, responses.Count);
            Assert.Matches("^[0-9]+$", responses[0].SuccessResponseData.BatchId);
            SummaryData totals = responses[1].SuccessResponseData.BatchSummaryData;
            Assert.Equal(new[] { 3m, 50m, 10m, 40m }, new[] { totals.BatchCnt, totals.BatchTotals.TotalSales.NetAmt, totals.BatchTotals.TotalReturns.NetAmt, totals.NetAmt });
            // Releasing again is expected to find nothing left, with count and net both 0.
            totals = CCSettlementProcessor.SettleTransactionsWithBatchRelease(solution, Id(), IndustryType.Retail, "")[1].SuccessResponseData.BatchSummaryData;
            Assert.Equal(new[] { 0m, 0m }, new[] { totals.BatchCnt, totals.NetAmt });
        }

        [Fact]
        public void SettlementGroupsByServiceAndIndustryAndAnswersFromTheSettings()
        {
            CCPaymentData moto = Card(Visa, 8m);
            moto.IndustryType = IndustryType.Moto;
            SuccessArgs voided = Sale(Visa, 5m);
            // Holds a retail sale of 4, a sale of 5 with its void, an auth-only, and a Moto sale.
            List<string> stored = new List<string>
            {
                Sale(Visa, 4m).Transaction, voided.Transaction,
                Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessVoid(voided.Transaction, new VoidFromAuth { SocketTxnId = Id() }, null, Solution, out s, out e)).Transaction,
                Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuthOnly(Card(Visa, 6m), Solution, out s, out e)).Transaction,
                Approved((out SuccessArgs s, out SPErrorArgs e) => CCPaymentProcessor.ProcessAuth(moto, Solution, out s, out e)).Transaction
            };
            BankCardSettlement settlement;
            Dictionary<string, List<SettlementTxn>> groups = CCSettlementProcessor.CreateSettlement(stored, Id(), Solution, out settlement);
            // Only the sale of 4 is expected in the Retail group, so the voided sale, its void and
            // the auth-only are left out. BuildBankcardTxnList still lists all five types in input
            // order.
            Assert.Equal(new[] { "201-" + IndustryType.Retail, "201-" + IndustryType.Moto }, groups.Keys);
            Assert.Equal(4m, Assert.Single(groups["201-" + IndustryType.Retail]).SettleTxn.TxnData.Amt);
            Assert.Equal(new[] { "AUTH", "AUTH", "VOID", "AUTHONLY", "AUTH" }, CCSettlementProcessor.BuildBankcardTxnList(stored).ConvertAll(t => t.TxnType));

            // A fresh session is used so that switching its bankcard AutoBatch setting to
            // AutoPreserveAll does not touch the shared Solution.
            PaymentSolution solution = TestSession.LogOn();
            BCPConfig config = solution.ApplicationSession.Settings.GetServices("BANKCARD")[0].BankcardConfiguration;
            config.SettlementControl.AutoBatch = BCPConfigSettlementControlAutoBatch.AutoPreserveAll;

            CCSettlementControl control = new CCSettlementControl { PaymentSolution = solution, TransactionsToSettle = new List<string>() };
            // An empty list still gives the no-settlement message, and the real list is expected
            // to answer with a Gateway Managed message.
            Assert.Contains("There are no transactions requiring settlement", Assert.Single(TestSession.MessageBoxes(control.SettleTransactions)));
            control.TransactionsToSettle = stored;
            Assert.Contains("Gateway Managed", Assert.Single(TestSession.MessageBoxes(control.SettleTransactions)));
        }
    }
}
