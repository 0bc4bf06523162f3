/*
 * Exception for problems in the textlad document stream; it extends TextLadException with an
 * optional list of message parameters that only the four-argument constructor fills.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception
{
    /// <summary>
    /// An exception related to the textlad document stream.
    /// </summary>
    [Serializable]
    class TextLadDocumentException : TextLadException
    {
        public IList<string> MessageParameters { get; set; }

        public TextLadDocumentException(string Message) : base(Message) {}

        public TextLadDocumentException() {}

        public TextLadDocumentException(string message, System.Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// The parameter list is stored by reference, not copied, and innerException defaults to
        /// null when omitted.
        /// </summary>
        public TextLadDocumentException(string message, IList<string> messageParameters, System.Exception innerException = null) : base(message, innerException)
        {
            MessageParameters = messageParameters;
        }
    }
}
