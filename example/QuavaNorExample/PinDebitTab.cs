/*
 * Builds the PIN debit tab. Only approved purchases (AUTH) become last, and three follow-up
 * buttons read last. Each of them calls lastOrNote instead of sending when no purchase has been
 * approved. Return last reads the control's Return Amount box itself and passes the amount in
 * PinDebitReturnFromAuth. Reload last hands last's transaction back to the control. Approvals,
 * errors and batch openings are appended to the results box.
 */
using System;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.PINDEBITProcessing;
using SecurePayments.Framework;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>A "PIN debit" tab: PINDEBITControl and buttons for its Send methods. Follow-ups use the tab's last approved purchase.</summary>
        partial void AddPinDebitTab(TabControl tabs, PaymentSolution solution)
        {
            PINDEBITControl control = new PINDEBITControl { PaymentSolution = solution, Dock = DockStyle.Fill, ShowReturnAmount = true };
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 140, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            // The whole SuccessArgs of the last approved purchase; returns and balance inquiries
            // are shown but never stored here.
            SuccessArgs last = null;
            Func<string> newId = () => Guid.NewGuid().ToString("N").Substring(0, 12);

            control.OnSuccess += (sender, e) =>
            {
                if (e.TxnType == "AUTH")
                    last = e;
                results.AppendText(e.TxnType + " approved: code " + e.ApprovalCode + ", ProcTxnId " + e.ProcTxnId + ", amount " + e.Amt + Environment.NewLine);
            };
            control.OnError += (sender, e) =>
            {
                string text = e.Error == ErrorArgs.ErrorType.Validation ? string.Join(" ", e.ValidationError.ConvertAll(v => v.RuleMessage))
                    : e.Error == ErrorArgs.ErrorType.Send ? string.Join(" ", e.SendError) : e.ServiceProviderError.TxnStatusMessage;
                // Validation errors join the rule messages, send errors join the send strings, and
                // any other type shows the provider's status message.
                results.AppendText(e.TxnType + " " + e.Error + " error: " + text + Environment.NewLine);
            };
            control.OnBatchOpenSuccess += (sender, e) => results.AppendText("Batch opened: " + e.BatchId + Environment.NewLine);

            // Follow-ups of the last purchase; a return of it takes the Return Amount box (empty: all of it).
            MethodInvoker lastOrNote = () => results.AppendText("No approved purchase yet." + Environment.NewLine);
            // Fresh requests set a new TransactionId before each Send call.
            AddButton(buttons, "Purchase", () => { control.TransactionId = newId(); control.SendAuth(); });
            AddButton(buttons, "Return", () => { control.TransactionId = newId(); control.SendReturn(); });
            AddButton(buttons, "Balance inquiry", () => { control.TransactionId = newId(); control.SendBalInq(); });
            // Batch open carries its id in the payment data rather than TransactionId.
            AddButton(buttons, "Batch open", () => control.SendBatchOpen(new BatchOpenPaymentData { SocketTxnId = newId() }));
            AddButton(buttons, "Return last", () =>
            {
                decimal amt;
                // The Currency style accepts a currency symbol, thousands separators and
                // parentheses in the current culture, so "$1,250.00" gives 1250 where $ is the
                // symbol. Text that fails to parse, empty text included, leaves amt at 0.
                decimal.TryParse(control.returnAmt.Text, System.Globalization.NumberStyles.Currency, null, out amt);
                // The amount is parsed before the null check, so with no purchase it is read and
                // then not used.
                if (last == null) lastOrNote();
                else control.SendReturn(last.Transaction, new PinDebitReturnFromAuth { SocketTxnId = newId(), Amt = amt });
            });
            AddButton(buttons, "Reverse last", () =>
            {
                if (last == null) lastOrNote();
                else control.SendReversal(last.Transaction, new PinDebitReversalFromAuth { SocketTxnId = newId() });
            });
            AddButton(buttons, "Reload last", () =>
            {
                if (last == null) lastOrNote();
                else control.SetTransaction(last.Transaction);
            });

            TabPage page = new TabPage("PIN debit");
            page.Controls.Add(control);
            page.Controls.Add(buttons);
            page.Controls.Add(results);
            tabs.TabPages.Add(page);
        }
    }
}
