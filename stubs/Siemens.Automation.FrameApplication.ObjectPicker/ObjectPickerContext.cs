// Stand-in for the host framework: the context an object picker is opened with (what it shows and
// its state); pickers derive their own.
using System;
using System.Collections.Specialized;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerContext : IObjectPickerContext
    {
        private string[] m_GenericBrowserListViewScopes = new string[0];
        private string[] m_ListViewScope = new string[0];

        public virtual object GetService(Type serviceType)
        {
            return default;
        }

        /// <summary>The name column the picker shows (a picker's own, or none: the standard one).</summary>
        protected INameColumnInfo NameColumnInfo { get; set; }

        public bool EnableShowProperties { get; set; }

        public IWorkingContext WorkingContext { get; set; }

        public IObjectPickerNewOption NewOptions { get; set; }

        public ObjectPickerTreeOption TreeOptions { get; set; }

        public IBrowsableCollection RootObjectCollection { get; set; }

        public StringDictionary NamedFilterValues { get; } = new StringDictionary();

        public IBrowsingFilter Filter { get; set; }

        public IBrowsingFilter ListFilter { get; set; }

        public IBrowsingSorter Sorter { get; set; }

        public BrowsingContext TreeBrowsingContext { get; set; }

        public IObjectPickerDeleteConnectionInfo DeleteConnectionInfo { get; set; }

        public IObjectPickerState ObjectPickerState { get; set; }

        public IBrowsable DefaultParent { get; set; }

        /// <summary>The scope keywords of the generic browser's list view (e.g. "RootBrowsable", "AllChilds").</summary>
        public void SetGenericBrowserListViewScopes(string[] scopes)
        {
            m_GenericBrowserListViewScopes = scopes ?? new string[0];
        }

        public string[] GetGenericBrowserListViewScopes() => m_GenericBrowserListViewScopes;

        public string[] GetListViewScope() => m_ListViewScope;

        public void SetListViewScope(string[] value)
        {
            m_ListViewScope = value ?? new string[0];
        }

        /// <summary>The types of the leaves the picker may offer; none: any.</summary>
        public virtual string[] ConstrainLeafTypes() => new string[0];

        /// <summary>The types the picker may offer; none: any.</summary>
        public virtual string[] ConstrainTypes() => new string[0];
    }
}
