/*
 * Builds and holds the services that the type-library check and repair classes use. Each service
 * is created on the first read of its property and cached in a backing field, so later reads
 * return that same instance for the life of the provider. Several services receive the provider
 * itself in their constructor and reach their sibling services through it.
 * CreateInvalidDependencyCollector hands out one of two cached collectors by a flag.
 * CreateCheckAndRepairOfInvalidExternals builds a new object on each call, because that object is
 * bound to a logger and a repair flag.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.ExternalTypes;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
	internal class CheckAndRepairTypeLibraryServiceProvider : ICheckAndRepairTypeLibraryServiceProvider
	{
		/// <summary>
		/// Every backing field starts null and is filled only by its matching property on first
		/// read.
		/// </summary>
		private ICheckExternalTypeIdsAreEqual m_CheckExternalTypeIdsAreEqual;
		private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
		private IInterfaceObjectWrapper m_InterfaceObjectWrapper;
		private ILibraryObjectWrapper m_LibraryObjectWrapper;
		private IInvalidDependencyCollector m_LibraryInvalidDependencyCollector;
		private IInvalidDependencyCollector m_TargetInvalidDependencyCollector;
		private IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;
		private ICheckAndRepairDependenciesOfTypeLibrary m_CheckAndRepairDependenciesOfTypeLibrary;
		private ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks m_CheckInterfaceAccessesOfTypeLibraryInDependingBlocks;
		private ICheckTrackingGuidOfTypeLibrary m_CheckTrackingGuidOfTypeLibrary;
		private ICheckAndRepairUserTypeVersionGuidOfTypeLibrary m_CheckAndRepairUserTypeVersionGuidOfTypeLibrary;
		/// <summary>
		/// Backs the CopyVersionObjectsCollector property.
		/// </summary>
		private ICopyVersionObjectsCollector m_CreateCopyVersionObjectsCollector;

		/// <summary>
		/// Private, so it is reached only through CreateInvalidDependencyCollector with true;
		/// unlike the target collector, it is built without the provider.
		/// </summary>
		private IInvalidDependencyCollector LibraryInvalidDependencyCollector
		{
			get { return m_LibraryInvalidDependencyCollector ?? (m_LibraryInvalidDependencyCollector = new LibraryInvalidDependencyCollector()); }
		}

		private IInvalidDependencyCollector TargetInvalidDependencyCollector
		{
			// Receives this provider, so the target collector shares the wrapper instances cached
			// here.
			get { return m_TargetInvalidDependencyCollector ?? (m_TargetInvalidDependencyCollector = new TargetInvalidDependencyCollector(this)); }
		}
		public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
		{
			// The three wrappers exposed below are what the check classes read through their own
			// wrapper properties, so they all share one instance of each.
			get { return m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper()); }
		}

		public IInterfaceObjectWrapper InterfaceObjectWrapper
		{
			get { return m_InterfaceObjectWrapper ?? (m_InterfaceObjectWrapper = new InterfaceObjectWrapper()); }
		}

		public ILibraryObjectWrapper LibraryObjectWrapper
		{
			get { return m_LibraryObjectWrapper ?? (m_LibraryObjectWrapper = new LibraryObjectWrapper()); }
		}

		public ICheckExternalTypeIdsAreEqual CheckExternalTypeIdsAreEqual
		{
			get { return m_CheckExternalTypeIdsAreEqual ?? (m_CheckExternalTypeIdsAreEqual = new CheckExternalTypeIdsAreEqual()); }
		}

		public IVersionElementWorkflowHandler VersionElementWorkflowHandler
		{
			get { return m_VersionElementWorkflowHandler ?? (m_VersionElementWorkflowHandler = new VersionElementWorkflowHandler()); }
		}

		public ICopyVersionObjectsCollector CopyVersionObjectsCollector
		{
			// Given this provider; CheckAndRepairDependenciesOfTypeLibrary calls it once per check
			// to gather the copy version objects.
			get { return m_CreateCopyVersionObjectsCollector ?? (m_CreateCopyVersionObjectsCollector = new CopyVersionObjectsCollector(this)); }
		}

		public ICheckAndRepairDependenciesOfTypeLibrary CheckAndRepairDependenciesOfTypeLibrary
		{
			// Passing this makes the dependency check read its wrappers and collectors back from
			// this same instance.
			get { return m_CheckAndRepairDependenciesOfTypeLibrary ?? (m_CheckAndRepairDependenciesOfTypeLibrary = new CheckAndRepairDependenciesOfTypeLibrary(this)); }
		}

		public ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks CheckInterfaceAccessesOfTypeLibraryInDependingBlocks
		{
			get { return m_CheckInterfaceAccessesOfTypeLibraryInDependingBlocks ?? (m_CheckInterfaceAccessesOfTypeLibraryInDependingBlocks = new CheckInterfaceAccessesOfTypeLibraryInDependingBlocks(this)); }
		}

		public ICheckTrackingGuidOfTypeLibrary CheckTrackingGuidOfTypeLibrary
		{
			get { return m_CheckTrackingGuidOfTypeLibrary ?? (m_CheckTrackingGuidOfTypeLibrary = new CheckTrackingGuidOfTypeLibrary(this)); }
		}

		public ICheckAndRepairUserTypeVersionGuidOfTypeLibrary CheckAndRepairUserTypeVersionGuidOfTypeLibrary
		{
			get { return m_CheckAndRepairUserTypeVersionGuidOfTypeLibrary ?? (m_CheckAndRepairUserTypeVersionGuidOfTypeLibrary = new CheckAndRepairUserTypeVersionGuidOfTypeLibrary(this)); }
		}

		/// <summary>
		/// Despite its name it creates nothing per call: repeated calls with the same flag return
		/// the same cached collector.
		/// </summary>
		public IInvalidDependencyCollector CreateInvalidDependencyCollector(bool isInsideTypeLibrary)
		{
			if (isInsideTypeLibrary)
			{
				return LibraryInvalidDependencyCollector;
			}
			return TargetInvalidDependencyCollector;
		}

		public ICheckAndRepairOfInvalidExternals CreateCheckAndRepairOfInvalidExternals(IConsistencyLogger logger, bool repair)
		{
			// Not cached: each call yields a new instance tied to the given logger and repair
			// flag.
			return new CheckAndRepairOfInvalidExternals(logger, this, repair);
		}
	}
}
