/*
 * Provides the shared test setup. The static constructor points SECUREPAYMENTS_HOME at a new temp
 * folder before any helper method runs. NewApplication gives each test an unused application name.
 * LogOn creates the admin user on an application and configures a socket, checked against the
 * pairs from Expectations. MessageBoxes lets tests call control actions that show modal boxes
 * without the test hanging. The assembly attribute makes the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using QuavaNor.AuthenticationAndSetup;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using Xunit;

// The stand-in's state, the logon's application name and the controls' results are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuavaNor.Tests
{
    /// <summary>Logs on to a new application whose state lives in a temp folder.</summary>
    public static class TestSession
    {
        /// <summary>
        /// Constants are copied into callers at compile time, so reading them does not run the
        /// static constructor, but calling any method does.
        /// </summary>
        public const string SocketId = "100001";
        public const string User = "admin";
        public const string Password = "Secret123";

        static TestSession()
        {
            // The GUID makes the folder new for each run.
            string folder = Path.Combine(Path.GetTempPath(), "quavanor-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("SECUREPAYMENTS_HOME", folder);
        }

        public static List<TxnClassTypePair> Expectations()
        {
            List<TxnClassTypePair> pairs = new List<TxnClassTypePair>();
            // Each entry is split at its slash into a class and a type, for example "SVA/ACTIVATE"
            // into SVA and ACTIVATE. Each call builds a new list.
            foreach (string pair in new[] { "CREDIT/AUTH", "CREDIT/RETURN", "PINDEBIT/AUTH", "ACH/CHECK", "ECK/CHECK", "RDC/CHECK", "SVA/ACTIVATE", "BANKCARD/BATCHRELEASE", "AUTH/SIGNON" })
                pairs.Add(new TxnClassTypePair(pair.Split('/')[0], pair.Split('/')[1]));
            return pairs;
        }

        public static ApplicationDefinition NewApplication()
        {
            // "Test" plus 32 hex digits, so every call gives a name no earlier test used.
            string name = "Test" + Guid.NewGuid().ToString("N");
            SetupProcessor.IsFirstUser(name);
            return new ApplicationDefinition(name, "", "", "", false);
        }

        /// <summary>A logged-on payment solution configured for the socket, by default 100001 (ReadyToTransact).</summary>
        public static PaymentSolution LogOn(ApplicationDefinition application = null, string socketId = SocketId)
        {
            int numDaysRotation, numDaysPassword;
            bool certReq;
            List<TxnClassTypePair> actual;
            // With no application given, a new one is made, so admin becomes its first user. The
            // password has nine characters, enough for the eight-character minimum.
            PaymentSolution solution = SetupProcessor.Logon(User, Password, application ?? NewApplication(), Expectations(), out numDaysRotation, out numDaysPassword, false);
            // The certificate flag and the actual transaction list are not used.
            SetupProcessor.ChangeIppfSocketId(socketId, Expectations(), solution, out certReq, out actual);
            return solution;
        }

        /// <summary>Runs the action, closing each message box it shows; returns the boxes' texts.</summary>
        public static List<string> MessageBoxes(Action action, DialogResult answer = DialogResult.OK)
        {
            List<string> texts = new List<string>();
            // A Windows Forms timer ticks through the thread's message loop. A modal box runs its
            // own loop, so ticks still fire while the action is blocked showing the box.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        // Only one modal form is handled per tick, and the break stops the scan
                        // there. A later box is closed on a later tick.
                        if (form.Modal)
                        {
                            List<string> parts = new List<string>();
                            Collect(form, parts);
                            texts.Add(string.Join("\n", parts));
                            // Setting DialogResult on a modal form closes it, which returns
                            // control to the blocked action.
                            form.DialogResult = answer;
                            break;
                        }
                    }
                };
                timer.Start();
                // The action runs on this thread. Leaving the using block disposes the timer, so
                // no box shown afterwards is answered. If no box appeared, the list is empty.
                action();
            }
            return texts;
        }

        /// <summary>The box's caption and the texts it holds (Mono's message box draws its text from a field).</summary>
        private static void Collect(Form form, List<string> parts)
        {
            // The caption comes first, then every private string field of the form. A null field
            // becomes an empty line when the parts are joined.
            parts.Add(form.Text);
            foreach (System.Reflection.FieldInfo field in form.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (field.FieldType == typeof(string))
                    parts.Add((string)field.GetValue(form));
        }
    }
}
