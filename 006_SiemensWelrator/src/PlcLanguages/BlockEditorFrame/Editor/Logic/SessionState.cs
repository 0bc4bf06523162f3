using System.Collections;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// What an editor keeps of its view for a session save or an undo/redo step: the states of its networks (by
    /// network number), the component that has the focus and that component's own state.
    /// </summary>
    public class SessionState
    {
        public SessionState(IDictionary networkStates, PaletteComponent focusedComponent, object componentUndoState)
        {
            NetworkStates = networkStates;
            FocusedComponent = focusedComponent;
            ComponentUndoState = componentUndoState;
        }

        public IDictionary NetworkStates { get; }

        public PaletteComponent FocusedComponent { get; }

        public object ComponentUndoState { get; }
    }
}
