/*
 * Drives first-time setup, logon of an existing user, password changes, logout and offline
 * sessions through SetupControl and SetupProcessor, checking the message boxes and events each
 * step produces. Each test starts from a new application from TestSession.NewApplication, so the
 * first-user answer of IsFirstUser begins true for it. TestSession.MessageBoxes runs a control
 * action and returns the texts of the boxes it showed. The control's events are recorded as
 * strings in a list, so assertions can check both which outcomes fired and in what order.
 */
using System;
using System.Collections.Generic;
using QuavaNor.AuthenticationAndSetup;
using QuavaNor.Common;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using SecurePayments.Framework.Exceptions;
using Xunit;

namespace QuavaNor.Tests
{
    public class SetupTests
    {
        /// <summary>
        /// Wires the control's three outcome events into the caller's list. Expectations supplies
        /// the class/type pairs that socket configuration is checked against.
        /// </summary>
        private static SetupControl NewControl(ApplicationDefinition application, List<string> events)
        {
            SetupControl control = new SetupControl();
            control.ApplicationDefinition = application;
            control.Expectations = TestSession.Expectations();
            control.OnSuccess += (s, e) => events.Add("success");
            control.OnConfigureRequired += (s, e) => events.Add("configure");
            control.OnError += (s, e) => events.Add("error");
            return control;
        }

        [Fact]
        public void FirstTimeSetupThenSocketConfiguration()
        {
            ApplicationDefinition application = TestSession.NewApplication();
            List<string> events = new List<string>();
            SetupControl control = NewControl(application, events);
            // An empty user name is refused with a box, and no event fires.
            control.Username = "";
            Assert.Contains("You must enter user name and password.", TestSession.MessageBoxes(control.Logon)[0]);

            control.Username = "first";
            control.UserPassword = "Secret123";
            // The confirmation differs from the password in one character.
            control.UserPasswordConfirmation = "Secret124";
            Assert.Contains("Confirmed password does not match", TestSession.MessageBoxes(control.Logon)[0]);
            // The refused attempt creates no user, so the application still has no first user.
            Assert.True(SetupProcessor.IsFirstUser(application.Name));

            // With a matching confirmation the first user is created without a box. Only configure
            // fires, because the new application has no socket yet.
            control.UserPasswordConfirmation = "Secret123";
            Assert.Empty(TestSession.MessageBoxes(control.Logon));
            Assert.Equal(new[] { "configure" }, events);
            Assert.False(SetupProcessor.IsFirstUser(application.Name));

            control.IPPFSocketId = "";
            Assert.Contains("You must first enter an IPPF Socket Id.", TestSession.MessageBoxes(control.ConfigureSocket)[0]);
            control.IPPFSocketId = "999999";
            // An unknown id is answered with a box, and the id field is cleared afterwards.
            Assert.Contains("Unknown IPPF socket id 999999", TestSession.MessageBoxes(control.ConfigureSocket)[0]);
            Assert.Equal("", control.IPPFSocketId);
            control.IPPFSocketId = "100009";
            // By the asserted message, this id is refused because its transaction types match none
            // of the Expectations pairs.
            Assert.Contains("None of the expected transaction types", TestSession.MessageBoxes(control.ConfigureSocket)[0]);

            // The session's socket is accepted, so success follows the earlier configure. Its
            // actual transactions include AUTH/SIGNON, one of the Expectations pairs.
            control.IPPFSocketId = TestSession.SocketId;
            Assert.Empty(TestSession.MessageBoxes(control.ConfigureSocket));
            Assert.Equal(new[] { "configure", "success" }, events);
            Assert.Contains(control.ActualTransactionsSupported, p => p.TxnClass == "AUTH" && p.TxnType == "SIGNON");
            Assert.Equal(PaymentSolutionStatus.ReadyToTransact, control.PaymentSolution.Status);
        }

