// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.NodeEditorValidateString and NodeEditorValidating: the label typed so far. Cancel
// refuses it; with ContinueEditing the editor stays open.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvCancelableEditEventArgs : CancelEventArgs
    {
        public TreeNodeAdvCancelableEditEventArgs(TreeNodeAdv node, string label)
        {
            Node = node;
            Label = label;
        }

        public TreeNodeAdv Node { get; }

        public string Label { get; }

        public bool ContinueEditing { get; set; }
    }
}
