using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    /// <summary>
    /// Only this public exception carries an ErrorCode. That code is not written out in
    /// GetObjectData, so it is lost after a serialization round trip.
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

        protected ConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Adds a fixed "Details" text. The Format call has no placeholders, so the empty argument
        /// is ignored.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Details", String.Format("Public Exception For DesktopSSO Interface.", ""));
            base.GetObjectData(info, context);
        }
    }
}
