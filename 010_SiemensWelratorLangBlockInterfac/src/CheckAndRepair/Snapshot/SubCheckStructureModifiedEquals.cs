/*
 * Compares the snapshot timestamp with the StructureModified time of its offset provider and
 * discards the snapshot when the two drift apart. Check allows a difference of up to three ticks
 * in either direction. Repair unlinks and deletes the snapshot and releases the provider.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class SubCheckStructureModifiedEquals: ISubCheckStructureModifiedEquals
   {
      readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

      public SubCheckStructureModifiedEquals(IVersionElementWorkflowHandler versionElementWorkflowHandler)
      {
         m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
      }

      public bool Check(ICoreObject snapshot, ICoreObject offsetProvider)
      {
         if (offsetProvider == null)
         {
            throw new ArgumentNullException(nameof(offsetProvider));
         }
         if (snapshot == null)
         {
            throw new ArgumentNullException(nameof(snapshot));
         }
         var snapshotData = snapshot.GetAttributeSet<ISnapshotData>();
         var interfaceData = offsetProvider.GetAttributeSet<IInterfaceVersionData>();
         // Math.Abs makes the order of the two timestamps irrelevant. For example, 1000 and 1003
         // give 3 and pass, while 1000 and 1004 give 4 and fail.
         var delta = Math.Abs(snapshotData.SnapshotTimestamp.Ticks - interfaceData.StructureModified.Ticks);
         var tolerance = Math.Abs(-3);
         // The three-tick bound is inclusive.
         return delta <= tolerance;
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
         // The same discard sequence as the other snapshot repairs: unlink, delete, then release
         // the provider.
         dataBlock.RemoveLink(DataBlockData.SnapshotData, snapshot);
         snapshot.Delete();
         m_VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
      }
   }
}
