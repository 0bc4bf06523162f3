// Stands in for the Syncfusion control library (no registry serves it): handles an event about
// one node of a TreeViewAdv.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TreeNodeAdvEventHandler(object sender, TreeNodeAdvEventArgs e);
}
