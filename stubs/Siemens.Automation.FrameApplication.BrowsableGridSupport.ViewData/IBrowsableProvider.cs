// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData.IBrowsableProvider: the
// browsables of a grid (children, parent, filter, sorter). Every grid that implements it imports this namespace; the
// Openness mapper's provider of the same name stands in Siemens.Automation.Openness.Mapper.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData
{
    public interface IBrowsableProvider
    {
        IBrowsingFilter Filter { get; set; }
        IBrowsingSorter Sorter { get; set; }
        IBrowsableCollection GetChildren(IBrowsable parent);
        IBrowsable GetParent(IBrowsable child);
        string GetRealPropertyName(IBrowsable browsable, string propertyName);
        bool HasChildren(IBrowsable parent);
    }
}
