using System;
using System.Linq;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Closes opened editors to handle undone codes and reopen them again when undone actions happened.
    /// </summary>
    [CLSCompliant(false)]
    internal class ReopenEditorWhenCompileTimestampUndone : EditorEventBase
    {
        #region fields

        private readonly IUndoManager m_UndoManager;
        /// <summary>
        /// Holds the editors closed by an undo until the next Executed event reopens them; it is
        /// null while nothing is pending.
        /// </summary>
        private IEditorRestoreSession m_ActiveSession;

        #endregion fields

        #region ctor.

        /// <summary>
        /// Initializes a new instance of the <see cref="ReopenEditorWhenCompileTimestampUndone"/> class.
        /// </summary>
        /// <param name="undoManager">The command processor event source.</param>
        public ReopenEditorWhenCompileTimestampUndone(IUndoManager undoManager)
        {
            if (undoManager == null)
            {
                throw new ArgumentNullException("undoManager");
            }

            m_UndoManager = undoManager;
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            // DataChangesExecuted closes the affected editors and Executed reopens them, so both
            // handlers must be registered together.
            m_UndoManager.DataChangesExecuted += new Siemens.Automation.CommonServices.Undo.UndoEventHandler(UndoManager_DataChangesExecuted);
            m_UndoManager.Executed += new Siemens.Automation.CommonServices.Undo.UndoEventHandler(UndoManager_Executed);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            m_UndoManager.DataChangesExecuted -= new Siemens.Automation.CommonServices.Undo.UndoEventHandler(UndoManager_DataChangesExecuted);
            m_UndoManager.Executed -= new Siemens.Automation.CommonServices.Undo.UndoEventHandler(UndoManager_Executed);
        }

        /// <summary>
        /// Handles the DataChangesExecuted event of the UndoManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Siemens.Automation.CommonServices.Undo.UndoEventArgs"/> instance containing the event data.</param>
        private void UndoManager_DataChangesExecuted(object sender, Siemens.Automation.CommonServices.Undo.UndoEventArgs e)
        {
            // Only undo can take back a compile timestamp, so redo and other operations leave the
            // editors open.
            if (e.Operation != UndoAction.Undo)
            {
                return;
            }

            // Get editors affected by the event
            IEditor[] affectedEditors = GetEditorsToClose(IsCompileTimestampRelatedEditor);
            if (!affectedEditors.Any())
            {
                return;
            }

            // Announce editors about the feed back
            AnnounceEditors(
                affectedEditors,
                BlockEditorFrameFeedback.MessageIdReopenEditorsAfterCompileTimestampUndone,
                "Msg_ReopenEditorsAfterCompileTimestampUndone_Caption");

            // Close editors, store their state and opened sub frames
            m_ActiveSession = CloseEditors(affectedEditors);
        }

        /// <summary>
        /// Handles the Executed event of the UndoManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Siemens.Automation.CommonServices.Undo.UndoEventArgs"/> instance containing the event data.</param>
        private void UndoManager_Executed(object sender, Siemens.Automation.CommonServices.Undo.UndoEventArgs e)
        {
            // .. here is the name of Executed not really correct
            // we are using this event because we could not
            // find a better one

            if (m_ActiveSession == null)
            {
                // Executed fires for every command, so most calls find no pending session and
                // return at once.
                return;
            }

            // Restore editors, their stored state and opened sub frames
            IEditorRestoreSession editorSessions = m_ActiveSession;
            // The field is cleared before restoring, so an Executed event raised during the
            // restore cannot restore the same session a second time.
            m_ActiveSession = null;
            RestoreSession(editorSessions);
        }

        /// <summary>
        /// Determines whether [is compile timestamp related editor] [the specified editor].
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <returns>
        ///   <c>true</c> if [is compile timestamp related editor] [the specified editor]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCompileTimestampRelatedEditor(IEditor editor)
        {
            // The editor reports this flag itself; this class never sets or resets it.
            return editor.CompileTimestampUndone;
        }

        #endregion fields
    }
}
