using Siemens.Automation.CommonServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Implementation of folder download for S7-1200 (first generation, without validity)
    /// </summary>
    public class PLC1200V1FolderDLStrategy : PLC1200FolderDLStrategy
    {
        /// <summary>
        /// Creates a new instance of PLC1200V1FolderDLStrategy
        /// </summary>
        /// <param name="plusLoadContext"></param>
        internal PLC1200V1FolderDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
            // Resets its last error in case of abort download
            this.PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        /// <summary>
        /// Performs download with needed stop-strategy
        /// </summary>
        /// <returns></returns>
        public override bool DoDownload(int id)
        {
            // Download with nothing to transfer is treated as success.
            bool resNoError = true;

            // Only items with a real action count; if none are left, neither folder is opened.
            IEnumerable<IPlusDownloadItem> writeInformationBar = from item in LoadContextData.DownloadItems.Values
                                                                 where item.Action != PlusDownloadAction.NoDownload
                                                                 where unchecked((int)item.Action) != 0
                                                                 select item;

            if (writeInformationBar.Count() == 0)                   // do not enter this function due to preconditions - no block; event or type download!
                return resNoError;

            try
            {
                // Both folders are fetched by fixed object IDs on the client session proxy root;
                // either failure returns false.
                Error omsResult = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(537u, ref m_guardedConfigTypesFolder);
                if (omsResult.Failed)
                {
                    return false;
                }

                omsResult = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(3u, ref m_guardedPlcProgramFolder);
                if (omsResult.Failed)
                {
                    return false;
                }

                // Update data structures which are part of the ES
                ApplyFolderDownloadEventPatch();

                // the ES consistency has to be reseted before the download happens
                bool esConsistent = OmsPlusBlockUtilitiesLoad.GetESConsistent(m_guardedPlcProgramFolder.ObjectGuarded);
                // The consistency flag is reset only if it is set now, so a consistent program is
                // marked as changing before any data is sent.
                if (esConsistent == true)
                {
                    resNoError = this.SetResetESConsistent(OmsPlusBlockUtilities2.ChangeOperation.Reset, false);
                    if (!resNoError)
                        return resNoError;
                }

                // Set CompatibilityVersion in client session for automatic feature detection
                this.SetCompatibilityVersionToLoadConditionService();

                // Everything has to be synced with the PLC before setting the ES param1 value!
                resNoError = this.SetESVersion();
                if (!resNoError)
                    return resNoError;

                // The configured types folder is queued before the program folder, so blocks go
                // after the types they use.
                resNoError = this.DownloadConfiguredTypesFolder();
                if (!resNoError)
                    return resNoError;

                resNoError = this.DownloadProgramFolder();
                if (!resNoError)
                    return resNoError;

                // Poll for progress updates until the PendingRequestManager is finished
                while (!this.PendingRequestManager.WaitForPendingRequests(1000))
                {
                    if (!UpdateProgressStateAbortCheck())
                    {
                        return false;
                    }
                }

                // Check again for the abort download because there is a race between pendingrequestmanager and polling above.
                // If there is a race the bad case is always catched here if all fine with the pendingrequestmanager
                resNoError = this.PendingRequestManager.Succeeded;
                if (!resNoError)
                    return resNoError;

                // Everything is done at the moment. Reset the ESConsistence!
                resNoError = this.SetResetESConsistent(OmsPlusBlockUtilities2.ChangeOperation.Reset, true);
                if (!resNoError)
                    return resNoError;

                // set LastDownload timestamp
                foreach (IPlusDownloadItem item in LoadContextData.DownloadItems.Values)
                {
                    this.SetLastDownloadTimestamp(item);
                }

                // log audit event for user program modification
                List<IPlusDownloadItem> downloadBlocks = (from obj in LoadContextData.DownloadItems.Values
                                                          where (obj is PlusLoadContextData.PlusDownloadBlock) &&
                                                                (obj.Action == PlusDownloadAction.DownloadBlockOnly ||
                                                                 obj.Action == PlusDownloadAction.Replace ||
                                                                 obj.Action == PlusDownloadAction.ChangeAttributes)
                                                          select obj).ToList();
                // Only blocks are logged and reported, sorted by RID so the messages follow load
                // order.
                downloadBlocks.Sort(new OnlineRidComparer(this.LoadContext.RidService));

                FeedBackMessage(downloadBlocks, "S7BlockSuccessfulLoaded");
                AuditLogger loggerMdd = new AuditLogger(m_WorkingContext);
                loggerMdd.LogDownloadObjects(this.LoadContext, downloadBlocks, null);
            }
            finally
            {
                // The finally block always releases and disposes each guard that was set, also on
                // early returns.
                if (m_guardedConfigTypesFolder != null)
                {
                    m_guardedConfigTypesFolder.ReleaseGuard();
                    m_guardedConfigTypesFolder.Dispose();
                    m_guardedConfigTypesFolder = null;
                }
                if (m_guardedPlcProgramFolder != null)
                {
                    m_guardedPlcProgramFolder.ReleaseGuard();
                    m_guardedPlcProgramFolder.Dispose();
                    m_guardedPlcProgramFolder = null;
                }
            }

            return resNoError;
        }

        /// <summary>
        /// Download plcProgram folder
        /// </summary>
        /// <returns></returns>
        internal override bool DownloadProgramFolder()
        {
            // Unlike the delta strategies, a failure here neither aborts a transaction nor cancels
            // pending requests.
            Error omsResult = new Error();

            PendingRequestDownloadObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if (plcRequest == null)
            {
                return false;
            }
            omsResult = plcRequest.InvokeRequest(m_guardedPlcProgramFolder.ObjectGuarded, 1, m_guardedPlcProgramFolder.ObjectGuarded.Parent.RID);
            if (omsResult.Failed)
            {
                LoadContext.OmsErrorHandling.ShowError(omsResult);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Download configured types folder
        /// </summary>
        /// <returns></returns>
        internal override bool DownloadConfiguredTypesFolder()
        {
            Error omsResult = new Error();

            PendingRequestDownloadObject plcRequest = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if (plcRequest == null)
            {
                return false;
            }
            omsResult = plcRequest.InvokeRequest(m_guardedConfigTypesFolder.ObjectGuarded, 1, m_guardedConfigTypesFolder.ObjectGuarded.Parent.RID);
            if (omsResult.Failed)
            {
                // This MessageCellParameters is just for the MessageToken hack
                MessageCellParameters messageCellParameters = null;

                // Code -23 is shown as a dedicated memory-full message box instead of the generic
                // error.
                if (omsResult.CodeNumber == -23)
                    LoadContext.OmsErrorHandling.FeedbackContext.Log("FeedbackBlocklogic", "BL_PLCMEMORY_FULL", DisplayStrategy.MessageBox, messageCellParameters, (string[])null, LoadContext.ParentMessageCell);
                else
                    LoadContext.OmsErrorHandling.ShowError(omsResult);
                return false;
            }

            return true;
        }
    }
}
