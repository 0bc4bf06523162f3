// Stands in for the host framework's Siemens.Automation.CommonServices.IGenericBrowserBrowsingExtension.
using Siemens.Automation.Basics.Browsing;
namespace Siemens.Automation.CommonServices
{
    public interface IGenericBrowserBrowsingExtension
    {
        IBrowsableCollection GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection);
        IBrowsableCollection GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior);
        bool SupportsMultiRelationQuery { get; }
    }
}
