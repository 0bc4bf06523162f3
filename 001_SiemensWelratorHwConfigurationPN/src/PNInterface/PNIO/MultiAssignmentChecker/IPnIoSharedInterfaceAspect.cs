/*
 * Declares shared device facts of an interface: I-device capability, outside-of-project
 * submodules, AR counts, controller module assignment and shared access info.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal interface IPnIoSharedInterfaceAspect
    {
        bool IsSharedIDeviceCapable { get; }
        bool HasOutsideOfProjectSubmodule { get; }
        /// <summary>
        /// The maximum and current AR counts are both uint, so neither can be negative.
        /// </summary>
        uint PnIoMaxNumberOfAR { get; }
        uint PnIoNumberOfAR { get; }
        bool AllControllersHaveAssignedModules { get; }
        ISharedAccessInfo SharedAccessInfo { get; }
    }
}
