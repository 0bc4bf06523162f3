/*
 * Checks that an instance DB snapshot's offset provider belongs to the same target as the block,
 * and repairs a mismatch by substituting a local copy. Both methods return without effect for
 * blocks that are not instance DBs. Check accepts the provider when it is the first used part of
 * the block's root part, or when both share a target. Repair copies the provider under the root
 * part's parent and relinks the snapshot to the copy. It then releases the original version
 * element and links the copy to the IDB's source block.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class SubCheckOffsetProviderInSameTarget : ISubCheckOffsetProviderInSameTarget
   {
      private readonly ICheckAndRepairSnapshotServiceProvider m_ServiceProvider;

      /// <summary>
      /// Read through the service provider on every access, so they are that provider's shared
      /// instances.
      /// </summary>
      private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get { return m_ServiceProvider.CoreObjectExtensionWrapper; } }
      private IVersionElementWorkflowHandler VersionElementWorkflowHandler { get { return m_ServiceProvider.VersionElementWorkflowHandler; } }

      public SubCheckOffsetProviderInSameTarget(ICheckAndRepairSnapshotServiceProvider checkAndRepairSnapshotServiceProvider)
      {
         m_ServiceProvider = checkAndRepairSnapshotServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairSnapshotServiceProvider));
      }

      public bool Check(ICoreObject providingOffsets, IDeclaration declaration)
      {
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         if (declaration == null)
         {
            throw new ArgumentNullException(nameof(declaration));
         }
         if (!declaration.IsInstanceDB)
         {
            return true;
         }
         var blockCoreObject = declaration.CoreObject;
         var rootPart = CoreObjectExtensionWrapper.GetRootPart(blockCoreObject);
         var usedPart = CoreObjectExtensionWrapper.GetFirstLinkedObject(rootPart, InterfaceVersionRootData.UsedParts);
         // Object.Equals tolerates null, so a root part with no used parts falls through to the
         // target comparison.
         if (Object.Equals(usedPart, providingOffsets))
         {
            return true;
         }
         if (Object.Equals(providingOffsets.GetTarget(), rootPart.GetTarget()))
         {
            return true;
         }
         return false;
      }

      public void Repair(ICoreObject providingOffsets, ICoreObject snapshot, IDeclaration declaration)
      {
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         if (snapshot == null)
         {
            throw new ArgumentNullException(nameof(snapshot));
         }
         if (declaration == null)
         {
            throw new ArgumentNullException(nameof(declaration));
         }
         if (!declaration.IsInstanceDB)
         {
            return;
         }
         var blockCoreObject = declaration.CoreObject;
         var rootPart = CoreObjectExtensionWrapper.GetRootPart(blockCoreObject);
         var sourceBlock = declaration.SourceBlockOfIDB;
         // The copy is made first, so the snapshot can be relinked right after its old link is
         // removed.
         var copyProvidingOffsets =
            CoreObjectExtensionWrapper.CopyObject(rootPart.GetParent(), providingOffsets);
         snapshot.RemoveLink(SnapshotData.ProvidingOffsets, providingOffsets);
         snapshot.AddLink(SnapshotData.ProvidingOffsets, copyProvidingOffsets);
         // The original provider is released only after the snapshot no longer points at it.
         VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
         // The copy is linked to the IDB's source block, not to the IDB itself; a null
         // SourceBlockOfIDB is passed on as null.
         copyProvidingOffsets.AddLink(InterfaceVersionRootData.VersionElementToBlock, sourceBlock);
      }
   }
}
