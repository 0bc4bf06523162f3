using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Abstract class for all types of changed object event args in the EventHandling.EventArgs space.
    /// Provides methods for accepting handler by the event manager in order to inform IFailsafeEventHandlerPlugin
    /// implementors about a change in a specfic object.
    /// </summary>
    public abstract class FailsafeChangeEventArgs : System.EventArgs, IFailsafeObjectChangedHandable
    {
        /// <summary>
        /// Lets an implementation of the IFailsafeEventHandlerPlugin interface process a changed object.
        /// </summary>
        /// <param name="failsafeEventHandlerPlugin">The event handler plugin implmentation.</param>
        public abstract void AcceptHandler(IFailsafeEventHandlerPlugin failsafeEventHandlerPlugin);
    }
}
