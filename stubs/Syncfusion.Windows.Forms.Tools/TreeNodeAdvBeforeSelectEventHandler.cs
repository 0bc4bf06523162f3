// Stands in for the Syncfusion control library (no registry serves it): handles
// TreeViewAdv.BeforeSelect.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TreeNodeAdvBeforeSelectEventHandler(object sender, TreeViewAdvCancelableSelectionEventArgs e);
}
