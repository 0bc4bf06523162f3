/*
 * Represents an IO device's interface submodule in a redundant (R1) setup. It resolves its device
 * connector once, in the constructor, and forwards assignment, disconnection and assignment
 * queries to that connector. Assignment goes through the controller interface, which finds the
 * controller's connector and lets the device connector complete the connection.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    /// <inheritdoc/>
    internal class R1IoDeviceInterface : RedundantPartnerInterface, IR1IoDeviceInterface
    {
        private readonly IConnectorNavigator m_ConnectorNavigator;
        /// <summary>
        /// Resolved once at construction, so connectors added to or removed from the submodule
        /// afterwards are not seen by this instance.
        /// </summary>
        private readonly IIoDeviceConnector m_IoDeviceConnector;

        public R1IoDeviceInterface(ICoreObject interfaceSubmodule,IR1MrpNavigation navigation, IConnectorNavigator connectorNavigator) : base(interfaceSubmodule, navigation)
        {
            m_ConnectorNavigator = connectorNavigator ?? throw new ArgumentNullException(nameof(connectorNavigator));

            // Must come after m_ConnectorNavigator is set, because GetIoDeviceConnector uses it;
            // the base constructor has already set InterfaceSubmodule and Navigation, which
            // IsLeadingRedundantPartner reads.
            m_IoDeviceConnector = GetIoDeviceConnector();
        }

        /// <inheritdoc/>
        public void AssignTo(IControllerInterface controllerInterface)
        {
            if (controllerInterface == null)
            {
                throw new ArgumentNullException(nameof(controllerInterface));
            }

            // The controller interface picks its own connector; if it has none, nothing is
            // assigned and no error is raised.
            controllerInterface.AssignDevice(m_IoDeviceConnector);
        }

        /// <inheritdoc/>
        public void DropConnection()
        {
            m_IoDeviceConnector.DropConnection();
        }

        /// <inheritdoc/>
        public bool IsAssigned()
        {
            return m_IoDeviceConnector.IsAssigned();
        }

        /// <inheritdoc/>
        public bool IsAssignedToInterface(ObjectId interfaceId)
        {
            return m_IoDeviceConnector.IsAssignedToInterface(interfaceId);
        }

        private IIoDeviceConnector GetIoDeviceConnector()
        {
            // The leading redundant partner takes the connector that GetNotEsObjectOnlyConnector
            // selects, and any other interface takes its plain IO system connector.
            if (!IsLeadingRedundantPartner)
            {
                return m_ConnectorNavigator.GetFirstIoDeviceConnector(InterfaceSubmodule);
            }

            return m_ConnectorNavigator.GetFirstNotEsObjectOnlyIoDeviceConnector(InterfaceSubmodule);
        }
    }
}
