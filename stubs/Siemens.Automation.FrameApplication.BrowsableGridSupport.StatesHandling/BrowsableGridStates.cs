// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling.BrowsableGridStates.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.StatesHandling
{
    [System.Flags]
    public enum BrowsableGridStates
    {
        None = 0, HeadersForAllClasses = 1, ColumnAttributes = 2, Grouping = 4, Sorting = 8, Filter = 16, HierarchyIndentions = 32, AtomicViewFilter = 64, ColumnExpansion = 128, ColumnWidth = 256
    }
}
