/*
 * Creates device connectors for a submodule, or n further devices from an existing connector,
 * cloning SLC attributes by default; each call returns a boolean.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    internal interface IIODeviceConnectorCreator
    {
        bool Create(string interfaceSubmoduleID, bool isIepbLink, bool createAsLink);
        
        bool CreateAdditionalIODevices(string ioConnectorId, int n, bool cloneSlcAttributes = true);
    }
}
