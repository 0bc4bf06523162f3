using Automation = Siemens.Automation;
using COStorage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// The check and repair part container service provider interface.
    /// </summary>
    internal interface ICheckAndRepairPartContainerServiceProvider
    {
        /// <summary>
        /// Creates the check and repair root linked to block.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="repair">if set to <c>true</c> repair.</param>
        /// <param name="localDataUpgradeActive">if set to <c>true</c> [local data upgrade active].</param>
        /// <param name="isLibraryContainer">if set to <c>true</c> [is library container].</param>
        /// <param name="insideMasterCopies">if set to <c>true</c> [inside master copies].</param>
        /// <returns>The <see cref="ICheckAndRepairRootLinkedToBlock"/>.</returns>
        ICheckAndRepairRootLinkedToBlock CreateCheckAndRepairRootLinkedToBlock(
            IPartConsistencyLogger logger,
            bool repair,
            bool localDataUpgradeActive,
            bool isLibraryContainer,
            bool insideMasterCopies);

        /// <summary>
        /// Creates the system library root part handling.
        /// </summary>
        /// <param name="partContainer">The part container.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="repair">if set to <c>true</c>  repair.</param>
        /// <param name="isLibraryContainer">if set to <c>true</c>[is library container].</param>
        /// <returns>The <see cref="ISystemLibraryRootPartHandling"/>.</returns>
        ISystemLibraryRootPartHandling CreateSystemLibraryRootPartHandling(
            Automation::ObjectFrame.ICoreObject partContainer,
            IPartConsistencyLogger logger,
            bool repair,
            bool isLibraryContainer);

        /// <summary>
        /// Creates the library container root part handling.
        /// </summary>
        /// <param name="consistencyLogger">The consistency logger.</param>
        /// <param name="repair">if set to <c>true</c>[repair].</param>
        /// <param name="localDataUpgradeActive">if set to <c>true</c> [local data upgrade active].</param>
        /// <returns>The <see cref="ILibraryContainerRootPartHandling"/>.</returns>
        ILibraryContainerRootPartHandling CreateLibraryContainerRootPartHandling(
            IPartConsistencyLogger consistencyLogger,
            bool repair,
            bool localDataUpgradeActive);

        /// <summary>
        /// Creates the sub parts to delete collector.
        /// </summary>
        /// <param name="partContainer">The part container.</param>
        /// <returns>The <see cref="ISubPartsToDeleteCollector"/>.</returns>
        ISubPartsToDeleteCollector CreateSubPartsToDeleteCollector(Automation::ObjectFrame.ICoreObject partContainer);

        /// <summary>
        /// Gets the core object extension wrapper.
        /// </summary>
        /// <returns>The <see cref="ICoreObjectExtensionWrapper" />.</returns>
        ICoreObjectExtensionWrapper GetCoreObjectExtensionWrapper();

        /// <summary>
        /// Gets the library object wrapper.
        /// </summary>
        /// <returns>The <see cref="Common.ILibraryObjectWrapper" />.</returns>
        Common.ILibraryObjectWrapper GetLibraryObjectWrapper();

        /// <summary>
        /// Gets the interface object wrapper.
        /// </summary>
        /// <returns>The <see cref="Common.IInterfaceObjectWrapper" />.</returns>
        Common.IInterfaceObjectWrapper GetInterfaceObjectWrapper();

        /// <summary>
        /// Gets the version element workflow handler.
        /// </summary>
        /// <returns>The <see cref="COStorage.IVersionElementWorkflowHandler" />.</returns>
        COStorage.IVersionElementWorkflowHandler GetVersionElementWorkflowHandler();
    }
}
