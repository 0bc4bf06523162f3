/*
 * Deletes and re-downloads program content for a stop-mode delta download. DeleteBlocks selects
 * the block and constant items to remove and issues one delete request per item inside a single
 * pending-request sequence. It waits for every request, commits the sequence, then waits again
 * before reporting the manager's result. DownloadBlocks runs the retain-DB transaction before the
 * inherited block download. SetPLCProgramAttributes adds the DB number dynamic range after the
 * inherited attributes are set.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Functional.Core;
using Siemens.Welrator.PlcLanguages.Model.DataProvider;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Platform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Implementation of stop download for S7-1200 (second generation, with validity)
    /// </summary>
    public class PLC1200G2DeltaDLStopStrategy : PlusDeltaDownloadStopStrategy
    {
        /// <summary>
        /// Creates a new instance of PLC1200G2DeltaDLStopStrategy
        /// </summary>
        /// <param name="plusLoadContext"></param>
        internal PLC1200G2DeltaDLStopStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
        }

        /// <summary>
        /// Delete blocks on the PLC
        /// </summary>
        /// <returns></returns>
        internal override bool DeleteBlocks()
        {
            Error omsResult = new Error();

            // Besides Delete and Replace, this also selects ChangeAttributes items, unless their
            // compare description is ChangeInterfaceAttributesWithoutValues. Events and other item
            // kinds are never selected here.
            IEnumerable<IPlusDownloadItem> deleteBlocks = from obj in LoadContextData.DownloadItems.Values
                                                          where
                                                          (obj.Action == PlusDownloadAction.Delete ||
                                                          obj.Action == PlusDownloadAction.Replace ||
                                                          (obj.Action == PlusDownloadAction.ChangeAttributes && obj.CompareDescription != PlusDownloadCompareDescription.ChangeInterfaceAttributesWithoutValues)) &&
                                                          (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants)
                                                          select obj;
            // An empty selection returns true before any sequence is created. The query is
            // deferred, so the foreach below evaluates it again.
            if (deleteBlocks.Count() == 0)
                return true;

            PendingRequestManager.Reset();
            PendingRequestSequence sequence;
            sequence = new PendingRequestSequence(PendingRequestManager);
            // If the sequence cannot be created, the error is shown and false is returned; no
            // requests exist yet, so there is nothing to abort.
            omsResult = sequence.Create(ServiceTransactionType.ConnectionDeleteOffline, 3u);

            if (omsResult.Failed)
            {
                LoadContext.OmsErrorHandling.ShowError(omsResult);
                return false;
            }

            foreach (IPlusDownloadItem item in deleteBlocks)
            {
                // The delete object API expects only an uint
                OnlineRid id = item.Id as OnlineRid;
                // Items whose Id is not an OnlineRid are skipped without any error.
                if(id == null)
                    continue;

                PendingRequestDeleteObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (plcRequest == null)
                {
                    sequence.Abort();
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // Every delete carries the sequence number, so all of them are committed or
                // aborted together as one sequence.
                omsResult = plcRequest.InvokeRequest((uint)id, sequence.SeqNumber);
                if (omsResult.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowError(omsResult);
                    sequence.Abort();
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // Each wait times out after 1000 ms so progress can be updated. If
            // UpdateProgressStateAbortCheck returns false, the sequence and all pending requests
            // are aborted.
            while (!this.PendingRequestManager.WaitForPendingRequests(1000))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    sequence.Abort();
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // The commit happens only after all delete requests have completed. If it fails, the
            // error is shown unless CompleteCode is -114, and false is returned either way; the
            // sequence itself is not aborted on this path.
            omsResult = sequence.Commit();
            if (omsResult.Failed)
            {
                if (omsResult.CompleteCode != -114L)
                    LoadContext.OmsErrorHandling.ShowError(omsResult);
                this.PendingRequestManager.AbortPendingRequests();
                return false;
            }
            else
            {
                // After a successful commit the method waits again, and its result comes from
                // PendingRequestManager.Succeeded, not from the commit's Error.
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
        }

        /// <summary>
        /// Download blocks to the PLC depending on the action
        /// </summary>
        /// <returns></returns>
        internal override bool DownloadBlocks()
        {
            // If the retain-DB transaction fails, the inherited block download is never started.
            if (!this.DownloadRetainDBsTransaction())
            {
                return false;
            }

            return base.DownloadBlocks();
        }

        /// <summary>
        /// Set attributes on program folder, get IDs from PlcContent (PlcBlockPrgFolder)
        /// </summary>
        /// <returns>Returns true if transition succeeded</returns>
        internal override bool SetPLCProgramAttributes()
        {
            if (!base.SetPLCProgramAttributes())
            {
                return false;
            }

            IMDDPlusServiceEdit plcContent = LoadContextData.MddService.EditAttributes as IMDDPlusServiceEdit;
            // This runs only after the inherited attributes succeed. The guarded program folder is
            // passed by ref. A failure returns false without showing an error here.
            Error errDynRangeNumber = OmsPlusBlockUtilities.SetDBnumberDynRange(ref m_guardedPlcProgramFolder, this.LoadContext.LoadConnection.ClientSession, plcContent);
            if (errDynRangeNumber.Failed)
            {
                return false;
            }

            return true;
        }
    }
}
