// Stands in for the host framework's Siemens.Automation.UI.Controls class TreeNodeCollection: the child nodes of the
// framework's tree view or node (here the Windows Forms collection the stand-in tree holds, enumerated as given).
namespace Siemens.Automation.UI.Controls
{
    public class TreeNodeCollection : System.Collections.IEnumerable
    {
        private readonly System.Windows.Forms.TreeNodeCollection m_Nodes;

        public TreeNodeCollection(System.Windows.Forms.TreeNodeCollection nodes)
        {
            m_Nodes = nodes;
        }

        public static implicit operator TreeNodeCollection(System.Windows.Forms.TreeNodeCollection nodes)
        {
            return nodes == null ? null : new TreeNodeCollection(nodes);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_Nodes.GetEnumerator();
        }
    }
}
