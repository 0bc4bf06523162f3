// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.IObjectPickerContext:
// what an object picker shows (its root objects, filters, sorter and scopes) and how (tree, new, delete options).
using System.Collections.Specialized;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPickerContext
    {
        bool EnableShowProperties { get; }
        IWorkingContext WorkingContext { get; }
        IObjectPickerNewOption NewOptions { get; }
        ObjectPickerTreeOption TreeOptions { get; }
        IBrowsableCollection RootObjectCollection { get; }
        StringDictionary NamedFilterValues { get; }
        IBrowsingFilter Filter { get; }
        IBrowsingFilter ListFilter { get; }
        IBrowsingSorter Sorter { get; }
        BrowsingContext TreeBrowsingContext { get; }
        IObjectPickerDeleteConnectionInfo DeleteConnectionInfo { get; }
        IObjectPickerState ObjectPickerState { get; }
        IBrowsable DefaultParent { get; }
        string[] GetGenericBrowserListViewScopes();
        string[] GetListViewScope();
        void SetListViewScope(string[] value);
        string[] ConstrainLeafTypes();
        string[] ConstrainTypes();
    }
}
