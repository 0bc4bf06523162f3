using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Manages the lifetime of the editor in the context of the central editor registry.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry.IEditorRegistry"/>
    public sealed class EditorLifetimeManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditorLifetimeManager"/> class.
        /// </summary>
        /// <param name="editorRegistry">The editor registry.</param>
        /// <param name="editor">The editor.</param>
        public EditorLifetimeManager(IEditorRegistry editorRegistry, IEditor editor)
        {
            m_EditorRegistry = editorRegistry;
            m_Editor = editor;
        }

        /// <summary>
        /// Registers the editor with the editor registry and attaches it for the lifetime management.
        /// The editor will be automatically unregistered when it is closed.
        /// </summary>
        public void RegisterAndAttach()
        {
            m_EditorRegistry.RegisterEditor(m_Editor);
            // The registry keeps the editor until its main view frame closes. Without this
            // subscription the entry would never be removed.
            m_Editor.MainViewFrame.Closed += MainViewFrameClosed;
        }

        private void MainViewFrameClosed(object sender, EventArgs e)
        {
            // The handler unsubscribes itself so that a repeated Closed event cannot unregister
            // the editor twice.
            m_Editor.MainViewFrame.Closed -= MainViewFrameClosed;
            m_EditorRegistry.UnregisterEditor(m_Editor);
        }

        private readonly IEditorRegistry m_EditorRegistry;
        private readonly IEditor m_Editor;
    }
}
