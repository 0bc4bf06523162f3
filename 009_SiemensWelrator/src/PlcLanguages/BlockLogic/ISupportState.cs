using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Communicate if the PLC object is allowed in the current state of the
    /// Simatic Manager and Editor.
    /// </summary>
    internal interface ISupportState
    {
        /// <summary>
        /// Fires whenever the state of supported operations has changed.
        /// </summary>
        event EventHandler<EventArgs> SupportStateChanged;
    }
}
