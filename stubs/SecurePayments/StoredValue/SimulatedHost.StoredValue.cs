// Stand-in for the SecurePayments SDK: the simulated host's stored-value cards. It keeps each
// card's balance and state, and what it approved (by retrieval reference) so that a void or
// reversal can undo it once and a batch can total what is open.
using System;
using System.Collections.Generic;
using System.Linq;
using SecurePayments.Schema.Messaging.Service.StoredValue;
using SecurePayments.Schema.Messaging.Service.StoredValue.SVADom;

namespace SecurePayments.Framework
{
    internal partial class SimulatedHost
    {
        private class StoredValueCard
        {
            public decimal Balance;
            public bool Closed;
        }

        /// <summary>An approved transaction that moved value: its signed amount and how to undo it.</summary>
        private class StoredValueEntry
        {
            public StoredValueCard Card;
            public decimal Amt;
            public decimal Net;
            public Action Undo;
            public bool Undone;
            public bool Batched;
        }

        private readonly Dictionary<string, StoredValueCard> _storedValueCards = new Dictionary<string, StoredValueCard>();
        private readonly Dictionary<string, StoredValueEntry> _storedValueEntries = new Dictionary<string, StoredValueEntry>();

        internal void AnswerStoredValue(SVAAction action)
        {
            lock (Lock)
            {
                TxnData txn = action.Txn;
                ConsumerId consumer = action.Tender.ConsumerIds == null ? null : action.Tender.ConsumerIds.FirstOrDefault();
                StoredValueCard card = FindCard(consumer);
                StoredValueEntry entry = new StoredValueEntry { Card = card };
                StoredValueEntry original = null;
                if (txn.LastRetrievalRefNum != null)
                    _storedValueEntries.TryGetValue(txn.LastRetrievalRefNum, out original);
                int count = 0;
                string decline = null;
                bool active = card != null && !card.Closed;
                bool namesCard = action.TxnType != "VOID" && action.TxnType != "REVERSAL" && action.TxnType != "BATCH";

                if (namesCard && string.IsNullOrEmpty(consumer == null ? null : consumer.CardNumber))
                    decline = "The request names no card.";
                else if (action.TxnType == "ACTIVATE")
                {
                    if (active)
                        decline = "The card is already active.";
                    else
                    {
                        card = entry.Card = _storedValueCards[consumer.CardNumber] = new StoredValueCard { Balance = txn.Amt };
                        entry.Amt = entry.Net = txn.Amt;
                        entry.Undo = () => { card.Closed = true; card.Balance = 0; };
                    }
                }
                else if (namesCard && !active)
                    decline = "The card is not active.";
                else if (action.TxnType == "REDEEM")
                {
                    if (txn.Amt > card.Balance)
                        decline = "The amount exceeds the card's balance of " + card.Balance.ToString("0.00") + ".";
                    else
                    {
                        card.Balance -= txn.Amt;
                        entry.Amt = txn.Amt;
                        entry.Net = -txn.Amt;
                        entry.Undo = () => card.Balance += entry.Amt;
                    }
                }
                else if (action.TxnType == "RELOAD")
                {
                    card.Balance += txn.Amt;
                    entry.Amt = entry.Net = txn.Amt;
                    entry.Undo = () => card.Balance -= entry.Amt;
                }
                else if (action.TxnType == "BALINQ")
                    entry.Amt = card.Balance;
                else if (action.TxnType == "BALTXFR")
                {
                    StoredValueCard from = FindCard(action.Tender.TransferFromConsumerId);
                    if (from == null || from.Closed || from == card)
                        decline = "The card to transfer from is not another active card.";
                    else
                    {
                        entry.Amt = from.Balance;
                        card.Balance += entry.Amt;
                        from.Balance = 0;
                        entry.Undo = () => { from.Balance += entry.Amt; card.Balance -= entry.Amt; };
                    }
                }
                else if (action.TxnType == "DEACTIVATE")
                {
                    entry.Amt = card.Balance;
                    entry.Net = -card.Balance;
                    card.Balance = 0;
                    card.Closed = true;
                    entry.Undo = () => { card.Closed = false; card.Balance = entry.Amt; };
                }
                else if (action.TxnType == "VOID" || action.TxnType == "REVERSAL")
                {
                    if (original == null || original.Undone)
                        decline = "The original transaction is unknown or already voided or reversed.";
                    else
                    {
                        original.Undo();
                        original.Undone = true;
                        entry.Card = original.Card;
                        entry.Amt = original.Amt;
                    }
                }
                else if (action.TxnType == "BATCH")
                {
                    List<StoredValueEntry> open = _storedValueEntries.Values.Where(e => !e.Batched && !e.Undone).ToList();
                    open.ForEach(e => e.Batched = true);
                    count = open.Count;
                    entry.Amt = open.Sum(e => e.Net);
                }

                string id = NewTxnId();
                action.Response = new SVAResponse();
                if (decline != null)
                {
                    action.Response.ErrorRespData = new ErrorRespData { SocketTxnId = txn.SocketTxnId, ProcTxnId = id };
                    Decline(action, decline);
                    return;
                }
                if (entry.Undo != null)
                    _storedValueEntries[id] = entry;
                decimal balance = entry.Card == null ? 0 : entry.Card.Balance;
                action.Response.SuccessRespData = new SuccessRespData { Amt = entry.Amt, Balance = balance, ApprovalCode = NewApprovalCode(id), ProcTxnId = id, RetrievalRefNum = id };
                Approve(action, action.TxnType == "BATCH" ? "Approved: " + count + " transactions, net " + entry.Amt.ToString("0.00") + "." : "Approved. Balance " + balance.ToString("0.00") + ".");
            }
        }

        private StoredValueCard FindCard(ConsumerId consumer)
        {
            StoredValueCard card = null;
            if (consumer != null && consumer.CardNumber != null)
                _storedValueCards.TryGetValue(consumer.CardNumber, out card);
            return card;
        }
    }
}
