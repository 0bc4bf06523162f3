/*
 * Defines a serializable expected-error exception created from a message id, with UID and NetID
 * properties that callers set after construction. GetObjectData rejects a null info, then writes
 * the message id before adding the base data.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    [Serializable]
    public class LStackExceededExpectedException : ExpectedErrorException
    {
        #region Properties
        public int UID { get; set; }
        public int NetID { get; set; }
        #endregion Properties

        #region Constructors
        public LStackExceededExpectedException(string messageId)
            : base(messageId)
        { }
        #endregion Constructors

        #region GetObjectData
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            // Saved under its own key so the message id is present in the serialized form.
            info.AddValue("MessageId", MessageId);
            base.GetObjectData(info, context);
        }
        #endregion GetObjectData
    }
}
