using System;

using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SiVArc
{
    /// <summary>
    /// The selection inside an editor changed: the editor's local selection and the page frame of
    /// the editor it belongs to (raised by SiVArcSelectionListener).
    /// </summary>
    public class EditorLocalSelectionArgs : EventArgs
    {
        public EditorLocalSelectionArgs(ISelectionProvider selectionProvider, IEditorPageFrame editorPageFrame)
        {
            SelectionProvider = selectionProvider;
            EditorPageFrame = editorPageFrame;
        }

        public ISelectionProvider SelectionProvider { get; }

        public IEditorPageFrame EditorPageFrame { get; }
    }
}
