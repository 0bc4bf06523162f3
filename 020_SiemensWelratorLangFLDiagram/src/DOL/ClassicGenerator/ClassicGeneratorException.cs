/*
 * Declares the exception type for ClassicGenerator errors; each of its three constructors passes
 * its arguments unchanged to NetException.
 */
using System;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator
{
    // Exception to handle the ClassicGenerator errors
    [Serializable()]
    internal class ClassicGeneratorException : NetException
    {
        public ClassicGeneratorException() { }
        public ClassicGeneratorException(string Message) : base(Message) { }

        /// <summary>
        /// Passes the causing exception to the base constructor along with the message.
        /// </summary>
        public ClassicGeneratorException(string message, Exception innerException) : base(message, innerException) { }
    }
}
