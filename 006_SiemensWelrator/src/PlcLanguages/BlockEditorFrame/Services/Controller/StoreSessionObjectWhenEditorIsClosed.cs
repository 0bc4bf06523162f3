using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.EditorPresentation;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.PLInfrastructure;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// Stores the session object of the editor when the editor is closed.
    /// </summary>
    [CLSCompliant(false)]
    internal class StoreSessionObjectWhenEditorIsClosed : BlockEditorEventBase
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="StoreSessionObjectWhenEditorIsClosed"/> class.
        /// </summary>
        /// <param name="editorRegistry">The editor registry.</param>
        public StoreSessionObjectWhenEditorIsClosed(IEditorRegistry editorRegistry) : 
            base(editorRegistry)
        {
        }

        #endregion ctor

        #region EditorEventBase

        /// <summary>
        /// Registers the editor events.
        /// </summary>
        /// <param name="editor">The editor.</param>
        protected override void RegisterEditorEvents(IEditor editor)
        {
            editor.MainViewFrameClosing += Editor_MainViewFrameClosing;
        }

        /// <summary>
        /// Unregisters the editor events.
        /// </summary>
        /// <param name="editor">The editor.</param>
        protected override void UnregisterEditorEvents(IEditor editor)
        {
            editor.MainViewFrameClosing -= Editor_MainViewFrameClosing;
        }

        #endregion EditorEventBase

        #region private methods

        /// <summary>
        /// Handles the closing event of the main view frame.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EditorEventArgs"/> instance containing the event data.</param>
        private void Editor_MainViewFrameClosing(object sender, EditorEventArgs e)
        {
            IEditor editor = e.Editor;
            // The editor unsubscribes as soon as it starts closing, so a later closing
            // notification from the same editor runs nothing here.
            UnregisterEditorEvents(editor);

            // Store the session object of the editor for later restoring of the editor.
            IEditorStateStore stateStore = editor.LanguageServiceContainer.GetLanguageService<IEditorStateStore>();
            // Editors whose language provides no IEditorStateStore close without saving their
            // state.
            if (stateStore != null)
            {
                stateStore.SaveEditorState(editor);
            }
        }

        #endregion private methods
    }
}
