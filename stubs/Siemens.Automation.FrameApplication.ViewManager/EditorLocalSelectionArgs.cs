// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewManager event data EditorLocalSelectionArgs, as
// the PLC languages name it: the selection inside an editor changed; the editor's local selection and the page frame of
// the editor it belongs to.
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication.ViewManager
{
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
