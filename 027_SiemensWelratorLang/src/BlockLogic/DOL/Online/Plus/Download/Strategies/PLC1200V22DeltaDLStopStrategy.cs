/*
 * Stop-mode delta strategy that replaces event deletion with a batched sequence of pending delete
 * requests. DeleteEvents opens a delete-transaction sequence and queues one delete request per
 * eligible event. It then waits for the requests, commits the sequence and waits again, running
 * the progress/abort check after each one-second wait that times out. Any failure or cancellation
 * aborts the outstanding requests, and also aborts the sequence while it is still uncommitted,
 * before returning false.
 */
using System.Linq;

using Siemens.Automation.OMSPlus.Managed;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V22DeltaDLStopStrategy : PLC1200DeltaDLStopStrategy
    {

        internal PLC1200V22DeltaDLStopStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {

            PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        internal override bool DeleteEvents()
        {
            var evnts = from obj in LoadContextData.DownloadItems.Values
                        where (obj.Action == PlusDownloadAction.Delete || obj.Action == PlusDownloadAction.UpdateObject)
                           && obj is PlusLoadContextData.PlusDownloadEvent
                        select obj;
            if (evnts.Count() == 0)
            {
                return true;
            }

            PendingRequestManager.Reset();

            PendingRequestSequence pendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
            // A failure here is shown to the user and returns before any request has been queued.
            Error err = pendingRequestSequence.Create(ServiceTransactionType.cDeleteTrans, 10);
            if (err.Failed)
            {
                LoadContext.OmsErrorHandling.ShowError(err, null, true);
                return false;
            }

            foreach (IPlusDownloadItem evnt in evnts)
            {
                OnlineRid downloadItemId = evnt.Id as OnlineRid;
                // Thirteen fixed event IDs are excluded: the nine skipped by
                // PLC1200V1SingleBlockDLStrategy plus 106, 111, 112 and 113.
                if (downloadItemId != null
                    && (uint)downloadItemId != 96u
                    && (uint)downloadItemId != 102u
                    && (uint)downloadItemId != 103u
                    && (uint)downloadItemId != 104u
                    && (uint)downloadItemId != 105u
                    && (uint)downloadItemId != 107u
                    && (uint)downloadItemId != 108u
                    && (uint)downloadItemId != 109u
                    && (uint)downloadItemId != 110u
                    && (uint)downloadItemId != 106u
                    && (uint)downloadItemId != 112u
                    && (uint)downloadItemId != 113u
                    && (uint)downloadItemId != 111u)
                {
                    // A null request aborts both the sequence and any requests already queued.
                    PendingRequestDeleteObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                    if (request == null)
                    {
                        pendingRequestSequence.Abort();
                        PendingRequestManager.AbortPendingRequests();
                        return false;
                    }
                    // Each request is invoked with the sequence number of pendingRequestSequence.
                    err = request.InvokeRequest((uint)downloadItemId, pendingRequestSequence.SeqNumber);
                    if (err.Failed)
                    {
                        LoadContext.OmsErrorHandling.ShowError(err, null, true);
                        pendingRequestSequence.Abort();
                        PendingRequestManager.AbortPendingRequests();
                        return false;
                    }
                }
            }

            // Waits in 1000 ms slices until the queued requests finish; each slice that times out
            // runs the abort check, so a cancellation is seen within about a second.
            while (!PendingRequestManager.WaitForPendingRequests(1000))
            {
                // Proceed with signals/timeouts/wait timer
                if (!UpdateProgressStateAbortCheck())
                {
                    pendingRequestSequence.Abort();
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            err = pendingRequestSequence.Commit();

            if (err.Failed)
            {
                // A commit failure with CompleteCode -114 is not shown, but it still aborts the
                // pending requests and returns false.
                if (err.CompleteCode != -114L)
                {
                    LoadContext.OmsErrorHandling.ShowError(err, null, true);
                }
                PendingRequestManager.AbortPendingRequests();
                return false;
            }

            // A second wait covers requests still outstanding after the commit; a cancellation
            // here aborts only the requests, because the sequence is already committed.
            while (!PendingRequestManager.WaitForPendingRequests(1000))
            {
                // Proceed with signals/timeouts/wait timer
                if (!UpdateProgressStateAbortCheck())
                {
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // The result is the manager's Succeeded flag rather than the commit's error.
            return PendingRequestManager.Succeeded;
        }
    }
}
