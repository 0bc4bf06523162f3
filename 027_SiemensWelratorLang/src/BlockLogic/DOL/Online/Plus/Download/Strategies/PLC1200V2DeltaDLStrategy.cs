/*
 * Deletes event objects from the PLC in one partial-download sequence, using a pending request
 * manager that is replaced in the constructor. DeleteEvents collects the event items marked for
 * deletion and opens the sequence. It sends one delete request per item, except for a fixed set of
 * ids, and waits while polling for a user abort. It then commits and waits again, this time
 * without aborting the sequence. The result is the manager's overall Succeeded flag.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V2DeltaDLStrategy : PLC1200DeltaDLStopStrategy
    {
        #region Constructors

        internal PLC1200V2DeltaDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
            // Assigns the no-abort pending request manager, which the sequence, the request
            // creation and both waits in DeleteEvents go through.
            PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true when no event is to be deleted. Returns false on any creation, send, commit
        /// or wait failure and on a user abort. Otherwise it returns the manager's Succeeded flag
        /// after the commit. Only PlusDownloadEvent items whose action is Delete or
        /// DeleteDeltaDownload are taken.
        /// </summary>
        internal override bool DeleteEvents()
        {
            // get list of delete events to download
            IEnumerable<IPlusDownloadItem> deleteItems =
                LoadContextData.DownloadItems.Values.Where(obj => (obj.Action == PlusDownloadAction.Delete ||
                                                                   obj.Action == PlusDownloadAction.DeleteDeltaDownload) &&
                                                                  (obj is PlusLoadContextData.PlusDownloadEvent));

            // check if any events are in download list
            if (deleteItems.Count() == 0)
            {
                return true;
            }

            // reset all pending requests
            PendingRequestManager.Reset();

            // create pending request sequence
            PendingRequestSequence pendingRequestSequence = new PendingRequestSequence(PendingRequestManager);

            // start transaction
            Error error = pendingRequestSequence.Create(ServiceTransactionType.PartialDownload, 10);

            // A failed transaction start is reported and returns before any request exists, so
            // there is nothing to abort yet.
            if (error.Failed)
            {
                LoadContext.OmsErrorHandling.ShowError(error);
                return false;
            }

            foreach (IPlusDownloadItem deleteItem in deleteItems)
            {
                // ids are in folder path format
                OnlineRid onlineId = deleteItem.Id as OnlineRid;
                // Items whose id is not an OnlineRid are skipped and add no request to the
                // sequence.
                if (onlineId == null)
                {
                    continue;
                }

                // The numeric id both selects the case and is the delete target. For example, an
                // item with id 104 hits the continue below and gets no request, while an id of 97
                // falls to default and is deleted.
                switch ((uint) onlineId)
                {
                    case 96:
                    case 102:
                    case 103:
                    case 104:
                    case 105:
                    case 107:
                    case 108:
                    case 109:
                    case 110:
                        // continue moves on to the next foreach item rather than leaving only the
                        // switch, so no delete request is sent for these ids.
                        continue;
                    default:
                        // create pending request for deleting object
                        PendingRequestDeleteObject pendingRequestDeleteObject =
                            this.PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                        // A creation failure cancels both the open sequence and the requests
                        // already sent, so a partial set of deletes is never committed.
                        if (pendingRequestDeleteObject == null)
                        {
                            pendingRequestSequence.Abort();
                            this.PendingRequestManager.AbortPendingRequests();
                            return false;
                        }

                        // send delete request
                        error = pendingRequestDeleteObject.InvokeRequest((uint) onlineId, pendingRequestSequence.SeqNumber);

                        if (error.Failed)
                        {
                            LoadContext.OmsErrorHandling.ShowError(error);
                            pendingRequestSequence.Abort();
                            this.PendingRequestManager.AbortPendingRequests();
                            return false;
                        }
                        break;
                }
            }

            // wait for all requests to complete.  Check for ABORT in between
            while (!PendingRequestManager.WaitForPendingRequests(1000))
            {
                // Each one-second wait that times out polls the progress state for an abort.
                // Because the sequence is not committed yet, an abort here still cancels it.
                if (!UpdateProgressStateAbortCheck())
                {
                    pendingRequestSequence.Abort();
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // complete transaction
            error = pendingRequestSequence.Commit();

            if (error.Failed)
            {
                // A commit failure caused by the user's abort is not shown as an error dialog, but
                // every commit failure returns false.
                if (error.CompleteCode != (long) ErrorCodes.AbortedByUser)
                {
                    LoadContext.OmsErrorHandling.ShowError(error);
                }

                PendingRequestManager.AbortPendingRequests();
                return false;
            }

            // wait for all requests to complete.  ABORT not allowed at this point
            while (!PendingRequestManager.WaitForPendingRequests(1000))
            {
                // After the commit, an abort only cancels the outstanding requests; the sequence
                // itself is no longer aborted.
                if (!UpdateProgressStateAbortCheck())
                {
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // This can be false even though every wait finished, if any individual request failed.
            return PendingRequestManager.Succeeded;
        }

        #endregion
    }
}
