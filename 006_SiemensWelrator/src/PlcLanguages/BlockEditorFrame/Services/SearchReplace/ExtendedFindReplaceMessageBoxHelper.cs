using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace {
    /// <summary>
    /// Displays Messageboxes according to FindReplaceMessageBoxHelper with additional blockeditor specific stuff.
    /// </summary>
    public class ExtendedFindReplaceMessageBoxHelper : IExtendedFindReplaceMessageBoxHelper {
        #region Fields
        /// <summary>
        /// Loaded with ThrowOnError.False, so construction succeeds even if this helper cannot be
        /// loaded. The three delegating methods below rely on it being present.
        /// </summary>
        private IFindReplaceMessageBoxHelper m_FindReplaceMessageBoxHelper;
        private IWorkingContext m_Context;
        /// <summary>
        /// Service id for the feedback built in ShowReplaceAllAdjustedMessageBox.
        /// </summary>
        private const string c_BlockEditorFrameFeedback = "BlockEditorFrameFeedback";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the class <see cref="ExtendedFindReplaceMessageBoxHelper"/>
        /// </summary>
        /// <param name="context">Current context supplied by caller.</param>
        public ExtendedFindReplaceMessageBoxHelper(IWorkingContext context) {
            if (null == context) {
                throw new ArgumentNullException("context");
            }
            m_Context = context;

            m_FindReplaceMessageBoxHelper = m_Context.DlcManager.LoadByDlcId<IFindReplaceMessageBoxHelper>(DlcIds.Platform.FrameApplication.FindReplaceMessageBoxHelper, ThrowOnError.False);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Opens message box to indicate that replace all reached a special operand.
        /// </summary>
        /// <param name="feedbackService">Feedback service supplied by caller.</param>
        public void ShowReplaceAllAdjusted(IFeedbackService feedbackService) {
            // A null feedback service shows nothing and raises no error.
            ShowReplaceAllAdjustedMessageBox(feedbackService);
        }

        /// <summary>
        /// Opens messagebox to indicate End of search.
        /// </summary>
        /// <param name="action">Actual Action</param>
        public void ShowSearchingFinished(Actions action) {
            // Passed through to the shared helper unchanged; only the replace-all notice is
            // specific to this class.
            m_FindReplaceMessageBoxHelper.ShowSearchingFinished(action);
        }

        /// <summary>
        /// Opens messagebox to indicate that no items have been found and end of search.
        /// </summary>
        /// <param name="action">Actual Action</param>
        public void ShowSearchingFinishedNoItemsFound(Actions action) {
            m_FindReplaceMessageBoxHelper.ShowSearchingFinishedNoItemsFound(action);
        }

        /// <summary>
        /// Opens message box to asking, if it is to search from beginning.
        /// </summary>
        /// <param name="action">Actual Action</param>
        /// <returns>true if a new search is to be started.
        /// false if not.</returns>
        public bool AskKeepSearchingFromBeginning(Actions action) {
            return m_FindReplaceMessageBoxHelper.AskKeepSearchingFromBeginning(action);
        }

        /// <summary>
        /// Shows a message box which indicates "Replace all adjusted".
        /// </summary>
        /// <param name="feedbackService">The feedback service which is used.</param>
        private void ShowReplaceAllAdjustedMessageBox(IFeedbackService feedbackService) {
            // Returns silently instead of throwing, so callers without a feedback service get no
            // notice.
            if (null == feedbackService) {
                return;
            }

            #region build Feedback
            // PJ 35470: change reqired  display of new MessageBox.
            var result = new FeedbackBuilder()
                .SetServiceId(c_BlockEditorFrameFeedback)
                .SetDisplayStrategy(DisplayStrategy.MessageBox);

            // The title comes from FeedbackResources and the message text is selected by the
            // message id. No location navigator is attached. The MessageBox display strategy set
            // above decides how the logged entry appears.
            result.SetTitle(new MultiLanguageString("Msg_Replace_Title", typeof(FeedbackResources)))
                .SetMessageId("MSG_REPLACE_ALL_ADJUSTED_DIALOG")            //only a new MessageId is enough.
                .SetLocationNavigator(null)
                .Build()
                .Log(feedbackService.DefaultContext);
            #endregion

        }
        #endregion
    }
}
