// Stand-in for the host framework: the generic browser DLC, loaded under GenericBrowserConstants.ServiceId. It
// keeps the name of the browser definition it was initialised with (the definitions themselves, views and
// columns, are the framework's and not here).
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.GenericBrowser
{
    [DlcServiceId(GenericBrowserConstants.ServiceId)]
    public sealed class GenericBrowserDlc : IGenericBrowser
    {
        /// <summary>The browser definition named at InitBrowser, or null.</summary>
        public string BrowserName { get; private set; }

        public void InitBrowser(string browserName)
        {
            BrowserName = browserName;
        }

        /// <summary>The views of the definitions are not here, so no object stands below another in them.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsable GetParent(Siemens.Automation.Basics.Browsing.IBrowsable browsable)
        {
            return null;
        }

        /// <summary>No object stands below another in the views either: an empty collection of the behavior asked for.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsableCollection GetChildren(Siemens.Automation.Basics.Browsing.IBrowsable parent, Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior collectionBehavior)
        {
            return new Siemens.Automation.Basics.Browsing.BrowsableCollection(collectionBehavior);
        }
    }
}
