// Stand-in for the host framework: provides the browsables a grid shows, from a generic browser.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using System;
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardBrowsableProvider : IBrowsableProvider
    {
        public StandardBrowsableProvider(IGenericBrowser genericBrowser, BrowsableCollectionBehavior collectionBehavior)
        {
            GenericBrowser = genericBrowser;
            CollectionBehavior = collectionBehavior;
        }

        /// <summary>A provider made from the browser's provider info (a generic browser, or none).</summary>
        public StandardBrowsableProvider(IBrowsableProviderInfo browsableProviderInfo, BrowsableCollectionBehavior collectionBehavior)
            : this(browsableProviderInfo as IGenericBrowser, collectionBehavior)
        {
        }

        protected IGenericBrowser GenericBrowser { get; }

        public IBrowsingFilter Filter { get; set; }

        public IBrowsingSorter Sorter { get; set; }

        public IBrowsableCollection GetChildren(IBrowsable parent) => OnGetChildren(parent);

        public bool HasChildren(IBrowsable parent) => OnHasChildren(parent);

        /// <summary>The parent as the generic browser gives it (none without a browser).</summary>
        public IBrowsable GetParent(IBrowsable child) => GenericBrowser?.GetParent(child);

        /// <summary>The property as named (this provider maps no names).</summary>
        public string GetRealPropertyName(IBrowsable browsable, string propertyName) => propertyName;

        /// <summary>How the collections of the browsables behave (e.g. live data).</summary>
        protected BrowsableCollectionBehavior CollectionBehavior { get; }


        protected virtual IBrowsableCollection OnGetChildren(IBrowsable parent)
        {
            return default;
        }

        protected virtual bool OnHasChildren(IBrowsable parent)
        {
            return default;
        }
    }
}
