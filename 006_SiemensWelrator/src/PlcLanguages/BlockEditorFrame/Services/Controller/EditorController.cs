/*
 * Closes open editors and reopens them later, reporting the affected editors to the user through
 * feedback. The constructor connects every supplied editor event to this controller, and Dispose
 * disconnects them again by passing null. GetOpenedEditors returns the editors held in the
 * registry. AnnounceEditors logs a feedback naming them unless the user suppressed it.
 * CloseEditors closes each given editor and records it in a new restore session. RestoreEditors
 * takes that session and delays its Restore until the current command has finished, so callers
 * hand the session from CloseEditors to RestoreEditors.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    #region Using statements

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;

    #endregion Using statements

    /// <summary>
    /// Closes and restores all editors
    /// for the programming device feature
    /// \internal
    /// </summary>
    internal sealed class EditorController : IEditorController, IDisposable
    {
        /// <summary>
        /// Registry of the editors currently open; GetOpenedEditors returns its contents directly.
        /// </summary>
        private readonly IEditorRegistry m_EditorRegistry;
        private readonly IEditorFeedbackLogger m_FeedbackLogger;
        private readonly IEditorRestorer m_Restorer;
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IFeedbackService m_FeedbackService;
        private readonly IEditorEvent[] m_EditorEvents;

        /// <summary>
        /// editorEvents is a params array, so a caller may pass none at all. Each event that is
        /// passed is linked to this controller.
        /// </summary>
        public EditorController(IEditorRegistry editorRegistry, IEditorFeedbackLogger feedbackLogger, IFeedbackService feedbackService, IEditorRestorer restorer, ICommandProcessor commandProcessor, params IEditorEvent[] editorEvents)
        {
            if (editorRegistry == null)
            {
                throw new ArgumentNullException(nameof(editorRegistry));
            }

            if (feedbackLogger == null)
            {
                throw new ArgumentNullException(nameof(feedbackLogger));
            }

            if (restorer == null)
            {
                throw new ArgumentNullException(nameof(restorer));
            }

            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (feedbackService == null)
            {
                throw new ArgumentNullException(nameof(feedbackService));
            }

            m_EditorRegistry = editorRegistry;
            m_FeedbackLogger = feedbackLogger;
            m_Restorer = restorer;
            m_CommandProcessor = commandProcessor;
            m_FeedbackService = feedbackService;

            // Kept so that Dispose detaches exactly the events attached here.
            m_EditorEvents = editorEvents;
            foreach (var editorEvent in m_EditorEvents)
            {
                editorEvent.SetController(this);
            }
        }

        /// <summary>
        /// Detaches this controller from the editor events.
        /// </summary>
        public void Dispose()
        {
            // Setting the controller to null undoes the constructor's SetController(this) for
            // every event.
            foreach (var editorEvent in m_EditorEvents)
            {
                editorEvent.SetController(null);
            }
        }

        /// <summary>
        /// Searches and returns opened editors in own Registry
        /// </summary>
        /// <seealso cref="Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Controller.IEditorController.GetOpenedEditors"/>
        IEnumerable<IEditor> IEditorController.GetOpenedEditors()
        {
            return m_EditorRegistry.GetRegisteredEditors();
        }

        /// <summary>
        /// Announces editors to user
        /// </summary>
        /// <seealso cref="Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Controller.IEditorController.AnnounceEditors"/>
        void IEditorController.AnnounceEditors(IEnumerable<IEditor> editorsToClose, FeedbackId feedbackId, MultiLanguageString msgBoxCaption, DisplayStrategy displayStrategy)
        {
            // When the user has chosen not to see this feedback again, nothing is logged for it.
            if (m_FeedbackService.GetDoNotShowAgainState(feedbackId))
            {
                return;
            }

            // The logger joins the captions of the editors whose main view frame is still open,
            // taking one editor per frame group, and passes them as the feedback argument.
            m_FeedbackLogger.Log(editorsToClose, msgBoxCaption, feedbackId, displayStrategy);
        }

        /// <summary>
        /// Closes given editors and adds them to ReopenSession. This can be restored later if necessary.
        /// </summary>
        /// <seealso cref="Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Controller.IEditorController.CloseEditors"/>
        IEditorRestoreSession IEditorController.CloseEditors(IEnumerable<IEditor> editorsToClose)
        {
            // Each call gets its own session, so every batch of closed editors is restored on its
            // own.
            IEditorRestoreSession editorsToRestore = m_Restorer.CreateSession();
            foreach (IEditor editor in editorsToClose)
            {
                ((IEditorViewFrameProvider)editor).Close();
                // Each editor is added after it has been closed. The session therefore holds the
                // editors closed by this call, in enumeration order, and an empty input gives an
                // empty session.
                editorsToRestore.Add(editor);
            }

            return editorsToRestore;
        }

        /// <summary>
        /// Restores given editors after current GUI user input has been finished as a command.
        /// </summary>
        /// <seealso cref="Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Controller.IEditorController.RestoreEditors"/>
        void IEditorController.RestoreEditors(IEditorRestoreSession session)
        {
            // Restore is passed as a delegate rather than called. The command processor runs it
            // once the current command has finished.
            DelayedCommandAction.ExecuteAfterCommand(m_CommandProcessor, session.Restore);
        }
    }
}
