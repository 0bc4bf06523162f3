/*
 * Asks the user, through the feedback service, how to resolve a name clash with an existing
 * external source, and keeps the answer. ShowDialog seeds a control-data object with the current
 * behaviour and wraps it in a message cell that hosts the conflict control. It then logs a
 * confirmation message on the feedback context. Unless the user cancels, it copies the chosen
 * behaviour back into ImportBehaviour. The choice persists on the instance, so a second dialog
 * starts from the previous answer.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class ExternalSourceImporterFeedback
    {
        // texts of resource file
        private const string s_OverwriteExternalSourceTitle = "BL_OverwriteExternalSourceTitle";
        private const string s_ExternalSourceNameConflict = "BL_EXTERNAL_SOURCE_NAME_CONFLICT";

        private IFeedbackContext m_FeedbackContext;
        private ImportBehaviour m_ImportBehaviour;

        internal IFeedbackContext FeedbackContext
        {
            get
            {
                return m_FeedbackContext;
            }
            set
            {
                m_FeedbackContext = value;
            }
        }

        public ExternalSourceImporterFeedback(IFeedbackContext feedbackContext)
        {
            FeedbackContext = feedbackContext;

            // Rename is the starting choice: the first dialog shows it preselected, and
            // ImportBehaviour reports it until a dialog has been confirmed.
            m_ImportBehaviour = ImportBehaviour.Rename;
        }

        public ImportBehaviour ImportBehaviour
        {
            get
            {
                return m_ImportBehaviour;
            }
        }

        public DialogResult ShowDialog()
        {
            // The hosted control edits this object directly, so its value after Log returns is the
            // user's selection.
            var controlData = new ExternalSourceNameConflictControlData()
            {
                ImportBehaviour = this.m_ImportBehaviour
            };

            MessageCellUI dataContainer = new FeedbackMessageCell(controlData);


            FeedbackContext.TitleMultiLanguageString = new MultiLanguageString(s_OverwriteExternalSourceTitle,
                "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic");

            var messageCell = FeedbackContext.Log("FeedbackBlocklogic", s_ExternalSourceNameConflict,
                Automation.CommonServices.DisplayStrategy.WithConfirmationOk, new MessageCellParameters(null, null, true, dataContainer));

            // Any confirmation result other than Cancel is treated as OK.
            if (messageCell.ConfirmationResult == ConfirmationResult.Cancel)
            {
                return DialogResult.Cancel;
            }

            // The selection is adopted only on confirmation, so a cancelled dialog leaves the
            // previous behaviour in place.
            m_ImportBehaviour = controlData.ImportBehaviour;

            return DialogResult.OK;
        }

    }
}
