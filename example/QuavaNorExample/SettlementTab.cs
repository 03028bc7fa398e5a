/*
 * Builds the settlement tab on top of creditTransactions, the list the credit tab fills. "Load
 * credit transactions" copies that list into the control's TransactionsToSettle. "Settle" sends
 * the loaded set under a fresh id. When the settlement succeeds with a SocketTxnId, the settled
 * entries are removed from the shared list. "Batch release" calls CCSettlementProcessor directly
 * for the Retail industry type and appends each response's status and totals. Any exception it
 * throws is caught and shown in the results box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuavaNor.TransactionProcessing.CreditCardProcessing;
using SecurePayments.Framework;
using SecurePayments.Framework.Messaging.Service.BCP.BankCard;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>A "Settlement" tab: CCSettlementControl settling what the credit tab stored, and a batch release.</summary>
        partial void AddSettlementTab(TabControl tabs, PaymentSolution solution)
        {
            CCSettlementControl control = new CCSettlementControl { PaymentSolution = solution, Dock = DockStyle.Fill };
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 35 };
            control.OnSuccess += (sender, e) =>
            {
                // A null event argument is treated as a batch release; otherwise the settlement's
                // status and sales amount are shown.
                results.AppendText(e == null ? "Batch released." + Environment.NewLine
                    : "Settlement " + e.TxnStatusCode + ": " + e.TxnStatusMessage + " Sales " + e.Amt + Environment.NewLine);
                // What a batch settled is not loaded again.
                if (e != null && e.SocketTxnId != null)
                    creditTransactions.RemoveAll(control.TransactionsToSettle.Contains);
            };

            Button refresh = new Button { Text = "Load credit transactions", AutoSize = true };
            // A copy is loaded, so credit transactions approved afterwards don't change a set that
            // is already loaded.
            refresh.Click += (sender, e) => control.TransactionsToSettle = new List<string>(creditTransactions);
            Button settle = new Button { Text = "Settle", AutoSize = true };
            settle.Click += (sender, e) =>
            {
                // The first 12 of the 32 hex digits of an "N"-format GUID serve as the
                // settlement's id.
                control.TransactionId = Guid.NewGuid().ToString("N").Substring(0, 12);
                control.SettleTransactions();
            };
            Button release = new Button { Text = "Batch release", AutoSize = true };
            release.Click += (sender, e) =>
            {
                try
                {
                    // Responses without SuccessResponseData show only their status message; the
                    // rest add sales, returns and net amounts from the batch summary.
                    foreach (BankCardSettlementResponse response in CCSettlementProcessor.SettleTransactionsWithBatchRelease(solution, Guid.NewGuid().ToString("N").Substring(0, 12), IndustryType.Retail, ""))
                        results.AppendText(response.StatusMsg + (response.SuccessResponseData == null ? "" : " Sales " + response.SuccessResponseData.BatchSummaryData.BatchTotals.TotalSales.NetAmt +
                            ", returns " + response.SuccessResponseData.BatchSummaryData.BatchTotals.TotalReturns.NetAmt + ", net " + response.SuccessResponseData.BatchSummaryData.NetAmt) + Environment.NewLine);
                }
                catch (Exception ex)
                {
                    // Only the exception's message is shown, and the tab stays usable.
                    results.AppendText(ex.Message + Environment.NewLine);
                }
            };
            buttons.Controls.AddRange(new Control[] { refresh, settle, release });

            TabPage page = new TabPage("Settlement");
            page.Controls.Add(control);
            page.Controls.Add(buttons);
            page.Controls.Add(results);
            tabs.TabPages.Add(page);
        }
    }
}
