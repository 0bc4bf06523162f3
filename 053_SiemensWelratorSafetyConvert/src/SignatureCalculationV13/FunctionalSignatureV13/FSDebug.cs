/*
 * Static entry point for signature-calculation debug messages, backed by one FSDebugToDebugOutput
 * instance. Messages appear only when DEBUG is defined for the caller and EnableWriteDebugMessages
 * has been set to true; it starts out false.
 */
using System.Diagnostics;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    [UsedImplicitly]
    internal static class FSDebug
    {
        private static readonly IFSDebug s_DebugImplementation = new FSDebugToDebugOutput();

        [UsedImplicitly]
        public static bool EnableWriteDebugMessages { get { return s_DebugImplementation.DebugOutputEnabled; } set { s_DebugImplementation.DebugOutputEnabled = value; } }

        /// <summary>
        /// Conditional("DEBUG") drops calls from builds without DEBUG, so the message expression is
        /// not evaluated there.
        /// </summary>
        [Conditional("DEBUG"), UsedImplicitly]
        public static void WriteLine(string message)
        {
            s_DebugImplementation.WriteLine(message);
        }
    }
}
