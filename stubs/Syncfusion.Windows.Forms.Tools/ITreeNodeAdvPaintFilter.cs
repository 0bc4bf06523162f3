// Stands in for the Syncfusion control library (no registry serves it): a filter that sees a
// TreeViewAdv's node painting before its owner-draw events; returning true hides a paint from them.
namespace Syncfusion.Windows.Forms.Tools
{
    public interface ITreeNodeAdvPaintFilter
    {
        bool OnBeforeNodePaint(TreeNodeAdvPaintEventArgs e);

        void OnAfterNodePaint(TreeNodeAdvPaintEventArgs e);

        bool OnNodeBackgroundPaint(TreeNodeAdvPaintBackgroundEventArgs e);
    }
}
