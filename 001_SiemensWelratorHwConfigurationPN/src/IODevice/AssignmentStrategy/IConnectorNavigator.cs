using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    /// <summary>
    /// Contract for the connector navigator.
    /// </summary>
    internal interface IConnectorNavigator
    {
        /// <summary>
        /// Returns the IO device connector of the interface submodule. Connectors that refer to a ES-Object-Only as substitute are skipped.
        /// </summary>
        IIoDeviceConnector GetFirstNotEsObjectOnlyIoDeviceConnector(ICoreObject ioDeviceInterfaceSubmodule);
        /// <summary>
        /// Unlike the method above, this one does not skip connectors that refer to an
        /// ES-Object-Only substitute.
        /// </summary>
        IIoDeviceConnector GetFirstIoDeviceConnector(ICoreObject ioDeviceInterfaceSubmodule);

        /// <summary>
        /// Returns the first controller connector on the controller interface submodule.
        /// </summary>
        IIoControllerConnector GetFirstIoControllerConnector(ICoreObject ioControllerInterfaceSubmodule);
    }
}
