using System;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Flags on a member; the values fit in one byte and can be combined.
    /// </summary>
    [Flags]
    internal enum IpiMemberFlags : byte
    {
        /// <summary>
        /// Combinations such as ThisMember | Initialized give 0x81.
        /// </summary>
        None = 0,
        ThisMember = 0x01,
        Initialized = 0x80,
    }
}
