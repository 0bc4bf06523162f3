// Stands in for the host framework's Siemens.Automation.UI.Controls event arguments of a tree change that may be refused
// (e.g. removing nodes): the nodes concerned; setting Cancel refuses the change.
namespace Siemens.Automation.UI.Controls
{
    public class TreeViewCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly TreeNode[] m_Nodes;

        public TreeViewCancelEventArgs(params TreeNode[] nodes)
        {
            m_Nodes = nodes ?? new TreeNode[0];
        }

        public TreeNode[] AffectedNodes()
        {
            return m_Nodes;
        }
    }
}
