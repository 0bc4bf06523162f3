/*
 * Wraps an IO device's connector core object. It drives that connector's assignment to a
 * controller through an IConnectorAssigner, and answers whether and where it is assigned by
 * following the link from the connector to its master system.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    internal class IoDeviceConnector : IIoDeviceConnector
    {
        private readonly ICoreObject m_IoDeviceConnector;
        private readonly IConnectorAssigner m_ConnectorAssigner;

        public IoDeviceConnector(ICoreObject ioDeviceConnector, IConnectorAssigner connectorAssigner)
        {
            m_IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof(ioDeviceConnector));
            m_ConnectorAssigner = connectorAssigner ?? throw new ArgumentNullException(nameof(connectorAssigner));
        }

        public void AssignTo(IIoControllerConnector controllerConnector)
        {
            if (controllerConnector == null)
            {
                throw new ArgumentNullException(nameof(controllerConnector));
            }

            // Order matters: both connectors must be set on the assigner before Assign, which
            // throws InvalidOperationException otherwise. The controller connector puts itself on
            // the assigner, and the connectors stay set there after the call.
            m_ConnectorAssigner.SetIoDeviceConnector(m_IoDeviceConnector);
            controllerConnector.RegisterAsAssignmentSource(m_ConnectorAssigner);
            m_ConnectorAssigner.Assign();
        }

        public bool IsAssigned()
        {
            // Assigned means the connector has a HeadModuleToMastersystem link; the target of that
            // link is not examined.
            return m_IoDeviceConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) != null;
        }

        public bool IsAssignedToInterface(ObjectId interfaceId)
        {
            // Walks connector to master system to its master, then to that object's parent, and
            // compares the parent's Id with interfaceId; a missing link ends the chain with null,
            // so the result is then false for an existing id.
            return m_IoDeviceConnector
                       .GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem)?
                       .GetLinkedObject(MastersystemData.Master)?
                       .GetParent()?.Id == interfaceId;
        }

        public void DropConnection()
        {
            // The assigner calls DisconnectFromMastersystem on the connector's config object with
            // Check set to false.
            m_ConnectorAssigner.DropExistingConnection(m_IoDeviceConnector);
        }
    }
}
