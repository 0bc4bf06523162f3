namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    /// <summary>
    /// IConnector is the abstraction of the connector used in the assignment.
    /// Connector has the pair relation
    /// IODeviceConnector - ControllerConnector are always in order Device then Controller
    /// in case of R1 redundancy.
    /// </summary>
    internal interface IIoControllerConnector : IIoConnector
    {
        /// <summary>
        /// Registers this connector with the assigner as the source side of an assignment.
        /// </summary>
        void RegisterAsAssignmentSource(IConnectorAssigner connectorAssigner);
    }
}
