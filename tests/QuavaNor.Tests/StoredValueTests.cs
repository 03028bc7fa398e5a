/*
 * Exercises stored-value processing against the logged-on session: activation, redeem, reload,
 * balance inquiry, balance transfer, void, reversal, deactivation and batch, through SVAProcessor
 * and SVAControl. Most follow-ups take the transaction text of an earlier SuccessArgs as their
 * original. Answer reads the balance back from such text, so a test can chain operations and check
 * the running balance. Every test shares one Solution, logged on when the class is first used.
 * Each test therefore uses random card numbers and fresh transaction ids so that one test's cards
 * and ids do not collide with another's.
 */
using System;
using System.Collections.Generic;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.SVAProcessing;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.StoredValue;
using SecurePayments.Schema.Messaging.Service.StoredValue.SVADom;
using Xunit;

namespace QuavaNor.Tests
{
    public class StoredValueTests
    {
        private static readonly Random Random = new Random();
        /// <summary>
        /// Static, so the logon and socket setup run once for all tests in the class rather than
        /// once per test.
        /// </summary>
        private static readonly PaymentSolution Solution = TestSession.LogOn();

        /// <summary>
        /// Random.Next excludes its upper bound, so the middle part has nine digits and every
        /// number has 16 characters, for example "7" + "123456789" + "000000".
        /// </summary>
        private static string NewCard() { return "7" + Random.Next(100000000, 999999999) + "000000"; }

        /// <summary>
        /// The first 12 hex digits of a GUID formatted without dashes.
        /// </summary>
        private static string NewId() { return Guid.NewGuid().ToString("N").Substring(0, 12); }

        /// <summary>
        /// One manually entered card-number item with an empty value, enough for the requests to
        /// name how the card was entered.
        /// </summary>
        private static List<ConsumerDataInfo> Manual() { return new List<ConsumerDataInfo> { new ConsumerDataInfo(EntryCode.Manual, IdType.CardNumber, "") }; }

        /// <summary>
        /// Only the success is returned, so callers depend on the activation succeeding before they
        /// use its Transaction.
        /// </summary>
        private static SuccessArgs Activate(string card, decimal amt)
        {
            SuccessArgs success;
            SPErrorArgs error;
            SVAProcessor.ProcessActivate(new SVAPaymentData { AcctNumber = card, Amt = amt, TransactionId = NewId(), ConsumerDataInfoList = Manual() }, Solution, out success, out error);
            return success;
        }

        private static SuccessRespData Answer(SuccessArgs success)
        {
            // The stored transaction text is parsed back into its response. The cast to
            // SVAResponse reaches SuccessRespData, which carries the balance after the operation.
            return ((SVAResponse)SVAProcessor.GetResponseBase(success.Transaction)).SuccessRespData;
        }

        private static SVAControl Control(List<SuccessArgs> successes, List<ErrorArgs> errors)
        {
            // Both events are recorded, so a test can check that exactly one outcome fired and of
            // which kind.
            SVAControl control = new SVAControl { PaymentSolution = Solution, ConsumerDataInfoList = Manual() };
            control.OnSuccess += (s, e) => successes.Add(e);
            control.OnError += (s, e) => errors.Add(e);
            return control;
        }

        [Fact]
        public void ControlActivatesACardOnlyOnce()
        {
            List<SuccessArgs> successes = new List<SuccessArgs>();
            List<ErrorArgs> errors = new List<ErrorArgs>();
            SVAControl control = Control(successes, errors);
            control.AccountNumber = NewCard();
            control.Amount = 50.00M;
            control.TransactionId = NewId();
            control.SendActivate();
            // Assert.Single also fails if more than one success fired.
            Assert.Equal(50.00M, Assert.Single(successes).Amt);
            control.SendActivate();
            // A second activation of the same card is accepted by the control but rejected by the
            // service as a provider error, not as a validation error.
            Assert.Equal(ErrorArgs.ErrorType.ServiceProvider, Assert.Single(errors).Error);
            Assert.Contains("already active", errors[0].ServiceProviderError.TxnStatusMessage);
        }

