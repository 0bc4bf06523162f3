/*
 * Run-mode delta download steps that send their requests into the transaction held in
 * m_transaction instead of opening their own PendingRequestSequence. Each step returns true early
 * when its list is empty. Otherwise it issues one request per item with sequence number 1. On any
 * failure it aborts that transaction through AbortTransaction and cancels the pending requests
 * before returning false. None of these methods waits for the requests or commits. DownloadBlocks
 * filters and sorts the items and hands them to DownloadObjectsWithTransaction.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V4DeltaDLRunStrategy : PLC1200DeltaDLRunStrategy
    {
        #region Constructors

        internal PLC1200V4DeltaDLRunStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext){}

        #endregion

        #region Methods

        /// <summary>
        /// Sends one delete request per id in ConfiguredTypesDeleteList. The ids are used as they
        /// are, without the OnlineRid check the block methods apply.
        /// </summary>
        internal override bool DeleteConfiguredTypes()
        {
            if (LoadContextData.ConfiguredTypesDeleteList.Count == 0)
            {
                return true;
            }

            Error error = new Error();

            foreach (uint configuredTypeId in LoadContextData.ConfiguredTypesDeleteList)
            {
                // create pending request for deleting object
                PendingRequestDeleteObject pendingRequestDeleteObject =
                    this.PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (pendingRequestDeleteObject == null)
                {
                    // A failed creation has no Error of its own, so the manager's last recorded
                    // error is passed to the transaction abort.
                    AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // A fixed sequence number 1 is used here, where the stop strategies pass the
                // SeqNumber of a PendingRequestSequence.
                error = pendingRequestDeleteObject.InvokeRequest(configuredTypeId, 1);
                if (error.Failed)
                {
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes blocks and constants whose action is Delete or DeleteDeltaDownload. Unlike the
        /// V4 stop strategy, Reinitial items are not deleted here.
        /// </summary>
        internal override bool DeleteBlocks()
        {
            Error error = new Error();

            // get list of blocks to download
            IEnumerable<IPlusDownloadItem> downloadBlocks =
                LoadContextData.DownloadItems.Values.Where(obj => (obj.Action == PlusDownloadAction.Delete ||
                                                                   obj.Action == PlusDownloadAction.DeleteDeltaDownload) &&
                                                                  (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants));

            // check if any modules are in download list
            if (downloadBlocks.Count() == 0)
            {
                return true;
            }

            // set reference folder for MDD to root of PLC-Folder
            Value folderRid = new Value();
            // A failure to set the folder RID returns false before any delete request is sent.
            error = folderRid.SetValue(m_guardedPlcProgramFolder.ObjectGuarded.RID);
            if (error.Failed)
            {
                return error.Succeeded;
            }

            foreach (IPlusDownloadItem downloadBlock in downloadBlocks)
            {
                // ids are in folder path format
                OnlineRid onlineId = downloadBlock.Id as OnlineRid;
                // Items without an OnlineRid are skipped and send nothing.
                if (onlineId == null)
                {
                    continue;
                }

                // create pending request for deleting object
                PendingRequestDeleteObject pendingRequestDeleteObject =
                    this.PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (pendingRequestDeleteObject == null)
                {
                    AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // send delete request
                error = pendingRequestDeleteObject.InvokeRequest((uint)onlineId, 1);

                if (error.Failed)
                {
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // Every failed request has already returned false. This is therefore the result of the
            // last request sent, or of the folder RID setup when every item was skipped.
            return error.Succeeded;
        }

        /// <summary>
        /// Each id in ConfiguredTypesDownloadList is looked up in the configured types folder and
        /// sent as a download request to the object's parent RID.
        /// </summary>
        internal override bool DownloadConfiguredTypes()
        {
            Error error = new Error();
            Object errorInfoObject = new Object();

            if (LoadContextData.ConfiguredTypesDownloadList.Count == 0)
            {
                return true;
            }

            foreach (uint configuredTypeId in LoadContextData.ConfiguredTypesDownloadList)
            {
                // get object from TD-Folder
                Object configuredTypeObject = null;
                error = m_guardedConfigTypesFolder.ObjectGuarded.GetObjectFromID(configuredTypeId, ref configuredTypeObject);
                // A failed lookup aborts the transaction and the requests already pending.
                if (error.Failed)
                {
                    // A failed lookup aborts the transaction and the requests already pending.
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
                
                //send download request
                PendingRequestDownloadObject pendingRequestDownload =
                    this.PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                // As in the delete steps, a creation failure uses the manager's last error for the
                // transaction abort.
                if (pendingRequestDownload == null)
                {
                    AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                error = pendingRequestDownload.InvokeRequest(configuredTypeObject, 1, configuredTypeObject.Parent.RID);

                if (error.Failed)
                {
                    // The error report is shown before the transaction is aborted, so it appears
                    // even though the abort follows.
                    LoadContext.OmsErrorHandling.ShowErrorReport(errorInfoObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Picks block, area and constants items whose action is Initial, Reinitial or
        /// DeleteDeltaDownload. DeleteDeltaDownload also matches the filter in DeleteBlocks, so
        /// such an item gets both a delete request and a download request.
        /// </summary>
        internal override bool DownloadBlocks()
        {
            // get list of blocks to download
            List<IPlusDownloadItem> downloadBlocks =
                LoadContextData.DownloadItems.Values.Where(obj => (obj is PlusLoadContextData.PlusDownloadBlock ||
                                                                   obj is PlusLoadContextData.PlusDownloadArea ||
                                                                   obj is PlusLoadContextData.PlusDownloadConstants) &&
                                                                  (obj.Action == PlusDownloadAction.Initial ||
                                                                   obj.Action == PlusDownloadAction.Reinitial ||
                                                                   obj.Action == PlusDownloadAction.DeleteDeltaDownload)).ToList();

            // check if any modules are in download list
            if (downloadBlocks.Count == 0)
            {
                return true;
            }

            // sort download objects
            downloadBlocks.Sort(new OnlineRidComparer(LoadContext.RidService));

            // The list was sorted with OnlineRidComparer over the RID service, so the download
            // requests are sent in that order.
            return DownloadObjectsWithTransaction(downloadBlocks);
        }

        /// <summary>
        /// Looks each item up in the PLC program folder by its numeric id and sends a download
        /// request aimed at the object's parent RID. Items without an OnlineRid are skipped.
        /// Returns true once every request has been sent without error.
        /// </summary>
        internal override bool DownloadObjectsWithTransaction(IEnumerable<IPlusDownloadItem> downloadBlocks)
        {
            Error error = new Error();

            // object for error information
            Object errorInfoObject = new Object();

            foreach (IPlusDownloadItem downloadBlock in downloadBlocks)
            {
                // ids are in folder path format
                OnlineRid onlineId = downloadBlock.Id as OnlineRid;
                if (onlineId == null)
                {
                    continue;
                }

                // get object from PLC-Folder
                Object blockObject = null;
                // The id is the same number used for the OnlineRid cast above; a lookup failure
                // aborts everything sent so far.
                error = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint) onlineId, ref blockObject);
                if (error.Failed)
                {
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                //send download request
                PendingRequestDownloadObject pendingRequestDownload =
                    this.PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                if (pendingRequestDownload == null)
                {
                    AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                error = pendingRequestDownload.InvokeRequest(blockObject, 1, blockObject.Parent.RID);

                if (error.Failed)
                {
                    // The same report-then-abort order is used as in DownloadConfiguredTypes.
                    LoadContext.OmsErrorHandling.ShowErrorReport(errorInfoObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
                    AbortTransaction(m_transaction, error, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
