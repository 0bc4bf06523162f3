/*
 * Asks the user, through the importer feedback dialog, how an import should treat names that are
 * already taken. It keeps the chosen behaviour so the importer can read it after
 * ResolveNameConflict returns true.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using System.Windows.Forms;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Diagnostics;
using Siemens.Welrator.Lang.IoSymbols.DOLExternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using MultilingualText = Siemens.Automation.Basics.MultilingualText;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Resolves name conflicts with a user dialog
    /// </summary>
    internal class NameConflictResolver : INameConflictResolver
    {
        private ExternalSourceImporterFeedback m_Feedback;

        private ImportBehaviour m_ImportBehaviour;

        public NameConflictResolver(IFeedbackContext feedbackContext)
        {
            // The feedback is built from the context here; the Feedback setter lets it be replaced
            // before the dialog is shown.
            Feedback = new ExternalSourceImporterFeedback(feedbackContext);
        }

        public ExternalSourceImporterFeedback Feedback
        {
            get 
            {
                return m_Feedback;
            }
            set 
            {
                m_Feedback = value;
            }
        }

        public ImportBehaviour ImportBehaviour
        {
            get { return m_ImportBehaviour; }
            set { m_ImportBehaviour = value; }
        }

        /// <summary>
        /// Resolves the ImportBehaviour of occupied names by FeedBack.Return == Yes/No (checkbox for replacement)
        /// </summary>
        /// <returns>false, if don't import should happen, true if resolved name conflict behaviour was Override or Rename</returns>
        public bool ResolveNameConflict()
        {
            // Only an OK result copies the dialog's ImportBehaviour; on cancel or any other result
            // the previous behaviour stays, and false makes the importer stop without importing
            // anything.
            DialogResult dialogResult = Feedback.ShowDialog();

            bool replace_isOK = (dialogResult == DialogResult.OK);
            if (replace_isOK)
            {
                m_ImportBehaviour = Feedback.ImportBehaviour;
            }

            return replace_isOK;
        }
    }
}
