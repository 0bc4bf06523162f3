/*
 * Defines a serializable exception derived from NetException, whose three constructors pass the
 * message and any inner exception straight to the base.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo;

[Serializable]
internal class DebugValueFldValidIfNoORException : NetException
{
    public DebugValueFldValidIfNoORException(string Message)
        : base(Message)
    {
    }

    /// <summary>
    /// Sets no message here; NetException's parameterless constructor runs instead.
    /// </summary>
    public DebugValueFldValidIfNoORException()
    {
    }

    public DebugValueFldValidIfNoORException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
