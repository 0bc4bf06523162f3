using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ErrorFeedback
{
    /// <summary>
    /// Exposes the FLD error feedback collected behind an FLG-facing component.
    /// </summary>
    interface IErrorFeedbackForFLDProvider
    {
        /// <summary>
        /// Gets the error feedback.
        /// </summary>
        /// <value>
        /// The error feedback.
        /// </value>
        IErrorFeedback ErrorFeedback { get; }
    }
}
