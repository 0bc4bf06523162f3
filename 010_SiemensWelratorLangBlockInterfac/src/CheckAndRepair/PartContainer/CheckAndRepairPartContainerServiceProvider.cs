using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Infrastructure.Bootstrap;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// The check and repair part container service provider.
    /// </summary>
    internal class CheckAndRepairPartContainerServiceProvider : ICheckAndRepairPartContainerServiceProvider
    {
        #region private fields

        /// <summary>
        /// Each wrapper is created once per provider on first request and then shared by all
        /// helpers this provider creates.
        /// </summary>
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper = null;
        private Common.ILibraryObjectWrapper m_LibraryObjectWrapper = null;
        private Common.IInterfaceObjectWrapper m_InterfaceObjectWrapper = null;
        private IVersionElementWorkflowHandler m_VersionElementWorkflowHandler = null;

        #endregion private fields

        #region private properties

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
        {
            get
            {
                return m_CoreObjectExtensionWrapper
                       ?? (m_CoreObjectExtensionWrapper = new CoreObjectExtensionWrapper());
            }
        }

        private Common.ILibraryObjectWrapper LibraryObjectWrapper
        {
            get
            {
                return m_LibraryObjectWrapper
                       ?? (m_LibraryObjectWrapper = new Common.LibraryObjectWrapper());
            }
        }
        private Common.IInterfaceObjectWrapper InterfaceObjectWrapper
        {
            get
            {
                return m_InterfaceObjectWrapper
                       ?? (m_InterfaceObjectWrapper = new Common.InterfaceObjectWrapper());
            }
        }

        private IVersionElementWorkflowHandler VersionElementWorkflowHandler
        {
            get
            {
                return m_VersionElementWorkflowHandler
                       ?? (m_VersionElementWorkflowHandler = new VersionElementWorkflowHandler());
            }
        }
        #endregion private properties

        #region Interface ICheckAndRepairPartContainerServiceProvider

        /// <summary>
        /// Creates the consistency checker for the hierarchical rooted root part.
        /// </summary>
        /// <returns>A non <c>null</c> consistency checker object.</returns>
        /// <param name="logger">The consistency logger.</param>
        /// <param name="repair">Determines whether repair should be done.</param>
        /// <param name="localDataUpgradeActive">Determines whether a local data upgrade is active.</param>
        /// <param name="isLibraryContainer">Determines whether the root part is checked inside a library container.</param>
        /// <param name="insideMasterCopies">Determine whether the root part is inside the master copies.</param>
        public ICheckAndRepairRootLinkedToBlock CreateCheckAndRepairRootLinkedToBlock(IPartConsistencyLogger logger, Boolean repair, Boolean localDataUpgradeActive, Boolean isLibraryContainer, Boolean insideMasterCopies)
        {
            // The provider passes itself so the created helper resolves its wrappers from this
            // same instance.
            return new CheckAndRepairRootLinkedToBlock(logger, repair, localDataUpgradeActive, isLibraryContainer, insideMasterCopies, this);
        }

        /// <summary>
        /// Creates related check sub parts hierarchical rooted root part of a standalone part, of a clone root part or of system library root part.
        /// </summary>
        /// <param name="partContainer">The part container.</param>
        /// <returns>A non <c>null</c> helper object for handling parts of system library root part.</returns>
        /// <param name="logger">The consistency logger.</param>
        /// <param name="repair">Determines whether repair should be done.</param>
        /// <param name="isLibraryContainer">Determines whether the root part is checked inside a library container.</param>
        public ISystemLibraryRootPartHandling CreateSystemLibraryRootPartHandling(ICoreObject partContainer, IPartConsistencyLogger logger, Boolean repair, Boolean isLibraryContainer)
        {
            return new SystemLibraryRootPartHandling(partContainer, logger, repair, isLibraryContainer, this);
        }

        /// <summary>
        /// Creates related check sub parts hierarchical rooted root part for the library container.
        /// </summary>
        /// <param name="consistencyLogger">The consistency logger.</param>
        /// <param name="repair">Determines whether repair should be done.</param>
        /// <param name="localDataUpgradeActive">Determines whether a local data upgrade is active.</param>
        /// <returns>A non <c>null</c> helper object for handling parts of library container.</returns>
        public ILibraryContainerRootPartHandling CreateLibraryContainerRootPartHandling(IPartConsistencyLogger consistencyLogger, Boolean repair, Boolean localDataUpgradeActive)
        {
            return new LibraryContainerRootPartHandling(consistencyLogger, repair, localDataUpgradeActive, this);
        }

        /// <summary>
        /// Creates a new collector with empty sets for each call; collectors do not share parts.
        /// </summary>
        public ISubPartsToDeleteCollector CreateSubPartsToDeleteCollector(ICoreObject partContainer)
        {
            return new SubPartsToDeleteCollector(partContainer, this);
        }

        /// <summary>
        /// Repeated calls return the same instance, created on first use.
        /// </summary>
        public ICoreObjectExtensionWrapper GetCoreObjectExtensionWrapper()
        {
            return this.CoreObjectExtensionWrapper;
        }

        public Common.ILibraryObjectWrapper GetLibraryObjectWrapper()
        {
            return LibraryObjectWrapper;
        }

        public Common.IInterfaceObjectWrapper GetInterfaceObjectWrapper()
        {
            return InterfaceObjectWrapper;
        }

        public IVersionElementWorkflowHandler GetVersionElementWorkflowHandler()
        {
            return VersionElementWorkflowHandler;
        }

        #endregion Interface ICheckAndRepairPartContainerServiceProvider
    }
}
