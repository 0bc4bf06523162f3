/*
 * Checks that an instance DB with a snapshot still has a source block and discards the snapshot if
 * it does not. Blocks that are not instance DBs always pass. Check looks up the source block with
 * GetSourceBlockOfIDB(false). Repair unlinks and deletes the snapshot and releases its offset
 * provider, the same steps the other snapshot-discarding repairs take.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class SubCheckSourceBlockOfInstanceDb: ISubCheckSourceBlockOfInstanceDb
   {
      private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

      internal SubCheckSourceBlockOfInstanceDb(IVersionElementWorkflowHandler versionElementWorkflowHandler)
      {
         m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
      }

      public bool Check(IDeclaration declaration)
      {
         if (declaration == null)
         {
            throw new ArgumentNullException(nameof(declaration));
         }
         if (!declaration.IsInstanceDB)
         {
            return true;
         }
         var blockCoreObject = declaration.CoreObject;
         var sourceBlock = blockCoreObject.GetSourceBlockOfIDB(false);
         return sourceBlock != null;
      }

      /// <summary>
      /// The declaration is not tested again here; CheckAndRepairSnapshot calls this only after
      /// Check has failed.
      /// </summary>
      public void Repair(ICoreObject dataBlock, ICoreObject snapshot, ICoreObject providingOffsets)
      {
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         if (snapshot == null)
         {
            throw new ArgumentNullException(nameof(snapshot));
         }
         if (dataBlock == null)
         {
            throw new ArgumentNullException(nameof(dataBlock));
         }
         dataBlock.RemoveLink(DataBlockData.SnapshotData, snapshot);
         snapshot.Delete();
         m_VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
      }
   }
}
