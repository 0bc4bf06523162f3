/*
 * Carries a compiler feedback message as a message id plus optional format parameters, with the id
 * also embedded in the exception text. Binary serialization writes and reads only MessageId
 * alongside the base exception data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// The exceptions which are expected are catched in compiler to save the stack
    /// </summary>
    [Serializable]
    public class ExpectedErrorException : CompilerException
    {
        public string MessageId { get; private set; }

        /// <summary>
        /// The base message becomes "Feedback message : " followed by the id, and Parameters gets
        /// an empty array rather than staying unset.
        /// </summary>
        public ExpectedErrorException(string messageId) : base("Feedback message : " + messageId)
        {
            this.MessageId = messageId;
            this.Parameters = new object[] {};
        }

        public ExpectedErrorException(string messageId, params object[] parameters) : base("Feedback message : " + messageId)
        {
            this.MessageId = messageId;
            this.Parameters = parameters;
        }

        /// <summary>
        /// Reads back only MessageId, the one extra value GetObjectData adds.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private ExpectedErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.MessageId = info.GetString("MessageId");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The id is stored before the base call adds the inherited exception state.
            info.AddValue("MessageId", this.MessageId);
            base.GetObjectData(info, context);
        }

        public IEnumerable<object> Parameters { get; private set; }
    }
}
