/*
 * Declares DebugValueMultipleByteArraysException, whose three constructors only forward their
 * arguments to NetException.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Derives directly from NetException rather than DebugInformationException, so a catch for
    /// DebugInformationException does not handle it.
    /// </summary>
    [Serializable]
    class DebugValueMultipleByteArraysException : Siemens.Welrator.Lang.FLDiagram.DOL.NetException
    {
        public DebugValueMultipleByteArraysException(string Message)
            : base(Message)
        { }

        public DebugValueMultipleByteArraysException()
            : base()
        { }

        public DebugValueMultipleByteArraysException(string message, Exception innerException)
            : base(message, innerException) { }

    }
}
