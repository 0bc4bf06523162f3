using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// The pre trigger can be represented by either the number of samples or in (tenths of a) second.
    /// </summary>
    [Flags]
    internal enum PreTriggerUnit
    {
        /// <summary>
        /// Although marked [Flags], Sample is 0, so it cannot be tested as a flag bit.
        /// </summary>
        Sample,
        Second,
        // The only unit offered while the cycle time is zero.
        None
    }
}
