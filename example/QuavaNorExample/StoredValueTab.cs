/*
 * Builds the stored value tab. Every successful transaction is appended to done, and each
 * follow-up asks Last for the most recent transaction of the types it can follow. Follow-up
 * requests take the amount and account numbers from the control. Each request also gets a fresh
 * manual card-number entry and a new time-based id. Activate, Balance inquiry and Batch set the
 * control's TransactionId instead and send from the control's own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.TransactionProcessing.SVAProcessing;
using SecurePayments.Framework;
using SecurePayments.Schema.Messaging.Service.StoredValue.SVADom;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>
        /// Stored value: the card (keyed manually) and amount in SVAControl; a follow-up works from
        /// the tab's last successful transaction of a kind it can follow.
        /// </summary>
        partial void AddStoredValueTab(TabControl tabs, PaymentSolution solution)
        {
            TabPage page = new TabPage("Stored value");
            // Manual is a local function, so every call builds a new list; the control and each
            // request get separate instances.
            List<ConsumerDataInfo> Manual() => new List<ConsumerDataInfo> { new ConsumerDataInfo(EntryCode.Manual, IdType.CardNumber, "") };
            SVAControl control = new SVAControl { PaymentSolution = solution, ConsumerDataInfoList = Manual(), Left = 10, Top = 70 };
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 160, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            // Holds every success of this tab since it was built, in order; nothing removes
            // entries.
            List<SuccessArgs> done = new List<SuccessArgs>();
            control.OnSuccess += (sender, e) =>
            {
                done.Add(e);
                // "0.00" always shows two decimals, e.g. an amount of 5 prints as "5.00".
                results.AppendText(e.TxnType + " " + e.SocketTxnId + ": " + e.TxnStatusMessage + " Amount " + e.Amt.ToString("0.00") + Environment.NewLine);
            };
            // Validation errors join the rule messages, send errors join the send strings, and any
            // other type shows the provider's status message.
            control.OnError += (sender, e) => results.AppendText(e.TxnType + " failed: " + (e.Error == ErrorArgs.ErrorType.Validation ? string.Join(" ", e.ValidationError.Select(v => v.RuleMessage))
                : e.Error == ErrorArgs.ErrorType.Send ? string.Join(" ", e.SendError) : e.ServiceProviderError.TxnStatusMessage) + Environment.NewLine);
            // Filters done to the given types and takes the transaction of the latest match, or
            // null if none; the order of types doesn't matter, so after ACTIVATE then REDEEM,
            // Last("REDEEM", "ACTIVATE") returns the REDEEM.
            string Last(params string[] types) => done.Where(d => types.Contains(d.TxnType)).Select(d => d.Transaction).LastOrDefault();
            // "SVA" plus the time of day to the millisecond, e.g. 14:03:07.250 gives
            // "SVA140307250"; two calls in the same millisecond, or at the same time on different
            // days, give the same id.
            string NewId() => "SVA" + DateTime.Now.ToString("HHmmssfff");

            AddButton(buttons, "Activate", () => { control.TransactionId = NewId(); control.SendActivate(); });
            AddButton(buttons, "Redeem", () => control.SendRedeem(Last("ACTIVATE"), new SVARedeemFromActivate { Amt = control.Amount, TransactionId = NewId(), AcctNumber = control.AccountNumber, ConsumerDataInfo = Manual() }));
            // Reload can follow either an activation or a balance inquiry, whichever came last.
            AddButton(buttons, "Reload", () => control.SendReload(Last("ACTIVATE", "BALINQ"), new SVAReload { TransactionId = NewId(), AcctNumber = control.AccountNumber, ConsumerDataInfo = Manual() }));
            AddButton(buttons, "Balance inquiry", () => { control.TransactionId = NewId(); control.SendBalInq(); });
            AddButton(buttons, "Balance transfer", () => control.SendBalTxfr(Last("ACTIVATE"), new SVABalTxfrFromActivate { TransactionId = NewId(), AcctNumber = control.AccountNumber, TransferFromAcctNumber = control.BalanceTransferFromAccount, ConsumerDataInfo = Manual() }));
            AddButton(buttons, "Void", () => control.SendVoid(Last("REDEEM", "ACTIVATE"), new SVAVoidFromRedeemOrActivate { Amt = control.Amount, TransactionId = NewId(), AcctNumber = control.AccountNumber, ConsumerDataInfo = Manual() }));
            // Reversal follows the latest of four types, so after a RELOAD it reverses that
            // reload, not an earlier activation.
            AddButton(buttons, "Reversal", () => control.SendReversal(Last("ACTIVATE", "DEACTIVATE", "REDEEM", "RELOAD"), new SVAReversal { TransactionId = NewId() }));
            AddButton(buttons, "Deactivate", () => control.SendDeactivate(Last("ACTIVATE"), new SVADeactivateFromActivate { TransactionId = NewId(), AcctNumber = control.AccountNumber, ConsumerDataInfo = Manual() }));
            AddButton(buttons, "Batch", () => { control.TransactionId = NewId(); control.SendBatch(); });
            page.Controls.AddRange(new Control[] { control, results, buttons });
            tabs.TabPages.Add(page);
        }
    }
}
