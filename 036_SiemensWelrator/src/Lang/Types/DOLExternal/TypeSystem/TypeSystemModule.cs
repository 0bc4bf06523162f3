using System.Diagnostics;
using System.Globalization;

namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// Checks of the type system's callers that report a broken assumption in checked builds.
    /// </summary>
    public static class TypeSystemModule
    {
        /// <summary>
        /// Asserts the condition; the message is the format filled with the arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public static void CoreAssert(bool condition, string format, params object[] args)
        {
            System.Diagnostics.Debug.Assert(condition, string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
