/*
 * Tests flags on the two ident change-type enums. Has needs every bit of the mask to be set in the
 * value. HasAny needs at least one shared bit. Debug builds assert that the mask is not None.
 */
using System.Diagnostics;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Utilities for the use of the IdentChangeTypes and ExtendedIdentChangeTypes type-safe enums.
    /// </summary>
    public static class IdentNotificationsUtils
    {
        public static bool Has(this IdentChangeTypes value, IdentChangeTypes flags)
        {
            System.Diagnostics.Debug.Assert(flags != IdentChangeTypes.None);
            // Example: value 0b0110 with flags 0b0011 masks to 0b0010, which differs from flags,
            // so Has returns false. HasAny returns true for the same pair because the masked
            // result is nonzero.
            return (value & flags) == flags;
        }

        public static bool Has(this ExtendedIdentChangeTypes value, ExtendedIdentChangeTypes flags)
        {
            System.Diagnostics.Debug.Assert(flags != ExtendedIdentChangeTypes.None);
            return (value & flags) == flags;
        }

        public static bool HasAny(this IdentChangeTypes value, IdentChangeTypes flags)
        {
            System.Diagnostics.Debug.Assert(flags != IdentChangeTypes.None);
            return (value & flags) != 0;
        }

        public static bool HasAny(this ExtendedIdentChangeTypes value, ExtendedIdentChangeTypes flags)
        {
            System.Diagnostics.Debug.Assert(flags != ExtendedIdentChangeTypes.None);
            return (value & flags) != 0;
        }
    }
}
