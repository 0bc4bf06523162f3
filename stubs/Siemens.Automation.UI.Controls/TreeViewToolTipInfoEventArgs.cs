// Stands in for the host framework's Siemens.Automation.UI.Controls event arguments of a tree node's tool tip request:
// the node and the part of it under the mouse; handlers set the text to show.
namespace Siemens.Automation.UI.Controls
{
    public class TreeViewToolTipInfoEventArgs : System.EventArgs
    {
        public TreeViewToolTipInfoEventArgs(TreeNode treeNode, TreeViewNodeArea nodeArea)
        {
            TreeNode = treeNode;
            NodeArea = nodeArea;
        }

        public TreeNode TreeNode { get; }

        public TreeViewNodeArea NodeArea { get; }

        public Siemens.Automation.Basics.MultiLanguageString ToolTipText { get; set; }
    }
}
