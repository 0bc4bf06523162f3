/*
 * Exception raised for editor starter failures. It offers the usual message and inner-exception
 * constructors and is marked serializable, and the protected constructor rebuilds an instance from
 * serialization info.
 */
using System;
using System.Runtime.Serialization;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    [System.Serializable()]
    public class EditorStarterException : System.Exception
    {
        public EditorStarterException(string message) : base(message)
        {
        }

        public EditorStarterException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public EditorStarterException() { }


        protected EditorStarterException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    }
}
