/*
 * Creates the device connectors of one interface submodule. The work is steered by a manager
 * context whose keys are IsDecentralInterface, IsIEPBLink and CreateAsLink.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.ApplicationService.ParameterClasses;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    internal interface IIODeviceConnectorService
    {
        void CreateIODeviceConnectors(IConfigBase interfaceSubmodule, IIODeviceManagerContext ioDeviceManagerContext);
    }
}
