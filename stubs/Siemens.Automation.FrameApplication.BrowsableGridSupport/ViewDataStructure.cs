// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport enum ViewDataStructure, as the callers name it:
// how a browsable grid lays out its rows.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public enum ViewDataStructure
    {
        Standard,
        Tabular,
        Tree,
        Hierarchical,
        HierarchicalGrid,
        HorizontalHierarchy,
        hierarchy
    }
}
