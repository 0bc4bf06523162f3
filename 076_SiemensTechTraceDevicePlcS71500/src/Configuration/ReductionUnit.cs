using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// The sample reduction can be represented	in (tenths of a) second or in a factor of cycles.
    /// </summary>
    [Flags]
    internal enum ReductionUnit
    {
        /// <summary>
        /// Marked [Flags], but Cycle is 0, so treat the members as plain values.
        /// </summary>
        Cycle,
        Second
    }
}
