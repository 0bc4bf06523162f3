/*
 * Exception type for errors raised during Plus code generation. It adds no members and passes
 * every constructor argument to NetException, including the protected serialization constructor
 * that [Serializable] types need for deserialization.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    [Serializable]
    class PlusGeneratorException : NetException
    {
        #region Construction
        public PlusGeneratorException(String Message) : base(Message) { }
        public PlusGeneratorException() { }
        public PlusGeneratorException(
             string message, Exception innerException) : base(message, innerException) { }
        protected PlusGeneratorException(
             SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion

    }
}
