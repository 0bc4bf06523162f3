/*
 * Turns a GenerateSourceException into feedback for the interactive user interface, then hands
 * back a CommandResult with return code Unknown. Depending on the error, it writes a warning or a
 * log entry to a feedback context, or shows a centred modal message. The feedback context is
 * looked up lazily and then cached. The first lookup tries the global feedback tool window and
 * falls back to the default context of the root working context's feedback service. Wording for
 * the two language-mismatch errors changes when the folder details view is the active view.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.OutputView;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class ErrorHandlerGUI : IGenerateSourceExceptionHandling
    {
        const string s_ViewIdOfDetailsView = "ViewID_Siemens.Automation.FrameApplication.Navigation.Device.FolderPortal.Details";
        const string s_UnauthorizedAccess = "UNAUTHORIZED_ACCESS";
        const string s_ValidateLengthOfBlock = "ValidateLengthOfBlock";
        const string s_GlobalFeedbackViewID = "Global_Feedback";

        private readonly IWorkingContext m_WorkingContext;
        private readonly IActiveView m_ActiveView;
        private IFeedbackContext m_FeedbackContext;
        private IFeedbackView m_FeedbackView;

        public ErrorHandlerGUI(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            m_WorkingContext = workingContext;
            // The active-view service is loaded once, in the constructor. IsDetailsTabActive later
            // reads the current view from it at the moment an error is handled.
            m_ActiveView = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IActiveView>(m_WorkingContext, "Siemens.Automation.FrameApplication.ActiveViewService");
        }

        /// <summary>
        /// Every branch returns the same result with return code Unknown, so callers cannot tell
        /// the errors apart by the result. The user-visible effect is only the feedback written as
        /// a side effect.
        /// </summary>
        public CommandResult HandleException(GenerateSourceException exception)
        {
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Unknown);

            switch (exception.ErrorID)
            {
                case ErrorID.ValidateLengthOfBlock:
                {
                    if (this.FeedbackContext != null)
                    {
                        // Logs a warning directly, with 128 passed as the only format argument of
                        // the ValidateLengthOfBlock text. Nothing is logged when no feedback
                        // context can be found.
                        var message = FeedbackContext.LogDirect(MessageClass.Warning, 4711, 1147,
                            new MultiLanguageString(s_ValidateLengthOfBlock, "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic", new object[] { 128 }),
                            null, false, null);
                        // A delayed message is shown only after it is flushed into the context.
                        // The null check skips this when LogDirect returned no message.
                        if(message != null)
                            message.FlushDelayed(FeedbackContext);
                    }
                    return commandResult;
                }
                case ErrorID.UNAUTHORIZED_ACCESS:
                {
                    // The single message parameter comes from exception.Data under the
                    // UNAUTHORIZED_ACCESS key and is cast to string. A value of any other type
                    // makes this cast throw.
                    this.FeedbackContext.Log("FeedbackBlocklogic", s_UnauthorizedAccess, DisplayStrategy.Default,
                        new MessageCellParameters((ILocationNavigator)null, new object[] { (string)exception.Data[ErrorID.UNAUTHORIZED_ACCESS] }));
                    return commandResult;
                }
                case ErrorID.LibraryUDT_Not_Allowed:
                {
                    this.ShowFeedbackLogMessageDialog("BL_LIBRARY_UDT_NOT_ALLOWED", "BL_NOT_ALLOWEDSELECTION_TITLE");
                    return commandResult;
                }
                case ErrorID.ProvidedBlocksWithDifferentLanguages:
                {
                    // Selections made in the details tab get their own message text. Any other
                    // active view, or no active view, gets the general text.
                    if (IsDetailsTabActive())
                        this.ShowFeedbackLogMessageDialog("BL_NOT_ALL_BRIVOBEX_OR_STL_FILES_DETAILS_TAB", "BL_NOT_ALLOWEDSELECTION_TITLE");
                    else
                        this.ShowFeedbackLogMessageDialog("BL_NOT_ALL_BRIVOBEX_OR_STL_FILES", "BL_NOT_ALLOWEDSELECTION_TITLE");
                    return commandResult;
                }
                case ErrorID.DependentBlocksWithDifferentLanguages:
                {
                    if (IsDetailsTabActive())
                        this.ShowFeedbackLogMessageDialog("BL_DEPENDENT_BLOCK_NOT_EXPORTABLE_DETAILSTAB", "BL_NOT_ALLOWEDSELECTION_TITLE");
                    else
                        this.ShowFeedbackLogMessageDialog("BL_DEPENDENT_BLOCK_NOT_EXPORTABLE", "BL_NOT_ALLOWEDSELECTION_TITLE");
                    return commandResult;
                }
                // System errors and any unlisted ErrorID produce no feedback at all.
                case ErrorID.System:
                    return commandResult;
                default:
                    {
                        return commandResult;
                    }
            }
        }

        /// <summary>
        /// Once m_FeedbackContext is non-null it is returned as it is on every later access. Until
        /// then, each access repeats the tool-window search, because m_FeedbackView stays null when
        /// the window is not found.
        /// </summary>
        private IFeedbackContext FeedbackContext
        {
            get
            {
                if (m_FeedbackContext == null)
                {
                    if (m_FeedbackView == null)
                    {
                        ToolWindowFinder toolWindowFinder = new ToolWindowFinder(m_WorkingContext);
                        m_FeedbackView = (IFeedbackView)toolWindowFinder.FindGlobalToolWindow(s_GlobalFeedbackViewID);
                    }

                    if (m_FeedbackView != null)
                    {
                        m_FeedbackContext = m_FeedbackView.FeedbackContext;
                    }

                    if (m_FeedbackContext == null)
                    {
                        IWorkingContext workingContextToUse;
                        // This walks up the parent chain to the outermost working context. For
                        // example, with a chain A→B→C where C has no parent, the service is loaded
                        // from C. A context without a parent uses itself.
                        if (m_WorkingContext.ParentWorkingContext == null)
                        {
                            workingContextToUse = m_WorkingContext;
                        }
                        else
                        {
                            workingContextToUse = m_WorkingContext.ParentWorkingContext;
                            while (workingContextToUse.ParentWorkingContext != null)
                            {
                                workingContextToUse = workingContextToUse.ParentWorkingContext;
                            }
                        }

                        IFeedbackService feedbackService = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IFeedbackService>(workingContextToUse, "Siemens.Automation.CommonServices.FeedbackService");
                        m_FeedbackContext = feedbackService.DefaultContext;
                    }
                }
                return m_FeedbackContext;
            }
        }

        private bool IsDetailsTabActive()
        {
            // The null-conditional chain returns false when the service, the active view or its
            // control is missing, instead of throwing.
            if (m_ActiveView?.ActiveView?.Control == null)
                return false;
            // The details view is recognised only by its control's AccessibleName matching the
            // fixed view ID.
            return s_ViewIdOfDetailsView == m_ActiveView.ActiveView.Control.AccessibleName;
        }

        /// <summary>
        /// Saves the context's current title, sets a temporary title when titleId is given, and
        /// logs the message as a centre-modal dialog. It then writes the saved title back, so later
        /// messages in this shared context keep their usual title.
        /// </summary>
        private void ShowFeedbackLogMessageDialog(string messageId, string titleId = null)
        {
            if (this.FeedbackContext != null)
            {
                MultiLanguageString titleMLS = this.FeedbackContext.TitleMultiLanguageString;
                if (titleId != null)
                    this.FeedbackContext.SetTitle(titleId, typeof(FeedbackBlocklogic));
                this.FeedbackContext.Log("FeedbackBlocklogic", messageId, DisplayStrategy.CenterModal, null);
                this.FeedbackContext.TitleMultiLanguageString = titleMLS;
            }
        }
    }
}
