// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.AfterExpand and AfterCollapse.
using System;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeViewAdvNodeEventArgs : EventArgs
    {
        public TreeViewAdvNodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }
}
