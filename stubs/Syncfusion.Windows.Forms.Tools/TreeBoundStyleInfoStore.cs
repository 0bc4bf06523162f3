// Stands in for the Syncfusion control library (no registry serves it): the values of the style
// bound to a TreeViewAdv.
using Syncfusion.Styles;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeBoundStyleInfoStore : StyleInfoStore
    {
        public TreeBoundStyleInfoStore(TreeViewAdv treeView)
        {
        }
    }
}
