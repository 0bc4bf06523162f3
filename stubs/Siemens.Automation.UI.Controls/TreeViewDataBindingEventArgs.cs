// Stands in for the host framework's Siemens.Automation.UI.Controls event arguments in which a tree asks for the property
// adapters of a node (by property name) to bind its label to.
namespace Siemens.Automation.UI.Controls
{
    public class TreeViewDataBindingEventArgs : System.EventArgs
    {
        public TreeViewDataBindingEventArgs(TreeNode treeNode)
        {
            TreeNode = treeNode;
        }

        public TreeNode TreeNode { get; }

        public System.Collections.Generic.IDictionary<string, Siemens.Automation.Basics.DataBinding.IPropertyAdapter> PropertyAdapters { get; set; }
    }
}
