/*
 * Declares DebugValueTypeConversionException, adding no state and forwarding each constructor's
 * arguments to NetException.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Sits beside DebugInformationException under NetException, so a handler must catch
    /// NetException or a wider type to cover both.
    /// </summary>
    [Serializable]
    class DebugValueTypeConversionException : Siemens.Welrator.Lang.FLDiagram.DOL.NetException
    {
        public DebugValueTypeConversionException(string Message)
            : base(Message)
        { }

        public DebugValueTypeConversionException()
            : base()
        { }

        public DebugValueTypeConversionException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
