using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// TECH_TRACE supports three trigger modes.
    /// </summary>
    [Flags]
    internal enum TriggerMode
    {
        /// <summary>
        /// Marked [Flags], but the members are 0, 1 and 2 and are used as separate modes.
        /// </summary>
        Immediately,
        OnTag,
        NoTrigger,
        // The modes the comparers and the persistent-trace settings also name.
        Unset,
        Never,
        OnSubConditions
    }
}
