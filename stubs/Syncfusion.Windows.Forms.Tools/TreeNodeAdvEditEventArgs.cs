// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.NodeEditorValidated: the node and its new label.
using System;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvEditEventArgs : EventArgs
    {
        public TreeNodeAdvEditEventArgs(TreeNodeAdv node, string label)
        {
            Node = node;
            Label = label;
        }

        public TreeNodeAdv Node { get; }

        public string Label { get; }
    }
}
