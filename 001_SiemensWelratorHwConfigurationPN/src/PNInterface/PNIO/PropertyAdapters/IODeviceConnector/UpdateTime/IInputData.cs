/*
 * Supplies the IO device connector and the interface submodule, each as a core object and a config
 * object, plus getters for the sync domain and the controller interface config.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal interface IInputData
    {
        ICoreObject IODeviceConnector { get; }
        IConfigObject IODeviceConnectorConfig { get; }
        ICoreObject InterfaceSubmodule { get; }
        IConfigObject InterfaceSubmoduleConfig { get; }
        /// <summary>
        /// These are methods rather than properties.
        /// </summary>
        ICoreObject GetSyncDomain();
        IAcfSyncDomain GetAcfSyncDomain();
        IConfigObject GetControllerInterfaceSubmoduleConfig();
    }
}
