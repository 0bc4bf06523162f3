// Stands in for the Syncfusion control library (no registry serves it): the data of
// TreeViewAdv.BeforeEdit: the node and the text box that will edit its label; setting Cancel stops
// the edit.
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvBeforeEditEventArgs : CancelEventArgs
    {
        public TreeNodeAdvBeforeEditEventArgs(TreeNodeAdv node, TextBox textBox)
        {
            Node = node;
            TextBox = textBox;
        }

        public TreeNodeAdv Node { get; }

        public TextBox TextBox { get; }
    }
}
