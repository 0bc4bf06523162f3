/*
 * Overrides the delta-download-in-run steps for one controller family: configured types and blocks
 * are deleted and downloaded through pending requests grouped in a sequence, while event deletion,
 * event download and the last-modified update do nothing and report success. Each of the four
 * working steps follows the same path: it opens a PendingRequestSequence on the shared
 * PendingRequestManager, issues one request per item tagged with the sequence number, waits for
 * the requests, commits, waits again and returns the manager's Succeeded flag. A failure while
 * requests are issued or awaited aborts the sequence, the inherited transaction and outstanding
 * requests before returning false. A commit failure skips the sequence abort, and a user cancel
 * after commit only cancels outstanding requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoaderInterface;
using Siemens.Welrator.PlcLanguages.Internal.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.ProgUnit.LoaderInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Class which implements PLC1200 specific steps within the plus delta download in run.
    /// </summary>
    public class PLC1200DeltaDLRunStrategy : PlusDeltaDownloadInRunStrategy
    {
        /// <summary>
        /// The inherited members used below (LoadContextData, PendingRequestManager, m_transaction,
        /// m_transactionRequest) come from the base strategy this constructor forwards to.
        /// </summary>
        internal PLC1200DeltaDLRunStrategy(IPlusLoadContext plusLoadContext) : base(plusLoadContext) { }

        /// <summary>
        /// Pending object requests for deleting the configured types.
        /// </summary>
        internal override bool DeleteConfiguredTypes()
        {
            // An empty delete list returns true without opening a sequence, so nothing is sent to
            // the controller for this step.
            if (LoadContextData.ConfiguredTypesDeleteList.Count == 0)
                return true;

            var sequence = new PendingRequestSequence(PendingRequestManager);
            // The sequence is opened first because every request below is tagged with its
            // SeqNumber; if opening fails there is no sequence to abort, so only the transaction
            // is rolled back.
            var error = sequence.Create(ServiceTransactionType.ModifyObject, 537u);
            if (error.Failed)
            {
                AbortTransaction(m_transaction, error, m_transactionRequest);
                return false;
            }

            // All delete requests are issued back to back and awaited together afterwards rather
            // than one at a time.
            foreach (uint rid in LoadContextData.ConfiguredTypesDeleteList)
            {
                // A null request means the manager could not create one; its last recorded error
                // is what the transaction is aborted with.
                var createPendingRequest = this.PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (createPendingRequest == null)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                error = createPendingRequest.InvokeRequest(rid, sequence.SeqNumber);
            
                if (error.Failed)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // Waits in bounded slices (1000 per call) so that UpdateProgressStateAbortCheck runs
            // between them and a cancel, signalled by false, can break the wait.
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // Commit is attempted only after every issued request has finished; its own completion
            // is awaited through the same manager in the second loop.
            error = sequence.Commit();
            if (error.Failed)
            {
                AbortTransaction(m_transaction, error, m_transactionRequest);
                this.PendingRequestManager.AbortPendingRequests();
                return false;
            }
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }
            // The result is the manager's Succeeded flag, not the last error value checked above.
            return PendingRequestManager.Succeeded;
        }

        /// <summary>
        /// Pending object requests for deleting the blocks.
        /// </summary>
        internal override bool DeleteBlocks()
        {
            // Selects blocks and constants marked dlDelete or dlDeleteAndDLPendingMove; items with
            // the second action are also selected by DownloadBlocks, so both methods handle them.
            var downloadItems = LoadContextData.DownloadItems.Values
                .Where(obj => (obj.Action == PlusDownloadAction.dlDelete || obj.Action == PlusDownloadAction.dlDeleteAndDLPendingMove) && (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants));
            // The query is lazy: Count() runs it here and the foreach runs it again over the same
            // dictionary values.
            if (downloadItems.Count() == 0)
                return true;

            var sequence = new PendingRequestSequence(PendingRequestManager);
            // Unlike the configured-type steps, this sequence is opened as DeleteObject on 3u, the
            // same target DownloadBlocks uses.
            var error = sequence.Create(ServiceTransactionType.DeleteObject, 3u);
            if (error.Failed)
            {
                AbortTransaction(m_transaction, error, m_transactionRequest);
                return false;
            }

            foreach (var element in downloadItems)
            {
                // Items whose Id is not an OnlineRid are skipped without error; if every item is
                // skipped, the sequence is still committed with no requests in it.
                var id = element.Id as OnlineRid;
                if (id == null)
                    continue;

                var createPendingRequest = this.PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (createPendingRequest == null)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // The explicit conversion of the OnlineRid to uint gives the numeric id the delete
                // request addresses.
                error = createPendingRequest.InvokeRequest((uint)id, sequence.SeqNumber);
                
                if (error.Failed)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // Same bounded wait with a cancel check as in DeleteConfiguredTypes.
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            error = sequence.Commit();
            if (error.Failed)
            {
                AbortTransaction(m_transaction, error, m_transactionRequest);
                this.PendingRequestManager.AbortPendingRequests();
                return false;
            }
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }
            return PendingRequestManager.Succeeded;
        }

        /// <summary>
        /// Not needed here
        /// </summary>
        internal override bool DeleteEvents()
        {
            // Returning true lets callers treat event deletion as completed for this controller
            // family.
            return true;
        }

        /// <summary>
        /// Pending object requests for downloading the configured types
        /// </summary>
        internal override bool DownloadConfiguredTypes()
        {
            Siemens.Automation.OMSPlus.Managed.Object omsPlusErrorInterpretation = new Siemens.Automation.OMSPlus.Managed.Object();
            // An empty download list returns true before any sequence is opened.
            if (LoadContextData.ConfiguredTypesDownloadList.Count == 0)
                return true;

            var sequence = new PendingRequestSequence(PendingRequestManager);
            // Opened with the same transaction type and target as the configured-type deletion.
            var error = sequence.Create(ServiceTransactionType.ModifyObject, 537u);
            if (error.Failed)
            {
                AbortTransaction(m_transaction, error, m_transactionRequest);
                return false;
            }

            // Each rid is resolved in the guarded configured-types folder to get the object to
            // download.
            foreach (uint rid in LoadContextData.ConfiguredTypesDownloadList)
            {
                Siemens.Automation.OMSPlus.Managed.Object omsObject = null;
                // A lookup failure aborts the opened sequence and the transaction and returns
                // false.
                error = m_guardedConfigTypesFolder.ObjectGuarded.GetObjectFromID(rid, ref omsObject);
                if (error.Failed)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
                // A null object, or one whose RID is 0, is skipped without error and without a
                // request.
                if (omsObject != null)
                {
                    if (omsObject.RID.RID != 0)
                    {
                        // The parent's rid is passed along with the object to the download
                        // request.
                        Rid parentRid = new Rid(omsObject.Parent.RID.RID);

                        // Only objects directly under 537u are filtered by attribute 1503u: values
                        // 0 to 2 are downloaded, anything else such as 3 or -1 is skipped; objects
                        // under any other parent are downloaded without this check.
                        if (parentRid.RID == 537u)
                        {
                            int contentTypeAttributeValue = (int)OmsPlusBlockUtilities2.GetAttributeValue(omsObject, 1503u);
                            if (!((contentTypeAttributeValue >= 0) && (contentTypeAttributeValue <= 2)))
                            {
                                continue;
                            }
                        }
                        var createPendingRequest = this.PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                        if (createPendingRequest == null)
                        {
                            sequence.Abort();
                            AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                            this.PendingRequestManager.AbortPendingRequests();
                            return false;
                        }
                        error = createPendingRequest.InvokeRequest(omsObject, sequence.SeqNumber, parentRid);

                        if (error.Failed)
                        {
                            // The error report is shown before the sequence and transaction are
                            // aborted.
                            LoadContext.OmsErrorHandling.ShowErrorReport(omsPlusErrorInterpretation, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                            sequence.Abort();
                            AbortTransaction(m_transaction, error, m_transactionRequest);
                            this.PendingRequestManager.AbortPendingRequests();
                            return false;
                        }
                    }
                }
            }

            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            error = sequence.Commit();
            if (error.Failed)
            {
                // On a commit failure the report is built from the sequence's ErrorResponse.
                LoadContext.OmsErrorHandling.ShowErrorReport(sequence.ErrorResponse, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                AbortTransaction(m_transaction, error, m_transactionRequest);
                this.PendingRequestManager.AbortPendingRequests();
                return false;
            }
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }
            return PendingRequestManager.Succeeded;
        }

        /// <summary>
        /// Pending object requests for downloading the blocks.
        /// </summary>
        internal override bool DownloadBlocks()
        {
            Siemens.Automation.OMSPlus.Managed.Object omsPlusErrorInterpretation = new Siemens.Automation.OMSPlus.Managed.Object();
            // Collects blocks, data areas and constants that are added, replaced or marked
            // dlDeleteAndDLPendingMove; ToList materializes them so they can be sorted in place.
            List<IPlusDownloadItem> orderedDlItems = LoadContextData.DownloadItems.Values
                .Where(obj => (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadArea || obj is PlusLoadContextData.PlusDownloadConstants) &&
                 (obj.Action == PlusDownloadAction.dlAdd || obj.Action == PlusDownloadAction.dlReplace || obj.Action == PlusDownloadAction.dlDeleteAndDLPendingMove)).ToList();
            if (orderedDlItems.Count() == 0)
                return true;

            // Sorting with OnlineRidComparer over the rid service fixes the order in which the
            // download requests are issued within the sequence.
            orderedDlItems.Sort(new Siemens.Welrator.PlcLanguages.Online.OnlineRidComparer(LoadContext.RidService));

            var sequence = new PendingRequestSequence(PendingRequestManager);
            // Opened as DownloadObject on 3u, the target also used by DeleteBlocks.
            var error = sequence.Create(ServiceTransactionType.DownloadObject, 3u);
            if (error.Failed)
            {
                AbortTransaction(m_transaction, error, m_transactionRequest);
                return false;
            }

            foreach (var element in orderedDlItems)
            {
                var id = element.Id as OnlineRid;
                if (id == null)
                    continue;

                Siemens.Automation.OMSPlus.Managed.Object plcObject = null;
                // Block objects are resolved in the program folder rather than the
                // configured-types folder; a lookup failure rolls back the sequence and the
                // transaction.
                error = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)id, ref plcObject);
                if (error.Failed)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
                var createPendingRequest = this.PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                if (createPendingRequest == null)
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
                // The parent rid is taken straight from the object's Parent, with none of the
                // attribute filtering done in DownloadConfiguredTypes.
                error = createPendingRequest.InvokeRequest(plcObject, sequence.SeqNumber, plcObject.Parent.RID);

                if (error.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowErrorReport(omsPlusErrorInterpretation, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    sequence.Abort();
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }
            // Unlike the other steps, the manager's result is checked before commit, so the
            // sequence is committed only when the issued requests are reported as succeeded.
            if (!this.PendingRequestManager.Succeeded)
            {
                sequence.Abort();
                AbortTransaction(m_transaction, error, m_transactionRequest);
                this.PendingRequestManager.AbortPendingRequests();
                return false;
            }
            
            error = sequence.Commit();
            if (error.Failed)
            {
                LoadContext.OmsErrorHandling.ShowErrorReport(sequence.ErrorResponse, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                AbortTransaction(m_transaction, error, m_transactionRequest);
                this.PendingRequestManager.AbortPendingRequests();
                return false;
            }
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }
            return PendingRequestManager.Succeeded;
        }

        /// <summary>
        /// Not needed here.
        /// </summary>
        internal override bool DownloadEvents()
        {
            // Returning true lets callers treat event download as completed for this controller
            // family.
            return true;
        }

        /// <summary>
        /// This follow up functionality is not needed for the PLC1200.
        /// </summary>
        internal override bool SetPlcProgramLastModified()
        {
            // Returns true so the follow-up step counts as done without any request.
            return true;
        }
    }
}
