using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AssignmentStrategy.Abstraction
{
    /// <inheritdoc/>
    internal class IoControllerConnector : IIoControllerConnector
    {
        /// <summary>
        /// The core IoController hardware object  that will be the second end of the connection.
        /// </summary>
        private readonly ICoreObject m_IoControllerConnector;

        /// <summary>
        /// Initializes a new Io Controller connector.
        /// </summary>
        /// <param name="ioControllerConnector">The core IoController hardware object  that will be the second end of the connection.</param>
        public IoControllerConnector(ICoreObject ioControllerConnector)
        {
            // The type is not checked here. A wrong object fails with ArgumentException only when
            // it registers with an assigner.
            m_IoControllerConnector = ioControllerConnector ?? throw new ArgumentNullException(nameof(ioControllerConnector));
        }

        /// <inheritdoc/>
        public void RegisterAsAssignmentSource(IConnectorAssigner connectorAssigner)
        {
            if (connectorAssigner == null)
            {
                throw new ArgumentNullException(nameof(connectorAssigner));
            }

            // The controller puts itself into the assigner, so the device connector never handles
            // the raw controller object.
            connectorAssigner.SetIoControllerConnector(m_IoControllerConnector);
        }
    }
}
