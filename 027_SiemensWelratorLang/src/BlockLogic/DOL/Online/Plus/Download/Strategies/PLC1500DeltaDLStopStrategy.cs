/*
 * Deletes blocks and constants through a dedicated serial request sequence: requests are queued,
 * awaited, committed and awaited again, with the progress abort check polled during each wait.
 * Before the inherited block download, retain DBs are downloaded in their own transaction. After
 * the inherited program attributes are set, the DB number dynamic range is set. Any failing step
 * returns false and skips the steps after it.
 */
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
   public class PLC1500DeltaDLStopStrategy : PlusDeltaDownloadStopStrategy
   {
      internal PLC1500DeltaDLStopStrategy(IPlusLoadContext plusLoadContext)
         : base(plusLoadContext)
      { }

      /// <summary>
      /// Deletes all blocks in the given download list
      /// </summary>
      internal override bool DeleteBlocks()
      {
         // Blocks and constants flagged DeleteAnyway or ReplaceWithReboot are deleted,
         // as well as those flagged ReplaceWithCold unless only the type id differs.
         var blocksToDelete = LoadContextData.DownloadItems.Values.Where(
            obj => ((obj.Action == PlusDownloadAction.DeleteAnyway) ||
                    (obj.Action == PlusDownloadAction.ReplaceWithReboot) ||
                    ((obj.Action == PlusDownloadAction.ReplaceWithCold) &&
                     (obj.CompareDescription != PlusDownloadCompareDescription.TypeId))) &&
                   ((obj is PlusLoadContextData.PlusDownloadBlock) || (obj is PlusLoadContextData.PlusDownloadConstants)));
         if (blocksToDelete.Count() == 0)
            return true; // nothing to delete at all

         // Reset clears the manager before the new sequence is created, and the sequence number is
         // then passed to every delete request.
         PendingRequestManager.Reset();
         PendingRequestSequence blockDeleteRequestSequence = new PendingRequestSequence(PendingRequestManager);
         Error lastError = blockDeleteRequestSequence.Create(ServiceTransactionType.SerialSequenceVoidObject, 3u);
         if (lastError.Failed)
         {
            LoadContext.OmsErrorHandling.ShowError(lastError, null, true, null);
            return false;
         }

         foreach (var pdi in blocksToDelete)
         {
            OnlineRid onlineRId = pdi.Id as OnlineRid;
            if (onlineRId == null) { continue; }
            PendingRequestDeleteObject request = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
            if (request == null)
            {
               blockDeleteRequestSequence.Abort();
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
            lastError = request.InvokeRequest((uint)onlineRId, blockDeleteRequestSequence.SeqNumber);
            if (lastError.Failed)
            {
               LoadContext.OmsErrorHandling.ShowError(lastError, null, true, null);
               blockDeleteRequestSequence.Abort();
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }
         // Waits in slices of 1000 until all deletes are answered; if
         // UpdateProgressStateAbortCheck returns false, the sequence and the pending requests are
         // aborted.
         while (!PendingRequestManager.WaitForPendingRequests(1000))
         {
            if (!UpdateProgressStateAbortCheck())
            {
               blockDeleteRequestSequence.Abort();
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }

         lastError = blockDeleteRequestSequence.Commit();

         // The loop body always returns, so it runs at most once: a failed commit returns false,
         // and the error is shown unless its CompleteCode is -114.
         while (lastError.Failed)
         {
            if (lastError.CompleteCode != -114L)
            {
               LoadContext.OmsErrorHandling.ShowError(lastError, null, true, null);
            }

            PendingRequestManager.AbortPendingRequests();
            return false;
         }

         // After the commit the manager is awaited again, and the result comes from
         // PendingRequestManager.Succeeded rather than from the commit error.
         while (!PendingRequestManager.WaitForPendingRequests(1000))
         {
            if (!UpdateProgressStateAbortCheck())
            {
               PendingRequestManager.AbortPendingRequests();
               return false;
            }
         }

         return PendingRequestManager.Succeeded;
      }

      /// <summary>
      /// Download plus blocks within the plc program folder
      /// </summary>
      internal override bool DownloadBlocks()
      {
         // If the retain DB transaction fails, the base block download is never started.
         if (!DownloadRetainDBsTransaction())
            return false;

         return base.DownloadBlocks();
      }

      internal override bool SetPLCProgramAttributes()
      {
         // Call to base class.
         if (base.SetPLCProgramAttributes() == false)
            return false;

         // The edit attributes are cast with as, so the call receives null when they do not
         // implement IMDDPlusServiceEdit.
         return OmsPlusBlockUtilities.SetDBnumberDynRange(ref m_guardedPlcProgramFolder, LoadContext.LoadConnection.ClientSession,
                         LoadContextData.MddService.EditAttributes as IMDDPlusServiceEdit).Succeeded;
      }
   }
}
