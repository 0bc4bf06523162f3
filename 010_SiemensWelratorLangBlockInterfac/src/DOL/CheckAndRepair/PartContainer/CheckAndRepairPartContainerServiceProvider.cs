/*
 * Builds the helper objects used by the part-container check and shares one set of wrapper objects
 * among them. Each Create method returns a new helper and passes this provider in, so the helper
 * gets its wrappers from here. Each wrapper is created on first request and then returned as the
 * same instance on every later Get call for this provider.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
    internal class CheckAndRepairPartContainerServiceProvider : ICheckAndRepairPartContainerServiceProvider
    {
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private ILibraryObjectWrapper m_LibraryObjectWrapper;
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;
        private IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

        /// <summary>
        /// Lazily created the first time it is requested and cached, so all helpers built by this
        /// provider share one instance.
        /// </summary>
        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper
            ?? (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper());

        private ILibraryObjectWrapper LibraryObjectWrapper =>
            m_LibraryObjectWrapper
            ?? (m_LibraryObjectWrapper = new LibraryObjectWrapper());

        private IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper
            ?? (m_InterfaceObjectWrapper = new InterfaceObjectWrapper());

        private IVersionElementWorkflowHandler VersionElementWorkflowHandler =>
            m_VersionElementWorkflowHandler
            ?? (m_VersionElementWorkflowHandler = new VersionElementWorkflowHandler());

        /// <summary>
        /// Returns a new instance on each call; callers cache it themselves, as
        /// CheckAndRepairPartContainer does.
        /// </summary>
        public ICheckAndRepairRootLinkedToBlock CreateCheckAndRepairRootLinkedToBlock(IPartConsistencyLogger logger, bool repair, bool localDataUpgradeActive, bool isLibraryContainer, bool insideMasterCopies)
        {
            return new CheckAndRepairRootLinkedToBlock(logger, repair, localDataUpgradeActive, isLibraryContainer, insideMasterCopies, this);
        }

        /// <summary>
        /// The container and the flags are passed straight through; the helper gets its wrappers
        /// back from this provider.
        /// </summary>
        public ISystemLibraryRootPartHandling CreateSystemLibraryRootPartHandling(ICoreObject partContainer, IPartConsistencyLogger logger, bool repair, bool isLibraryContainer)
        {
            return new SystemLibraryRootPartHandling(partContainer, logger, repair, isLibraryContainer, this);
        }

        public ILibraryContainerRootPartHandling CreateLibraryContainerRootPartHandling(IPartConsistencyLogger consistencyLogger, bool repair, bool localDataUpgradeActive)
        {
            return new LibraryContainerRootPartHandling(consistencyLogger, repair, localDataUpgradeActive, this);
        }

        /// <summary>
        /// Each collector is bound to one container, so a new one is needed per container.
        /// </summary>
        public ISubPartsToDeleteCollector CreateSubPartsToDeleteCollector(ICoreObject partContainer)
        {
            return new SubPartsToDeleteCollector(partContainer, this);
        }

        /// <summary>
        /// The Get methods return the cached shared wrappers rather than new objects.
        /// </summary>
        public ICoreObjectExtensionWrapper GetCoreObjectExtensionWrapper()
        {
            return CoreObjectExtensionWrapper;
        }

        public ILibraryObjectWrapper GetLibraryObjectWrapper()
        {
            return LibraryObjectWrapper;
        }

        public IInterfaceObjectWrapper GetInterfaceObjectWrapper()
        {
            return InterfaceObjectWrapper;
        }

        public IVersionElementWorkflowHandler GetVersionElementWorkflowHandler()
        {
            return VersionElementWorkflowHandler;
        }
    }
}
