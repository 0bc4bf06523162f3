// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.BeforeCheck; setting Cancel keeps the node's check state.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvBeforeCheckEventArgs : CancelEventArgs
    {
        public TreeNodeAdvBeforeCheckEventArgs(TreeNodeAdv node, bool newChecked)
        {
            Node = node;
            NewChecked = newChecked;
        }

        public TreeNodeAdv Node { get; }

        public bool NewChecked { get; }
    }
}
