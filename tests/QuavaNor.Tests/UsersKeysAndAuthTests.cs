/*
 * Covers user administration through UserManagementDataControl and UserManagementProcessor, AUTH
 * sign-on, password change and sign-off through AUTHProcessor, encryption key rotation through
 * DataRotationProcessor, and IPCGroup's drawing. Each test logs on its own session. The user test
 * creates a new application, logs on to it as the admin, and then logs a new user on to the same
 * application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuavaNor.AuthenticationAndSetup;
using QuavaNor.Common;
using QuavaNor.CreditCardProcessing;
using QuavaNor.DataRotation;
using QuavaNor.TransactionProcessing.AUTHProcessing;
using QuavaNor.TransactionProcessing.CreditCardProcessing;
using QuavaNor.UserManagement;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Framework;
using SecurePayments.Framework.Exceptions;
using Xunit;

namespace QuavaNor.Tests
{
    public class UsersKeysAndAuthTests
    {
        [Fact]
        public void UsersTabAddsResetsAndRemovesUsers()
        {
            ApplicationDefinition application = TestSession.NewApplication();
            PaymentSolution solution = TestSession.LogOn(application);
            // Counts OnSuccess raises. Only the successful add, the reset and the confirmed
            // removal add to it, which gives 1 after the adds and 3 at the end.
            int events = 0;
            UserManagementDataControl control = new UserManagementDataControl { PaymentSolution = solution, UsersControlType = UsersControlType.AddUser };
            control.OnSuccess += (s, e) => events++;
            control.userName.Text = "clerk";
            // A weak password is refused with a message. A strong one adds the user with no
            // message, and adding the same name again is refused as already existing.
            control.password.Text = control.confirmPassword.Text = "weak";
            Assert.Contains("Strong Password Required", TestSession.MessageBoxes(control.AddUser)[0]);
            control.password.Text = control.confirmPassword.Text = "Clerk1234";
            Assert.Empty(TestSession.MessageBoxes(control.AddUser));
            Assert.Contains("already exists", TestSession.MessageBoxes(control.AddUser)[0]);
            Assert.Equal(1, events);
            Assert.Contains(UserManagementProcessor.GetUsers(solution), u => u.Username == "clerk" && !u.IsAdmin);

            int days, passwordDays;
            // The new user can log on and transact, but as a non-admin cannot add users.
            PaymentSolution clerk = SetupProcessor.Logon("clerk", "Clerk1234", application, TestSession.Expectations(), out days, out passwordDays, false);
            Assert.Equal(PaymentSolutionStatus.ReadyToTransact, clerk.Status);
            Assert.Throws<SecurePaymentUserAccountException>(() => UserManagementProcessor.AddUser("other", "Other1234", false, clerk));

            // After an admin reset, logging on with the reset password demands a change. The
            // overload that takes a new password and the clerk's session completes it.
            control.UsersControlType = UsersControlType.ResetPassword;
            control.password.Text = control.confirmPassword.Text = "Reset1234";
            Assert.Empty(TestSession.MessageBoxes(() => control.ResetPassword("clerk")));
            Assert.Throws<SecurePaymentPasswordChangeRequiredException>(() => SetupProcessor.Logon("clerk", "Reset1234", application, TestSession.Expectations(), out days, out passwordDays, false));
            SetupProcessor.Logon("clerk", "Reset1234", "Mine12345", clerk, out days, out passwordDays, false);

            // Answering No leaves the user in place. Skip(1) drops the first box and expects no
            // message after it. Answering Yes removes the user, after which logon fails.
            Assert.Empty(TestSession.MessageBoxes(() => control.RemoveUser("clerk"), DialogResult.No).Skip(1));
            Assert.Contains(UserManagementProcessor.GetUsers(solution), u => u.Username == "clerk");
            TestSession.MessageBoxes(() => control.RemoveUser("clerk"), DialogResult.Yes);
            Assert.Equal(3, events);
            Assert.Throws<SecurePaymentUserAccountException>(() => SetupProcessor.Logon("clerk", "Mine12345", application, TestSession.Expectations(), out days, out passwordDays, false));
        }

        [Fact]
        public void AuthSignOnChangeCredentialAndSignOff()
        {
            PaymentSolution solution = TestSession.LogOn();
            Assert.True(AUTHProcessor.IsAUTHSupported(solution));
            SuccessArgs success;
            SPErrorArgs error;
            AUTHData data = new AUTHData { AUTHUserName = "rdcuser", AUTHUserPassword = "Wrong123" };
            // A wrong password is refused.
            AUTHProcessor.SignOn(data, solution, out success, out error);
            Assert.Null(success);
            Assert.Contains("refused", error.TxnStatusMessage);

            data.AUTHUserPassword = "Rdc12345";
            data.AUTHNewPassword = "Rdc67890";
            // The password is changed to Rdc67890. Signing on with it is expected to fill data's
            // logon token with a future expiry, and the next change restores Rdc12345.
            AUTHProcessor.ChangeRDCPassword(data, solution, out success, out error);
            Assert.NotNull(success);
            data.AUTHUserPassword = "Rdc67890";
            data.AUTHNewPassword = "Rdc12345";
            AUTHProcessor.SignOn(data, solution, out success, out error);
            Assert.NotNull(success);
            Assert.False(string.IsNullOrEmpty(data.AUTHLogonToken));
            Assert.True(DateTime.Parse(data.AUTHLogonTokenExpiresOn) > DateTime.Now);
            AUTHProcessor.ChangeRDCPassword(data, solution, out success, out error);
            Assert.NotNull(success);

            // The first sign-off returns status 0. A second sign-off with the same token is
            // answered Unknown token.
            AUTHProcessor.SignOff(data, solution, out success, out error);
            Assert.Equal("0", success.TxnStatusCode);
            AUTHProcessor.SignOff(data, solution, out success, out error);
            Assert.Null(success);
            Assert.Equal("Unknown token.", error.TxnStatusMessage);
        }

        [Fact]
        public void AuthValidationErrorsAreKeyedByTheirAUTHDataProperty()
        {
            PaymentSolution solution = TestSession.LogOn();
            // Each validation failure is keyed by the AUTHData property that caused it: an empty
            // user name on sign-on and an empty new password on change.
            SecurePaymentMessageValidationException signOn = Assert.Throws<SecurePaymentMessageValidationException>(() =>
                { SuccessArgs s; SPErrorArgs e; AUTHProcessor.SignOn(new AUTHData { AUTHUserName = "", AUTHUserPassword = "Rdc12345" }, solution, out s, out e); });
            Assert.Equal(new[] { "AUTHUserName" }, AUTHProcessor.CreateValidationDictionary(signOn.Result).Keys);
            SecurePaymentMessageValidationException change = Assert.Throws<SecurePaymentMessageValidationException>(() =>
                { SuccessArgs s; SPErrorArgs e; AUTHProcessor.ChangeRDCPassword(new AUTHData { AUTHUserName = "rdcuser", AUTHUserPassword = "Rdc12345", AUTHNewPassword = "" }, solution, out s, out e); });
            Assert.Equal(new[] { "AUTHNewPassword" }, AUTHProcessor.CreateValidationDictionary(change.Result).Keys);
        }

        [Fact]
        public void KeyRotationMovesStoredTransactionsToTheNewKey()
        {
            PaymentSolution solution = TestSession.LogOn();
            SuccessArgs success;
            SPErrorArgs error;
            // The stored sale must not contain the PAN in clear, and it records the key that
            // encrypted it. No key is expired before the rotation.
            CCPaymentProcessor.ProcessAuth(new CCPaymentData { PAN = "4111111111111111", Amt = 5m, Expiration = "1230", TransactionId = Guid.NewGuid().ToString("N").Substring(0, 12) },
                solution, out success, out error);
            Guid oldKey = success.EncryptionKey;
            Assert.DoesNotContain("4111111111111111", success.Transaction);
            Assert.Empty(DataRotationProcessor.GetExpiredEncryptionKeys(solution));

            // RotateKey lists the old key as expired. The same stored sale is then rotated three
            // ways: as a list, as a single string by ref, and as a DataSet column.
            SecurePayments.Framework.Security.DataRotator rotator = DataRotationProcessor.RotateKey(solution);
            Assert.Equal(new List<Guid> { oldKey }, DataRotationProcessor.GetExpiredEncryptionKeys(solution));
            List<string> rotated = DataRotationProcessor.RotateData(new List<string> { success.Transaction }, rotator);
            string single = success.Transaction;
            DataRotationProcessor.RotateData(ref single, rotator);
            DataSet set = new DataSet();
            set.Tables.Add("Stored").Columns.Add("Txn");
            set.Tables["Stored"].Rows.Add(success.Transaction);
            DataRotationProcessor.RotateData(set, "Stored", "Txn", rotator);

            // Once destroyed, the old key is no longer listed and the original text can no longer
            // be read. Each rotated copy must name the current key and still give back the PAN.
            DataRotationProcessor.DestroyKey(oldKey, solution);
            Assert.Empty(DataRotationProcessor.GetExpiredEncryptionKeys(solution));
            Assert.Throws<SecurePaymentEncryptionKeyExpiredException>(() => Deserialize(success.Transaction));
            foreach (string stored in new[] { rotated[0], single, (string)set.Tables["Stored"].Rows[0]["Txn"] })
            {
                ActionBase action = Deserialize(stored);
                Assert.Equal(solution.ApplicationSession.EncryptionKeyId, action.EncryptionKeyId);
                Assert.Equal("4111111111111111", ((CreditAuth)action).Request.TenderData.CardData.PAN);
            }
        }

        private static ActionBase Deserialize(string stored)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(stored);
            return ActionBase.Deserialize(document);
        }

        [Fact]
        public void IPCGroupPaintsItsCaption()
        {
            // Draws the group onto an 80x40 bitmap and expects a pixel darker than brightness 0.3
            // in the top-left 40x25 area, on a white background.
            using (IPCGroup group = new IPCGroup { Text = "Card", Size = new Size(80, 40), BackColor = Color.White })
            using (Bitmap bitmap = new Bitmap(80, 40))
            {
                group.DrawToBitmap(bitmap, new Rectangle(0, 0, 80, 40));
                bool dark = false;
                for (int x = 0; x < 40; x++)
                    for (int y = 0; y < 25; y++)
                        dark |= bitmap.GetPixel(x, y).GetBrightness() < 0.3;
                Assert.True(dark);
            }
        }
    }
}
