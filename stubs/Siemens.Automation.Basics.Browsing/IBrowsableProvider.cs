// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsableProvider.
namespace Siemens.Automation.Basics.Browsing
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
