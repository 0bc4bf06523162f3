/*
 * Runs a delta download in which, before the inherited download flow starts, blocks in one RID
 * range flagged ReplaceWithReboot are switched to ReplaceWithCold. Each delete or download method
 * filters LoadContextData.DownloadItems, or one of the configured-type RID lists, by item kind and
 * Action. It then issues one pending request per item under sequence number 1. All methods share
 * m_transaction, m_transactionRequest and PendingRequestManager: the first failing lookup, request
 * creation or invocation aborts the transaction, cancels all pending requests and returns false,
 * while an empty selection returns true at once. Blocks and events are sent in the order given by
 * OnlineRidComparer.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
   public class PLC1500DeltaDLRunStrategy : PlusDeltaDownloadInRunStrategy
   {
      internal PLC1500DeltaDLRunStrategy(IPlusLoadContext plusLoadContext)
         : base(plusLoadContext)
      { }

      public override bool DoDownload(int id)
      {
         // The patch must run before the base download so that any later filtering on Action sees
         // the new value: in this class DeleteBlocks then skips those blocks, while DownloadBlocks
         // still picks them up as ReplaceWithCold.
         ApplyOBReplacePatch();
         return base.DoDownload(id);
      }

      /// <summary>
      /// Apply patch for work around PLC IOT behavior (replace of OB with SysCyc from one ProgEvent to another).
      /// </summary>
      private void ApplyOBReplacePatch()
      {
         // Blocks replaced with reboot whose RID lies in the SysCyc range are downloaded
         // with a plain replace so the IOT will be populated correctly.
         IEnumerable<IPlusDownloadItem> replaceOBsWithSysCycEvents = LoadContextData.DownloadItems.Values.Where(item =>
            item.Action == PlusDownloadAction.ReplaceWithReboot &&
            item is PlusLoadContextData.PlusDownloadBlock &&
            (uint)(OnlineRid)item.Id >= 0x8A320000u &&
            (uint)(OnlineRid)item.Id <= 0x8A32FFFFu);

         // Example: a block with RID 0x8A320010 flagged ReplaceWithReboot matches and is reset to
         // ReplaceWithCold, while one with 0x8A330000 is above the upper bound and keeps its
         // action. The cast to OnlineRid is reached only for blocks already flagged
         // ReplaceWithReboot, because && stops at the first false test.
         foreach (IPlusDownloadItem item in replaceOBsWithSysCycEvents)
         {
            item.Action = PlusDownloadAction.ReplaceWithCold;
         }
      }

      /// <summary>
      /// Delete types from the configuration
      /// </summary>
      /// <returns></returns>
      internal override bool DeleteConfiguredTypes()
      {
         // An empty delete list succeeds without creating any request.
         if (LoadContextData.ConfiguredTypesDeleteList.Count == 0)
            return true;
         Siemens.Automation.OMSPlus.Managed.Error lastError = new Siemens.Automation.OMSPlus.Managed.Error();
         foreach (uint rid in LoadContextData.ConfiguredTypesDeleteList)
         {
            PendingRequestDeleteObject request =
                PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
            // CreatePendingRequest gives null when no request can be made; the error used for the
            // abort is then read from PendingRequestManager.m_LastError, since there is no call
            // result to use.
            if (request == null)
            {
               AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            // Each type RID is deleted under sequence number 1; the first failure aborts the
            // shared transaction and cancels every request still pending.
            lastError = request.InvokeRequest(rid, 1);
            if (lastError.Failed)
            {
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Delets the blocks associated with the plc program
      /// </summary>
      internal override bool DeleteBlocks()
      {
         Siemens.Automation.OMSPlus.Managed.Error lastError = new Siemens.Automation.OMSPlus.Managed.Error();

         // Only blocks and constants flagged DeleteAnyway or ReplaceWithReboot are removed; areas
         // are not selected, and ReplaceWithCold items are left for DownloadBlocks.
         var blocksToDelete = LoadContextData.DownloadItems.Values.Where(obj => ((obj.Action == PlusDownloadAction.DeleteAnyway) || (obj.Action == PlusDownloadAction.ReplaceWithReboot)) && ((obj is PlusLoadContextData.PlusDownloadBlock) || (obj is PlusLoadContextData.PlusDownloadConstants)));
         if (blocksToDelete.Count() == 0) { return true; } // no orginal blocks recognized at all

         // Set the program folder RID
         Siemens.Automation.OMSPlus.Managed.Value tagInvoke = new Siemens.Automation.OMSPlus.Managed.Value();
         // The program folder RID is stored in a value object first; if that fails, the method
         // returns lastError.Succeeded without sending any delete.
         lastError = tagInvoke.SetValue(m_guardedPlcProgramFolder.ObjectGuarded.RID);
         if (lastError.Failed) return lastError.Succeeded;

         foreach (var pdi in blocksToDelete)
         {
            OnlineRid onlineRId = pdi.Id as OnlineRid;
            // Items whose Id is not an OnlineRid are skipped without error.
            if (onlineRId == null) { continue; }
            PendingRequestDeleteObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
            if (request == null)
            {
               AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            lastError = request.InvokeRequest((uint)onlineRId, 1);
            if (lastError.Failed)
            {
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         // Every failure has already returned inside the loop, so lastError here holds the last
         // successful request result, or the SetValue result when every item was skipped.
         bool failed = lastError.Failed;
         return !failed;
      }

      /// <summary>
      /// Deletes OBs from the plus plc program
      /// </summary>
      /// <returns></returns>
      internal override bool DeleteEvents()
      {
         // Mirrors DeleteBlocks but selects only events flagged DeleteAnyway or ReplaceWithReboot,
         // and sets no program folder value first.
         var blocksToDelete = LoadContextData.DownloadItems.Values.Where(
            obj => (obj.Action == PlusDownloadAction.DeleteAnyway || obj.Action == PlusDownloadAction.ReplaceWithReboot) &&
                   (obj is PlusLoadContextData.PlusDownloadEvent));
         if (blocksToDelete.Count() == 0) { return true; }
         Siemens.Automation.OMSPlus.Managed.Error lastError = new Siemens.Automation.OMSPlus.Managed.Error();
         foreach (var pdi in blocksToDelete)
         {
            OnlineRid onlineRId = pdi.Id as OnlineRid;
            if (onlineRId == null) { continue; }
            PendingRequestDeleteObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
            if (request == null)
            {
               AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            lastError = request.InvokeRequest((uint)onlineRId, 1);
            if (lastError.Failed)
            {
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Downloads plus types within the config folder
      /// </summary>
      /// <returns></returns>
      internal override bool DownloadConfiguredTypes()
      {
         Siemens.Automation.OMSPlus.Managed.Object lastErrorObject = new Siemens.Automation.OMSPlus.Managed.Object();
         Siemens.Automation.OMSPlus.Managed.Error lastError = new Siemens.Automation.OMSPlus.Managed.Error();

         // Check if the list contains types to download
         if (LoadContextData.ConfiguredTypesDownloadList.Count == 0)
            return true;

         foreach (uint rid in LoadContextData.ConfiguredTypesDownloadList)
         {
            Siemens.Automation.OMSPlus.Managed.Object obj = null;

            // Types are resolved in the config types folder, not the program folder. A lookup
            // failure aborts the transaction and the pending requests.
            lastError = m_guardedConfigTypesFolder.ObjectGuarded.GetObjectFromID(rid, ref obj);
            if (lastError.Failed)
            {
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            PendingRequestDownloadObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if (request == null)
            {
               AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            // The type is downloaded into its own parent RID under sequence number 1.
            lastError = request.InvokeRequest(obj, 1, obj.Parent.RID);
            if (lastError.Failed)
            {
               // Only a failed download request calls ShowErrorReport before aborting; lookup and
               // creation failures go straight to AbortTransaction.
               LoadContext.OmsErrorHandling.ShowErrorReport(lastErrorObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Downloads plus objects within the plc program folder
      /// where the plcprogram folder is the root of the download list
      /// </summary>
      /// <returns></returns>
      internal override bool DownloadBlocks()
      {
         // Blocks, areas and constants flagged Insert, ReplaceWithCold or ReplaceWithReboot are
         // downloaded; ReplaceWithReboot blocks and constants are also in the DeleteBlocks
         // selection.
         List<IPlusDownloadItem> downloadBlocks = LoadContextData.DownloadItems.Values
            .Where(obj => ((obj is PlusLoadContextData.PlusDownloadBlock) ||
                          (obj is PlusLoadContextData.PlusDownloadArea) ||
                          (obj is PlusLoadContextData.PlusDownloadConstants)) &&
                          (obj.Action == PlusDownloadAction.Insert ||
                          obj.Action == PlusDownloadAction.ReplaceWithCold ||
                          obj.Action == PlusDownloadAction.ReplaceWithReboot))
            .ToList();
         if (downloadBlocks.Count() == 0)
            return true; // nothing to do for blocks

         // Sorting with OnlineRidComparer and the RID service fixes the order in which requests
         // are sent; List.Sort is not stable, so items the comparer ranks equal may change places.
         downloadBlocks.Sort(new Siemens.Welrator.PlcLanguages.Online.OnlineRidComparer(LoadContext.RidService));

         return DownloadObjectsWithTransaction(downloadBlocks);
      }

      /// <summary>
      /// Looks up each item afresh in the program folder and sends one download request into that
      /// object's parent RID, in the order the sequence is enumerated. Items without an OnlineRid
      /// are skipped, and the first failure aborts the transaction and all pending requests.
      /// </summary>
      internal override bool DownloadObjectsWithTransaction(IEnumerable<IPlusDownloadItem> downloadBlocks)
      {
         Siemens.Automation.OMSPlus.Managed.Object lastErrorObject = new Siemens.Automation.OMSPlus.Managed.Object();

         foreach (IPlusDownloadItem pdi in downloadBlocks)
         {
            OnlineRid onlineRId = pdi.Id as OnlineRid;
            if (onlineRId == null) { continue; }
            Siemens.Automation.OMSPlus.Managed.Object obj = null;

            // It is essentially required to get a new object
            // if the RID was changed via SetRID and you want to access its children.
            Siemens.Automation.OMSPlus.Managed.Error lastError = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)onlineRId, ref obj);
            // A lookup failure aborts the transaction, like a failed request.
            if (lastError.Failed)
            {
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            PendingRequestDownloadObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if (request == null)
            {
               AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            lastError = request.InvokeRequest(obj, 1, obj.Parent.RID);
            if (lastError.Failed)
            {
               LoadContext.OmsErrorHandling.ShowErrorReport(lastErrorObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Download events
      /// </summary>
      /// <returns></returns>
      internal override bool DownloadEvents()
      {
         Siemens.Automation.OMSPlus.Managed.Object lastErrorObject = new Siemens.Automation.OMSPlus.Managed.Object();
         Siemens.Automation.OMSPlus.Managed.Error lastError = new Siemens.Automation.OMSPlus.Managed.Error();

         // Find all modified or new OBs. Non modified OBs (action state) do not appear in this list.
         List<IPlusDownloadItem> downloadEvents = LoadContextData.DownloadItems.Values.Where(obj =>
             (obj.Action == PlusDownloadAction.Insert ||
             obj.Action == PlusDownloadAction.ReplaceWithCold ||
             obj.Action == PlusDownloadAction.ReplaceWithReboot) && obj is PlusLoadContextData.PlusDownloadEvent).ToList<IPlusDownloadItem>();
         if (downloadEvents.Count() == 0) { return true; }

         // Events use the same comparer, so their requests go out in the same RID-service order as
         // blocks.
         downloadEvents.Sort(new Siemens.Welrator.PlcLanguages.Online.OnlineRidComparer(LoadContext.RidService));

         // Each event goes through the same lookup, create and invoke steps as in
         // DownloadObjectsWithTransaction, with the same abort handling.
         foreach (IPlusDownloadItem pdi in downloadEvents)
         {
            OnlineRid onlineRId = pdi.Id as OnlineRid;
            if (onlineRId == null) { continue; }
            Siemens.Automation.OMSPlus.Managed.Object obj = null;

            // It is essentially required to get a new object
            // if the RID was changed via SetRID and you want to access its children.
            lastError = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)onlineRId, ref obj);
            if (lastError.Failed)
            {
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            PendingRequestDownloadObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if (request == null)
            {
               AbortTransaction(m_transaction, PendingRequestManager.m_LastError.Result.Result, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            // The event is downloaded into its parent RID under sequence number 1.
            lastError = request.InvokeRequest(obj, 1, obj.Parent.RID);
            if (lastError.Failed)
            {
               LoadContext.OmsErrorHandling.ShowErrorReport(lastErrorObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
               AbortTransaction(m_transaction, lastError, m_transactionRequest);
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         return true;
      }
   }
}
