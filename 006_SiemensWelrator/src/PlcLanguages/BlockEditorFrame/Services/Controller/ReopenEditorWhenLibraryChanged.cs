using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Closes opened editors to handle code updates and reopen them after library updates.
    /// </summary>
    [CLSCompliant(false)]
    internal class ReopenEditorWhenLibraryChanged : EditorEventBase
    {
        #region private fields

        private readonly IMDDServiceFactoryInternal m_MDDServiceFactory;

        #endregion private fields

        #region ctor.

        /// <summary>
        /// Initializes a new instance of the <see cref="ReopenEditorWhenLibraryChanged"/> class.
        /// </summary>
        /// <param name="mddServiceFactory">The mdd service factory.</param>
        public ReopenEditorWhenLibraryChanged(IMDDServiceFactoryInternal mddServiceFactory)
        {
            if (mddServiceFactory == null)
            {
                throw new ArgumentNullException("mddServiceFactory");
            }

            m_MDDServiceFactory = mddServiceFactory;
        }

        #endregion ctor.

        #region protected methods

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            // OnLibElementDeletedEvent is raised before the change and closes the editors;
            // LibElementDeletedEvent is raised after it and reopens them. The two handlers pair
            // through the session stored per controller target.
            m_MDDServiceFactory.OnLibElementDeletedEvent += new EventHandler<LibElementDeletedArgs>(LibraryUpdating);
            m_MDDServiceFactory.LibElementDeletedEvent += new EventHandler<LibElementDeletedArgs>(LibraryUpdated);
            // The handler is a method group, so the removal in UnregisterEvents matches it as an
            // equal delegate.
            m_MDDServiceFactory.PLCExchangedEvent += PLCExchangedEvent;
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            m_MDDServiceFactory.OnLibElementDeletedEvent -= new EventHandler<LibElementDeletedArgs>(LibraryUpdating);
            m_MDDServiceFactory.LibElementDeletedEvent -= new EventHandler<LibElementDeletedArgs>(LibraryUpdated);
            m_MDDServiceFactory.PLCExchangedEvent -= PLCExchangedEvent;
        }

        #endregion protected methods

        #region private methods

        /// <summary>
        /// Handle notifications about library updating events in order
        /// to close and reopen editors after code updates.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.LibElementDeletedArgs"/> instance containing the event data.</param>
        private void LibraryUpdating(object sender, LibElementDeletedArgs e)
        {
            // Get editors affected by the event
            Func<IEditor, bool> isTargetRelatedEditor = IsTargetRelatedEditor(e.ControllerTarget);
            IEditor[] affectedEditors = GetEditorsToClose(isTargetRelatedEditor);
            if (!affectedEditors.Any())
            {
                return;
            }

            // Only if not in openness mode
            if (!e.ControllerTarget.GetWorkingContext().IsOpennessModeActive())
            {
                // Announce editors about the feedback
                AnnounceEditors(
                    affectedEditors,
                    BlockEditorFrameFeedback.MessageIdReopenEditorsAfterLibraryUpdate,
                    "Msg_ReopenEditorsAfterLibraryUpdate_Caption");
            }

            // Close editors, store their state and opened sub frames
            IEditorRestoreSession storedSessions = CloseEditors(affectedEditors);

            // Store it for later
            StoreSession(e.ControllerTarget, storedSessions);
        }

        /// <summary>
        /// Handle notifications about library element deleted events in order
        /// to close and reopen editors after library updates.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.LibElementDeletedArgs"/> instance containing the event data.</param>
        private void LibraryUpdated(object sender, LibElementDeletedArgs e)
        {
            // Restore stored editor state and sub frames
            LoadAndRestoreSession(e.ControllerTarget);
        }

        /// <summary>
        /// Notifies about during simulation occurring PLC mapping
        /// that should update the BL.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.PLCExchangedEventArgs"/> instance containing the event data.</param>
        private void PLCExchangedEvent(object sender, PLCExchangedEventArgs e)
        {
            // PLC exchanges that do not ask for an update of the block logic leave the editors
            // open.
            if (e.UpdateBL)
            {
                // Corresponding controller
                ICoreObject controllerTarget = e.ControllerTarget;

                // Get editors affected by the event
                Func<IEditor, bool> isTargetRelatedEditor = IsTargetRelatedEditor(controllerTarget);
                IEditor[] affectedEditors = GetEditorsToClose(isTargetRelatedEditor);
                if (!affectedEditors.Any())
                {
                    return;
                }

                // Announce editors about the feedback
                AnnounceEditors(
                    affectedEditors,
                    BlockEditorFrameFeedback.MessageIdReopenEditorsAfterLibraryUpdate,
                    "Msg_ReopenEditorsAfterLibraryUpdate_Caption");

                // Close editors, store their state and opened sub frames
                IEditorRestoreSession editorSessions = CloseEditors(affectedEditors);

                // Now we could directly restore it because we could use we own thread here
                RestoreSession(editorSessions);
            }
        }

        /// <summary>
        /// Determines whether [is target related editor] [the specified controller target].
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>
        ///   <c>true</c> if [is target related editor] [the specified controller target]; otherwise, <c>false</c>.
        /// </returns>
        private static Func<IEditor, bool> IsTargetRelatedEditor(ICoreObject controllerTarget)
        {
            return (IEditor editor) =>
                   {
                       // Editors that flag CanHandleLibraryUpdate stay open; only editors on the
                       // given controller target are closed.
                       return !editor.Capabilities.HasAnyFlag(EditorCapabilities.CanHandleLibraryUpdate) &&
                              editor.CoreObject.GetTarget().Equals(controllerTarget);
                   };
        }

        #endregion private methods
    }
}
