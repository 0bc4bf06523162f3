/*
 * Base textlad exception deriving from NetException; each constructor only forwards its message
 * and inner exception to the matching base constructor.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception
{
    /// <summary>
    /// Common textlad exception class
    /// </summary>
    [Serializable]
    class TextLadException : NetException
    {
        public TextLadException(string Message) : base(Message)
        {
        }

        public TextLadException()
        {
        }

        public TextLadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
