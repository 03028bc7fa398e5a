/*
 * Application entry point and shell window. Main runs a MainForm, and its constructor sets up
 * SetupControl with the application's identity and a list of transaction class/type pairs. The
 * constructor also wires SetupControl's configure-required and error events to prompts in the
 * status label. Only SetupControl's OnSuccess builds the tabs. It clears any existing tabs, then
 * calls each partial Add…Tab method with the same PaymentSolution. The order of those calls is the
 * order of the tabs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNor.AuthenticationAndSetup;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;

namespace QuavaNorExample
{
    /// <summary>
    /// Hosts SetupControl as an application would; once logged on, shows the payment solution's
    /// status and a tab per payment control (each added by its own MainForm part).
    /// </summary>
    public partial class MainForm : Form
    {
        private readonly SetupControl setup = new SetupControl();
        private readonly Label status = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public MainForm()
        {
            Text = "QuavaNor example";
            Width = 900;
            Height = 700;
            setup.ApplicationName = "QuavaNorExample";
            setup.ApplicationDefinition = new ApplicationDefinition("QuavaNorExample", "QuavaNor example", "", Application.ExecutablePath, false);
            // Each pair names a transaction class and a type within it, for example CREDIT with
            // AUTH and with RETURN.
            setup.Expectations = new List<TxnClassTypePair>
            {
                new TxnClassTypePair("CREDIT", "AUTH"), new TxnClassTypePair("CREDIT", "RETURN"),
                new TxnClassTypePair("PINDEBIT", "AUTH"), new TxnClassTypePair("ACH", "CHECK"),
                new TxnClassTypePair("ECK", "CHECK"), new TxnClassTypePair("SVA", "ACTIVATE"),
                new TxnClassTypePair("BANKCARD", "BATCHRELEASE"), new TxnClassTypePair("AUTH", "SIGNON")
            };
            setup.ShowControlPanel = true;
            setup.Dock = DockStyle.Left;
            setup.Width = 260;
            setup.OnSuccess += Setup_OnSuccess;
            setup.OnConfigureRequired += (sender, e) => status.Text = "Enter the IPPF socket id (e.g. 100001) and press OK.";
            setup.OnError += (sender, e) => status.Text = "Logon failed.";
            status.Text = "Enter a user name and password and press OK.";
            // The add order sets the layout: docking runs from the last added control back to the
            // first, so status spans the top, setup takes the left side below it, and tabs fills
            // the rest.
            Controls.Add(tabs);
            Controls.Add(setup);
            Controls.Add(status);
        }

        /// <summary>
        /// This can run again after a later logon; clearing the pages first stops the tabs from
        /// being added twice. The creditTransactions field is not cleared here.
        /// </summary>
        private void Setup_OnSuccess(object sender, EventArgs e)
        {
            PaymentSolution solution = setup.PaymentSolution;
            status.Text = "Logged on as " + solution.ApplicationSession.CurrentUser.Username + ". Status: " + solution.Status +
                ". Socket " + solution.ApplicationSession.Settings.IppfSocketId + " supports " + string.Join(", ", solution.SupportedTransactions);
            tabs.TabPages.Clear();
            // Tabs appear in call order, so Users is first and Stored value is last.
            AddUsersTab(tabs, solution);
            AddCreditTab(tabs, solution);
            AddSettlementTab(tabs, solution);
            AddDataSetupTab(tabs, solution);
            AddPinDebitTab(tabs, solution);
            AddAchTab(tabs, solution);
            AddEckTab(tabs, solution);
            AddStoredValueTab(tabs, solution);
        }

        partial void AddUsersTab(TabControl tabs, PaymentSolution solution);
        partial void AddCreditTab(TabControl tabs, PaymentSolution solution);
        partial void AddSettlementTab(TabControl tabs, PaymentSolution solution);
        partial void AddDataSetupTab(TabControl tabs, PaymentSolution solution);
        partial void AddPinDebitTab(TabControl tabs, PaymentSolution solution);
        partial void AddAchTab(TabControl tabs, PaymentSolution solution);
        partial void AddEckTab(TabControl tabs, PaymentSolution solution);
        partial void AddStoredValueTab(TabControl tabs, PaymentSolution solution);

        /// <summary>
        /// WinForms needs a single-threaded apartment on the UI thread for COM-based features such
        /// as the clipboard and common dialogs.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // This has to run before the first control is created, which is why it comes before
            // MainForm is constructed.
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
