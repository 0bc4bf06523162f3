/*
 * Checks whether an IO device is already assigned to a controller in the same station as the
 * target controller, with neither side an H station, and reports the first such device.
 * AssignmentPreventerPISD walks IODeviceDtoPISD wrappers, each of which resolves its assigned
 * controller as an IOControllerDto and caches it once found. Unlike AssignmentPreventer, it does
 * not compare the subnets of an H station's two interfaces.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    internal class AssignmentPreventerPISD
    {
        private IList<IIODeviceDtoPISD> m_IOConnectorDtos;
        private IIOControllerDto m_IOControllerDto;

        public AssignmentPreventerPISD(IList<IIODeviceDtoPISD> ioConnectorDtos, IIOControllerDto ioControllerDto)
        {
            if (null == ioConnectorDtos)
            {
                throw new ArgumentNullException("ioConnectorDtos");
            }

            if (null == ioControllerDto)
            {
                throw new ArgumentNullException("ioControllerDto");
            }

            m_IOConnectorDtos = ioConnectorDtos;
            m_IOControllerDto = ioControllerDto;
        }

        /// <summary>
        /// Returns false with a null out value when the target has no station id; otherwise the
        /// result and the out value come from the station scan.
        /// </summary>
        public bool Prevent(out IConfigObject ioConnectorAssigned)
        {
            ioConnectorAssigned = null;

            if (string.IsNullOrEmpty(m_IOControllerDto.StationId))
            {
                return false;
            }
            return AlreadyAssignedToSameNotHStation(out ioConnectorAssigned);
        }

        /// <summary>
        /// The out value is set only on a match, to the config object of the first matching device
        /// in list order; when the result is false it stays null.
        /// </summary>
        private bool AlreadyAssignedToSameNotHStation(out IConfigObject ioConnectorAssigned)
        {
            ioConnectorAssigned = null;

            foreach (IIODeviceDtoPISD ioConnectorDto in m_IOConnectorDtos)
            {
                var iocAssigned = ioConnectorDto.AssignedController;
                // AssignedToController reads AssignedController again, which only queries again if
                // no controller was found before.
                if (ioConnectorDto.AssignedToController && iocAssigned != null)
                {
                    if (iocAssigned.StationId == m_IOControllerDto.StationId && !m_IOControllerDto.IsHStation && !iocAssigned.IsHStation)
                    {
                        ioConnectorAssigned = ioConnectorDto.ConfigObject;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    internal class IODeviceDtoPISD : IIODeviceDtoPISD
    {
        private IIOControllerDto m_AssignedController;
        private readonly IConfigObject m_IoDevice;
        
        public IODeviceDtoPISD(IConfigObject ioDevice)
        {
            if (null == ioDevice)
            {
                throw new ArgumentNullException("ioDevice");
            }

            m_IoDevice = ioDevice;
        }

        public IConfigObject ConfigObject 
        { 
            get
            {
                return m_IoDevice;
            }
        }

        /// <summary>
        /// Goes from the config object to its core object and then to the IO controller connector.
        /// Only a found controller is cached, so an unassigned device is queried again on each
        /// read.
        /// </summary>
        public IIOControllerDto AssignedController 
        { 
            get 
            {
                if (null == m_AssignedController)
                {
                    var assignedIoController = m_IoDevice.ConfigObject.CoreObject.GetIOControllerConnectorFromIODeviceConnector();

                    if (null != assignedIoController)
                    {
                        m_AssignedController = IOControllerDto.ConstructIOCOntrollerDTOfromIOControllerConnector(assignedIoController);
                    }
                }

                return m_AssignedController;
            }
        }

        public bool AssignedToController
        {
            get { return (null != AssignedController);  }
        }
    }
}
