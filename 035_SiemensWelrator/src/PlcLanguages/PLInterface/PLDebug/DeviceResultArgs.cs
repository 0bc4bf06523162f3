namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;

    /// <summary>
    /// Represents the arguments provided with a <see cref="PLDebugInterface.DeviceResult"/>event.
    /// </summary>
    [PublicUse]
    public class DeviceResultArgs : EventArgs
    {
        /// <summary>
        /// The internal representation of the connection state.
        /// </summary>
        private ConnectionState m_ConnectionState;

        /// <summary>
        /// The internal representation of the message (only valid if an error occured).
        /// </summary>
        private IMessageCell m_ErrorMessage;

        /// <summary>
        /// Gets or sets the new state of the connection.
        /// </summary>
        public ConnectionState ConnectionState
        {
            // Before the first set, the state is the default value of ConnectionState.
            get
            {
                return m_ConnectionState;
            }

            set
            {
                m_ConnectionState = value;
            }
        }

        /// <summary>
        /// Gets or sets the error message (only valid if an error occured).
        /// </summary>
        public IMessageCell ErrorMessage
        {
            // Stays null unless an error is reported.
            get
            {
                return m_ErrorMessage;
            }

            set
            {
                m_ErrorMessage = value;
            }
        }
    }
}
