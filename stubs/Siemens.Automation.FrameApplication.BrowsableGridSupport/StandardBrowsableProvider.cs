// Stand-in for the host framework: provides the browsables a grid shows, from a generic browser.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using System;
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardBrowsableProvider
    {
        public StandardBrowsableProvider(IGenericBrowser genericBrowser, BrowsableCollectionBehavior collectionBehavior)
        {
            GenericBrowser = genericBrowser;
            CollectionBehavior = collectionBehavior;
        }

        protected IGenericBrowser GenericBrowser { get; }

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
