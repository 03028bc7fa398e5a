// Stand-in for the SecurePayments SDK: the simulated host's ledger of electronic checks. It takes
// account validations and checks (a routing number must pass the ABA check digit), finds the
// target of voids, reversals and queries, sums batches and answers searches from what it took.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

namespace SecurePayments.Framework
{
    internal partial class SimulatedHost
    {
        internal const string Voided = "VOIDED";
        internal const string Reversed = "REVERSED";

        private readonly List<CheckRecord> _checks = new List<CheckRecord>();

        /// <summary>Nine digits whose weighted sum (3, 7, 1 repeated) is a multiple of ten.</summary>
        internal static bool IsRoutingNumber(string routingNumber)
        {
            if (routingNumber == null || !Regex.IsMatch(routingNumber, "^[0-9]{9}$"))
                return false;
            int[] weights = { 3, 7, 1, 3, 7, 1, 3, 7, 1 };
            return routingNumber.Select((c, i) => (c - '0') * weights[i]).Sum() % 10 == 0;
        }

        /// <summary>An account validation or check: approved with a new id when the routing number is good.</summary>
        internal CheckResponse TakeCheck(ActionBase action, string routingNumber, string accountNumber, string socketTxnId, decimal amt)
        {
            if (!IsRoutingNumber(routingNumber))
                return Refuse(action, socketTxnId, "Invalid routing number " + routingNumber + ".");
            CheckResponse response = Record(action, socketTxnId, amt, "APPROVED");
            response.SuccessRespData.ApprovalCode = NewApprovalCode(response.SuccessRespData.ProcTxnId);
            response.SuccessRespData.CheckToken = Convert.ToBase64String(System.Security.Cryptography.SHA1.Create()
                .ComputeHash(System.Text.Encoding.UTF8.GetBytes(routingNumber + ":" + accountNumber))).Substring(0, 16);
            return response;
        }

        /// <summary>
        /// A void or reversal of a check or batch: the target takes the new state, or, for an amount
        /// below what is left of it, that much less; unknown or already voided targets are refused.
        /// </summary>
        internal CheckResponse Cancel(ActionBase action, string targetTxnId, string socketTxnId, string state, decimal? amt)
        {
            lock (Lock)
            {
                CheckRecord target = FindCheck(action.TxnClass, targetTxnId);
                if (target == null)
                    return Refuse(action, socketTxnId, "Transaction " + targetTxnId + " not found.");
                if (target.TxnState == Voided || target.TxnState == Reversed)
                    return Refuse(action, socketTxnId, "Transaction " + targetTxnId + " is already " + target.TxnState.ToLowerInvariant() + ".");
                decimal amount = amt.HasValue && amt.Value > 0 && amt.Value < target.Amt ? amt.Value : target.Amt;
                target.Amt -= amount;
                if (target.Amt == 0)
                    target.TxnState = state;
                return Record(action, socketTxnId, amount, "APPROVED");
            }
        }

        /// <summary>A batch: its count, total and a new batch id.</summary>
        internal CheckResponse TakeBatch(ActionBase action, string socketTxnId, IEnumerable<decimal> amounts)
        {
            List<decimal> items = amounts.ToList();
            CheckResponse response = Record(action, socketTxnId, items.Sum(), "APPROVED");
            response.SuccessRespData.BatchId = response.SuccessRespData.ProcTxnId;
            response.SuccessRespData.BatchSummary = new CTypeSummary { Cnt = items.Count, TotalAmt = items.Sum() };
            return response;
        }

        /// <summary>The state of one transaction of the ledger.</summary>
        internal CheckResponse Query(ActionBase action, string targetTxnId, string socketTxnId)
        {
            lock (Lock)
            {
                CheckRecord target = FindCheck(action.TxnClass, targetTxnId);
                if (target == null)
                    return Refuse(action, socketTxnId, "Transaction " + targetTxnId + " not found.");
                return Reply(action, socketTxnId, target.Amt, new List<CheckRecord> { target.Copy() });
            }
        }

        /// <summary>The ledger entries of the class with that id, or taken within the dates.</summary>
        internal CheckResponse Search(ActionBase action, string socketTxnId, string id, DateTime startDate, DateTime endDate)
        {
            lock (Lock)
            {
                List<CheckRecord> found = _checks.Where(c => c.TxnClass == action.TxnClass && (string.IsNullOrEmpty(id)
                    ? c.TxnDateTime.Date >= startDate.Date && c.TxnDateTime.Date <= endDate.Date : c.ProcTxnId == id))
                    .Select(c => c.Copy()).ToList();
                return Reply(action, socketTxnId, found.Sum(c => c.Amt), found);
            }
        }

        private CheckRecord FindCheck(string txnClass, string txnId)
        {
            return _checks.FirstOrDefault(c => c.TxnClass == txnClass && !string.IsNullOrEmpty(txnId) && (c.ProcTxnId == txnId || c.SocketTxnId == txnId));
        }

        /// <summary>Approves the action and keeps it in the ledger under a new id.</summary>
        private CheckResponse Record(ActionBase action, string socketTxnId, decimal amt, string state)
        {
            CheckRecord record = new CheckRecord { TxnClass = action.TxnClass, TxnType = action.TxnType, ProcTxnId = NewTxnId(), SocketTxnId = socketTxnId, Amt = amt, TxnState = state, TxnDateTime = DateTime.Now };
            lock (Lock)
                _checks.Add(record);
            CheckResponse response = Reply(action, socketTxnId, amt, null);
            response.SuccessRespData.ProcTxnId = record.ProcTxnId;
            return response;
        }

        private static CheckResponse Reply(ActionBase action, string socketTxnId, decimal amt, List<CheckRecord> txns)
        {
            Approve(action, null);
            action.ResponseHeaderData.ServiceHeader.TxnMeta.Amt = amt;
            return new CheckResponse
            {
                StatusCode = action.TxnStatusCode,
                StatusMsg = action.TxnStatusMsg,
                SuccessRespData = new CheckSuccessRespData { SocketTxnId = socketTxnId, Amt = amt, Txns = txns }
            };
        }

        private static CheckResponse Refuse(ActionBase action, string socketTxnId, string message)
        {
            Decline(action, message);
            return new CheckResponse { StatusCode = action.TxnStatusCode, StatusMsg = message, ErrorRespData = new CheckErrorRespData { SocketTxnId = socketTxnId } };
        }
    }
}
