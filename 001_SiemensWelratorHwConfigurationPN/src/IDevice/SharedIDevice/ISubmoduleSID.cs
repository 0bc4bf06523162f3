using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the Submodule device item.
    /// </summary>
    internal interface ISubmoduleSID : IDeviceItemSID
    {
        /// <summary>
        /// The io-controller where this submodule has been assigned.
        /// </summary>
        ICapableIoDeviceConnectorSID AssignedAr { get; }
        
        /// <summary>
        /// Shared IO assignment of this submodule.
        /// </summary>
        AttributeValue<SharedIoAssignment> SharedIoAssignment { get; }
        
        /// <summary>
        /// The same assignment, read through the config object.
        /// </summary>
        AttributeValue<SharedIoAssignment> SharedIoAssignmentViaConfigObject { get; }

        /// <summary>
        /// Whether this is a PDev submodule.
        /// </summary>
        bool IsPDevSubmodule { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has a parent submodule. Supports submodule trees within submodules.
        /// </summary>
        /// <remarks>
        /// This functionality can be removed later and is only used for sharedIDevice1.
        /// </remarks>
        bool IsSubSubModule { get; }
    }
}
