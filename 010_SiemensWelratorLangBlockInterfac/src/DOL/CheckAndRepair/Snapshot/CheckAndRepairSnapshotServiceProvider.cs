/*
 * Builds the sub-checkers that the snapshot check uses, creating a new one on each call. Most of
 * them get one of three helper wrappers, and each wrapper is created on first access and then
 * shared by every checker this provider builds.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	internal class CheckAndRepairSnapshotServiceProvider : ICheckAndRepairSnapshotServiceProvider
	{
		private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

		private ISnapshotObjectExtensionWrapper m_SnapshotObjectExtensionWrapper;

		private IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

		/// <summary>
		/// Created on first access and reused after that, so checkers built by this provider share
		/// one instance.
		/// </summary>
		public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper());

		public ISnapshotObjectExtensionWrapper SnapshotObjectExtensionWrapper => m_SnapshotObjectExtensionWrapper ?? (m_SnapshotObjectExtensionWrapper = new SnapshotObjectExtensionWrapper());

		public IVersionElementWorkflowHandler VersionElementWorkflowHandler => m_VersionElementWorkflowHandler ?? (m_VersionElementWorkflowHandler = new VersionElementWorkflowHandler());

		/// <summary>
		/// The logger and the repair flag are forwarded together with the shared snapshot wrapper.
		/// </summary>
		public ICheckAndRepairMissingOffsetProvider CreateCheckAndRepairMissingOffsetProvider(IConsistencyLogger logger, bool repair, IDeclaration declaration)
		{
			return new CheckAndRepairMissingOffsetProvider(logger, repair, SnapshotObjectExtensionWrapper);
		}

		public ISubCheckSourceBlockOfInstanceDb CreateSubCheckSourceBlockOfInstanceDb()
		{
			// The workflow handler given here is the same instance that the structure and offsets
			// checkers get.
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
			// This checker gets the provider itself rather than a single wrapper.
			return new SubCheckOffsetProviderInSameTarget(this);
		}
	}
}
