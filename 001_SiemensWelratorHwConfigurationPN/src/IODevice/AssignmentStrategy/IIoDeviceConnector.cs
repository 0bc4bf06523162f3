using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    /// <summary>
    /// IConnector is the abstraction of the connector used in the assignment.
    /// Connector has the pair relation
    /// IODeviceConnector - ControllerConnector are always in order Device then Controller
    /// in case of R1 redundancy.
    /// </summary>
    internal interface IIoDeviceConnector : IIoConnector
    {
        /// <summary>
        /// Links this device connector to the controller connector; for R1 the device side comes
        /// first.
        /// </summary>
        void AssignTo(IIoControllerConnector controllerConnector);

        bool IsAssigned();

        /// <summary>
        /// True only when the assignment targets the interface with the given id.
        /// </summary>
        bool IsAssignedToInterface(ObjectId interfaceId);

        void DropConnection();
    }
}
