/*
 * Stop-mode delta download for this PLC variant. DeleteBlocks runs its own partial-download
 * sequence: it collects blocks and constants to delete, sends the deletes, waits with abort
 * polling, commits and waits again. DownloadBlocks requires DownloadRetainDBsTransaction to
 * succeed before the inherited block download runs. SetPLCProgramAttributes adds the dynamic DB
 * number range after the base attributes. GetMMCFreeSpaceRemote reads two remote variables and
 * subtracts a decoded file-system size from the first.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Diagnostics;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO.Compile;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO.Compile.Attributes;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Helper;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Model.TagSystem;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V4DeltaDLStopStrategy : PLC1200DeltaDLStopStrategy
    {
        #region Constructors

        internal PLC1200V4DeltaDLStopStrategy(IPlusLoadContext plusLoadContext): base(plusLoadContext){}

        #endregion

        #region Methods

        /// <summary>
        /// Reinitial items are also deleted unless their compare description is MarkedForDelete.
        /// For example, a Reinitial block with any other description gets a delete request, while a
        /// Reinitial block marked MarkedForDelete does not.
        /// </summary>
        internal override bool DeleteBlocks()
        {
            Error error = new Error();

            // get list of blocks to download
            IEnumerable<IPlusDownloadItem> downloadItems =
                LoadContextData.DownloadItems.Values.Where(obj => (obj.Action == PlusDownloadAction.Delete ||
                                                                   obj.Action == PlusDownloadAction.DeleteDeltaDownload ||
                                                                   (obj.Action == PlusDownloadAction.Reinitial && obj.CompareDescription != PlusDownloadCompareDescription.MarkedForDelete)) &&
                                                                  (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants));

            // check if any modules are in download list
            if (downloadItems.Count() == 0)
            {
                return true;
            }

            // reset all pending requests
            PendingRequestManager.Reset();

            // create pending request sequence
            PendingRequestSequence pendingRequestSequence = new PendingRequestSequence(PendingRequestManager);

            // start transaction
            error = pendingRequestSequence.Create(ServiceTransactionType.PartialDownload, 3);

            // A failed start is reported and returns before any request is created.
            if (error.Failed)
            {
                LoadContext.OmsErrorHandling.ShowError(error);
                return false;
            }

            foreach (IPlusDownloadItem deleteItem in downloadItems)
            {
                // ids are in folder path format
                OnlineRid onlineId = deleteItem.Id as OnlineRid;
                // Items without an OnlineRid are skipped and add nothing to the sequence.
                if (onlineId == null)
                {
                    continue;
                }

                // create pending request for deleting object
                PendingRequestDeleteObject pendingRequestDeleteObject =
                    this.PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();

                // A creation failure cancels the uncommitted sequence and the deletes already
                // sent.
                if (pendingRequestDeleteObject == null)
                {
                    pendingRequestSequence.Abort();
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // send delete request
                error = pendingRequestDeleteObject.InvokeRequest((uint)onlineId, pendingRequestSequence.SeqNumber);

                if (error.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowError(error);
                    pendingRequestSequence.Abort();
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // wait for all requests to complete.  Check for ABORT in between
            while (!PendingRequestManager.WaitForPendingRequests(1000))
            {
                // Timed-out one-second waits poll for a user abort; before the commit, an abort
                // also cancels the sequence.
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
                // A commit failure caused by the user's abort is not reported, but it still
                // returns false.
                if (error.CompleteCode != (long)ErrorCodes.AbortedByUser)
                {
                    LoadContext.OmsErrorHandling.ShowError(error);
                }
                
                PendingRequestManager.AbortPendingRequests();
                return false;
            }

            // wait for all requests to complete.  ABORT not allowed at this point
            while (!PendingRequestManager.WaitForPendingRequests(1000))
            {
                // After the commit, only the outstanding requests are cancelled on abort.
                if (!UpdateProgressStateAbortCheck())
                {
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // This is false if any individual delete request failed, even when all waits
            // completed.
            return PendingRequestManager.Succeeded;
        }

        /// <summary>
        /// Retain DBs go first; if their transaction fails, the inherited block download is never
        /// started.
        /// </summary>
        internal override bool DownloadBlocks()
        {
            // first retain DBs must be downloaded
            if (!DownloadRetainDBsTransaction())
            {
                return false;
            }

            return base.DownloadBlocks();
        }

        /// <summary>
        /// The DB number range is written only after the inherited attributes succeed, and its own
        /// failure makes the whole step return false.
        /// </summary>
        internal override bool SetPLCProgramAttributes()
        {
            if (!base.SetPLCProgramAttributes())
            {
                return false;
            }

            // optimized range - MDD setting
            return OmsPlusBlockUtilities.SetDBnumberDynRange(ref m_guardedPlcProgramFolder, LoadContext.LoadConnection.ClientSession, LoadContextData.MddService.EditAttributes as IMDDPlusServiceEdit).Succeeded;
        }

        /// <summary>
        /// Returns 0 when the remote read fails or the file-system size is invalid. Otherwise it
        /// returns the first value minus the decoded size.
        /// </summary>
        protected override ulong GetMMCFreeSpaceRemote()
        {
            ulong mmcWLC = 0;
            ulong fsLimit = 0;
            uint fsSize = 0;
            int result = -1;

            // Both variables are read in one remote call; the first result is read as a ulong and
            // the second as a uint.
            AnyVariableValue[] values = new[] {
                new AnyVariableValue { ObjectRID = new Rid(201), AddressList = new uint[] { 399 } },
                new AnyVariableValue { ObjectRID = new Rid(51), AddressList = new uint[] { 2117 } }
            };

            Error error = LoadContext.LoadConnection.ClientSession.GetVariablesRemote(values, ref result);
            // When the call fails, mmcWLC keeps its initial 0.
            if (error.Succeeded)
            {
                values[0].VariableValue.GetValue(ref mmcWLC);
                values[1].VariableValue.GetValue(ref fsSize);
                if (!AsomFileSystemSize.IsValid(fsSize))
                {
                    mmcWLC = 0;
                }
                else
                {
                    mmcWLC = mmcWLC - AsomFileSystemSize.Decode(fsSize);
                }
            }

            // dispose variable values
            values[0].VariableValue?.Dispose();
            // Disposal runs on both the success and failure paths, and ?. skips any VariableValue
            // that is null.
            values[1].VariableValue?.Dispose();

            return mmcWLC;
        }
        #endregion
    }
}
