/*
 * Serves the services of the type-library check and repair, creating each wrapper and checker on
 * first access and handing back that same instance on every later access. Most checkers receive
 * this provider in their constructor, so they obtain their wrappers and sibling checkers from the
 * same cached set, and two checkers share one wrapper instance. CreateInvalidDependencyCollector
 * picks one of two cached collectors by where the check runs, while
 * CreateCheckAndRepairOfInvalidExternals builds a new object on each call because its logger and
 * repair flag come from the caller.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.Dependencies;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.ExternalTypes;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary
{
    internal class CheckAndRepairTypeLibraryServiceProvider :
        ICheckAndRepairTypeLibraryServiceProvider
    {
        #region Members

        /// <summary>
        /// Backing fields for the lazily created services; each one stays null until its property
        /// is first read.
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
        private ICopyVersionObjectsCollector m_CreateCopyVersionObjectsCollector;
        /// <summary>
        /// The library-side collector is built without the provider, while the target-side
        /// collector below is given this provider.
        /// </summary>
        private IInvalidDependencyCollector LibraryInvalidDependencyCollector =>
                m_LibraryInvalidDependencyCollector ??
                (m_LibraryInvalidDependencyCollector = new LibraryInvalidDependencyCollector());

        private IInvalidDependencyCollector TargetInvalidDependencyCollector =>
                m_TargetInvalidDependencyCollector ?? (m_TargetInvalidDependencyCollector = new TargetInvalidDependencyCollector(this));

        #endregion Members

        #region ICheckAndRepairServiceProvider

        /// <summary>
        /// Wrappers are plain instances with no dependencies and need no provider.
        /// </summary>
        public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper());

        public IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper ?? (m_InterfaceObjectWrapper = new InterfaceObjectWrapper());

        public ILibraryObjectWrapper LibraryObjectWrapper =>
            m_LibraryObjectWrapper ?? (m_LibraryObjectWrapper = new LibraryObjectWrapper());

        public ICheckExternalTypeIdsAreEqual CheckExternalTypeIdsAreEqual =>
                m_CheckExternalTypeIdsAreEqual ?? (m_CheckExternalTypeIdsAreEqual = new CheckExternalTypeIdsAreEqual());

        public IVersionElementWorkflowHandler VersionElementWorkflowHandler =>
            m_VersionElementWorkflowHandler ?? (m_VersionElementWorkflowHandler = new VersionElementWorkflowHandler());

        /// <summary>
        /// The backing field name differs from the property name, but it serves only this property.
        /// </summary>
        public ICopyVersionObjectsCollector CopyVersionObjectsCollector =>
            m_CreateCopyVersionObjectsCollector ?? (m_CreateCopyVersionObjectsCollector = new CopyVersionObjectsCollector(this));
        /// <summary>
        /// The checkers built here take this provider, so any checker they request resolves through
        /// these same cached properties.
        /// </summary>
        public ICheckAndRepairDependenciesOfTypeLibrary CheckAndRepairDependenciesOfTypeLibrary =>
                m_CheckAndRepairDependenciesOfTypeLibrary ?? (m_CheckAndRepairDependenciesOfTypeLibrary = new CheckAndRepairDependenciesOfTypeLibrary(this));
        public ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks CheckInterfaceAccessesOfTypeLibraryInDependingBlocks =>
                m_CheckInterfaceAccessesOfTypeLibraryInDependingBlocks ??
                (m_CheckInterfaceAccessesOfTypeLibraryInDependingBlocks = new CheckInterfaceAccessesOfTypeLibraryInDependingBlocks(this));
        public ICheckTrackingGuidOfTypeLibrary CheckTrackingGuidOfTypeLibrary =>
                m_CheckTrackingGuidOfTypeLibrary ?? (m_CheckTrackingGuidOfTypeLibrary = new CheckTrackingGuidOfTypeLibrary(this));
        public ICheckAndRepairUserTypeVersionGuidOfTypeLibrary CheckAndRepairUserTypeVersionGuidOfTypeLibrary =>
                m_CheckAndRepairUserTypeVersionGuidOfTypeLibrary ?? (m_CheckAndRepairUserTypeVersionGuidOfTypeLibrary = new CheckAndRepairUserTypeVersionGuidOfTypeLibrary(this));

        /// <summary>
        /// Despite its name, this returns a cached collector rather than a new one: every call with
        /// the same flag yields the same instance, and so the same collected state.
        /// </summary>
        public IInvalidDependencyCollector CreateInvalidDependencyCollector(bool isInsideTypeLibrary)
        {
            return isInsideTypeLibrary ? LibraryInvalidDependencyCollector : TargetInvalidDependencyCollector;
        }

        /// <summary>
        /// A new instance on every call, holding the given logger and repair flag together with
        /// this provider.
        /// </summary>
        public ICheckAndRepairOfInvalidExternals CreateCheckAndRepairOfInvalidExternals(
            IConsistencyLogger logger, bool repair)
        {
            return new CheckAndRepairOfInvalidExternals(logger, this, repair);
        }

        #endregion ICheckAndRepairServiceProvider
    }
}
