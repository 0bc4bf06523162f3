using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Extensions to <see cref="Timestamps"/>.
    /// </summary>
    public static class IECPLTimeStampsUtil
    {
        /// <summary>
        /// Checks timestamps for all passed flags being set.
        /// </summary>
        /// <param name="ts">Timestamps to check</param>
        /// <param name="flags">Flags to check for.</param>
        /// <returns>Whether all passed timestamp flags are <c>true</c>.</returns>
        public static bool Has(this Timestamps ts, Timestamps flags)
        {
            // For this to be true, every bit in flags must also be set in ts. So an empty flags
            // value (zero) always gives true.
            return (ts & flags) == flags;
        }
        /// <summary>
        /// Checks timestamps for any of the flags being set.
        /// </summary>
        /// <param name="ts">Timestamps to check</param>
        /// <param name="flags">Flags to check for.</param>
        /// <returns>Whether any of the passed timestamp flags are <c>true</c>.</returns>
        public static bool HasAny(this Timestamps ts, Timestamps flags)
        {
            // This is true when at least one bit is shared. So an empty flags value (zero) always
            // gives false.
            return (ts & flags) != 0;
        }
    }
}
