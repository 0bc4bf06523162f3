/*
 * Declares a recalculation-related debug value exception; because it derives from
 * DebugInformationException, a catch for that base type also handles it.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    [Serializable]
    class DebugValueForRecalculationException : DebugInformationException
    {
        public DebugValueForRecalculationException(string Message) : base(Message) { }
        public DebugValueForRecalculationException() : base() { }
        public DebugValueForRecalculationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
