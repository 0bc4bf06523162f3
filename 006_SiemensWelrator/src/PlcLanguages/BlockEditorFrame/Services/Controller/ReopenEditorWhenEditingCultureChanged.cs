using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Closes opened editors to handle editing culture changes and reopen them again when changes were executed.
    /// </summary>
    [CLSCompliant(false)]
    internal class ReopenEditorWhenEditingCultureChanged : EditorEventBase
    {
        #region fields

        private readonly ICultureManagerReadEvents m_ReadEvents;

        #endregion fields

        #region ctor.

        /// <summary>
        /// Initializes a new instance of the <see cref="ReopenEditorWhenEditingCultureChanged"/> class.
        /// </summary>
        /// <param name="readEvents">The read events.</param>
        public ReopenEditorWhenEditingCultureChanged(ICultureManagerReadEvents readEvents)
        {
            if (readEvents == null)
            {
                throw new ArgumentNullException("readEvents");
            }

            m_ReadEvents = readEvents;
        }

        #endregion ctor.

        #region protected methods

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            m_ReadEvents.EditingCultureChangedEvent += new System.EventHandler<EventArgs>(ReadEvents_EditingCultureChanged);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            m_ReadEvents.EditingCultureChangedEvent -= new System.EventHandler<EventArgs>(ReadEvents_EditingCultureChanged);
        }

        #endregion protected methods

        #region private methods

        /// <summary>
        /// Handles the event 'ReadEvents_EditingCultureChanged'.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ReadEvents_EditingCultureChanged(object sender, EventArgs e)
        {
            // Get editors affected by the event
            IEditor[] affectedEditors = GetEditorsToClose(IsEditingCultureRelatedEditors);
            // Editors that can follow a change of editing language are not closed, so the handler
            // returns when every open editor can.
            if (!affectedEditors.Any())
            {
                return;
            }

            // Announce editors about the feedback
            AnnounceEditors(
                affectedEditors,
                BlockEditorFrameFeedback.MessageIdReopenEditorsAfterEditingLanguageChanged,
                "Msg_ReopenEditorsAfterEditingLanguageChange_Caption");

            // Close editors, store their state and opened sub frames
            IEditorRestoreSession editorSessions = CloseEditors(affectedEditors);

            // Now we could directly restore it because we could use we own thread here
            RestoreSession(editorSessions);
        }

        /// <summary>
        /// Determines whether [is editing culture related editors] [the specified editor].
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <returns>
        ///   <c>true</c> if [is editing culture related editors] [the specified editor]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsEditingCultureRelatedEditors(IEditor editor)
        {
            // Every editor that lacks CanHandleEditingCultureChange is affected, whatever its
            // target.
            return !editor.Capabilities.HasAnyFlag(EditorCapabilities.CanHandleEditingCultureChange);
        }

        #endregion private methods
    }
}
