namespace Siemens.Welrator.PlcLanguages.NetworkEditorFrame.Proxies
{
    using System;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// EventArgs for a change of the device state.
    /// </summary>
    public class DeviceStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the condition of the event.
        /// </summary>
        public Condition Condition
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="condition">The condition.</param>
        public DeviceStateChangedEventArgs(Condition condition)
        {
            // The condition is stored unchecked, so any value of the enum, including undefined
            // casts, reaches handlers.
            Condition = condition;
        }

    }
}
