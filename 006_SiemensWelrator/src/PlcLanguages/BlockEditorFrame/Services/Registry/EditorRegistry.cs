/*
 * Tracks which editor is open for which core object in a two-way map, so an editor can be found
 * from its object and all registered editors can be listed. The interface methods validate their
 * arguments and then call private methods of the same name, which update both maps and raise
 * EditorRegistered or EditorUnregistered. The interface events forward to private events. A core
 * object can hold at most one editor at a time, because the map keyed by core object rejects a
 * duplicate key.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

    internal sealed class EditorRegistry : IEditorRegistry
    {

        /// <summary>
        /// Both maps hold the same pairs and change together; the editor-keyed map decides whether
        /// an editor counts as registered.
        /// </summary>
        private readonly Dictionary<ICoreObject, IEditor> m_CoreObjectsToEditors = new Dictionary<ICoreObject, IEditor>();
        private readonly Dictionary<IEditor, ICoreObject> m_EditorsToCoreObjects = new Dictionary<IEditor, ICoreObject>();

        /// <summary>
        /// The explicit interface events forward to the private events further down, which
        /// OnEditorRegistered and OnEditorUnregistered raise.
        /// </summary>
        event EventHandler<EditorEventArgs> IEditorRegistry.EditorRegistered
        {
            add
            {
                this.EditorRegistered += value;
            }
            remove
            {
                this.EditorRegistered -= value;
            }
        }

        event EventHandler<EditorEventArgs> IEditorRegistry.EditorUnregistered
        {
            add
            {
                this.EditorUnregistered += value;
            }
            remove
            {
                this.EditorUnregistered -= value;
            }
        }

        void IEditorRegistry.RegisterEditor(IEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            if (editor.CoreObject == null)
            {
                throw new ArgumentException("The specified editor does not provide its core object.", "editor");
            }

            // This looks recursive but calls the private RegisterEditor, because the explicit
            // interface member is not reachable through this without a cast. The checks above let
            // the private method read CoreObject without checking it again.
            this.RegisterEditor(editor);
        }

        void IEditorRegistry.UnregisterEditor(IEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            if (editor.CoreObject == null)
            {
                throw new ArgumentException("The specified editor does not provide its core object.", "editor");
            }
            // An unknown editor is rejected here, so the private UnregisterEditor runs only for
            // registered editors.
            if (!this.m_EditorsToCoreObjects.ContainsKey(editor))
            {
                throw new ArgumentException("The specified editor is not registered.", "editor");
            }

            this.UnregisterEditor(editor);
        }

        IEditor IEditorRegistry.GetRegisteredEditor(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            return this.GetRegisteredEditor(coreObject);
        }

        IEnumerable<IEditor> IEditorRegistry.GetRegisteredEditors()
        {
            return this.GetRegisteredEditors();
        }

        private event EventHandler<EditorEventArgs> EditorRegistered;

        private event EventHandler<EditorEventArgs> EditorUnregistered;

        /// <summary>
        /// The event is raised only when there are subscribers, and handlers see the maps already
        /// updated.
        /// </summary>
        private void OnEditorRegistered(EditorEventArgs e)
        {
            if (this.EditorRegistered != null)
            {
                this.EditorRegistered(this, e);
            }
        }

        private void OnEditorUnregistered(EditorEventArgs e)
        {
            if (this.EditorUnregistered != null)
            {
                this.EditorUnregistered(this, e);
            }
        }

        /// <summary>
        /// Returns null when no editor is registered for the object, because TryGetValue leaves the
        /// out value at its default.
        /// </summary>
        private IEditor GetRegisteredEditor(ICoreObject coreObject)
        {
            IEditor editor;

            this.m_CoreObjectsToEditors.TryGetValue(coreObject, out editor);

            return editor;
        }

        private void RegisterEditor(IEditor editor)
        {
            // Dictionary.Add throws ArgumentException when the core object already has an editor,
            // before anything is stored or raised; this is how a second editor for an open object
            // is refused.
            this.m_CoreObjectsToEditors.Add(editor.CoreObject, editor);
            this.m_EditorsToCoreObjects.Add(editor, editor.CoreObject);

            this.OnEditorRegistered(new EditorEventArgs(editor));
        }

        private void UnregisterEditor(IEditor editor)
        {
            // The editor's current CoreObject is the removal key, and the event fires only after
            // both maps are updated.
            this.m_CoreObjectsToEditors.Remove(editor.CoreObject);
            this.m_EditorsToCoreObjects.Remove(editor);

            this.OnEditorUnregistered(new EditorEventArgs(editor));
        }

        private IEnumerable<IEditor> GetRegisteredEditors()
        {
            // Returns the live key collection, not a copy: it reflects later changes, and
            // registering or unregistering while a caller enumerates it makes that enumeration
            // throw.
            return this.m_EditorsToCoreObjects.Keys;
        }
    }
}
