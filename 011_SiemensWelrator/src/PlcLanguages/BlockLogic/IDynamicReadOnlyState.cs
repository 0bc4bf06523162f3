using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Read-only state that can change while the object exists.
    /// </summary>
    internal interface IDynamicReadOnlyState 
    {
        /// <summary>
        /// Query whether object is read only.
        /// We can not assume that queried instances always have the same read-only state because a changed unit readonly checkbox is only 
        /// written back by the next compile.
        /// </summary>        
        bool IsReadOnly { get; }

        /// <summary>
        /// Raised when IsReadOnly changes.
        /// </summary>
        event EventHandler<EventArgs> StateChanged;
    }
}
