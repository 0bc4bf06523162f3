/*
 * An internal, serializable exception type derived from NetException whose constructors just pass
 * a message and an optional inner exception to the base class.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using Siemens.Welrator.Lang.CommonTools;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder
{
    [Serializable]
    internal class ZIOrderFromTreeException : NetException
    {
        public ZIOrderFromTreeException(string Message)
            : base(Message)
        {
        }

        public ZIOrderFromTreeException()
        {
        }

        /// <summary>
        /// Wrapping a caught exception as the inner exception keeps its stack trace.
        /// </summary>
        public ZIOrderFromTreeException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
