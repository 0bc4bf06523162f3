using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger
{
    /// <summary>
    /// Forwards FLD errors to the wrapped feedback, if any, and also records each one as an
    /// internal TextLAD error so it affects the TextLAD result.
    /// </summary>
    internal class FLDErrorFeedbackDecorator : IErrorFeedback
    {
        #region properties
        ITextLadErrorLogger TextLadErrorLogger { get; }
        IErrorFeedback FLDErrorFeedback { get; }
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the FLDErrorFeedbackDecorator class.
        /// </summary>
        public FLDErrorFeedbackDecorator(ITextLadErrorLogger textLadErrorLogger, IErrorFeedback fldErrorFeedback)
        {
            // The TextLAD logger is required; the wrapped FLD feedback may be null and is then
            // skipped.
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException(nameof(textLadErrorLogger));
            FLDErrorFeedback = fldErrorFeedback;
        }
        #endregion

        #region methods
        void IErrorFeedback.LogError(ElementType elementType, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo)
        {
            FLDErrorFeedback?.LogError(elementType, errorKind, extendedErrorInfo);
            // FLD issues do not have a UID, since lines are calculated on the fly. But if it has one, then we log it to the TextLAD errorlogger.
            int? uid = extendedErrorInfo?.LabelUId ?? extendedErrorInfo?.PartUId ?? extendedErrorInfo?.ReferenceUId ?? extendedErrorInfo?.WireUId;
            if (uid != null)
            {
                TextLadErrorLogger.LogMessage(uid.Value, TextLadMessageId.TL_INTERNAL_ERROR);
            }
            else
            {
                // Without a UId the message is logged with UId 0.
                TextLadErrorLogger.LogMessage(TextLadMessageId.TL_INTERNAL_ERROR);
            }
        }

        /// <summary>
        /// Never returns null; yields an empty sequence when no FLD feedback is wrapped.
        /// </summary>
        IEnumerable<IErrorInfo> IErrorFeedback.GetLoggedErrors()
        {
            return FLDErrorFeedback?.GetLoggedErrors() ?? Enumerable.Empty<IErrorInfo>();
        }
        #endregion


    }
}
