/*
 * Routes debug messages through a single shared FSDebugToDebugOutput instance. Messages are
 * written only when EnableWriteDebugMessages is true, and that flag starts out false as the
 * auto-property default.
 */
using System.Diagnostics;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    [UsedImplicitly]
    static class FSDebug
    {
        static readonly IFSDebug s_DebugImplementation = new FSDebugToDebugOutput();

        [UsedImplicitly]
        public static bool EnableWriteDebugMessages { get { return s_DebugImplementation.DebugOutputEnabled; } set { s_DebugImplementation.DebugOutputEnabled = value; } }

        /// <summary>
        /// Calls are removed from builds without the DEBUG symbol, and the message argument is then
        /// not evaluated either.
        /// </summary>
        [Conditional("DEBUG")]
        [UsedImplicitly]
        public static void WriteLine(string message)
        {
            s_DebugImplementation.WriteLine(message);
        }
    }

    internal class FSDebugToDebugOutput : IFSDebug
    {
        public void WriteLine(string message)
        {
            if(DebugOutputEnabled)
                Debug.WriteLine(message);
        }

        /// <summary>
        /// This overload formats the message with args and is not reachable through FSDebug.
        /// </summary>
        public void WriteLine(string message, params object[] args)
        {
            if(DebugOutputEnabled)
               Debug.WriteLine(message, args);
        }

        public bool DebugOutputEnabled { get; set; }
    }
}
