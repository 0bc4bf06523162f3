/*
 * Handles a data block snapshot that has no linked offset provider by either relinking or
 * discarding it. The snapshot counts as current when its timestamp equals the block's
 * StructureModified and the block has offsets. A current snapshot is logged and, in repair mode,
 * linked to the block's root as offset provider. Any other snapshot is logged as out of date and,
 * in repair mode, unlinked from the block and deleted. Without repair mode the method only logs
 * and returns false.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class CheckAndRepairMissingOffsetProvider : ICheckAndRepairMissingOffsetProvider
   {
      private readonly bool m_Repair;
      private readonly IConsistencyLogger m_Logger;
      readonly ISnapshotObjectExtensionWrapper m_SnapshotObjectExtensionWrapper;

      internal CheckAndRepairMissingOffsetProvider(IConsistencyLogger logger, bool repair,
         ISnapshotObjectExtensionWrapper snapshotObjectExtensionWrapper)
      {
         m_SnapshotObjectExtensionWrapper = snapshotObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(snapshotObjectExtensionWrapper));
         m_Logger = logger;
         m_Repair = repair;
      }

      public bool CheckAndRepair(ICoreObject snapshot, IDeclaration declaration)
      {
         var blockCoreObject = declaration.CoreObject;
         var snapshotData = snapshot.GetAttributeSet<ISnapshotData>();
         // Exact equality is required here, unlike the three-tick tolerance used against an
         // existing offset provider. For example, timestamps one tick apart take the out-of-date
         // branch.
         if (snapshotData.SnapshotTimestamp == declaration.BlockTimestamps.StructureModified && declaration.HasOffsets)
         {
            m_Logger.LogSnapshotWithoutOffsetProviderUpToDate();
            if (m_Repair)
            {
               m_SnapshotObjectExtensionWrapper.SetLinkToRootProvidingOffsets(blockCoreObject, snapshot);
            }
            else
            {
               return false;
            }
         }
         else
         {
            m_Logger.LogSnapshotWithoutOffsetProviderOutOfDate();
            if (m_Repair)
            {
               blockCoreObject.RemoveLink(DataBlockData.SnapshotData, snapshot);
               // The link is removed before the snapshot is deleted. CheckAndRepairSnapshot
               // re-reads the link afterwards and finds the snapshot gone.
               snapshot.Delete();
            }
            else
            {
               return false;
            }
         }
         // True means the snapshot was either relinked or removed.
         return true;
      }
   }
}
