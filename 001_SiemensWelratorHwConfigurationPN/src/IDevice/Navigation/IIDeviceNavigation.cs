using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation
{
    /// <summary>
    /// Walks between interface, head module, controller, connectors and virtual objects.
    /// </summary>
    internal interface IIDeviceNavigation
    {
        /// <summary>
        /// Gets the sharedDevice or Head object of the interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        ICoreObject GetHeadOfInterface(ICoreObject interfaceSubmodule);

        /// <summary>Gets the controller interface of device interface.</summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        ICoreObject GetControllerIntefaceOfDeviceInterface(ICoreObject deviceInterfaceSubmodule);

        /// <summary>Gets the io device connectors of controller interface.</summary>
        /// <param name="controllerInterface">The controller interface.</param>
        ICoreObjectCollection GetIODeviceConnectorsOfControllerInterface(ICoreObject controllerInterface);

        /// <summary>Gets the interface submodule of the IO device connectors.</summary>
        /// <param name="ioDeviceConnector">The io device connector.</param>
        ICoreObject GetInterfaceSubmoduleOfConnector(ICoreObject ioDeviceConnector);

        /// <summary>
        /// Get the interface of a virtual submodule. Traverses up the aggregation tree until it reaches the interface.
        /// </summary>
        /// <param name="virtualSubmodule">Virtual submodule object to traverse.</param>
        /// <returns>Interface submodule object containing virtual submodule in its aggregation tree.</returns>
        ICoreObject GetInterfaceOfVirtualSubmodule(ICoreObject virtualSubmodule);

        /// <summary>
        /// Gets the virtual device containing this virtual submodule
        /// </summary>
        /// <param name="virtualSubmodule">The virtual submodule.</param>
        ICoreObject GetVirtualDevice(ICoreObject virtualSubmodule);

        /// <summary>
        /// Gets the virtual submodule attached to the opposite of this transfer area.
        /// </summary>
        /// <param name="transferArea">The transfer area (running either on sender or receiver).</param>
        /// <returns>The virtual submodule attached to the opposite of this transfer area.</returns>
        ICoreObject GetOppositeVirtualSubmodule(ICoreObject transferArea);
    }
}
