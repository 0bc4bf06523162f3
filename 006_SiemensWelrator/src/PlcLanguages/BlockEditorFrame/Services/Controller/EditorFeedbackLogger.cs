namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    #region Using directives

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.CommonServices;

    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    #endregion

    /// <summary>
    /// This class has the obligation to log building feedback.
    /// </summary>
    internal class EditorFeedbackLogger : IEditorFeedbackLogger
    {
        /// <summary>
        /// Editors are deduplicated by frame group, so several editors in one frame give one
        /// caption.
        /// </summary>
        private static readonly IEqualityComparer<IEditor> s_EditorFrameGroupComparer =
            new DelegateEqualityComparer<IEditor, IEditorFrameGroup>(
            e => e.FrameGroup);

        private readonly IFeedbackContext m_FeedbackContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorFeedbackLogger"/> class.
        /// </summary>
        public EditorFeedbackLogger(IFeedbackContext feedbackContext)
        {
            m_FeedbackContext = feedbackContext;
        }

        /// <summary>
        /// Do logging of feedback massages.
        /// </summary>
        /// <param name="editors">
        /// The editors to log.
        /// </param>
        /// <param name="title">
        /// Caption string for message box.
        /// </param>
        /// <param name="feedbackId">
        /// FeedBackId to log.
        /// </param>
        /// <param name="displayStrategy">
        /// Display strategy => Propriate action in case of a Feedback.
        /// </param>
        /// <returns>
        /// Last created message cell reference or null if no message cell was created .
        /// </returns>
        public IMessageCell Log(IEnumerable<IEditor> editors, [Localizable(true)]MultiLanguageString title, [Localizable(false)]FeedbackId feedbackId, DisplayStrategy displayStrategy)
        {
            // Captions are gathered before building the feedback because they are its only
            // argument.
            string customParameter = GetCaptionsOfEditors(editors);

            IFeedback feedback = new FeedbackBuilder()
                    .SetTitle(title)
                    .SetServiceId(feedbackId.ServiceId)
                    .SetMessageId(feedbackId.MessageId)
                    .SetDisplayStrategy(displayStrategy)
                    .SetArguments(customParameter)
                    .Build();

            return feedback.Log(m_FeedbackContext);
        }

        #region Private Methods/Events

        /// <summary>
        /// Creates a separated list of Editor captions
        /// </summary>
        /// <param name="editors">Editors to create caption list from</param>
        /// <returns>A string with captions of Editors, separated by comma </returns>
        private static string GetCaptionsOfEditors(IEnumerable<IEditor> editors)
        {
            // Editors whose main frame is closed, or that have no editor frame, are left out; with
            // no editors left the result is an empty string.
            string captions = editors.Distinct(s_EditorFrameGroupComparer)
                                     .Where(x => !((IEditorViewFrameProvider)x).MainViewFrame.IsClosed)
                                     .Select(x => ((IEditorViewFrameProvider)x).MainViewFrame.GetService<IEditorFrame>())
                                     .Exclude(null)
                                     .Select(x => x.ShortCaption.ToString())
                                     .Join(", ");

            return captions;
        }

        #endregion
    }
}
