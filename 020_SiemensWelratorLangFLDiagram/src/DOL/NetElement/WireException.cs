/*
 * Declares an internal exception type derived from NetException, whose three constructors pass
 * their arguments straight to the base class unchanged.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    [Serializable]
	internal class WireException : NetException
	{
        public WireException(string Message) : base(Message)
        {
        }

        public WireException() : base()
        {
        }

        public WireException(string message, Exception innerException) : base(message, innerException)
        {
        }
	}
}
