// Stand-in for the host framework: Siemens.Automation.FrameApplication.BrowsableGridSupport class AbstractBrowsingSupport,
// the base of a browsable grid's browsing support: a derived support gives the root objects, the structure of the view
// data and the browsable provider, and takes the sorter and filter the grid sets.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractBrowsingSupport : IBrowsingSupport
    {
        public IBrowsableCollection RootObjects
        {
            get { return OnRootObjects; }
        }

        public ViewDataStructure ViewDataStructure
        {
            get { return OnViewDataStructure; }
        }

        public IBrowsableProvider BrowsableProvider
        {
            get { return OnBrowsableProvider; }
        }

        public void SetSorter(IBrowsingSorter sorter)
        {
            OnSetSorter(sorter);
        }

        public void SetFilter(IBrowsingFilter filter)
        {
            OnSetFilter(filter);
        }

        protected abstract IBrowsableCollection OnRootObjects { get; }

        protected abstract ViewDataStructure OnViewDataStructure { get; }

        protected abstract IBrowsableProvider OnBrowsableProvider { get; }

        protected abstract void OnSetSorter(IBrowsingSorter sorter);

        protected abstract void OnSetFilter(IBrowsingFilter filter);
    }
}
