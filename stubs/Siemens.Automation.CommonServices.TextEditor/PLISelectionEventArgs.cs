// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor class PLISelectionEventArgs, the
// selection of a text view changed; it carries the selected range and whether anything is selected.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLISelectionEventArgs : System.EventArgs
    {
        public PLISelectionEventArgs(ChangeRange selectionRange, bool hasSelection)
        {
            SelectionRange = selectionRange;
            HasSelection = hasSelection;
        }

        public ChangeRange SelectionRange { get; }

        public bool HasSelection { get; }
    }
}
