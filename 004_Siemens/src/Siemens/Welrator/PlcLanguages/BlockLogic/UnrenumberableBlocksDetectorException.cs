/*
 * Thrown by the detector's operand handlers when the operand at a call's DB position is a type or
 * a long constant; serialization adds MessageId before calling the base.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [Serializable]
    internal class UnrenumberableBlocksDetectorException : ExpectedErrorException
    {
        /// <summary>
        /// For msg "Type" the message ends with "but get a Type".
        /// </summary>
        public UnrenumberableBlocksDetectorException(string msg)
            : base(String.Format("Expect a Constant with DB number or a DirectDB, but get a {0}", msg))
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("MessageId", MessageId);
            base.GetObjectData(info, context);
        }
    }
}
