/*
 * Defines a serializable expected-error exception that carries an InitValueAcquisitionFeedback
 * value alongside its message id. Only the two-argument constructor sets that value, and the other
 * constructors leave it at its default.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag
{
    [Serializable]
    internal class NotSupportedElementExpectedException : ExpectedErrorException
    {
        /// <summary>
        /// Getter-only, so it is fixed once the constructor returns.
        /// </summary>
        public InitValueAcquisitionFeedback InitValueAcquisitionFeedbackValue { get; }

        public NotSupportedElementExpectedException(string messageId, InitValueAcquisitionFeedback initValueAcquisitionFeedback) : base(messageId)
        {
            InitValueAcquisitionFeedbackValue = initValueAcquisitionFeedback;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checked first because the AddValue call below would otherwise fail on a null info.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            // Stores MessageId under its own property name, then lets the base class add its
            // fields.
            info.AddValue(nameof(MessageId), MessageId);
            base.GetObjectData(info, context);
        }

        public NotSupportedElementExpectedException() : base(string.Empty) { }

        public NotSupportedElementExpectedException(string message) : base(message) { }

        public NotSupportedElementExpectedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
