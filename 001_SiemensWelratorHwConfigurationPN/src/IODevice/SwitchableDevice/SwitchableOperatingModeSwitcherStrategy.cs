/*
 * Maps a PN operating mode to a strategy that reshapes an interface submodule's connectors when
 * the mode changes. The factory picks a strategy by mode and passes it the wrapper. Each
 * strategy's HandleChange then calls the wrapper's delete and create methods. The single-role
 * strategies delete the other role's connectors before creating their own, and the combined
 * strategy only creates.
 */
using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
    internal class OperatingModeChangeStrategyFactory : IOperatingModeChangeStrategyFactory
    {
        /// <inheritdoc />
        public IOperatingModeChangeStrategy Create(PnIoOperatingMode pnIoOperatingMode, IInterfaceSubmoduleWrapper interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                // Checked here as well as in each strategy constructor, so a null wrapper fails
                // before any mode is matched.
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // A mode value not listed here returns null, so callers must check the result before
            // calling HandleChange.
            switch (pnIoOperatingMode)
            {
                case PnIoOperatingMode.NoPn:
                    return new NoPnStrategy(interfaceSubmodule);
                case PnIoOperatingMode.IoController:
                    return new IOControllerStrategy(interfaceSubmodule);
                case PnIoOperatingMode.IoDevice:
                    return new IODeviceStrategy(interfaceSubmodule);
                case PnIoOperatingMode.IoControllerAndIoDevice:
                    return new IOControllerAndIODeviceStrategy(interfaceSubmodule);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Both roles are kept, so connectors of both kinds are created and none are deleted.
    /// </summary>
    internal class IOControllerAndIODeviceStrategy : IOperatingModeChangeStrategy
    {
        private IInterfaceSubmoduleWrapper m_InterfaceSubmodule;

        public IOControllerAndIODeviceStrategy(IInterfaceSubmoduleWrapper interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        public void HandleChange()
        {
            m_InterfaceSubmodule.CreateIoControllerConnectors();
            m_InterfaceSubmodule.CreateIoDeviceConnectors();
        }
    }

    internal class IOControllerStrategy : IOperatingModeChangeStrategy
    {
        private IInterfaceSubmoduleWrapper m_InterfaceSubmodule;

        public IOControllerStrategy(IInterfaceSubmoduleWrapper interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        public void HandleChange()
        {
            // Device-side connectors are removed first, so after the change only controller-side
            // connectors remain.
            m_InterfaceSubmodule.DeleteIoDeviceConnectors();
            m_InterfaceSubmodule.CreateIoControllerConnectors();
        }
    }

    internal class IODeviceStrategy : IOperatingModeChangeStrategy
    {
        private IInterfaceSubmoduleWrapper m_InterfaceSubmodule;

        public IODeviceStrategy(IInterfaceSubmoduleWrapper interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        public void HandleChange()
        {
            // Mirror of the controller strategy: controller connectors are deleted before device
            // connectors are created.
            m_InterfaceSubmodule.DeleteIoControllerConnectors();
            m_InterfaceSubmodule.CreateIoDeviceConnectors();
        }
    }
}
