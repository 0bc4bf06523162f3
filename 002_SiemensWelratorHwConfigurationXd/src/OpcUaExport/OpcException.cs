/*
 * Serializable user-facing exception whose public constructors all name one fixed feedback
 * resource group, use the message id's ToString() as the message key, and pass multilingual text
 * parameters, plus an optional inner exception, to the base class.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
  /// <summary>
  /// Exception which is thrown in the OpcUa server when the unified component nodeset cannot be created 
  /// or some objects are missing
  /// </summary>
  [Serializable()]
  internal class OpcException : UserException
  {
    public const string c_InternalError = "Internal error";
    /// <summary>
    /// Deserialization constructor for the Serializable type; it restores state through the base.
    /// </summary>
    protected OpcException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }


    /// <summary>
    /// Supplies OpcUAKnownNodes.PlcName as the only message parameter.
    /// </summary>
    public OpcException(Feedback.MessageId messageId)
      :base("Siemens.Simatic.Hwcn.BusinessLogic.AcfOpcUaFeedback", messageId.ToString(), new MultilingualText[] { OpcUAKnownNodes.PlcName })
    {
    }

    /// <summary>
    /// Caller-supplied parameters replace the default PLC name.
    /// </summary>
    public OpcException(Feedback.MessageId messageId, params MultilingualText[] messageParameters)
      :base("Siemens.Simatic.Hwcn.BusinessLogic.AcfOpcUaFeedback", messageId.ToString(), messageParameters)
    {
    }
    
    /// <summary>
    /// Also chains the causing exception as the inner exception.
    /// </summary>
    public OpcException(Feedback.MessageId messageId, MultilingualText[] messageParameters, Exception innerException)
      :base("Siemens.Simatic.Hwcn.BusinessLogic.AcfOpcUaFeedback", messageId.ToString(), messageParameters, innerException)
    {
    }
  }
}
