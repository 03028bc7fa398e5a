// Stand-in for the SecurePayments SDK: the simulated host's answers to credit card messages and
// its ledger of what it approved, so follow-ups answer from what was sent before.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using SecurePayments.Schema.Messaging.Service.BankCard.BCPDom;
using SecurePayments.Schema.Messaging.Service.BankCard.Credit;

namespace SecurePayments.Framework
{
    internal partial class SimulatedHost
    {
        /// <summary>An approved auth, auth-only or return, and what happened to it since.</summary>
        internal class CreditEntry
        {
            public Guid Key;
            public string ProcTxnId;
            public string SocketTxnId;
            public string TxnType;
            public string ServiceId;
            public decimal Amt;
            public decimal Returned;
            public string Token;
            public bool Voided;
            public bool Captured;
            public bool Settled;
        }

        internal readonly List<CreditEntry> CreditLedger = new List<CreditEntry>();

        internal CreditResponse AnswerCredit(CreditActionBase action)
        {
            lock (Lock)
            {
                TxnData_TPasType txn = action.Txn;
                CreditResponse response = new CreditResponse();
                CreditEntry target = null;
                decimal amt = txn.Amt;
                if (action.ParentKey != Guid.Empty || !string.IsNullOrEmpty(txn.TargetTxnId))
                {
                    target = CreditLedger.FirstOrDefault(e => string.IsNullOrEmpty(txn.TargetTxnId) ? e.Key == action.ParentKey : e.ProcTxnId == txn.TargetTxnId || e.SocketTxnId == txn.TargetTxnId);
                    string refusal = FollowUpRefusal(action.TxnType, target, amt);
                    if (refusal != null)
                    {
                        response.ErrorRespData = new CreditErrorRespData { SocketTxnId = txn.SocketTxnId, ProcTxnId = target == null ? null : target.ProcTxnId };
                        Decline(action, refusal);
                        return response;
                    }
                    amt = Apply(action.TxnType, target, amt);
                }

                CardData card = action.Tender.CardData;
                CreditEntry entry = new CreditEntry
                {
                    Key = action.Key,
                    ProcTxnId = NewTxnId(),
                    SocketTxnId = txn.SocketTxnId,
                    TxnType = action.TxnType,
                    ServiceId = action.ServiceId,
                    Amt = amt,
                    Token = target != null ? target.Token : card == null || string.IsNullOrEmpty(card.PAN) ? action.Tender.CardDataToken : Tokenize(card.PAN)
                };
                if (action is CreditAuth || action is CreditAuthOnly || action is CreditReturn)
                    CreditLedger.Add(entry);

                response.SuccessRespData = new CreditSuccessRespData
                {
                    ProcTxnId = entry.ProcTxnId,
                    ApprovalCode = NewApprovalCode(entry.ProcTxnId),
                    Amt = amt,
                    CardDataToken = entry.Token
                };
                if (card != null && card.CVDataInd == CVDataInd.CVDATAPROVIDED)
                {
                    response.SuccessRespData.CVResultSpecified = true;
                    response.SuccessRespData.CVResult = Regex.IsMatch(card.CVData ?? "", @"^\d{3,4}$") ? CVResult.Match : CVResult.Invalid;
                }
                AVSData avs = action.Customer.AVSData;
                if (avs != null)
                {
                    AVSResult result = new AVSResult
                    {
                        AddrResult = string.IsNullOrEmpty(avs.Street) ? AddrResult.Address_not_included_not_checked : AddrResult.Match,
                        PostalCodeResult = string.IsNullOrEmpty(avs.PostalCode) ? PostalCodeResult.Address_data_not_included
                            : Regex.IsMatch(avs.PostalCode, @"^\d{5}(-\d{4})?$") ? PostalCodeResult.Match : PostalCodeResult.Bad_format
                    };
                    bool addr = result.AddrResult == AddrResult.Match, postal = result.PostalCodeResult == PostalCodeResult.Match;
                    result.ActualResult = addr && postal ? "Y" : addr ? "A" : postal ? "Z" : "N";
                    response.SuccessRespData.AVSResult = result;
                }
                Approve(action, null);
                return response;
            }
        }

        /// <summary>Why a follow-up of the target can't be done, or null when it can.</summary>
        private static string FollowUpRefusal(string txnType, CreditEntry target, decimal amt)
        {
            if (target == null)
                return "The original transaction was not found.";
            if (target.Voided)
                return "The original transaction has already been voided.";
            if (txnType == "AUTH" && (target.TxnType != "AUTHONLY" || target.Captured))
                return "The original transaction is not an open auth-only.";
            if (txnType == "RETURN" && amt > target.Amt - target.Returned)
                return "The amount exceeds what remains of the original transaction.";
            if ((txnType == "AUTH" || txnType == "REVAUTH") && amt > target.Amt)
                return "The amount exceeds what remains of the original transaction.";
            return null;
        }

        /// <summary>Records the follow-up on its target; the amount the host answers with.</summary>
        private static decimal Apply(string txnType, CreditEntry target, decimal amt)
        {
            switch (txnType)
            {
                case "VOID":
                    target.Voided = true;
                    return target.Amt;
                case "AUTH":
                    target.Captured = true;
                    return amt > 0 ? amt : target.Amt;
                case "RETURN":
                    target.Returned += amt;
                    return amt;
                case "REVAUTH":
                    return target.Amt -= amt;
                case "INCAUTH":
                    return target.Amt += amt;
            }
            return amt;
        }

        /// <summary>A token for the card number that keeps its last four digits.</summary>
        private static string Tokenize(string pan)
        {
            using (SHA256 sha = SHA256.Create())
            {
                string hash = BitConverter.ToString(sha.ComputeHash(Encoding.ASCII.GetBytes(pan))).Replace("-", "");
                return hash.Substring(0, 12) + pan.Substring(Math.Max(0, pan.Length - 4));
            }
        }
    }
}
