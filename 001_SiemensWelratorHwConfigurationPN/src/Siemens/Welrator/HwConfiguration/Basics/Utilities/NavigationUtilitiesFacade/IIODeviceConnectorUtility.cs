using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade
{
    /// <summary>The IO device connectors of an interface and where they lead, as an object that can be handed in.</summary>
    public interface IIODeviceConnectorUtility
    {
        /// <summary>The IO device connector of the interface (the one assigned to an IO system first), or null.</summary>
        ICoreObject GetIODeviceConnector(ICoreObject interfaceSubmodule);

        /// <summary>The IO system (master system) the connector is assigned to, or null.</summary>
        ICoreObject GetMastersystemFromIODeviceConnector(ICoreObject ioDeviceConnector);
    }
}
