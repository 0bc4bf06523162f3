/*
 * Run-mode delta download that performs all deletions and downloads inside one pending-request
 * transaction and commits it only after every step has succeeded. DoDownload acquires the guarded
 * config-types and PLC program folders and creates the transaction. It then runs the delete and
 * download steps in a fixed order, stopping at the first step that returns false. After a
 * successful commit it stamps the downloaded items, emits feedback messages and writes the audit
 * log. The finally block releases both folder guards on every exit path, including the early
 * returns.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.OMSPlus.Managed;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V22DeltaDLRunStrategy : PLC1200DeltaDLRunStrategy
    {
        internal PLC1200V22DeltaDLRunStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
            // The no-abort manager becomes PendingRequestManager, while the transaction in
            // DoDownload uses its own separate PendingRequestManager instance.
            PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        public override bool DoDownload(int id)
        {
            bool bRet = true;

            // Items with action Nothing or Unknown do not count; if every item is one of these,
            // the method returns true before any folder is acquired.
            if (LoadContextData.DownloadItems.Values.Count(item => item.Action != PlusDownloadAction.Nothing 
                    && item.Action != PlusDownloadAction.Unknown) == 0)
            {
                // Why run the download transaction at all if there are no downloaded things?
                return bRet;
            }

            try
            {
                // Fills the two guard fields used by the delete and download steps; on a failed
                // fetch, the finally block releases whatever was already acquired.
                Error err = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(537u, ref m_guardedConfigTypesFolder);
                if (err.Failed)
                {
                    return false;
                }

                err = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(3u, ref m_guardedPlcProgramFolder);
                if (err.Failed)
                {
                    return false;
                }

                // The request manager and transaction are kept in fields and passed to
                // CommitTransaction once all steps have succeeded.
                m_transactionRequest = new PendingRequestManager(LoadContext);
                m_transaction = new PendingRequestTransaction(m_transactionRequest);
                err = m_transaction.Create();
                if (err.Failed)
                {
                    LoadContext.OmsErrorHandling.ShowError(err, null, true);
                    return false;
                }

                // Set new compatibility version to condition service
                SetCompatibilityVersionToLoadConditionService();

                // Deletions come before downloads; configured types are deleted after blocks and
                // events, and downloaded before them.
                bRet = DeleteBlocks();
                if (!bRet)
                {
                    return bRet;
                }

                bRet = DeleteEvents();
                if (!bRet)
                {
                    return bRet;
                }

                bRet = DeleteConfiguredTypes();
                if (!bRet)
                {
                    return bRet;
                }

                bRet = DownloadConfiguredTypes();
                if (!bRet)
                {
                    return bRet;
                }

                bRet = DownloadEvents();
                if (!bRet)
                {
                    return bRet;
                }

                bRet = DownloadBlocks();
                if (!bRet)
                {
                    return bRet;
                }

                // If the commit fails, no timestamps, feedback or audit entries are produced.
                bRet = CommitTransaction(m_transaction, m_transactionRequest);
                if (!bRet)
                {
                    return bRet;
                }

                // update last download timestamp
                List<IPlusDownloadItem> dlItems = (from obj in LoadContextData.DownloadItems.Values
                                                   where obj.Action == PlusDownloadAction.UpdateObject
                                                      || obj.Action == PlusDownloadAction.Download
                                                      || obj.Action == PlusDownloadAction.Update
                                                   select obj).ToList();
                dlItems.Sort(new OnlineRidComparer(LoadContext.RidService));
                foreach (IPlusDownloadItem item in dlItems)
                {
                    SetLastDownloadTimestamp(item);
                }

                // log deleted blocks
                List<IPlusDownloadItem> fbDelBlocks = (from obj in LoadContextData.DownloadItems.Values
                                                       where obj is PlusLoadContextData.PlusDownloadBlock
                                                          && obj.Action == PlusDownloadAction.Delete
                                                       select obj).ToList();
                fbDelBlocks.Sort(new OnlineRidComparer(LoadContext.RidService));
                FeedBackMessage(fbDelBlocks, "S7BlockSuccessfulDeleted");

                // log downloaded / updated blocks
                List<IPlusDownloadItem> fbDlBlocks = (from obj in LoadContextData.DownloadItems.Values
                                                      where obj is PlusLoadContextData.PlusDownloadBlock
                                                         && (obj.Action == PlusDownloadAction.Download
                                                          || obj.Action == PlusDownloadAction.Update
                                                          || obj.Action == PlusDownloadAction.UpdateObject)
                                                      select obj).ToList();
                fbDlBlocks.Sort(new OnlineRidComparer(LoadContext.RidService));
                FeedBackMessage(fbDlBlocks, "S7BlockSuccessfulLoaded");

                AuditLogger auditLogger = new AuditLogger(m_WorkingContext);
                // A single call records both the downloaded and the deleted block lists.
                auditLogger.LogDownloadObjects(LoadContext, fbDlBlocks, fbDelBlocks);
            }

            finally
            {
                // Each guard is released, disposed and set to null, so the next DoDownload starts
                // with empty fields and this cleanup is not repeated.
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

            return bRet;
        }
    }
}
