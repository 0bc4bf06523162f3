// Stands in for the Syncfusion control library (no registry serves it): handles
// TreeViewAdv.NodeEditorValidateString and NodeEditorValidating.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TreeNodeAdvCancelableEditEventHandler(object sender, TreeNodeAdvCancelableEditEventArgs e);
}
