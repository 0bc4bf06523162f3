/*
 * An exception that carries an offending character text, passed to the base class as its message
 * and also kept in ErrorChar. GetObjectData writes the value under the key "ErrorChar" and the
 * private constructor reads it back, so it survives serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [Serializable]
    public sealed class InvalidCharException : Exception
    {
        private readonly string m_ErrorChar;
        public string ErrorChar
        {
            get { return m_ErrorChar; }
        }

        public InvalidCharException(string errorChar) : base(errorChar)
        {
            m_ErrorChar = errorChar;
        }

        private InvalidCharException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This key must match the one written in GetObjectData, or GetString throws during
            // deserialization.
            m_ErrorChar = info.GetString("ErrorChar");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("ErrorChar", m_ErrorChar);

            base.GetObjectData(info, context);
        }
    }
}
