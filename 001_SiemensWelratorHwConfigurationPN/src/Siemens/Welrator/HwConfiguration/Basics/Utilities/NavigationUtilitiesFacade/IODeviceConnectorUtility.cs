using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade
{
    /// <summary>The IO device connectors of an interface and where they lead, through <see cref="NavigationUtilities"/>.</summary>
    public class IODeviceConnectorUtility : IIODeviceConnectorUtility
    {
        public ICoreObject GetIODeviceConnector(ICoreObject interfaceSubmodule)
        {
            return NavigationUtilities.GetIODeviceConnectorViaAssignedArRelation(interfaceSubmodule) ?? NavigationUtilities.GetIODevice(interfaceSubmodule);
        }

        /// <summary>The IO device connector of the interface that an IO system is assigned to, or null.</summary>
        public ICoreObject GetIODeviceConnectorViaAssignedArRelation(ICoreObject interfaceSubmodule)
        {
            return NavigationUtilities.GetIODeviceConnectorViaAssignedArRelation(interfaceSubmodule);
        }

        public ICoreObject GetMastersystemFromIODeviceConnector(ICoreObject ioDeviceConnector)
        {
            return NavigationUtilities.GetMastersystemFromIODevice(ioDeviceConnector);
        }

        /// <summary>The IO controller's interface of the IO system the connector is assigned to, or null.</summary>
        public ICoreObject GetControllerInterfaceOfIODeviceConnector(ICoreObject ioDeviceConnector)
        {
            return NavigationUtilities.GetControllerInterfaceOfIODevice(ioDeviceConnector);
        }
    }
}
