// Stands in for the Syncfusion control library (no registry serves it): how many nodes of a
// TreeViewAdv can be selected: one, several of one parent, or any.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum TreeSelectionMode
    {
        Single,
        MultiSelectSameLevel,
        MultiSelectAll
    }
}
