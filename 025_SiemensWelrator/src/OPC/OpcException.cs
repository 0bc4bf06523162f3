/*
 * Defines the user-facing exception for OPC UA export failures, raised under the AcfOpcUaFeedback
 * service with the enum name of the feedback message ID as its key. The constructors differ only
 * in the parameters they pass on: a single value from OpcUAKnownNodes.PlcName, caller texts, or
 * texts plus an inner exception.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;


namespace Siemens.Welrator.OPC
{
    [Serializable]
    internal class OpcException : UserException
    {
        public OpcException(Feedback.MessageId messageId)
            : base("AcfOpcUaFeedback", messageId.ToString(), (MultilingualText)OpcUAKnownNodes.PlcName)
        {
        }

        public OpcException(Feedback.MessageId messageId, params MultilingualText[] messageParameters)
            : base("AcfOpcUaFeedback", messageId.ToString(),  messageParameters)
        {
        }

        public OpcException(Feedback.MessageId messageId, MultilingualText[] messageParameters, System.Exception innerException)
            : base("AcfOpcUaFeedback", messageId.ToString(), messageParameters, innerException)
        {
        }

        public const string c_InternalError = "Internal error";
    }
}
