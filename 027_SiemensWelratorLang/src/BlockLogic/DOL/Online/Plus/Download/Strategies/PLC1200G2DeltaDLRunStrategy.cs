using Siemens.Automation.Features;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.PLInternal.CommonUtil;
using Siemens.Welrator.Lang.PLInternal.DynFeatures;
using Siemens.Welrator.Lang.PLInternal.LANG_RTInfo;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Block.Handling;
using Siemens.Welrator.PlcLanguages.Block.Handling.MC7Converter;
using Siemens.Welrator.PlcLanguages.Functional.Utilities;
using Siemens.Welrator.PlcLanguages.Model.DataProvider;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Implementation of run download for S7-1200 (second generation, with validity)
    /// </summary>
    public class PLC1200G2DeltaDLRunStrategy : PlusDeltaDownloadInRunStrategy
    {
        /// <summary>
        /// Creates a new instance of PLC1200G2DeltaDLRunStrategy
        /// </summary>
        /// <param name="plusLoadContext"></param>
        internal PLC1200G2DeltaDLRunStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
        }

        /// <summary>
        /// Performs download with needed stop-strategy
        /// </summary>
        /// <returns></returns>
        public override bool DoDownload(int id)
        {
            // must be called before base.DoDownload
            ApplyOBReplacePatch();

            // The patch must run first because the base download reads each item's Action; OBs
            // still marked Replace would be handled by the base run flow without the patch.
            return base.DoDownload(id);
        }

        /// <summary>
        /// Changes the action of replaced CPU OBs so that they are downloaded without going into STOP
        /// </summary>
        private void ApplyOBReplacePatch()
        {
            // replaced blocks within the CPU OB RID range
            IEnumerable<IPlusDownloadItem> replaceOBs =
                from item in this.LoadContextData.DownloadItems.Values
                where
                item.Action == PlusDownloadAction.Replace &&
                item is PlusLoadContextData.PlusDownloadBlock &&
                (uint)(OnlineRid)item.Id >= 0x8A320000u &&
                (uint)(OnlineRid)item.Id <= 0x8A32FFFFu
                select item;

            // move it to download for running system 
            foreach (IPlusDownloadItem item in replaceOBs)
            {
                // Turning Replace into ChangeAttributes keeps these items out of DeleteBlocks,
                // which only picks Delete and Replace, while DownloadBlocks still transfers them.
                item.Action = PlusDownloadAction.ChangeAttributes;
            }
        }

        /// <summary>
        /// Delete the configured types DB types on the PLC and update the list
        /// Since we cannot use the basic delete because we need to delete the blocks firstly and then the types.
        /// </summary>
        /// <returns></returns>
        internal override bool DeleteConfiguredTypes()
        {
            // An empty list means nothing to delete, so success is reported without creating any
            // request.
            if (this.LoadContextData.ConfiguredTypesDeleteList.Count == 0)
                return true;

            Error omsResult = new Error();

            // Each type is deleted with its own request in sequence 1; the first failure aborts
            // the transaction and every pending request, so later types are never sent.
            foreach (uint cfgTypeRID in this.LoadContextData.ConfiguredTypesDeleteList)
            {
                PendingRequestDeleteObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                // A null request means the manager could not create one; its last error is used as
                // the abort reason.
                if (plcRequest == null)
                {
                    this.AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                omsResult = plcRequest.InvokeRequest(cfgTypeRID, 1);
                if (omsResult.Failed)
                {
                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Delete blocks on the PLC
        /// </summary>
        /// <returns></returns>
        internal override bool DeleteBlocks()
        {
            Error omsResult = new Error();
            IEnumerable<IPlusDownloadItem> deleteBlocks = from obj in LoadContextData.DownloadItems.Values
                                                          where
                                                          (obj.Action == PlusDownloadAction.Delete || obj.Action == PlusDownloadAction.Replace) &&
                                                          (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants)
                                                          select obj;
            // With no Delete or Replace blocks or constants, no request is made and the program
            // folder RID is never read.
            if (deleteBlocks.Count() == 0)
                return true;

            Value retValue = new Value();
            // Fails early if the program folder RID cannot be stored; in that case the transaction
            // is left as it is and not aborted.
            omsResult = retValue.SetValue(m_guardedPlcProgramFolder.ObjectGuarded.RID);
            if (omsResult.Failed)
                return omsResult.Succeeded;

            foreach (IPlusDownloadItem item in deleteBlocks)
            {
                // The delete object API expects only an uint
                OnlineRid id = item.Id as OnlineRid;
                // Items whose Id is not an OnlineRid are skipped silently, because the delete
                // request takes only a uint RID.
                if (id == null)
                    continue;

                PendingRequestDeleteObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (plcRequest == null)
                {
                    this.AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                omsResult = plcRequest.InvokeRequest((uint)id, 1);
                if (omsResult.Failed)
                {
                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            // omsResult holds the last request's result, or the folder RID result when every item
            // was skipped.
            return omsResult.Succeeded;
        }

        /// <summary>
        /// Delete events on the PLC
        /// </summary>
        /// <returns></returns>
        internal override bool DeleteEvents()
        {
            // check if are events to download
            IEnumerable<IPlusDownloadItem> deleteEvents = from obj in LoadContextData.DownloadItems.Values
                                                          where
                                                          (obj.Action == PlusDownloadAction.Delete || obj.Action == PlusDownloadAction.Replace) &&
                                                          obj is PlusLoadContextData.PlusDownloadEvent
                                                          select obj;

            // Replace events are deleted here as well as Delete ones, so DownloadEvents can load
            // them again afterwards.
            if (deleteEvents.Count() == 0)
                return true;

            Error omsResult = new Error();

            // do delete
            foreach (IPlusDownloadItem item in deleteEvents)
            {
                // The delete object API expects only an uint
                OnlineRid id = item.Id as OnlineRid;
                // Events without an OnlineRid are skipped, not reported.
                if (id == null)
                    continue;

                PendingRequestDeleteObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
                if (plcRequest == null)
                {
                    this.AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                omsResult = plcRequest.InvokeRequest((uint)id, 1);
                if (omsResult.Failed)
                {
                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Download the configured types on PLC
        /// </summary>
        /// <returns></returns>
        internal override bool DownloadConfiguredTypes()
        {
            // Used to report an error
            Siemens.Automation.OMSPlus.Managed.Object plcProject = new Siemens.Automation.OMSPlus.Managed.Object();
            Error omsResult = new Error();

            // Empty list: nothing to transfer, success.
            if (this.LoadContextData.ConfiguredTypesDownloadList.Count == 0)
                return true;

            foreach (uint cfgTypeRID in this.LoadContextData.ConfiguredTypesDownloadList)
            {
                Siemens.Automation.OMSPlus.Managed.Object cfgTypeIn = null;

                // Somehow it is impossible transfer a guarded object. The plusPrgObj must be from
                // connection object model.
                omsResult = this.m_guardedConfigTypesFolder.ObjectGuarded.GetObjectFromID(cfgTypeRID, ref cfgTypeIn);
                // If the type cannot be found in the folder, the transaction is aborted and false
                // is returned.
                if (omsResult.Failed)
                {
                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                PendingRequestDownloadObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                if (plcRequest == null)
                {
                    this.AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // The type is loaded under its own parent's RID, in sequence 1 like the other
                // requests in this strategy.
                omsResult = plcRequest.InvokeRequest(cfgTypeIn,
                    1, cfgTypeIn.Parent.RID);

                if (omsResult.Failed)
                {
                    // plcProject is a new, empty object; it serves only as the anchor for the
                    // error report.
                    LoadContext.OmsErrorHandling.ShowErrorReport(plcProject, this.LoadContext.WorkingContext, this.LoadContext.LoadConnection.OfflineTarget);

                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Download the blocks on a PLC
        /// </summary>
        /// <returns></returns>
        internal override bool DownloadBlocks()
        {
            // Check if are blocks to download in the list of PlusDownloadItems
            List<IPlusDownloadItem> downloadBlocksSorted = (from obj in LoadContextData.DownloadItems.Values
                                                            where
                                                            (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadArea || obj is PlusLoadContextData.PlusDownloadConstants)
                                                            && (obj.Action == PlusDownloadAction.DownloadBlockOnly || obj.Action == PlusDownloadAction.Replace || obj.Action == PlusDownloadAction.ChangeAttributes)
                                                            select obj).ToList();

            // Only continues if we have blocks of that type to be downloaded
            if (downloadBlocksSorted.Count() == 0)
                return true;

            // We need to sort all with the OnlineRidComparer, because otherwise the download can fail,
            // because the download of blocks, which are depending on others, failed.
            downloadBlocksSorted.Sort(new OnlineRidComparer(this.LoadContext.RidService));

            // Blocks, areas and constants go out one by one in RID order; the first failure ends
            // the whole transfer.
            bool resNoError = DownloadObjectsWithTransaction(downloadBlocksSorted);

            return resNoError;
        }

        /// <summary>
        /// Download objects in a transaction
        /// </summary>
        /// <param name="downloadBlocks"></param>
        /// <returns></returns>
        internal override bool DownloadObjectsWithTransaction(IEnumerable<IPlusDownloadItem> downloadBlocks)
        {
            // Used to report an error
            Siemens.Automation.OMSPlus.Managed.Object plcProject = new Siemens.Automation.OMSPlus.Managed.Object();

            foreach (IPlusDownloadItem downloadItem in downloadBlocks)
            {
                // The DownloadObjectFromObjectId API expects only an uint
                OnlineRid id = downloadItem.Id as OnlineRid;
                if (id == null)
                    continue;

                Siemens.Automation.OMSPlus.Managed.Object prgObjectFromRef = null;
                Error errTmp = (m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)id, ref prgObjectFromRef));
                // A lookup failure aborts the transaction, like a failed request.
                if (errTmp.Failed)
                {
                    this.AbortTransaction(m_transaction, errTmp, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                PendingRequestDownloadObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                if (plcRequest == null)
                {
                    this.AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // Each object is loaded under its parent's RID from the connection object model,
                // not the guarded folder itself.
                errTmp = plcRequest.InvokeRequest(prgObjectFromRef, 1, prgObjectFromRef.Parent.RID);
                if (errTmp.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowErrorReport(plcProject, this.LoadContext.WorkingContext, this.LoadContext.LoadConnection.OfflineTarget);

                    this.AbortTransaction(m_transaction, errTmp, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Download the events on the PLC
        /// </summary>
        /// <returns></returns>
        internal override bool DownloadEvents()
        {
            // Used to report an error
            Siemens.Automation.OMSPlus.Managed.Object plcProject = new Siemens.Automation.OMSPlus.Managed.Object();
            Error omsResult = new Error();

            // Check if are events to download.
            List<IPlusDownloadItem> downloadEvents = (from obj in LoadContextData.DownloadItems.Values
                                                      where
                                                      (obj is PlusLoadContextData.PlusDownloadEvent)
                                                      && (obj.Action == PlusDownloadAction.DownloadBlockOnly || obj.Action == PlusDownloadAction.Replace || obj.Action == PlusDownloadAction.ChangeAttributes)
                                                      select obj).ToList();

            // No events to load means success with nothing sent.
            if (downloadEvents.Count() == 0)
                return true;

            // Sort events with the OnlineRidComparer
            downloadEvents.Sort(new OnlineRidComparer(this.LoadContext.RidService));

            foreach (IPlusDownloadItem downloadItem in downloadEvents)
            {
                // The DownloadObjectFromObjectId API expects only an uint
                OnlineRid id = downloadItem.Id as OnlineRid;
                if (id == null)
                    continue;

                Siemens.Automation.OMSPlus.Managed.Object prgObjectFromRef = null;
                omsResult = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)id, ref prgObjectFromRef);
                // A lookup failure aborts the transaction.
                if (omsResult.Failed)
                {
                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                PendingRequestDownloadObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
                if (plcRequest == null)
                {
                    this.AbortTransaction(m_transaction, this.PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }

                // Events are sent in RID order, one request per event; any failure shows a report
                // and aborts.
                omsResult = plcRequest.InvokeRequest(prgObjectFromRef, 1, prgObjectFromRef.Parent.RID);
                if (omsResult.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowErrorReport(plcProject, this.LoadContext.WorkingContext, this.LoadContext.LoadConnection.OfflineTarget);
                    this.AbortTransaction(m_transaction, omsResult, m_transactionRequest);
                    this.PendingRequestManager.AbortPendingRequests();
                    return false;
                }
            }

            return true;
        }
    }
}
