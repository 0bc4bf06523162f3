// Stands in for the Syncfusion control library (no registry serves it): handles
// TreeViewAdv.NodeEditorValidated.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TreeNodeAdvEditEventHandler(object sender, TreeNodeAdvEditEventArgs e);
}
