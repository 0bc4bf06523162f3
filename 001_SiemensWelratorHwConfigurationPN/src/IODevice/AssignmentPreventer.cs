/*
 * Decides whether assigning IO device connectors to a given IO controller must be refused.
 * AssignmentPreventer reads an IOControllerDto and a set of IODeviceDtos through
 * AssignmentPreventerInputParam and returns true to block. IOControllerDto derives station, head
 * module and redundant partner from the controller interface submodule each time a property is
 * read. IODeviceDto finds the controller currently serving a connector and keeps it once found.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal class AssignmentPreventer : IAssignmentPreventer
    {
        /// <summary>
        /// Relation id passed to GetLinkedObject to go from an IO system to its subnet.
        /// </summary>
        private const int s_IOSystemToSubnetRelationID = 1056853;
        private readonly IAssignmentPreventerInputParam m_InputParam;
        private IIOControllerDto IOController { get { return m_InputParam.IOControllerDto; } }
        private IEnumerable<IIODeviceDto> IODeviceConnectors { get { return m_InputParam.IODeviceDtos; } }

        public AssignmentPreventer(IAssignmentPreventerInputParam inputParam)
        {
            if (null == inputParam)
            {
                throw new ArgumentNullException("inputParam");
            }
            m_InputParam = inputParam;
        }

        /// <summary>
        /// Returns true in two cases. For an H station, it blocks when the IO systems of the
        /// controller interface and of the partner's interface both have subnets and those subnets
        /// differ. For any controller, it blocks when a connector is already assigned to a
        /// controller in the same station and neither side is an H station. Missing parameters or
        /// an empty station id give false.
        /// </summary>
        public bool Prevent()
        {
            if  (!AreParametersSet() || string.IsNullOrEmpty(IOController.StationId))
            {
                return false;
            }

            if (IOController.IsHStation)
            {
                IConfigObject controllerIOSystem = IOController.ControllerInterfaceModule.GetConfigObject().GetIOSystemFromIOContollerInterfaceSubmodule();
                IConfigObject controllerRedundantPartnerIOSystem = IOController.RedundantPartnerInterfaceModule.GetConfigObject().GetIOSystemFromIOContollerInterfaceSubmodule();

                // A missing IO system on either side leaves that subnet null, and a null subnet on
                // either side skips this check rather than blocking.
                IConfigObject controllerSubnet = controllerIOSystem?.LinkAccess.GetLinkedObject(s_IOSystemToSubnetRelationID);
                IConfigObject controllerPartnerSubnet = controllerRedundantPartnerIOSystem?.LinkAccess.GetLinkedObject(s_IOSystemToSubnetRelationID);

                if ((null != controllerSubnet) 
                    && (null != controllerPartnerSubnet)
                    && (controllerSubnet != controllerPartnerSubnet))
                {
                    return true;
                }
            }
            
            foreach (IIODeviceDto ioDeviceConnector in IODeviceConnectors)
            {
                if (ioDeviceConnector.HasControllerAssigned)
                {
                    // Example: the target is in station X, a connector is already served by an
                    // interface in station X, and neither is redundant, so the result is true. If
                    // either is an H station, that connector does not block.
                    if (ioDeviceConnector.AssignedController?.StationId == this.IOController.StationId
                        && !this.IOController.IsHStation && !ioDeviceConnector.AssignedController.IsHStation)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Covers implementations of the input interface other than AssignmentPreventerInputParam,
        /// whose constructor already rejects nulls.
        /// </summary>
        private bool AreParametersSet()
        {
            return (null != m_InputParam.IOControllerDto)
                && (null != m_InputParam.IODeviceDtos);
        }
    }

    /// <summary>
    /// Besides the interface module, only m_InterfacePositionNumber is stored; every other property
    /// walks the object model on each read.
    /// </summary>
    internal class IOControllerDto : IIOControllerDto
    {
        private readonly int m_InterfacePositionNumber;

        public string StationId 
        { 
            get
            {
                var device = ControllerHeadModule.GetDevice();
                // Empty string when the head module has no device; both preventers then return
                // false without checking.
                return device?.Id.ToString() ?? String.Empty;
            }
        }

        public bool IsHStation
        {
            get
            {
                return ControllerHeadModule.IsRedundant();
            }
        }

        public ICoreObject ControllerHeadModule 
        { 
            get 
            {
                return ControllerInterfaceModule.GetContainer();
            }
        }

        public ICoreObject ControllerInterfaceModule { get; }

        public ICoreObject RedundantPartnerHeadModule 
        { 
            get 
            {
                if (IsHStation)
                {
                    return ControllerHeadModule.GetRedundantPartner();
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up the element at this interface's position number on the partner head module;
        /// RedundantPartnerHeadModule is null when the head module is not an H station.
        /// </summary>
        public ICoreObject RedundantPartnerInterfaceModule 
        { 
            get 
            {
                return RedundantPartnerHeadModule.GetElementByPositionNumber(m_InterfacePositionNumber);
            }
        }

        /// <summary>
        /// Private, so instances come only from the two factory methods below; the position number
        /// is read once, here.
        /// </summary>
        private IOControllerDto(ICoreObject controllerInterfaceModule)
        {
            ControllerInterfaceModule = controllerInterfaceModule;
            if (null == ControllerInterfaceModule)
            {
                throw new ArgumentNullException("controllerInterfaceModule");
            }

            m_InterfacePositionNumber = ControllerInterfaceModule.GetPositionNumber();
        }

        /// <summary>
        /// Starts from an IO system and takes its controller interface submodule.
        /// </summary>
        public static IOControllerDto ConstructIOCOntrollerDTOfromIOSystem(ICoreObject ioSystem)
        {
            if (null == ioSystem)
            {
                throw new ArgumentNullException("ioSystem");
            }

            var controllerInterface = ioSystem.GetConfigObject().GetControllerOfIOSystem().CoreObject;
            return new IOControllerDto(controllerInterface);
        }

        /// <summary>
        /// Starts from an IO controller connector and goes to the interface that holds it.
        /// </summary>
        public static IOControllerDto ConstructIOCOntrollerDTOfromIOControllerConnector(ICoreObject ioControllerConnector)
        {
            if (null == ioControllerConnector)
            {
                throw new ArgumentNullException("ioControllerConnector");
            }

            IConfigObject controllerInterfaceModule = NavigationUtilities.GetInterfaceFromSubDeviceItem(ioControllerConnector.GetConfigObject());
            return new IOControllerDto(controllerInterfaceModule.ConfigObject.CoreObject);
        }
    }
    internal class IODeviceDto : IIODeviceDto
    {
        private IIOControllerDto m_AssignedController;

        private readonly ICoreObject m_IoDeviceConnector;

        public bool HasControllerAssigned
        {
            get
            {
                return (null != AssignedController);
            }
        }

        /// <summary>
        /// Resolved on first read and then cached. While the connector has no controller nothing is
        /// cached, so each read queries again.
        /// </summary>
        public IIOControllerDto AssignedController
        {
            get
            {
                if (null == m_AssignedController)
                {
                    ICoreObject assignedIoController = m_IoDeviceConnector.GetIOControllerConnectorFromIODeviceConnector();
                    if (null != assignedIoController)
                    {
                        m_AssignedController = IOControllerDto.ConstructIOCOntrollerDTOfromIOControllerConnector(assignedIoController);
                    }
                }

                return m_AssignedController;
            }
        }

        public IODeviceDto(ICoreObject ioDeviceConnector)
        {
            m_IoDeviceConnector = ioDeviceConnector;
            if (null == m_IoDeviceConnector)
            {
                throw new ArgumentNullException("ioDeviceConnector");
            }
        }
    }
    /// <summary>
    /// Holds both values and exposes them read-only; the constructor rejects a null for either.
    /// </summary>
    internal class AssignmentPreventerInputParam : IAssignmentPreventerInputParam
    {
        private readonly IIOControllerDto m_IOControllerDto;
        private readonly IEnumerable<IIODeviceDto> m_IODeviceDtos;
        public IIOControllerDto IOControllerDto { get { return m_IOControllerDto; } }
        public IEnumerable<IIODeviceDto> IODeviceDtos { get { return m_IODeviceDtos; } }

        public AssignmentPreventerInputParam(IIOControllerDto iOControllerDto, IEnumerable<IIODeviceDto> iODeviceDtos)
        {
            if (null == iOControllerDto)
            {
                throw new ArgumentNullException("iOControllerDto");
            }
            if (null == iODeviceDtos)
            {
                throw new ArgumentNullException("iODeviceDtos");
            }

            m_IOControllerDto = iOControllerDto;
            m_IODeviceDtos = iODeviceDtos;
        }
    }
}
