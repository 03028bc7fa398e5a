/*
 * Builds the credit card tab. OnSuccess does two things: it remembers the last approved AUTH or
 * AUTHONLY, and it appends every approved transaction to creditTransactions, which the settlement
 * tab reads. Every button goes through the local add helper. The helper blocks buttons whose text
 * ends in "last" until a sale or auth-only has been approved. It also turns a FormatException
 * thrown during a send into a prompt for the Return Amount box. Fresh requests set TransactionId
 * first, while follow-ups pass last.Transaction with a new id in their own arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.CreditCardProcessing;
using SecurePayments.Framework;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>Every transaction the credit tab completed, in order; the settlement tab settles them.</summary>
        private readonly List<string> creditTransactions = new List<string>();

        /// <summary>A "Credit card" tab: CCPaymentControl and buttons for its Send methods. Follow-ups use the tab's last approved sale or auth-only.</summary>
        partial void AddCreditTab(TabControl tabs, PaymentSolution solution)
        {
            CCPaymentControl control = new CCPaymentControl { PaymentSolution = solution, Dock = DockStyle.Fill, ShowReturnAmount = true };
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 140, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            // The whole SuccessArgs is kept, not only the transaction string, because Void last
            // has to know its TxnType.
            SuccessArgs last = null;
            Func<string> newId = () => Guid.NewGuid().ToString("N").Substring(0, 12);

            control.OnSuccess += (sender, e) =>
            {
                if (e.TxnType == "AUTH" || e.TxnType == "AUTHONLY")
                    last = e;
                // Added whatever its type, so returns and AVS-only results are also offered to the
                // settlement tab.
                creditTransactions.Add(e.Transaction);
                results.AppendText(e.TxnType + " approved: code " + e.ApprovalCode + ", ProcTxnId " + e.ProcTxnId + ", amount " + e.Amt +
                    ", CV " + e.CVResult + ", AVS " + e.AVSAddrResult + "/" + e.AVSPostalCodeResult + ", token " + e.OCDSData.Token + Environment.NewLine);
            };
            control.OnError += (sender, e) =>
            {
                string text = e.Error == ErrorArgs.ErrorType.Validation ? string.Join(" ", e.ValidationError.ConvertAll(v => v.RuleMessage))
                    : e.Error == ErrorArgs.ErrorType.Send ? string.Join(" ", e.SendError) : e.ServiceProviderError.TxnStatusMessage;
                results.AppendText(e.TxnType + " " + e.Error + " error: " + text + Environment.NewLine);
            };
            control.OnBatchOpenSuccess += (sender, e) => results.AppendText("Batch opened: " + e.BatchId + Environment.NewLine);

            Action<string, Action> add = (text, send) =>
            {
                Button button = new Button { Text = text, AutoSize = true };
                button.Click += (sender, e) =>
                {
                    // The guard depends on the button text: only labels ending exactly in "last"
                    // (ordinal, case-sensitive) need last, so renaming one of them drops its guard
                    // and a click could then dereference null.
                    if (last == null && text.EndsWith("last", StringComparison.Ordinal))
                        results.AppendText("No successful transaction yet." + Environment.NewLine);
                    else
                    {
                        // Return, reversal and incremental auth of the last one read the Return Amount box.
                        try { send(); }
                        catch (FormatException) { results.AppendText("Enter an amount in the Return Amount box." + Environment.NewLine); }
                    }
                };
                buttons.Controls.Add(button);
            };
            // Each fresh request gets its id through TransactionId just before its Send call.
            add("Sale", () => { control.TransactionId = newId(); control.SendAuth(); });
            add("Auth only", () => { control.TransactionId = newId(); control.SendAuthOnly(); });
            add("Return", () => { control.TransactionId = newId(); control.SendReturn(); });
            add("AVS only", () => { control.TransactionId = newId(); control.SendAvsOnly(); });
            // Batch open carries its id inside the payment data instead of TransactionId.
            add("Batch open", () => control.SendBatchOpen(new BatchOpenPaymentData { SocketTxnId = newId() }));
            add("New sale", () => control.ResetForNewSale());
            // Only "Auth only" and "Sale" approvals set last, so this capture works from whichever
            // of the two was approved most recently.
            add("Capture last", () => control.SendAuth(last.Transaction, new AuthFromAuthOnly { SocketTxnId = newId() }));
            add("Void last", () =>
            {
                // An auth-only is voided with its own call; a sale uses the plain void.
                if (last.TxnType == "AUTHONLY") control.SendVoidFromAuthOnly(last.Transaction, newId());
                else control.SendVoid(last.Transaction, newId());
            });
            add("Return last", () => control.SendReturn(last.Transaction, true, newId()));
            add("Reverse last", () => control.SendRevAuth(last.Transaction, newId()));
            add("Inc. auth last", () => control.SendIncAuth(last.Transaction, newId()));

            TabPage page = new TabPage("Credit card");
            page.Controls.Add(control);
            page.Controls.Add(buttons);
            page.Controls.Add(results);
            tabs.TabPages.Add(page);
        }
    }
}
