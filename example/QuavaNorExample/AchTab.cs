/*
 * Builds the ACH tab around three pieces of closure state that the buttons and the event handlers
 * share: the stored approved checks, the last approved check and the last approved batch.
 * OnSuccess is the only place that state changes, and the buttons read it when they are clicked.
 * Buttons that start a new request give the control a fresh TransactionId before calling its Send
 * method. Follow-up buttons pass the remembered transaction together with a new id. An approved
 * batch empties the stored list, so the next Batch holds only checks approved after it. Results
 * and errors are appended to the read-only box at the bottom.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.ACHProcessing;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>An "ACH" tab: ACHControl and buttons for its Send methods. Follow-ups use the tab's last approved check or batch; Batch sends the checks the tab stored.</summary>
        partial void AddAchTab(TabControl tabs, PaymentSolution solution)
        {
            TabPage page = new TabPage("ACH");
            ACHControl control = new ACHControl { PaymentSolution = solution, Left = 10, Top = 70 };
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 160, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            // The approved CHECK transactions since the last approved batch; this exact list is
            // what SendBatch receives.
            List<string> stored = new List<string>();
            string lastCheck = null, lastBatch = null;
            // A "N"-format GUID is 32 hex digits without hyphens; keeping the first 12 gives each
            // click a new 12-character id.
            Func<string> newId = () => Guid.NewGuid().ToString("N").Substring(0, 12);
            // The name, address and phone boxes bind to the objects the host hands in, once the control has loaded.
            control.Load += (sender, e) => { control.CustomerName = new Name(); control.Address = new Address(); control.ContactInfo = new ContactInfo(); };

            control.OnSuccess += (sender, e) =>
            {
                // One assignment both updates lastCheck and stores the check for the next batch.
                if (e.TxnType == "CHECK")
                    stored.Add(lastCheck = e.Transaction);
                if (e.TxnType == "BATCH")
                {
                    lastBatch = e.Transaction;
                    // The list is cleared only on an approved batch, because OnError never touches
                    // it; after a failed batch the same checks are still there for a retry.
                    stored.Clear();
                }
                results.AppendText(e.TxnType + " approved: ProcTxnId " + e.ProcTxnId + ", amount " + e.Amt + ", status " + e.TxnStatusMessage + Environment.NewLine);
            };
            control.OnError += (sender, e) =>
            {
                // Validation errors join every rule message and send errors join the send error
                // strings; any other error type shows the service provider's status message.
                string text = e.Error == ErrorArgs.ErrorType.Validation ? string.Join(" ", e.ValidationError.ConvertAll(v => v.RuleMessage))
                    : e.Error == ErrorArgs.ErrorType.Send ? string.Join(" ", e.SendError) : e.ServiceProviderError.TxnStatusMessage;
                results.AppendText(e.TxnType + " " + e.Error + " error: " + text + Environment.NewLine);
            };

            // The source delegate is read at click time, not when the button is built, so it
            // always sees the latest value; a null source prints a note such as "Nothing for void
            // yet." instead of sending.
            Action<string, Func<string>, Action<string>> followUp = (text, last, send) =>
                AddButton(buttons, text, () => { if (last() == null) results.AppendText("Nothing for " + text.ToLower() + " yet." + Environment.NewLine); else send(last()); });
            AddButton(buttons, "Account validation", () => { control.TransactionId = newId(); control.SendAcctVal(); });
            AddButton(buttons, "Check", () => { control.TransactionId = newId(); control.SendCheck(); });
            followUp("Void", () => lastCheck, t => control.SendVoid(t, newId()));
            followUp("Reversal", () => lastCheck, t => control.SendReversal(t, newId()));
            followUp("Query", () => lastCheck, t => control.SendQueryTxn(t, newId()));
            AddButton(buttons, "Query today", () => { control.TransactionId = newId(); control.SendQueryTxns(); });
            AddButton(buttons, "Events today", () => { control.TransactionId = newId(); control.SendEvents(); });
            // The empty string only stands for "there are checks to send" so that followUp lets
            // the click through; the string itself is ignored and the stored list is sent.
            followUp("Batch", () => stored.Count == 0 ? null : "", t => { control.TransactionId = newId(); control.SendBatch(stored); });
            followUp("Void batch", () => lastBatch, t => control.SendVoidBatch(t, newId()));
            followUp("Reverse batch", () => lastBatch, t => control.SendRevBatch(t, newId()));
            AddButton(buttons, "Show labels", () => control.UpdateDataRules("ACCTVAL"));
            page.Controls.AddRange(new Control[] { control, buttons, results });
            tabs.TabPages.Add(page);
        }
    }
}
