using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry
{
    /// <summary>
    /// <p>
    /// The IEditorRegistry provides services for treating the running editor instances.
    /// </p>
    /// <p>
    /// During its lifetime, an editor is registered once and on disposing it has to be unregisterd. 
    /// </p>
    /// <p>
    /// The IEditorRegistry provides an EditorRegistered event, which occurs, when an editor is registered.
    /// In this case the sender parameter is the just registered editor instance.
    /// </p>
    /// <p>
    /// Another event is available: The EditorUnregistered event is invoked when an editor instance is unregistered, i.e.
    /// it is going out of service. In this case the sender parameter is the just unregistered editor instance.
    /// </p>
    /// </summary>
    public interface IEditorRegistry
    {
        /// <summary>
        /// Raised after RegisterEditor; the sender is the editor just registered.
        /// </summary>
        event EventHandler<EditorEventArgs> EditorRegistered;
        /// <summary>
        /// Raised when an editor goes out of service; the sender is the editor just unregistered.
        /// </summary>
        event EventHandler<EditorEventArgs> EditorUnregistered;
        /// <summary>
        /// Call once per editor lifetime; a second registration of the same editor breaks the
        /// once-only rule above.
        /// </summary>
        void RegisterEditor(IEditor editor);
        /// <summary>
        /// Must be called on disposing, or the registry keeps returning a disposed editor.
        /// </summary>
        void UnregisterEditor(IEditor editor);
        /// <summary>
        /// Looks up the open editor for a core object, used to reuse an editor instead of opening a
        /// second one.
        /// </summary>
        IEditor GetRegisteredEditor(ICoreObject coreObject);
        IEnumerable<IEditor> GetRegisteredEditors();
    }
}
