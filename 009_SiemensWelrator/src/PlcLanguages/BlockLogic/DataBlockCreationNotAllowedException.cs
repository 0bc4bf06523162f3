using System;
using System.Runtime.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Refuses the creation of a data block through the open interface (e.g. of a technological or an automatically
    /// generated block); the message is named by its feedback domain and id.
    /// </summary>
    [Serializable]
    public sealed class DataBlockCreationNotAllowedException : UserException
    {
        public DataBlockCreationNotAllowedException(string feedbackDomain, string messageId, params MultilingualText[] messageParameters)
            : base(feedbackDomain, messageId, messageParameters, null)
        {
        }

        private DataBlockCreationNotAllowedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
