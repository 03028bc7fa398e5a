// Stand-in for the SecurePayments SDK: the simulated host's side of remote deposit capture. It
// answers a fetch with the depositors of the service's settings, and keeps deposits in the check
// ledger: a batch is taken with its count and total, each deposit under its id, so that queries,
// resubmits and events find them.
using System;
using System.Collections.Generic;
using System.Linq;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.RemoteDepositCapture;

namespace SecurePayments.Framework
{
    internal partial class SimulatedHost
    {
        /// <summary>The depositors the merchant may deposit for; declined when there are none.</summary>
        internal RDCFetchResponse Fetch(ActionBase action, string socketTxnId, List<DepositorIdCfg> depositors)
        {
            RDCFetchResponse response = new RDCFetchResponse();
            if (depositors.Count == 0)
            {
                Decline(action, "No depositor is set up for this merchant.");
                response.ErrorRespData = new CheckErrorRespData { SocketTxnId = socketTxnId };
            }
            else
            {
                Approve(action, null);
                response.SuccessRespData = new RDCFETCHSuccessRespData { ProcTxnId = NewTxnId(), DepositorIdCfgs = depositors.ToList() };
            }
            response.SetStatus(action);
            return response;
        }

        /// <summary>A batch of deposits, refused when a check's routing number is bad.</summary>
        internal CheckResponse TakeDeposits(ActionBase action, string socketTxnId, List<Deposit> deposits)
        {
            Deposit bad = deposits.FirstOrDefault(d => !IsRoutingNumber(d.CheckImg.MICRFields == null ? null : d.CheckImg.MICRFields.RoutingNumber));
            if (bad != null)
                return Refuse(action, socketTxnId, "Invalid routing number in deposit " + bad.DepositId + ".");
            CheckResponse response = TakeBatch(action, socketTxnId, deposits.Select(d => d.CheckImg.Amt));
            lock (Lock)
                _checks.AddRange(deposits.Select(d => new CheckRecord { TxnClass = action.TxnClass, TxnType = "CHECK", ProcTxnId = NewTxnId(), SocketTxnId = d.DepositId, Amt = d.CheckImg.Amt, TxnState = "APPROVED", TxnDateTime = DateTime.Now }));
            return response;
        }

        /// <summary>A known check deposited again, under a new id.</summary>
        internal CheckResponse Resubmit(ActionBase action, string targetTxnId, string socketTxnId)
        {
            CheckRecord target;
            lock (Lock)
                target = FindCheck(action.TxnClass, targetTxnId);
            if (target == null)
                return Refuse(action, socketTxnId, "Transaction " + targetTxnId + " not found.");
            return Record(action, socketTxnId, target.Amt, "APPROVED");
        }

        /// <summary>The ledger entries of the class taken after the event with that id.</summary>
        internal CheckResponse Events(ActionBase action, string socketTxnId, string eventId)
        {
            long after = long.Parse(string.IsNullOrEmpty(eventId) ? "0" : eventId);
            lock (Lock)
            {
                List<CheckRecord> found = _checks.Where(c => c.TxnClass == action.TxnClass && long.Parse(c.ProcTxnId) > after).Select(c => c.Copy()).ToList();
                return Reply(action, socketTxnId, found.Sum(c => c.Amt), found);
            }
        }
    }
}
