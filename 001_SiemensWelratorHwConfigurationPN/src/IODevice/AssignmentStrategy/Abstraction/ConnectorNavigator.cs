/*
 * Turns interface submodules into connector objects for the assignment strategy. Given a
 * controller or device interface submodule, it finds the underlying connector core object and
 * wraps it in an IoControllerConnector or IoDeviceConnector, or returns null when there is none.
 * Every device connector it creates shares the one IConnectorAssigner passed to the constructor,
 * so the connectors set on that assigner and its preparation are common to all of them. A null
 * submodule raises ArgumentNullException.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    internal class ConnectorNavigator : IConnectorNavigator
    {
        private readonly IConnectorAssigner m_ConnectorAssigner;

        public ConnectorNavigator(IConnectorAssigner connectorAssigner)
        {
            m_ConnectorAssigner = connectorAssigner ?? throw new ArgumentNullException(nameof(connectorAssigner));
        }

        public IIoControllerConnector GetFirstIoControllerConnector(ICoreObject ioControllerInterfaceSubmodule)
        {
            if (ioControllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(ioControllerInterfaceSubmodule));
            }

            // The controller connector is whatever GetIOController returns for the submodule; a
            // null result makes callers such as ControllerInterface.AssignDevice skip the
            // assignment.
            var ioController = ioControllerInterfaceSubmodule.GetIOController();

            if (ioController == null)
            {
                return null;
            }

            return new IoControllerConnector(ioController);
        }

        public IIoDeviceConnector GetFirstIoDeviceConnector(ICoreObject ioDeviceInterfaceSubmodule)
        {
            if (ioDeviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceInterfaceSubmodule));
            }

            // Reads the device's IO system connector through the submodule's config object; a null
            // core object yields null rather than a connector.
            var ioDeviceConnector = ioDeviceInterfaceSubmodule.GetConfigObject().GetIODeviceIOSystemConnector().CoreObject;

            if (ioDeviceConnector == null)
            {
                return null;
            }

            return new IoDeviceConnector(ioDeviceConnector, m_ConnectorAssigner);
        }

        public IIoDeviceConnector GetFirstNotEsObjectOnlyIoDeviceConnector(ICoreObject ioDeviceInterfaceSubmodule)
        {
            if(ioDeviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceInterfaceSubmodule));
            }

            // Unlike GetFirstIoDeviceConnector, this searches the submodule's IO devices and takes
            // the one GetNotEsObjectOnlyConnector selects; R1IoDeviceInterface uses this path for
            // the leading redundant partner.
            var ioDevice = ioDeviceInterfaceSubmodule.GetIODevices().GetNotEsObjectOnlyConnector();

            if(ioDevice == null)
            {
                return null;
            }

            return new IoDeviceConnector(ioDevice, m_ConnectorAssigner);
        }
    }
}
