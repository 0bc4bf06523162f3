using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>The events of an open editor.</summary>
    public interface IEditorEvents
    {
        /// <summary>Raised when the block the editor shows was deleted.</summary>
        event EventHandler<EditorEventArgs> BlockDeleted;
    }
}
