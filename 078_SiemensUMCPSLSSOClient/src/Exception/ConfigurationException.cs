/*
 * Defines the exception type that carries an ErrorCode next to the usual message and inner
 * exception, with a constructor for each combination. Constructors without an errorCode leave
 * ErrorCode at its default enum value.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    /// <summary>
    /// Only this public exception carries an ErrorCode. That code is written out in
    /// GetObjectData and restored when the exception is deserialized.
    /// </summary>
    [Serializable]
    public class ConfigurationException : System.Exception
    {
        public ErrorCode ErrorCode { get; private set; }

        public ConfigurationException()
        {
        }

        public ConfigurationException(ErrorCode errorCode)
        {
            this.ErrorCode = errorCode;
        }
        public ConfigurationException(ErrorCode errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }
        public ConfigurationException(ErrorCode errorCode, string message, System.Exception exception)
            : base(message, exception)
        {
            this.ErrorCode = errorCode;
        }
        public ConfigurationException(string message)
            : base(message)
        {
        }

        public ConfigurationException(string message, System.Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Walks every entry in the serialized data instead of asking for ErrorCode by name, so
        /// data with no ErrorCode entry still deserializes without error and leaves ErrorCode at
        /// its default.
        /// </summary>
        protected ConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "ErrorCode")
                {
                    this.ErrorCode = (ErrorCode)entry.Value;
                }
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Details", String.Format("Public Exception For DesktopSSO Interface.", ""));
            // Passing the enum type records the value as ErrorCode, so the cast in the
            // deserializing constructor gets back the same enum value.
            info.AddValue("ErrorCode", this.ErrorCode, typeof(ErrorCode));
            // Calling the base last adds the standard exception fields, such as message and inner
            // exception, to the same info.
            base.GetObjectData(info, context);
        }
    }
}
