using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Represents the exception type for recoverable situations of reading or writing Openness XML.
    /// </summary>
    [Serializable]
    public sealed class RecoverableOpennessXmlException : UserException
    {
        #region Fields

        /// <summary>
        /// Every message id of this exception is passed to the base together with this service id.
        /// </summary>
        private const string s_ServiceId = "BlockInterfaceOpennessFeedbackServiceId";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Deserialization constructor required by [Serializable]; private is enough because the
        /// class is sealed.
        /// </summary>
        private RecoverableOpennessXmlException(SerializationInfo info, StreamingContext context)
                 : base(info, context) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="messageId">Message id for arising exception situation.</param>
        /// <param name="messageParameters">Message parameters for variable information of element of exception situation.</param>
        public RecoverableOpennessXmlException(
            String messageId,
            params MultilingualText[] messageParameters)
            : base(s_ServiceId, messageId, messageParameters) { }

        #endregion Constructors
    }
}
