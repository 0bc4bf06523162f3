// Stands in for the Syncfusion control library (no registry serves it): the data of an event
// about one node of a TreeViewAdv (such as AfterCheck).
using System;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvEventArgs : EventArgs
    {
        public TreeNodeAdvEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }
}
