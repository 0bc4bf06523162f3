// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.BeforeExpand and BeforeCollapse; setting Cancel stops the change.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeViewAdvCancelableNodeEventArgs : CancelEventArgs
    {
        public TreeViewAdvCancelableNodeEventArgs(TreeNodeAdv node, bool cancel)
            : base(cancel)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }
}
