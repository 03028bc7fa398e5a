/*
 * Tests drive PIN debit purchases, returns, reversals, balance inquiries and batch opens, both
 * directly through PINDEBITPaymentProcessor and through PINDEBITControl on a shown form. All tests
 * share one logged-on session. Amounts are checked against the host's balance for a fresh card
 * number, so each test makes its own card to keep balances independent. Tab wires the control's
 * three events into one list, and Raise checks that a single Send call raised exactly one event of
 * the expected type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.PINDEBITProcessing;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using Xunit;

namespace QuavaNor.Tests
{
    public class PinDebitTests
    {
        /// <summary>
        /// Static and lazy, so the first use logs on once and every later test in the class reuses
        /// that session.
        /// </summary>
        private static readonly Lazy<PaymentSolution> Session = new Lazy<PaymentSolution>(() => TestSession.LogOn());
        private static PaymentSolution Solution { get { return Session.Value; } }

        /// <summary>
        /// The first 12 of the 32 hex digits of a new GUID.
        /// </summary>
        private static string Id() { return Guid.NewGuid().ToString("N").Substring(0, 12); }

        /// <summary>A card account the host has not seen yet: it opens with 500.</summary>
        private static string NewCard() { return "6011" + string.Concat(Guid.NewGuid().ToByteArray().Take(12).Select(b => b % 10)); }

        private static PINDEBITPaymentData Card(string pan, decimal amt)
        {
            // Each call makes a fresh transaction id, so repeated requests on one card are
            // separate transactions.
            return new PINDEBITPaymentData { PAN = pan, Amt = amt, TransactionId = Id(), CardType = TypeCardType.DEBIT };
        }

        private static SuccessArgs Purchase(string pan, decimal amt)
        {
            SuccessArgs success;
            SPErrorArgs error;
            PINDEBITPaymentProcessor.ProcessAuth(Card(pan, amt), Solution, out success, out error);
            // On failure the assertion message shows the host's status message, or "no answer"
            // when neither out value was set.
            Assert.True(success != null, error == null ? "no answer" : error.TxnStatusMessage);
            return success;
        }

        private static decimal Balance(string pan)
        {
            SuccessArgs success;
            SPErrorArgs error;
            PINDEBITPaymentProcessor.ProcessBalInq(Card(pan, 0m), Solution, out success, out error);
            Assert.Equal("BALINQ", success.TxnType);
            // A balance inquiry's success carries the balance in Amt, with TxnType BALINQ.
            return success.Amt;
        }

        /// <summary>A loaded control on a shown form; Raise runs a Send method and answers the one event it raised.</summary>
        private sealed class Tab : IDisposable
        {
            private readonly Form _form = new Form();
            private readonly List<EventArgs> _events = new List<EventArgs>();
            /// <summary>
            /// The field initializer reads Solution, so building the first Tab triggers the shared
            /// logon.
            /// </summary>
            public readonly PINDEBITControl Control = new PINDEBITControl { PaymentSolution = Solution };

            public Tab(Action<PINDEBITControl> beforeLoad = null)
            {
                // beforeLoad runs before the control joins a form, so values set there are in
                // place before it loads.
                if (beforeLoad != null)
                    beforeLoad(Control);
                // Handlers are attached before the form is shown, so no event raised during load
                // or a send is missed.
                Control.OnSuccess += (s, e) => _events.Add(e);
                Control.OnError += (s, e) => _events.Add(e);
                Control.OnBatchOpenSuccess += (s, e) => _events.Add(e);
                _form.Controls.Add(Control);
                _form.Show();
            }

            public T Raise<T>(Action<PINDEBITControl> send)
            {
                // Clearing first means Assert.Single counts only events raised by this send; zero
                // or several events, or a different type, fail the test.
                _events.Clear();
                send(Control);
                return Assert.IsType<T>(Assert.Single(_events));
            }

            public void Dispose() { _form.Dispose(); }
        }

        [Fact]
        public void PurchaseIsApprovedWithinTheBalanceDeclinedBeyondItAndNeedsACardNumber()
        {
            using (Tab tab = new Tab())
            {
                tab.Control.PAN = NewCard();
                tab.Control.Amt = 450m;
                SuccessArgs purchase = tab.Raise<SuccessArgs>(c => c.SendAuth());
                Assert.Equal(450m, purchase.Amt);
                Assert.Matches("^[0-9]{6}$", purchase.ApprovalCode);

                // The card opened with 500, so the 450 purchase leaves 50 and a 60 purchase is
                // declined by the host.
                tab.Control.Amt = 60m;
                ErrorArgs declined = tab.Raise<ErrorArgs>(c => c.SendAuth());
                Assert.Equal(ErrorArgs.ErrorType.ServiceProvider, declined.Error);
                Assert.Equal("AUTH", declined.TxnType);
                Assert.Contains("insufficient funds", declined.ServiceProviderError.TxnStatusMessage);

                tab.Control.PAN = "";
                // An empty card number is caught by the control itself and reported as a
                // validation error.
                ErrorArgs invalid = tab.Raise<ErrorArgs>(c => c.SendAuth());
                Assert.Equal(ErrorArgs.ErrorType.Validation, invalid.Error);
                // The error provider is a private field, read through reflection; the card number
                // box carries a message and the batch box none.
                ErrorProvider marks = (ErrorProvider)typeof(PINDEBITControl).GetField("errorProvider1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tab.Control);
                Assert.NotEqual("", marks.GetError(tab.Control.cardNumber));
                Assert.Equal("", marks.GetError(tab.Control.batchId));
            }
        }

        [Fact]
        public void CardTypeChosenInTheBoxGoesWithThePurchase()
        {
            SuccessArgs purchase;
            using (Tab tab = new Tab())
            {
                tab.Control.PAN = "3530111333300000"; // no BIN range: the box decides
                tab.Control.Amt = 10m;
                // The selected DEBIT item is stored with the purchase, so a fresh tab reloading it
                // reports DEBIT as its card type.
                tab.Control.cardType.SelectedItem = "DEBIT";
                purchase = tab.Raise<SuccessArgs>(c => c.SendAuth());
            }
            using (Tab reload = new Tab())
            {
                reload.Control.SetTransaction(purchase.Transaction);
                Assert.Equal(TypeCardType.DEBIT, reload.Control.CardType);
            }
        }

        [Fact]
        public void ReturnStandaloneAndAgainstAStoredPurchaseCreditTheAccount()
        {
            string pan = NewCard();
            SuccessArgs success;
            SPErrorArgs error;
            // A standalone return of 20 raises the balance to 520, and the 100 purchase lowers it
            // to 420.
            PINDEBITPaymentProcessor.ProcessReturn(Card(pan, 20m), Solution, out success, out error);
            Assert.Equal("RETURN", success.TxnType);
            SuccessArgs purchase = Purchase(pan, 100m);
            // Returning 30 against the purchase brings the balance to 450.
            PINDEBITPaymentProcessor.ProcessReturn(purchase.Transaction, new PinDebitReturnFromAuth { SocketTxnId = Id(), Amt = 30m }, null, Solution, out success, out error);
            Assert.Equal(30m, success.Amt);
            Assert.Equal(450m, Balance(pan));
            // With 30 already returned against the 100 purchase, another 80 exceeds it and the
            // host refuses.
            PINDEBITPaymentProcessor.ProcessReturn(purchase.Transaction, new PinDebitReturnFromAuth { SocketTxnId = Id(), Amt = 80m }, null, Solution, out success, out error);
            Assert.Contains("exceeds", error.TxnStatusMessage);
        }

        [Fact]
        public void ReversalRestoresThePurchaseOnce()
        {
            string pan = NewCard();
            SuccessArgs purchase = Purchase(pan, 120m);
            using (Tab tab = new Tab())
            {
                // The reversal returns the full 120, so the balance is back to 500; a second
                // reversal of the same purchase is refused.
                Assert.Equal(120m, tab.Raise<SuccessArgs>(c => c.SendReversal(purchase.Transaction, new PinDebitReversalFromAuth { SocketTxnId = Id() })).Amt);
                Assert.Equal(500m, Balance(pan));
                ErrorArgs again = tab.Raise<ErrorArgs>(c => c.SendReversal(purchase.Transaction, new PinDebitReversalFromAuth { SocketTxnId = Id() }));
                Assert.Equal("REVERSAL", again.TxnType);
                Assert.Contains("already been reversed", again.ServiceProviderError.TxnStatusMessage);
            }
        }

        [Fact]
        public void BalanceInquiryAnswersTheBalanceAfterPurchases()
        {
            string pan = NewCard();
            Purchase(pan, 75.5m);
            using (Tab tab = new Tab())
            {
                tab.Control.PAN = pan;
                // 500 less the 75.50 purchase leaves 424.50.
                Assert.Equal(424.5m, tab.Raise<SuccessArgs>(c => c.SendBalInq()).Amt);
            }
        }

        [Fact]
        public void BatchOpenRaisesOnBatchOpenSuccessWithABatchId()
        {
            // The batch id consists of one or more digits.
            using (Tab tab = new Tab())
                Assert.Matches("^[0-9]+$", tab.Raise<BatchOpenSuccessArgs>(c => c.SendBatchOpen(new BatchOpenPaymentData { SocketTxnId = Id() })).BatchId);
        }

        [Fact]
        public void CardAndAmountSetBeforeLoadALaterExpirationAndAReloadedPurchasesIndustryAreSent()
        {
            SuccessArgs purchase;
            // Card, amount and industry are set before load and must survive it.
            using (Tab tab = new Tab(c => { c.PAN = NewCard(); c.Amt = 12m; c.IndustryType = IndustryType.RETAIL; }))
            {
                tab.Control.Expiration = "0312";
                // Only the later expiration is sent with the purchase.
                tab.Control.Expiration = "0925";
                purchase = tab.Raise<SuccessArgs>(c => c.SendAuth());
                Assert.Equal(12m, purchase.Amt);
                Assert.Contains("<Expiration>0925</Expiration>", purchase.Transaction);
            }
            using (Tab reload = new Tab())
            {
                reload.Control.SetTransaction(purchase.Transaction);
                // The reloaded purchase's Retail industry goes out with the new auth.
                Assert.Contains("<IndustryType>Retail</IndustryType>", reload.Raise<SuccessArgs>(c => c.SendAuth()).Transaction);
            }
        }

        [Fact]
        public void SetTransactionReloadsAStoredPurchase()
        {
            string pan = NewCard();
            SuccessArgs purchase = Purchase(pan, 42m);
            using (Tab tab = new Tab())
            {
                tab.Control.SetTransaction(purchase.Transaction);
                // The reload fills the card number box, amount and card type box from the stored
                // transaction.
                Assert.Equal(pan, tab.Control.cardNumber.Text);
                Assert.Equal(42m, tab.Control.Amt);
                Assert.Equal("DEBIT", tab.Control.cardType.Text);
            }
        }
    }
}
