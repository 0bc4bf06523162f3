/*
 * Writes signature debug messages to the debugger output through Debug.WriteLine, but only while
 * DebugOutputEnabled is true. That flag starts out false.
 */
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal class FSDebugToDebugOutput : IFSDebug
    {
        public void WriteLine(string message)
        {
            if (DebugOutputEnabled)
            {
                Debug.WriteLine(message);
            }
        }

        public void WriteLine(string message, params object[] args)
        {
            if (DebugOutputEnabled)
            {
                Debug.WriteLine(message, args);
            }
        }

        public bool DebugOutputEnabled { get; set; }
    }
}