        [Fact]
        public void CardNumberSetBeforeThePaymentSolutionAndTheShownCvIndicatorAreSent()
        {
            List<SuccessArgs> successes = new List<SuccessArgs>();
            // The initializer assigns AccountNumber before PaymentSolution. The activation must
            // still carry the card and succeed.
            SVAControl control = new SVAControl { AccountNumber = NewCard(), Amount = 20.00M, PaymentSolution = Solution, ConsumerDataInfoList = Manual(), TransactionId = NewId() };
            control.OnSuccess += (s, e) => successes.Add(e);
            control.SendActivate();
            // The sent transaction carries whatever CV indicator the control's field shows.
            Assert.Contains("<CVDataInd>" + control.cardCVDataInd.Text + "</CVDataInd>", Assert.Single(successes).Transaction);
        }

        [Fact]
        public void RedeemReloadAndBalanceInquiryFollowTheBalance()
        {
            string card = NewCard();
            SuccessArgs activation = Activate(card, 50.00M), redeem, reload, inquiry;
            SPErrorArgs error;
            // Redeeming 20 from 50 leaves 30.
            SVAProcessor.ProcessRedeem(activation.Transaction, new SVARedeemFromActivate { Amt = 20.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out redeem, out error);
            Assert.Equal(30.00M, Answer(redeem).Balance);
            // 100 exceeds the 30 left, so no success is produced and the error says so.
            SVAProcessor.ProcessRedeem(activation.Transaction, new SVARedeemFromActivate { Amt = 100.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out inquiry, out error);
            Assert.Null(inquiry);
            Assert.Contains("exceeds", error.TxnStatusMessage);
            // Reloading 10 onto 30 gives 40.
            SVAProcessor.ProcessReload(activation.Transaction, new SVAReload { Amt = 10.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out reload, out error);
            Assert.Equal(40.00M, Answer(reload).Balance);
            // From the redeem, the inquiry names the redeem's card.
            SVAProcessor.ProcessBalInq(redeem.Transaction, new SVABalInq { TransactionId = NewId() }, Solution, out inquiry, out error);
            // For an inquiry, Amt carries the balance.
            Assert.Equal(40.00M, inquiry.Amt);
        }

        [Fact]
        public void BalanceTransferMovesTheOtherCardsBalance()
        {
            string card = NewCard(), other = NewCard();
            SuccessArgs activation = Activate(card, 50.00M), transfer, inquiry;
            Activate(other, 25.00M);
            SPErrorArgs error;
            // The transfer moves all 25 from the other card onto this card's 50, giving 75. Amt is
            // the amount moved.
            SVAProcessor.ProcessBalTxfr(activation.Transaction, new SVABalTxfrFromActivate { TransactionId = NewId(), AcctNumber = card, TransferFromAcctNumber = other, ConsumerDataInfo = Manual() }, Solution, out transfer, out error);
            Assert.Equal(25.00M, transfer.Amt);
            Assert.Equal(75.00M, Answer(transfer).Balance);
            // This inquiry names the card directly instead of taking it from an original
            // transaction, and finds the other card emptied.
            SVAProcessor.ProcessBalInq(new SVAPaymentData { AcctNumber = other, TransactionId = NewId(), ConsumerDataInfoList = Manual() }, Solution, out inquiry, out error);
            Assert.Equal(0.00M, inquiry.Amt);
        }

        [Fact]
        public void VoidAndReversalUndoTheirOriginalOnce()
        {
            string card = NewCard();
            SuccessArgs activation = Activate(card, 50.00M), redeem, reload, undo;
            SPErrorArgs error;
            // The redeem takes 50 down to 30, and voiding it restores 50.
            SVAProcessor.ProcessRedeem(activation.Transaction, new SVARedeemFromActivate { Amt = 20.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out redeem, out error);
            SVAProcessor.ProcessVoid(redeem.Transaction, new SVAVoidFromRedeemOrActivate { TransactionId = NewId() }, Solution, out undo, out error);
            Assert.Equal(50.00M, Answer(undo).Balance);
            // A redeem that was voided cannot also be reversed.
            SVAProcessor.ProcessReversal(redeem.Transaction, new SVAReversal { TransactionId = NewId() }, Solution, out undo, out error);
            Assert.Contains("already voided or reversed", error.TxnStatusMessage);

            // The reload takes 50 up to 60, and reversing it brings the balance back to 50.
            SVAProcessor.ProcessReload(activation.Transaction, new SVAReload { Amt = 10.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out reload, out error);
            SVAProcessor.ProcessReversal(reload.Transaction, new SVAReversal { TransactionId = NewId() }, Solution, out undo, out error);
            Assert.Equal(50.00M, Answer(undo).Balance);
            // A second reversal of the same reload produces no success.
            SVAProcessor.ProcessReversal(reload.Transaction, new SVAReversal { TransactionId = NewId() }, Solution, out undo, out error);
            Assert.Null(undo);
        }

        [Fact]
        public void DeactivateAnswersTheBalanceAndClosesTheCard()
        {
            string card = NewCard();
            SuccessArgs activation = Activate(card, 50.00M), deactivation, inquiry;
            SPErrorArgs error;
            // For a deactivation, Amt is the balance still on the card, here the full 50.
            SVAProcessor.ProcessDeactivate(activation.Transaction, new SVADeactivateFromActivate { TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out deactivation, out error);
            Assert.Equal(50.00M, deactivation.Amt);
            // After deactivation the card refuses inquiries as not active.
            SVAProcessor.ProcessBalInq(activation.Transaction, new SVABalInq { TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out inquiry, out error);
            Assert.Null(inquiry);
            Assert.Contains("not active", error.TxnStatusMessage);
        }

        [Fact]
        public void BatchAnswersCountAndNetTotal()
        {
            SuccessArgs batch, redeem;
            SPErrorArgs error;
            // This first batch takes whatever earlier tests left on the shared session, so the
            // second batch counts only this test's two transactions.
            SVAProcessor.ProcessBatch(new SVAPaymentData { TransactionId = NewId() }, Solution, out batch, out error);
            string card = NewCard();
            SuccessArgs activation = Activate(card, 50.00M);
            SVAProcessor.ProcessRedeem(activation.Transaction, new SVARedeemFromActivate { Amt = 20.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out redeem, out error);
            SVAProcessor.ProcessBatch(new SVAPaymentData { TransactionId = NewId() }, Solution, out batch, out error);
            // Two transactions with a net of 50 activated minus 20 redeemed gives 30.
            Assert.StartsWith("Approved: 2 transactions", batch.TxnStatusMessage);
            Assert.Equal(30.00M, batch.Amt);
        }

        [Fact]
        public void EmptyCardNumberIsAValidationError()
        {
            List<SuccessArgs> successes = new List<SuccessArgs>();
            List<ErrorArgs> errors = new List<ErrorArgs>();
            SVAControl control = Control(successes, errors);
            control.Amount = 50.00M;
            // With no account number the activation fails validation before any service answer,
            // and only the error event fires.
            control.SendActivate();
            Assert.Empty(successes);
            Assert.Equal(ErrorArgs.ErrorType.Validation, Assert.Single(errors).Error);
            // The validation error, turned into a dictionary, names the missing field.
            Assert.Contains("AcctNumber", SVAProcessor.CreateValidationDictionary(errors[0].ValidationError).Keys);
        }

        [Fact]
        public void FollowUpsRejectAWrongOrUnreadableOriginal()
        {
            SuccessArgs redeem, other;
            SPErrorArgs error;
            string card = NewCard();
            SVAProcessor.ProcessRedeem(Activate(card, 50.00M).Transaction, new SVARedeemFromActivate { Amt = 5.00M, TransactionId = NewId(), AcctNumber = card, ConsumerDataInfo = Manual() }, Solution, out redeem, out error);
            // A redeem's original must be an activation. Passing a redeem throws instead of
            // reporting through the error output.
            Assert.Throws<SecurePaymentsInvalidTxnTypeException>(() => SVAProcessor.ProcessRedeem(redeem.Transaction, new SVARedeemFromActivate { TransactionId = NewId() }, Solution, out other, out error));
            // Transaction text that cannot be parsed also throws rather than reporting through the
            // error output.
            Assert.Throws<SecurePaymentsDeserializationException>(() => SVAProcessor.ProcessVoid("<Redeem>", new SVAVoidFromRedeemOrActivate { TransactionId = NewId() }, Solution, out other, out error));
        }
    }
}
