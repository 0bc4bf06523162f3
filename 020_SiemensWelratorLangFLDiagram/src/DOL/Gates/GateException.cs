/*
 * Exception raised by gate handling in the diagram layer; it derives from NetException and offers
 * the standard message and inner-exception constructors.
 */
using Siemens.Welrator.Lang.DiagramConvert;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    [System.Serializable]
    internal class GateException : NetException
    {
        public GateException(string Message) : base(Message) { }
        public GateException() { }

        public GateException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
