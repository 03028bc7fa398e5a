/*
 * Builds the ECK tab. It follows the same pattern as the ACH tab and also remembers the last
 * approved account validation. Buttons that start a request go through showing. That helper sets
 * the control's events view first, then a fresh TransactionId, and only then sends, so each
 * request runs with the view it needs. Follow-ups pass the remembered transaction with a request
 * object that carries its own SocketTxnId. "Check from validation" calls ECKProcessor directly and
 * reads the result from out parameters. Because of that, its result never reaches OnSuccess and
 * never updates the stored checks or lastCheck.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.ECKProcessing;
using SecurePayments.Framework;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>An "ECK" tab: ECKControl and buttons for its Send methods. Follow-ups use the tab's last approved account validation, check or batch; Batch sends the checks the tab stored.</summary>
        partial void AddEckTab(TabControl tabs, PaymentSolution solution)
        {
            TabPage page = new TabPage("ECK");
            // The events view starts at None; showing changes it per button, and a value it sets
            // stays until the next showing call.
            ECKControl control = new ECKControl { PaymentSolution = solution, Left = 10, Top = 70, ShowEventsInfo = EventsDataType.None };
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 160, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            // The approved checks since the last approved batch; this is the list handed to
            // SendBatch.
            List<string> stored = new List<string>();
            string lastAcctVal = null, lastCheck = null, lastBatch = null;
            Func<string> newId = () => Guid.NewGuid().ToString("N").Substring(0, 12);

            control.OnSuccess += (sender, e) =>
            {
                // Each TxnType updates at most one of the remembered values; CHECK also adds to
                // stored.
                if (e.TxnType == "ACCTVAL")
                    lastAcctVal = e.Transaction;
                if (e.TxnType == "CHECK")
                    stored.Add(lastCheck = e.Transaction);
                if (e.TxnType == "BATCH")
                {
                    lastBatch = e.Transaction;
                    // Cleared only on an approved batch, so after a batch error the same checks
                    // are still there to resend.
                    stored.Clear();
                }
                results.AppendText(e.TxnType + " approved: code " + e.ApprovalCode + ", ProcTxnId " + e.ProcTxnId + ", amount " + e.Amt + ", status " + e.TxnStatusMessage + Environment.NewLine);
            };
            control.OnError += (sender, e) =>
            {
                // Validation errors join the rule messages, send errors join the send strings, and
                // any other type shows the provider's status message.
                string text = e.Error == ErrorArgs.ErrorType.Validation ? string.Join(" ", e.ValidationError.ConvertAll(v => v.RuleMessage))
                    : e.Error == ErrorArgs.ErrorType.Send ? string.Join(" ", e.SendError) : e.ServiceProviderError.TxnStatusMessage;
                results.AppendText(e.TxnType + " " + e.Error + " error: " + text + Environment.NewLine);
            };

            Action<string, Func<string>, Action<string>> followUp = (text, last, send) =>
                AddButton(buttons, text, () => { if (last() == null) results.AppendText("Nothing for " + text.ToLower() + " yet." + Environment.NewLine); else send(last()); });
            // Order matters here: the view and the id are set before send runs, so the request
            // goes out with both in place.
            Action<EventsDataType, Action> showing = (view, send) => { control.ShowEventsInfo = view; control.TransactionId = newId(); send(); };
            AddButton(buttons, "Account validation", () => showing(EventsDataType.None, control.SendAcctVal));
            AddButton(buttons, "Check", () => showing(EventsDataType.None, control.SendCheck));
            followUp("Check from validation", () => lastAcctVal, t =>
            {
                SuccessArgs success;
                SPErrorArgs errors;
                // The outcome comes back only through success and errors, not through the
                // control's events.
                ECKProcessor.ProcessCheck(t, new ECKCheckFromAcctVal { SocketTxnId = newId() }, solution, out success, out errors);
                // When success is null, the message is read from errors.
                results.AppendText(success != null ? "CHECK from ACCTVAL approved: ProcTxnId " + success.ProcTxnId + Environment.NewLine : "CHECK from ACCTVAL error: " + errors.TxnStatusMessage + Environment.NewLine);
            });
            followUp("Void", () => lastCheck, t => control.SendVoid(t, new ECKVoidDiff { SocketTxnId = newId() }));
            // Same as Void, except that the diff carries an Amount of 1.00; the plain Void leaves
            // Amount unset.
            followUp("Void 1.00", () => lastCheck, t => control.SendVoid(t, new ECKVoidDiff { SocketTxnId = newId(), Amount = 1m }));
            followUp("Reversal", () => lastCheck, t => control.SendReversal(t, new ECKReversalFromCheck { SocketTxnId = newId() }));
            // The follow-ups other than Batch don't call showing, so they run with whatever events
            // view the last showing call set.
            followUp("Query", () => lastCheck, t => control.SendQueryTxn(t, new ECKQueryDiff { SocketTxnId = newId() }));
            AddButton(buttons, "Query dates", () => showing(EventsDataType.ShowDateOnly, control.SendQueryTxns));
            AddButton(buttons, "Events", () => showing(EventsDataType.ShowDateAndId, control.SendEvents));
            // The empty string only marks "checks are stored"; the list itself is what gets sent.
            followUp("Batch", () => stored.Count == 0 ? null : "", t => showing(EventsDataType.None, () => control.SendBatch(stored)));
            followUp("Void batch", () => lastBatch, t => control.SendVoidBatch(t, new ECKVoidBatchFromBatch { SocketTxnId = newId() }));
            followUp("Query batch", () => lastBatch, t => control.SendQueryBatch(t, new ECKQueryBatchFromBatch { SocketTxnId = newId() }));
            page.Controls.AddRange(new Control[] { control, buttons, results });
            tabs.TabPages.Add(page);
        }
    }
}
