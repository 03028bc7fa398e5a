// Stand-in for the SecurePayments SDK: the simulated host's answers to PIN debit messages. It keeps
// a balance per card account: an auth within the balance is approved and deducted, a return
// credits it, a reversal restores its auth once, a balance inquiry answers it.
using System;
using System.Collections.Generic;
using System.Linq;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;
using SecurePayments.Schema.Messaging.Service.BankCard.PinDebit;

namespace SecurePayments.Framework
{
    internal partial class SimulatedHost
    {
        /// <summary>The balance a card account holds before its first transaction.</summary>
        internal const decimal OpeningDebitBalance = 500m;

        /// <summary>The balance of each card account, by its token.</summary>
        internal readonly Dictionary<string, decimal> DebitBalances = new Dictionary<string, decimal>();

        /// <summary>The approved PIN debit auths and returns; Voided marks a reversed auth.</summary>
        internal readonly List<CreditEntry> PinDebitLedger = new List<CreditEntry>();

        internal PinDebitResponse AnswerPinDebit(PinDebitActionBase action)
        {
            lock (Lock)
            {
                PinDebitTxnData txn = action.Txn;
                PinDebitResponse response = new PinDebitResponse();
                CreditEntry target = null;
                bool followUp = action.ParentKey != Guid.Empty || !string.IsNullOrEmpty(txn.TargetTxnId);
                if (followUp)
                    target = PinDebitLedger.FirstOrDefault(e => string.IsNullOrEmpty(txn.TargetTxnId) ? e.Key == action.ParentKey : e.ProcTxnId == txn.TargetTxnId || e.SocketTxnId == txn.TargetTxnId);
                string account = target != null ? target.Token
                    : action.Tender.CardData == null || string.IsNullOrEmpty(action.Tender.CardData.PAN) ? action.Tender.CardDataToken : Tokenize(action.Tender.CardData.PAN);
                decimal balance;
                if (account == null || !DebitBalances.TryGetValue(account, out balance))
                    balance = OpeningDebitBalance;
                decimal amt = txn.Amt;

                string refusal = followUp && target == null ? "The original transaction was not found."
                    : target != null && target.Voided ? "The original transaction has already been reversed."
                    : action.TxnType == "AUTH" && amt > balance ? "Declined: insufficient funds."
                    : action.TxnType == "RETURN" && target != null && amt > target.Amt - target.Returned ? "The amount exceeds what remains of the original transaction." : null;
                if (refusal != null)
                {
                    response.ErrorRespData = new CreditErrorRespData { SocketTxnId = txn.SocketTxnId, ProcTxnId = target == null ? null : target.ProcTxnId };
                    Decline(action, refusal);
                    return response;
                }

                switch (action.TxnType)
                {
                    case "AUTH":
                        balance -= amt;
                        break;
                    case "RETURN":
                        balance += amt;
                        if (target != null)
                            target.Returned += amt;
                        break;
                    case "REVERSAL":
                        target.Voided = true;
                        amt = target.Amt - target.Returned;
                        balance += amt;
                        break;
                    case "BALINQ":
                        amt = balance;
                        break;
                }
                if (account != null)
                    DebitBalances[account] = balance;

                CreditEntry entry = new CreditEntry { Key = action.Key, ProcTxnId = NewTxnId(), SocketTxnId = txn.SocketTxnId, TxnType = action.TxnType, ServiceId = action.ServiceId, Amt = amt, Token = account };
                if (action is PinDebitAuth || action is PinDebitReturn)
                    PinDebitLedger.Add(entry);
                response.SuccessRespData = new PinDebitSuccessRespData { ProcTxnId = entry.ProcTxnId, ApprovalCode = NewApprovalCode(entry.ProcTxnId), Amt = amt, CardDataToken = account };
                Approve(action, null);
                return response;
            }
        }
    }
}
