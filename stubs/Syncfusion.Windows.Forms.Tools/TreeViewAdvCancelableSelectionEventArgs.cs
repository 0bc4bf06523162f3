// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.BeforeSelect: the nodes that will be selected; setting Cancel keeps the selection.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeViewAdvCancelableSelectionEventArgs : CancelEventArgs
    {
        public TreeViewAdvCancelableSelectionEventArgs(SelectedNodesCollection selectedNodes, TreeViewAdvAction action, bool cancel)
            : base(cancel)
        {
            SelectedNodes = selectedNodes;
            Action = action;
        }

        public SelectedNodesCollection SelectedNodes { get; }

        public TreeViewAdvAction Action { get; }
    }
}
