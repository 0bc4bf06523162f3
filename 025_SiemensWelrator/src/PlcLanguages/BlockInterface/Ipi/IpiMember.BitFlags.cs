/*
 * Defines byte-sized member flag bits and a helper that tests them together.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    [Flags]
    internal enum IpiMemberFlags : byte
    {
        None = 0,
        ThisMember = 0x01,
        Initialized = 0x80,
    }

    internal static class IpiMemberFlagsExtensions
    {
        /// <summary>
        /// Returns true only when every bit in values is set; HasAll(None) is always true.
        /// </summary>
        public static bool HasAll(this IpiMemberFlags flags, IpiMemberFlags values)
        {
            return (flags & values) == values;
        }
    }
}
