/*
 * Checks that a snapshot's offset provider has valid offsets and discards the snapshot when it
 * does not. Check delegates the test to ModelHelper.AreOffsetsValid. Repair unlinks the snapshot
 * from the data block, deletes it and releases the provider through the version-element workflow
 * handler.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class SubCheckOffsetProviderOffsets: ISubCheckOffsetProviderOffsets
   {
      private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

      internal SubCheckOffsetProviderOffsets(IVersionElementWorkflowHandler versionElementWorkflowHandler)
      {
         if (versionElementWorkflowHandler == null)
         {
            throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
         }
         m_VersionElementWorkflowHandler = versionElementWorkflowHandler;
      }

      public bool Check(ICoreObject providingOffsets)
      {
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         return ModelHelper.AreOffsetsValid(providingOffsets);
      }

      public void Repair(ICoreObject dataBlock, ICoreObject snapshot, ICoreObject providingOffsets)
      {
         if (dataBlock == null)
         {
            throw new ArgumentNullException(nameof(dataBlock));
         }
         if (snapshot == null)
         {
            throw new ArgumentNullException(nameof(snapshot));
         }
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         // The link is removed before the snapshot is deleted, and the provider is released last,
         // once the snapshot that referenced it is gone.
         dataBlock.RemoveLink(DataBlockData.SnapshotData, snapshot);
         snapshot.Delete();
         m_VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
      }
   }
}
