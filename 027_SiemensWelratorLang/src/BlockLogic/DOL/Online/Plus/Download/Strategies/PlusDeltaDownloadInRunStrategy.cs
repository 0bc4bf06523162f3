/*
 * Runs a delta download into a running PLC as one pending-request transaction. DoDownload takes
 * guards on two online folders, opens the transaction, runs the delete steps, the download steps
 * and the program-change step in a fixed order, waits for the queued requests, then commits. After
 * the commit it writes the version, last-modified and timestamp data and reports feedback and
 * audit entries. The guarded program folder and the transaction fields are shared with
 * DownloadObjectsWithTransaction, which queues one request per item. The finally block in
 * DoDownload releases both guards on every exit path.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Common;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public partial class PlusDeltaDownloadInRunStrategy : PlusDeltaDownloadStrategy
    {
        /// <summary>
        /// Owns the queued requests of the current run; it is created anew in each DoDownload run
        /// and disposed in Dispose only if it implements IDisposable.
        /// </summary>
        internal PendingRequestManager m_transactionRequest;
        /// <summary>
        /// Wraps m_transactionRequest; DoDownload commits or aborts it, and
        /// DownloadObjectsWithTransaction aborts it when a request cannot be queued.
        /// </summary>
        internal PendingRequestTransaction m_transaction;

        internal PlusDeltaDownloadInRunStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
        }

        /// <summary>
        /// The request manager is released only on explicit disposal, before the base class
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                (m_transactionRequest as IDisposable)?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true only if every step succeeds; any step that reports failure ends the run
        /// with false and does not commit.
        /// </summary>
        public override bool DoDownload(int id)
        {
            bool result = true;

            // Items whose action is mlfbChangedRecreateOnlyInOffline or Transient need no online
            // work; if all items are such, or there are none, the run succeeds at once without
            // touching the connection, for example a set holding only one Transient item.
            if (LoadContextData.DownloadItems.Values.Where(obj => (obj.Action != PlusDownloadAction.mlfbChangedRecreateOnlyInOffline) &&
                                                                  (obj.Action != PlusDownloadAction.Transient)).Count() == 0)
            {
                return result;
            }

            try
            {
                Siemens.Automation.OMSPlus.Managed.Error error;
                // Both folders are obtained guarded before the transaction starts; if the second
                // lookup fails, the finally block still releases the first.
                error = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(537u, ref m_guardedConfigTypesFolder);
                if (error.Failed)
                {
                    return false;
                }
                error = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(3u, ref m_guardedPlcProgramFolder);
                if (error.Failed)
                {
                    return false;
                }

                m_transactionRequest = new PendingRequestManager(LoadContext);
                m_transaction = new PendingRequestTransaction(m_transactionRequest);
                // The transaction must exist before any later step queues requests, because those
                // steps abort it through m_transaction on failure.
                error = m_transaction.Create();
                if (error.Failed)
                {
                    return false;
                }

                SetCompatibilityVersionToLoadConditionService();

                // The change counter is set before anything is deleted or loaded, and a failure
                // here stops the run before any delete.
                result = SetChangeCounterValues();
                if (!result)
                    return result;

                // Deletes run as blocks, events, configured types; the downloads then run in the
                // reverse order, configured types, events, blocks, and end with the program-change
                // objects.
                result = DeleteBlocks();
                if (!result)
                {
                    return result;
                }

                result = DeleteEvents();
                if (!result)
                {
                    return result;
                }

                result = DeleteConfiguredTypes();
                if (!result)
                {
                    return result;
                }

                result = DownloadConfiguredTypes();
                if (!result)
                {
                    return result;
                }

                result = DownloadEvents();
                if (!result)
                {
                    return result;
                }

                result = DownloadBlocks();
                if (!result)
                {
                    return result;
                }

                result = DownloadPlcProgramChange();
                if (!result)
                {
                    return result;
                }

                // Waits in repeated slices of 1000 so the abort check runs between them; a cancel
                // aborts all outstanding requests and returns false without committing.
                while (!this.PendingRequestManager.WaitForPendingRequests(1000))
                {
                    if (!UpdateProgressStateAbortCheck())
                    {
                        PendingRequestManager.AbortPendingRequests();
                        return false;
                    }
                }

                // Succeeded is read only after all requests have finished; on failure the
                // transaction is aborted and its error response is shown against the offline
                // target.
                result = PendingRequestManager.Succeeded;

                if (!result)
                {
                    m_transaction.Abort();

                    LoadContext.OmsErrorHandling.ShowErrorReport(m_transaction.ErrorResponse,
                            LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                    return result;
                }

                // Only a successful commit lets the post-commit steps run; CommitTransaction
                // handles its own reporting and the run returns false.
                if (!CommitTransaction(m_transaction, m_transactionRequest))
                {
                    return false;
                }

                // The transaction is already committed here, so a failure in this or the next step
                // is reported with the BL_Disconnected_Transaction message instead of an abort.
                result = SetESVersion();
                if (!result)
                {
                    LoadContext.OmsErrorHandling.ShowExtendedErrorMessage("BL_Disconnected_Transaction", null, LoadContext.OmsErrorHandling.ParentMessageCell);
                    return result;
                }

                result = SetPlcProgramLastModified();
                if (!result)
                {
                    LoadContext.OmsErrorHandling.ShowExtendedErrorMessage("BL_Disconnected_Transaction", null, LoadContext.OmsErrorHandling.ParentMessageCell);
                    return result;
                }

                var downloadItems = LoadContextData.DownloadItems.Values.Where(obj => (obj.Action == PlusDownloadAction.written) ||
                                                                                      (obj.Action == PlusDownloadAction.recreated) ||
                                                                                      (obj.Action == PlusDownloadAction.created)).ToList();

                // download items needs to be sorted in the order ExecutionRid <-> Reference
                // This is needed for example in the scenario where an interface needs to be loaded
                // first followed by a block which contains for example a DB parameterized with the interface type

                downloadItems.Sort(new OnlineRidComparer(LoadContext.RidService));

                // Timestamps are set in the same RID order that the comparer gives for the sorted
                // list.
                foreach (IPlusDownloadItem down in downloadItems)
                {
                    SetLastDownloadTimestamp(down);
                }

                var deletedBlocks = LoadContextData.DownloadItems.Values.Where(obj => IsFeedbackRelevantItem(obj) &&
                                                                                      (obj.Action == PlusDownloadAction.deleted)).ToList();

                // download items needs to be sorted in the order ExecutionRid <-> Reference
                // This is needed for example in the scenario where an interface needs to be loaded
                // first followed by a block which contains for example a DB parameterized with the interface type

                deletedBlocks.Sort(new OnlineRidComparer(LoadContext.RidService));
                // Only feedback-relevant deleted items are reported, in RID order.
                FeedBackMessage(deletedBlocks, "S7BlockSuccessfulDeleted");

                var downloadedBlocks = LoadContextData.DownloadItems.Values.Where(obj => IsFeedbackRelevantItem(obj) &&
                                                                                         ((obj.Action == PlusDownloadAction.written) ||
                                                                                         (obj.Action == PlusDownloadAction.recreated) ||
                                                                                         (obj.Action == PlusDownloadAction.created))).ToList();

                // download items needs to be sorted in the order ExecutionRid <-> Reference
                // This is needed for example in the scenario where an interface needs to be loaded
                // first followed by a block which contains for example a DB parameterized with the interface type

                downloadedBlocks.Sort(new OnlineRidComparer(LoadContext.RidService));
                // Uses the same action filter as the timestamp list, narrowed to feedback-relevant
                // items.
                FeedBackMessage(downloadedBlocks, "S7BlockSuccessfulLoaded");

                AuditLogger auditLogger = new AuditLogger(m_WorkingContext);
                // The audit log receives the two sorted feedback lists, so items that are not
                // feedback-relevant are left out of it.
                auditLogger.LogDownloadObjects(LoadContext, downloadedBlocks, deletedBlocks);

            }
            finally
            {
                // Each guard is released before its object is disposed, and both fields are
                // cleared so a later run starts without stale references, even after an exception
                // or an early return.
                m_guardedConfigTypesFolder?.ReleaseGuard();
                m_guardedConfigTypesFolder?.Dispose();
                m_guardedConfigTypesFolder = null;
                m_guardedPlcProgramFolder?.ReleaseGuard();
                m_guardedPlcProgramFolder?.Dispose();
                m_guardedPlcProgramFolder = null;
            }
            return result;
        }

        /// <summary>
        /// Computes the counter to write as the online counter minus the part held by the online
        /// CPU DBs plus the delta of this download; for example, 100 online, 40 in the DBs and a
        /// delta of 5 give 65.
        /// </summary>
        internal override bool SetChangeCounterValues()
        {
            const uint PROGCHANGEFOLDERRID = 8187;
            ulong changeCounterOnline = OmsPlusBlockUtilities.GetChangeCounterRemote(this.LoadContext.LoadConnection.ClientSession, PROGCHANGEFOLDERRID);
            ulong changeCounterOnlineProposed = changeCounterOnline;

            // In a unit download with a command, when a DB changed by a write-DB operation lies
            // outside the download scope, the counter read from the second folder replaces the
            // online value before the subtraction.
            if (LoadContextData.UnitLoadContext.IsUnitDownload && LoadContextData.Command != PlusDownloadCommand.nocommand && DbModifiedByWritDblIsOutsideOfDownloadScope())
            {
                const uint WRITEDBPROGCHANGEFOLDERRID = 8188;
                changeCounterOnlineProposed = OmsPlusBlockUtilities.GetChangeCounterRemote(this.LoadContext.LoadConnection.ClientSession, WRITEDBPROGCHANGEFOLDERRID);
            }

            ulong changeCounterProgramRemote = GetProgramChangeValueOfOnlineCpuDBs();
            ulong ChangeCountDeltaToDownload = GetProgramChangeValueOfCurrentDownload();

            ulong changeCounterProposed = (changeCounterOnlineProposed - changeCounterProgramRemote) + ChangeCountDeltaToDownload;

            // Both the proposed total and the delta alone are handed on to the program-change
            // object.
            return SetChangeCounterInPlcProgramChangeObject(changeCounterProposed, ChangeCountDeltaToDownload);
        }

        /// <summary>
        /// Sends one download request per item, in the given order, within the current transaction: a
        /// lookup failure returns false without an abort; a failed request aborts the transaction.
        /// </summary>
        internal virtual bool DownloadObjectsWithTransaction(System.Collections.Generic.IEnumerable<IPlusDownloadItem> downloadBlocks)
        {
            // Used to report an error
            Siemens.Automation.OMSPlus.Managed.Object errorInfoObject = new Siemens.Automation.OMSPlus.Managed.Object();

            // Items are handled one by one in the caller's order; the first failure stops the
            // loop, and requests already queued are aborted together with the transaction.
            foreach (IPlusDownloadItem downloadItem in downloadBlocks)
            {
                // Only items with an online RID can be loaded from the PLC program folder.
                OnlineRid onlineRid = downloadItem.Id as OnlineRid;
                if (onlineRid == null)
                {
                    continue;
                }

                Siemens.Automation.OMSPlus.Managed.Object blockObject = null;
                // The block is resolved under the guarded program folder, so DoDownload must have
                // obtained that folder first; a failed lookup aborts the transaction and the
                // queued requests.
                Siemens.Automation.OMSPlus.Managed.Error error = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)onlineRid, ref blockObject);
                if (error.Failed)
                {
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // A null request means the manager could not create one; its last recorded error
                // is the one passed to the abort.
                PendingRequestDownloadObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                if (request == null)
                {
                    AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // The request targets the block and its parent RID; on failure an error report is
                // shown before the transaction is aborted.
                error = request.InvokeRequest(blockObject, 1, blockObject.Parent.RID);
                if (error.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowErrorReport(errorInfoObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // True means every request was queued, not completed; DoDownload waits for completion
            // and checks Succeeded.
            return true;
        }

        /// <summary>
        /// With no command there is no program-change object to load, so the step succeeds without
        /// sending anything.
        /// </summary>
        internal override bool DownloadPlcProgramChange()
        {
            if(LoadContextData.Command == PlusDownloadCommand.nocommand)
            {
                return true;
            }

            // Picks the additional PLC items whose action is written, recreated or created; the
            // query is lazy and is evaluated while DownloadObjectsWithTransaction iterates it.
            var downloadBlocks = LoadContextData.DownloadItems.Values.Where(obj => (obj is PlusLoadContextData.PlusDownloadPlcAdditionalItems) &&
                                                                                    ((obj.Action == PlusDownloadAction.written) ||
                                                                                    (obj.Action == PlusDownloadAction.recreated) ||
                                                                                    (obj.Action == PlusDownloadAction.created)));

            return DownloadObjectsWithTransaction(downloadBlocks);
        }
    }
} // end of namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
