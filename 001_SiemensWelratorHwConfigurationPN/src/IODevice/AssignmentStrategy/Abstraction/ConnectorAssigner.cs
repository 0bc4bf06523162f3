using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    /// <summary>
    /// Default implementation of <see cref="IConnectorAssigner"/>.
    /// </summary>
    internal class ConnectorAssigner : IConnectorAssigner
    {
        /// <summary>
        /// The preparator is used to unassign the devices in the subnet before they are assigned to a controller.
        /// </summary>
        private readonly IAssignmentPreparator m_Preparator;

        /// <summary>
        /// Input for <see cref="Assign()"/>
        /// </summary>
        private ICoreObject m_IoDeviceConnector;

        /// <summary>
        /// Input for <see cref="Assign()"/>
        /// </summary>
        private ICoreObject m_IoControllerConnector;

        /// <summary>
        /// Initializes a new connector assigner.
        /// </summary>
        /// <param name="preparator">Used to unassign the u device in the subnet and to reuse parts of the subnet for specific types of devices.</param>
        public ConnectorAssigner(IAssignmentPreparator preparator)
        {
            // Assign calls Prepare on this preparator every time, so it is required from
            // construction on.
            m_Preparator = preparator ?? throw new ArgumentNullException(nameof(preparator));
        }

        /// <summary>
        /// Sets the connector that will be the leading end of the connection.
        /// </summary>
        /// <param name="ioDeviceConnector"><see cref="IoDeviceConnector"/> that will be assigned to the controller.</param>
        public void SetIoDeviceConnector(ICoreObject ioDeviceConnector)
        {
            // The connector is stored and then type-checked; anything that is not an IO system
            // connector ends in an ArgumentException.
            m_IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof(ioDeviceConnector));
            CheckIoDeviceConnectorType(m_IoDeviceConnector);
        }

        /// <summary>
        /// Sets the connector that will be the second end of the connection.
        /// </summary>
        /// <param name="ioControllerConnector"><see cref="IoControllerConnector"/> that the device will be assigned to.</param>
        public void SetIoControllerConnector(ICoreObject ioControllerConnector)
        {
            m_IoControllerConnector = ioControllerConnector ?? throw new ArgumentNullException(nameof(ioControllerConnector));
            CheckIoControllerConnectorType(m_IoControllerConnector);
        }

        /// <summary>
        /// Executes the assignment of the devices in the subnet to the controller.
        /// </summary>
        public void Assign()
        {
            // Both ends must come in through the setters first. They are never cleared, so a later
            // Assign without new setter calls reuses the last pair.
            if (m_IoDeviceConnector == null)
            {
                throw new InvalidOperationException("io Device connector must be set before executing assignment");
            }

            if (m_IoControllerConnector == null)
            {
                throw new InvalidOperationException("io Controller connector must be set before executing assignment");
            }

            // The preparator unassigns the devices in the subnet, so it has to run before the new
            // connection is made.
            m_Preparator.Prepare();
            
            ExecuteAssignment();
        }

        /// <summary>
        /// Works on the connector passed in, independent of the stored pair and of the preparator,
        /// so it needs no prior setter or Assign call.
        /// </summary>
        public void DropExistingConnection(ICoreObject connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }

            var connectorConfigObject = connector.GetConfigObject();
            IMethodData disconnectMethodData = connectorConfigObject.HwcnBasicsFacade.CreateMethodData();
            disconnectMethodData.Name = "DisconnectFromMastersystem";
            disconnectMethodData.Arguments["Check"] = false;
            connectorConfigObject.BaseActions.CallMethod(disconnectMethodData);
        }

        /// <summary>
        /// Performs the assignment of an IoDevice to an IoController.
        /// </summary>
        private void ExecuteAssignment()
        {
            // The method runs on the device side's config object, with the controller's config
            // object as "Source". The device connects itself to the controller's master system,
            // not the other way round.
            var connectorConfigObject= m_IoDeviceConnector.GetConfigObject();
            IMethodData methodData = connectorConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "ConnectToMastersystem";
            methodData.Arguments.Add("Source", m_IoControllerConnector.GetConfigObject());
            connectorConfigObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Type checks run only in the setters; Assign relies on them having passed.
        /// </summary>
        private void CheckIoDeviceConnectorType(ICoreObject ioDeviceConnector)
        {
            if (!DeviceItemType.IsIOSystemConnector(ioDeviceConnector))
            {
                throw new ArgumentException("Not type of io Device connector", nameof(ioDeviceConnector));
            }
        }

        private void CheckIoControllerConnectorType(ICoreObject ioControllerConnector)
        {
            if (!DeviceItemType.IsIOControllerConnector(ioControllerConnector))
            {
                throw new ArgumentException("Not type of io Controller connector", nameof(ioControllerConnector));
            }
        }
    }
}
