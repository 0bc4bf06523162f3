/*
 * Reacts to device creation and deletion on an interface submodule, and ensures that any needed
 * additional devices exist. Each call takes the same manager context, and only the ensure step
 * returns a boolean outcome.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.ApplicationService.ParameterClasses;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    internal interface IIODeviceManager
    {
        void OnIODeviceCreation(IConfigBase interfaceSubmodule, IIODeviceManagerContext managerContext);
        
        void OnIODeviceDelete(IConfigBase interfaceSubmodule, IIODeviceManagerContext ioDeviceManagerContext);

        bool EnsureNeededAdditionalIODevicesAreCreated(IConfigBase interfaceSubmodule, IIODeviceManagerContext ioDeviceManagerContext);
    }
}