        [Fact]
        public void LogonOfExistingUserAndNewPassword()
        {
            ApplicationDefinition application = TestSession.NewApplication();
            // LogOn makes admin the first user of this application and configures its socket, so
            // the control below logs on as an existing user.
            TestSession.LogOn(application);
            List<string> events = new List<string>();
            SetupControl control = NewControl(application, events);
            control.Username = TestSession.User;
            control.UserPassword = "Wrong1234";
            // A wrong password shows a box and fires no event.
            Assert.Contains("Either the username or password is incorrect.", TestSession.MessageBoxes(control.Logon)[0]);
            Assert.Empty(events);

            control.UserPassword = TestSession.Password;
            Assert.Empty(TestSession.MessageBoxes(control.Logon));
            Assert.Equal(new[] { "success" }, events);

            // In this mode a logon also changes the password to the confirmed value, and success
            // fires a second time.
            control.ControlMode = ControlMode.LogonNewPassword;
            control.UserPasswordConfirmation = "Changed123";
            control.confirmNewPasswordText.Text = "Changed123";
            Assert.Empty(TestSession.MessageBoxes(control.Logon));
            Assert.Equal(new[] { "success", "success" }, events);

            int days, passwordDays;
            // The old password is now refused and the new one reaches ReadyToTransact. This shows
            // the change was stored, not only applied to the control.
            Assert.Throws<SecurePaymentUserAccountException>(() => SetupProcessor.Logon(TestSession.User, TestSession.Password, application, TestSession.Expectations(), out days, out passwordDays, false));
            PaymentSolution again = SetupProcessor.Logon(TestSession.User, "Changed123", application, TestSession.Expectations(), out days, out passwordDays, false);
            Assert.Equal(PaymentSolutionStatus.ReadyToTransact, again.Status);
        }

        [Fact]
        public void WeakFirstPasswordIsRefused()
        {
            int days, passwordDays;
            ApplicationDefinition application = TestSession.NewApplication();
            // "short" has five characters, under the eight named in the message. The refused
            // attempt leaves the application without a user.
            Exception e = Assert.Throws<SecurePaymentPasswordComplexityException>(() => SetupProcessor.Logon("first", "short", application, TestSession.Expectations(), out days, out passwordDays, false));
            Assert.Contains("8 characters", e.Message);
            Assert.True(SetupProcessor.IsFirstUser(application.Name));
        }

        [Fact]
        public void LogoutChangePasswordAndOfflineSession()
        {
            ApplicationDefinition application = TestSession.NewApplication();
            PaymentSolution solution = TestSession.LogOn(application);
            string name = application.Name;
            // After the change, offline sessions accept only the new password.
            SetupProcessor.ChangePassword(TestSession.Password, "Other1234", solution);
            Assert.NotNull(SetupProcessor.GetOfflineSession(TestSession.User, "Other1234", name, ""));
            Assert.Throws<SecurePaymentUserAccountException>(() => SetupProcessor.GetOfflineSession(TestSession.User, TestSession.Password, name, ""));

            SetupProcessor.Logout(solution);
            // Assert.Throws matches the exact type, so VerifyArgs must throw a plain Exception for
            // the logged-out solution.
            Assert.Throws<Exception>(() => Utilities.VerifyArgs(new PaymentData(), solution));
        }

        [Fact]
        public void BinLookupAndDataRulesFromTheSession()
        {
            PaymentSolution solution = TestSession.LogOn();
            // A known prefix maps to CREDIT, and an unknown one gives an empty string, not null.
            Assert.Equal("CREDIT", Utilities.GetBINLookup(solution, "4111111111111111"));
            Assert.Equal("", Utilities.GetBINLookup(solution, "9111111111111111"));

            AmountData data = new AmountData();
            // Amt's scope lists AUTH and VoidAmt's lists only VOID, so only Amt gets a rule and
            // VoidAmt's entry is null.
            data.Initialize(solution, "AUTH", "");
            Assert.Equal("Sale Amount", data.DataRules["Amt"].Label);
            Assert.Null(data.DataRules["VoidAmt"]);
        }

        /// <summary>Payment data as an application derives it, with one property per scope.</summary>
        private class AmountData : PaymentData
        {
            /// <summary>
            /// Both properties map the same element, and only the transaction types in the scope
            /// decide which of them applies.
            /// </summary>
            [Payment("CREDIT", "AUTH|RETURN|", "TxnData", "/ppbcp:Amt")]
            public decimal Amt { get; set; }

            [Payment("CREDIT", "VOID|", "TxnData", "/ppbcp:Amt")]
            public decimal VoidAmt { get; set; }
        }
    }
}
