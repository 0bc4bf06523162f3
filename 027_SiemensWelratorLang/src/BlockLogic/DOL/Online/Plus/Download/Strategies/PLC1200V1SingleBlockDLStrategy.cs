/*
 * Single-block download strategy that deletes and downloads PLC objects with one client-session
 * call per item. The delete methods remove configured types, blocks with constants, and events in
 * selective-delete mode. The download methods push configured types, blocks with areas and
 * constants, and events, after looking each one up in a guarded folder object. Each method returns
 * true when it has nothing to do. It returns false at the first failed call, or when the
 * progress/abort check reports cancellation, so the caller can stop. The guarded config-types and
 * PLC program folder fields must hold acquired objects before the download methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.OMSPlus.Managed;
using Object = Siemens.Automation.OMSPlus.Managed.Object;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Overrides the delete, download and program-attribute steps of the stop-mode delta strategy
    /// with direct per-item remote calls.
    /// </summary>
    public class PLC1200V1SingleBlockDLStrategy : PLC1200DeltaDLStopStrategy
    {


        internal PLC1200V1SingleBlockDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {

            // Installs the no-abort pending-request manager; none of the methods in this class use
            // it, because they call the client session directly.
            PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        internal override bool DeleteConfiguredTypes()
        {
            // An empty delete list needs no remote call and counts as success.
            if (LoadContextData.ConfiguredTypesDeleteList.Count == 0)
            {
                return true;
            }

            // Stops at the first failed delete and returns false; unlike the other methods here,
            // it neither shows the error nor runs a progress/abort check.
            foreach (uint rid in LoadContextData.ConfiguredTypesDeleteList)
            {
                // poid is reset for every item here, whereas DeleteBlocks and the download methods
                // share one poid across all iterations.
                int poid = -1;
                Error err = LoadContext.LoadConnection.ClientSession.DeleteObjectRemote(
                        new Rid(rid),
                        (byte)eDeleteMode.cSelectiveDelete,
                        ref poid);
                if (err.Failed)
                {
                    return false;
                }
            }
            return true;
        }

        internal override bool DeleteBlocks()
        {
            // Selects blocks and constants marked for deletion; any item whose Id is not an
            // OnlineRid is skipped below without an error.
            IEnumerable<IPlusDownloadItem> delBlocks = (from obj in LoadContextData.DownloadItems.Values
                                                        where obj.Action == PlusDownloadAction.Delete
                                                           && (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants)
                                                        select obj);
            if (delBlocks.Count() == 0)
            {
                return true;
            }

            int poid = -1;
            foreach (IPlusDownloadItem delBlock in delBlocks)
            {
                OnlineRid downloadItemId = delBlock.Id as OnlineRid;
                if (downloadItemId != null)
                {
                    Error err = LoadContext.LoadConnection.ClientSession.DeleteObjectRemote(
                            (Rid)downloadItemId,
                            (byte)eDeleteMode.cSelectiveDelete,
                            ref poid);
                    if (err.Failed)
                    {
                        // Unlike DeleteConfiguredTypes, a failed block delete is shown to the user
                        // before returning false.
                        LoadContext.OmsErrorHandling.ShowError(err, null, true);
                        return false;
                    }

                    // The abort check runs after each delete, so a cancellation takes effect
                    // between items rather than only at the end.
                    if (!UpdateProgressStateAbortCheck())
                    {
                        return false;
                    }
                }
            }

            // Feedback and audit logging cover only PlusDownloadBlock items, not constants, and
            // the messages are ordered by RID through the RID service comparer.
            List<IPlusDownloadItem> fbDelBlocks = (from obj in LoadContextData.DownloadItems.Values
                                                   where obj is PlusLoadContextData.PlusDownloadBlock
                                                      && obj.Action == PlusDownloadAction.Delete
                                                   select obj).ToList();
            fbDelBlocks.Sort(new OnlineRidComparer(LoadContext.RidService));
            FeedBackMessage(fbDelBlocks, "S7BlockSuccessfulDeleted");

            AuditLogger auditLogger = new AuditLogger(m_WorkingContext);
            // null is passed as the downloaded list because this step records only deletions.
            auditLogger.LogDownloadObjects(LoadContext, null, fbDelBlocks);

            // This final abort check runs even when every selected item was skipped for lacking an
            // OnlineRid.
            if (!UpdateProgressStateAbortCheck())
            {
                return false;
            }

            return true;
        }

        internal override bool DeleteEvents()
        {
            // Events marked Delete or UpdateObject are both removed, in Id order; UpdateObject
            // events are also selected by DownloadEvents, which downloads them again.
            IEnumerable<IPlusDownloadItem> evnts = (from obj in LoadContextData.DownloadItems.Values
                                                    where (obj.Action == PlusDownloadAction.Delete || obj.Action == PlusDownloadAction.UpdateObject)
                                                      && obj is PlusLoadContextData.PlusDownloadEvent
                                                    orderby obj.Id
                                                    select obj);
            if (evnts.Count() == 0)
            {
                return true;
            }

            foreach (IPlusDownloadItem evnt in evnts)
            {
                OnlineRid downloadItemId = evnt.Id as OnlineRid;
                // The same nine fixed event IDs are excluded here and in DownloadEvents, so this
                // strategy neither deletes nor downloads those events.
                if (downloadItemId != null
                    && (uint)downloadItemId != 96u
                    && (uint)downloadItemId != 102u
                    && (uint)downloadItemId != 103u
                    && (uint)downloadItemId != 104u
                    && (uint)downloadItemId != 105u
                    && (uint)downloadItemId != 107u
                    && (uint)downloadItemId != 108u
                    && (uint)downloadItemId != 109u
                    && (uint)downloadItemId != 110u)
                {
                    int poid = -1;
                    Error err = LoadContext.LoadConnection.ClientSession.DeleteObjectRemote(
                            (Rid)downloadItemId,
                            (byte)eDeleteMode.cSelectiveDelete,
                            ref poid);
                    if (err.Failed)
                    {
                        return false;
                    }
                    if (!UpdateProgressStateAbortCheck())
                    {
                        return false;
                    }
                }
            }

            // Runs even if every event was excluded, so a pending cancellation is still reported.
            if (!UpdateProgressStateAbortCheck())
            {
                return false;
            }

            return true;
        }

        internal override bool DownloadConfiguredTypes()
        {
            // With no configured types to download, the guarded folder is not touched at all.
            if (LoadContextData.ConfiguredTypesDownloadList.Count == 0)
            {
                return true;
            }

            int poid = -1;
            // response and customError are shared across all iterations; customError carries the
            // detailed report that is shown when a download fails.
            ActivateResponse[] response = new ActivateResponse[0];
            Object customError = new Object();
            foreach (uint elementId in LoadContextData.ConfiguredTypesDownloadList)
            {
                Object configType = null;
                // Requires m_guardedConfigTypesFolder to hold an acquired folder; a failed lookup
                // returns false without showing an error.
                Error err = m_guardedConfigTypesFolder.ObjectGuarded.GetObjectFromID(elementId, ref configType);
                if (err.Failed)
                {
                    return false;
                }

                // Only values 0 to 2 in downloadType lead to a download; for example, a value of 3
                // or -1 skips the type silently and moves on to the next one.
                int downloadType = (int)OmsPlusBlockUtilities2.GetAttributeValue(configType, 1503u);
                if (downloadType < 0 || downloadType > 2)
                {
                    continue;
                }

                // The type is placed directly at the config-types folder RID.
                err = LoadContext.LoadConnection.ClientSession.DownloadObject(
                        configType,
                        true,
                        (byte)1,
                        false,
                        m_guardedConfigTypesFolder.ObjectGuarded.RID,
                        PlacementHint.cAtPlacementRid,
                        default(Rid),
                        response,
                        ref poid, ref customError);

                if (err.Failed)
                {
                    // On failure, the detailed report from customError is shown first, then the
                    // error itself tagged with the type's name.
                    LoadContext.OmsErrorHandling.ShowErrorReport(customError, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);

                    LoadContext.OmsErrorHandling.ShowError(err, null, true, configType.Name);
                    return false;
                }
                if (!UpdateProgressStateAbortCheck())
                {
                    return false;
                }
            }
            return true;
        }

        internal override bool DownloadBlocks()
        {

            // Selects blocks, areas and constants marked Update, UpdateObject or Download; the
            // sort below downloads them in RID order.
            List<IPlusDownloadItem> blocks = (from obj in LoadContextData.DownloadItems.Values
                                              where (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadArea || obj is PlusLoadContextData.PlusDownloadConstants)
                                                 && (obj.Action == PlusDownloadAction.Update
                                                  || obj.Action == PlusDownloadAction.UpdateObject
                                                  || obj.Action == PlusDownloadAction.Download)
                                              select obj).ToList();
            if (blocks.Count() == 0)
            {
                return true;
            }

            blocks.Sort(new OnlineRidComparer(LoadContext.RidService));

            // dummy sequence, to get a compile of the blocks in the context of the sequence
            Sequence seq = new Sequence(LoadContext.LoadConnection.ClientSession);
            // If Create fails, nothing is aborted and the loop still runs; err is then reused for
            // the lookups and downloads below.
            Error err = seq.Create((ServiceTransactionType)1);
            if (err.Succeeded)
            {
                seq.Abort();
            }

            int poid = -1;
            Object customError = new Object();
            foreach (IPlusDownloadItem block in blocks)
            {
                OnlineRid id = block.Id as OnlineRid;
                if (id != null)
                {
                    Object obj = null;
                    // Each block is looked up in the guarded PLC program folder, so
                    // m_guardedPlcProgramFolder must be acquired before this method runs.
                    err = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)id, ref obj);
                    if (err.Failed)
                    {
                        return false;
                    }
                    err = LoadContext.LoadConnection.ClientSession.DownloadObject(
                            obj,
                            true,
                            (byte)1,
                            false,
                            m_guardedPlcProgramFolder.ObjectGuarded.RID,
                            PlacementHint.cAtPlacementRid,
                            default(Rid),
                            null, ref poid, ref customError);

                    if (err.Failed)
                    {
                        LoadContext.OmsErrorHandling.ShowErrorReport(customError, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);

                        LoadContext.OmsErrorHandling.ShowError(err, null, true, obj.Name);
                        return false;
                    }

                    // The timestamp is set per block right after its own download succeeds, so
                    // blocks downloaded before a later failure already carry their new timestamp.
                    SetLastDownloadTimestamp(block);

                    if (!UpdateProgressStateAbortCheck())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        internal override bool DownloadEvents()
        {
            // Unlike DeleteEvents, this query is not sorted, so events are downloaded in the order
            // of DownloadItems.Values.
            IEnumerable<IPlusDownloadItem> evnts = (from obj in LoadContextData.DownloadItems.Values
                                                    where (obj.Action == PlusDownloadAction.Update
                                                        || obj.Action == PlusDownloadAction.UpdateObject
                                                        || obj.Action == PlusDownloadAction.Download)
                                                        && obj is PlusLoadContextData.PlusDownloadEvent
                                                    select obj);
            if (evnts.Count() == 0)
            {
                return true;
            }

            int poid = -1;
            ActivateResponse[] response = new ActivateResponse[0];
            Object customError = new Object();
            foreach (IPlusDownloadItem evnt in evnts)
            {
                OnlineRid downloadItemId = evnt.Id as OnlineRid;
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
                )
                {
                    Object obj = null;
                    Error err = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)downloadItemId, ref obj);
                    if (err.Failed)
                    {
                        return false;
                    }
                    // Events are looked up through the program folder but placed under their own
                    // parent's RID.
                    err = LoadContext.LoadConnection.ClientSession.DownloadObject(
                            obj,
                            true,
                            (byte)1,
                            false,
                            obj.Parent.RID,
                            PlacementHint.cAtPlacementRid,
                            default(Rid),
                            response, ref poid, ref customError);

                    if (err.Failed)
                    {
                        LoadContext.OmsErrorHandling.ShowErrorReport(customError, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);

                        LoadContext.OmsErrorHandling.ShowError(err, null, true, obj.Name);
                        return false;
                    }

                    SetLastDownloadTimestamp(evnt);

                    if (!UpdateProgressStateAbortCheck())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This strategy writes no program attributes; the step always reports success.
        /// </summary>
        internal override bool SetPLCProgramAttributes()
        {
            return true;
        }

    }
}
