// Stand-in for the host framework: the generic browser DLC, loaded under GenericBrowserConstants.ServiceId. It
// keeps the name of the browser definition it was initialised with (the definitions themselves, views and
// columns, are the framework's and not here). A DLC of the context it is loaded in, as the callers that load it as a DLC
// need.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.GenericBrowser
{
    [DlcServiceId(GenericBrowserConstants.ServiceId)]
    public sealed class GenericBrowserDlc : IGenericBrowser, IDlc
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

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext) => null;
    }
}
