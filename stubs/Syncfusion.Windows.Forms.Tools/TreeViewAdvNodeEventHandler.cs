// Stands in for the Syncfusion control library (no registry serves it): handles
// TreeViewAdv.AfterExpand and AfterCollapse.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TreeViewAdvNodeEventHandler(object sender, TreeViewAdvNodeEventArgs e);
}
