using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.EditorPresentation;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.ResourceHandling;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Closes opened editors to handle uploaded codes and reopen them again when upload finished.
    /// </summary>
    [CLSCompliant(false)]
    internal class ReopenEditorWhenBlockIsUploaded : EditorEventBase
    {
        #region private fields

        /// <summary>
        /// Source of the upload Started and Finished notifications; it is set once in the
        /// constructor and is never null.
        /// </summary>
        private readonly Siemens.Welrator.PlcLanguages.Online.INotification m_OnlineNotification;

        #endregion private fields

        #region ctor.

        /// <summary>
        /// Initializes a new instance of the <see cref="ReopenEditorWhenBlockIsUploaded"/> class.
        /// </summary>
        /// <param name="onlineNotification">The online notification event source.</param>
        public ReopenEditorWhenBlockIsUploaded(Siemens.Welrator.PlcLanguages.Online.INotification onlineNotification)
        {
            if (onlineNotification == null)
            {
                throw new ArgumentNullException("onlineNotification");
            }

            m_OnlineNotification = onlineNotification;
        }

        #endregion ctor.

        #region protected methods

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            // Registration builds a new delegate over the same method, so the removal in
            // UnregisterEvents matches it by target and method.
            m_OnlineNotification.NotifyUpload += new EventHandler<NotificationEventArgs>(OnlineNotification_NotifyUpload);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            m_OnlineNotification.NotifyUpload -= new EventHandler<NotificationEventArgs>(OnlineNotification_NotifyUpload);
        }

        #endregion protected methods

        #region private methods

        /// <summary>
        /// Handle notifications about upload events in order
        /// to close and reopen editors after code updates.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.Online.NotificationEventArgs"/> instance containing the event data.</param>
        private void OnlineNotification_NotifyUpload(object sender, Siemens.Welrator.PlcLanguages.Online.NotificationEventArgs e)
        {
            // An upload arrives as two notifications, one with Started and one with Finished; a
            // notification with neither flag set is ignored.
            if (e.Started)
            {
                // Get editors affected by the event
                Func<IEditor, bool> isOnlineTargetRelatedEditor = IsOnlineTargetRelatedEditor(e);
                IEditor[] affectedEditors = GetEditorsToClose(isOnlineTargetRelatedEditor);
                // When nothing is affected, no session is stored for this target, so the later
                // Finished notification has nothing to restore for it.
                if (!affectedEditors.Any())
                {
                    return;
                }

                // Announce editors about the feedback
                AnnounceEditors(
                    affectedEditors,
                    BlockEditorFrameFeedback.MessageIdReopenEditorsAfterCodeSynchonization,
                    "Msg_ReopenEditorsAfterCodeSynchronization_Caption");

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
        /// Gets the 'IsOnlineTargetRelatedEditor' predicate.
        /// </summary>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.Online.NotificationEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private Func<IEditor, bool> IsOnlineTargetRelatedEditor(NotificationEventArgs e)
        {
            return (IEditor editor) =>
                   {
                       // Editors that flag CanHandleCodeSynchronization update themselves and stay
                       // open; only editors whose block belongs to the uploading target are
                       // closed.
                       return !editor.Capabilities.HasAnyFlag(EditorCapabilities.CanHandleCodeSynchronization) &&
                              editor.CoreObject.GetTarget().Equals(e.Target);
                   };
        }

        #endregion private methods
    }
}
