// Stands in for the host framework's Siemens.Automation.UI.Controls event arguments of a tree node label edit: the nodes
// edited; setting Cancel refuses the edit.
namespace Siemens.Automation.UI.Controls
{
    public class NodeEditEventArgs : System.ComponentModel.CancelEventArgs
    {
        private readonly TreeNode[] m_Nodes;

        public NodeEditEventArgs(params TreeNode[] nodes)
        {
            m_Nodes = nodes ?? new TreeNode[0];
        }

        public TreeNode[] AffectedNodes()
        {
            return m_Nodes;
        }
    }
}
