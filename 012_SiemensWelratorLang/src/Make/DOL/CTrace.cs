/*
 * Debug tracing entry points that keep one detail level per trace group. Every method except
 * HasLevel is Conditional("DEBUG"), so its calls are dropped from non-DEBUG builds. None of these
 * methods writes output: the Info, Debug and Verbose variants only call HasLevel and discard the
 * result.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Class for debug tracing.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class CTrace
    {

        /// <summary>
        /// Ordered by detail. HasLevel compares these values numerically, so a higher value admits
        /// every lower level.
        /// </summary>
        public enum Level : byte
        {
            Warning = 0,
            Info = 1,
            Debug = 2,
            Verbose = 3
        }
        /// <summary>
        /// One configured level per trace group, indexed by the group's byte value. The entries
        /// start at Warning (0) because a new array is zero-filled.
        /// </summary>
        static readonly Level[] s_Trace = new Level[2];

        [Conditional("DEBUG")]
        public static void Error(string output)
        {
        }

        [Conditional("DEBUG")]
        public static void Error(string format, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public static void Warning(TC group, string output)
        {
        }

        [Conditional("DEBUG")]
        public static void Warning(TC group, string format, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public static void Info(TC group, string output)
        {
            HasLevel(group, Level.Info);
        }

        [Conditional("DEBUG")]
        public static void Info(TC group, string format, params object[] args)
        {
            HasLevel(group, Level.Info);
        }

        [Conditional("DEBUG")]
        public static void Debug(TC group, string output)
        {
            HasLevel(group, Level.Debug);
        }

        [Conditional("DEBUG")]
        public static void Debug(TC group, string format, params object[] args)
        {
            HasLevel(group, Level.Debug);
        }
        [Conditional("DEBUG")]
        public static void Verbose(TC group, string output)
        {
            HasLevel(group, Level.Verbose);
        }

        [Conditional("DEBUG")]
        public static void Verbose(TC group, string format, params object[] args)
        {
            HasLevel(group, Level.Verbose);
        }
        /// <summary>
        /// For example, a group set to Debug (2) passes Info (1) and Debug, but not Verbose (3).
        /// The group must cast to 0 or 1, or the array index throws.
        /// </summary>
        public static bool HasLevel(TC group, Level level)
        {
            return s_Trace[(byte)group] >= level;
        }
    }
}
