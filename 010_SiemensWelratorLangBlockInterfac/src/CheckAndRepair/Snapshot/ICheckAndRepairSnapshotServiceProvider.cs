using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage; 
using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
    /// <summary>
    /// The check and repair snapshot service provider interface.
    /// </summary>
    internal interface ICheckAndRepairSnapshotServiceProvider
    {
        /// <summary>
        /// Gets the core object extension wrapper.
        /// </summary>
        ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        /// <summary>
        /// Gets the snapshot object extension wrapper.
        /// </summary>
        Common.ISnapshotObjectExtensionWrapper SnapshotObjectExtensionWrapper { get; }

        /// <summary>
        /// Gets the version element workflow handler.
        /// </summary>
        Storage.IVersionElementWorkflowHandler VersionElementWorkflowHandler { get; }

        /// <summary>
        /// Creates the check and repair missing offset provider.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="repair">if set to <c>true</c> [repair].</param>
        /// <param name="declaration">The declaration.</param>
        /// <returns>The check and repair missing offset provider.</returns>
        ICheckAndRepairMissingOffsetProvider CreateCheckAndRepairMissingOffsetProvider(IConsistencyLogger logger, bool repair, IDeclaration declaration);

        /// <summary>
        /// Creates the sub check source block of instance db.
        /// </summary>
        ISubCheckSourceBlockOfInstanceDb CreateSubCheckSourceBlockOfInstanceDb();

        /// <summary>
        /// Creates the sub check offset provider links.
        /// </summary>
        ISubCheckOffsetProviderLinks CreateSubCheckOffsetProviderLinks();

        /// <summary>
        /// Creates the sub check structure modified equals.
        /// </summary>
        ISubCheckStructureModifiedEquals CreateSubCheckStructureModifiedEquals();

        /// <summary>
        /// Creates the sub check offset provider offsets.
        /// </summary>
        ISubCheckOffsetProviderOffsets CreateSubCheckOffsetProviderOffsets();

        /// <summary>
        /// Creates the sub check offset provider in same target.
        /// </summary>
        ISubCheckOffsetProviderInSameTarget CreateSubCheckOffsetProviderInSameTarget();
    }
}
