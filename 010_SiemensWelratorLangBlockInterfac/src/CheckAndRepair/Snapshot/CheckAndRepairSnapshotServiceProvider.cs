/*
 * Builds the sub-checkers used by CheckAndRepairSnapshot and supplies the helpers they share. Each
 * of the three wrapper properties creates its object on first read and returns that same instance
 * afterwards. As a result, all sub-checkers built by one provider share one core-object wrapper,
 * one snapshot wrapper and one version-element handler. Each Create method returns a new checker
 * per call, and SubCheckOffsetProviderInSameTarget receives the provider itself to read the
 * helpers through it.
 */
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class CheckAndRepairSnapshotServiceProvider : ICheckAndRepairSnapshotServiceProvider
   {
      /// <summary>
      /// These backing fields stay null until the matching property is first read.
      /// </summary>
      ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
      ISnapshotObjectExtensionWrapper m_SnapshotObjectExtensionWrapper;
      IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;
      public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
      {
         get
         {
            return m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper());
         }
      }

      public ISnapshotObjectExtensionWrapper SnapshotObjectExtensionWrapper
      {
         get
         {
            return m_SnapshotObjectExtensionWrapper ?? (m_SnapshotObjectExtensionWrapper = new SnapshotObjectExtensionWrapper());
         }
      }

      public IVersionElementWorkflowHandler VersionElementWorkflowHandler
      {
         get
         {
            return m_VersionElementWorkflowHandler ?? (m_VersionElementWorkflowHandler = new VersionElementWorkflowHandler());
         }
      }
      public ICheckAndRepairMissingOffsetProvider CreateCheckAndRepairMissingOffsetProvider(IConsistencyLogger logger, bool repair, IDeclaration declaration)
      {
         return new CheckAndRepairMissingOffsetProvider(logger, repair, SnapshotObjectExtensionWrapper);
      }

      public ISubCheckSourceBlockOfInstanceDb CreateSubCheckSourceBlockOfInstanceDb()
      {
         return new SubCheckSourceBlockOfInstanceDb(VersionElementWorkflowHandler);
      }

      public ISubCheckOffsetProviderLinks CreateSubCheckOffsetProviderLinks()
      {
         return new SubCheckOffsetProviderLinks(CoreObjectExtensionWrapper);
      }

      public ISubCheckStructureModifiedEquals CreateSubCheckStructureModifiedEquals()
      {
         return new SubCheckStructureModifiedEquals(VersionElementWorkflowHandler);
      }

      public ISubCheckOffsetProviderOffsets CreateSubCheckOffsetProviderOffsets()
      {
         return new SubCheckOffsetProviderOffsets(VersionElementWorkflowHandler);
      }

      public ISubCheckOffsetProviderInSameTarget CreateSubCheckOffsetProviderInSameTarget()
      {
         // Passing this instead of the helpers lets the checker read CoreObjectExtensionWrapper
         // and VersionElementWorkflowHandler when it uses them.
         return new SubCheckOffsetProviderInSameTarget(this);
      }
   }
}
