using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy
{
    /// <summary>
    /// Contract for the connector assigner responsible for assigning an IO device connector
    /// in accordance with the given constraint.
    /// </summary>
    internal interface IConnectorAssigner
    {
        /// <summary>
        /// Assigns an IO device connector to the IO Controller connector.
        /// </summary>
        void Assign();

        /// <summary>
        /// Sets an IO controller connector.        
        /// The IoConnector provided has to be an IO controller connector.
        /// </summary>
        void SetIoControllerConnector(ICoreObject ioControllerConnector);

        /// <summary>
        /// Sets an IO Device connector.
        /// The IoConnector provided has to be an IO device connector.
        /// </summary>
        void SetIoDeviceConnector(ICoreObject ioDeviceConnector);

        /// <summary>
        /// Removes the input link connection. Input has to contain a connector from the Order: 
        /// controller connector or device connector
        /// (it's a symmetric connection for all connectors).
        /// </summary>
        void DropExistingConnection(ICoreObject connector);
    }
}
