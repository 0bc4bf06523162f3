using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Closes opened editors to handle source imports and reopens them afterwards.
    /// </summary>
    [CLSCompliant(false)]
    internal class ReopenEditorWhenSourcesAreImported : EditorEventBase
    {
        #region private fields

        private readonly ISourceImportNotification m_SourceImportNotification;

        #endregion private fields

        #region ctor.

        /// <summary>
        /// Initializes a new instance of the <see cref="ReopenEditorWhenSourcesAreImported"/> class.
        /// </summary>
        /// <param name="sourceImportNotification">The source import notification event source.</param>
        public ReopenEditorWhenSourcesAreImported(ISourceImportNotification sourceImportNotification)
        {
            if (sourceImportNotification == null)
            {
                throw new ArgumentNullException("sourceImportNotification");
            }

            m_SourceImportNotification = sourceImportNotification;
        }

        #endregion ctor.

        #region protected methods

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            m_SourceImportNotification.Notify += new EventHandler<SourceImportNotificationEventArgs>(SourceImportNotification_Notify);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            m_SourceImportNotification.Notify -= new EventHandler<SourceImportNotificationEventArgs>(SourceImportNotification_Notify);
        }

        #endregion protected methods

        #region private methods

        /// <summary>
        /// Handle notifications about source import events in order
        /// to close and reopen editors after code updates.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.Compiler.SourceImportNotificationEventArgs" /> instance containing the event data.</param>
        private void SourceImportNotification_Notify(object sender, SourceImportNotificationEventArgs e)
        {
            // An import arrives as two notifications, one with Started and one with Finished; a
            // notification with neither flag set is ignored.
            if (e.Started)
            {
                // Get editors affected by the event
                Func<IEditor, bool> isSourceImportRelatedEditor = IsSourceImportRelatedEditor(e);

                // Get editors affected by the event
                IEditor[] affectedEditors = GetEditorsToClose(isSourceImportRelatedEditor);
                if (!affectedEditors.Any())
                {
                    // No session is stored here, so on Finished LoadAndRestoreSession finds
                    // nothing for this target.
                    return;
                }

                // Close editors, store their state and opened sub frames
                IEditorRestoreSession editorSessions = CloseEditors(affectedEditors);

                // Store it for later
                StoreSession(e.Target, editorSessions);
            }
            else if (e.Finished)
            {
                // Restore stored editor state and sub frames
                LoadAndRestoreSession(e.Target);
            }
        }

        /// <summary>
        /// Gets the 'IsSourceImportRelatedEditor' predicate.
        /// </summary>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.Compiler.SourceImportNotificationEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private Func<IEditor, bool> IsSourceImportRelatedEditor(SourceImportNotificationEventArgs e)
        {
            return (IEditor editor) =>
                   {
                       // The test is the same as for uploads: editors that handle code
                       // synchronization stay open, and only editors on the importing target
                       // close.
                       return !editor.Capabilities.HasAnyFlag(EditorCapabilities.CanHandleCodeSynchronization) &&
                              editor.CoreObject.GetTarget().Equals(e.Target);
                   };
        }

        #endregion private methods
    }
}
