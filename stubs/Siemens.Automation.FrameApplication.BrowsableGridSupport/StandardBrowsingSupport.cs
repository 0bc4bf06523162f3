// Stand-in for the host framework: the browsing support of a browsable grid; the grid's rows are the
// browsables below a root, as a browsable provider gives them, laid out in the given structure.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardBrowsingSupport : IBrowsingSupport
    {
        public StandardBrowsingSupport(IBrowsable rootObjectsParent, StandardBrowsableProvider browsableProvider, ViewDataStructure viewDataStructure)
        {
            RootObjectsParent = rootObjectsParent;
            BrowsableProvider = browsableProvider;
            ViewDataStructure = viewDataStructure;
        }

        /// <summary>A grid whose root rows are the given collection, their children given by the provider.</summary>
        public StandardBrowsingSupport(IBrowsableCollection rootObjects, ViewData.IBrowsableProvider browsableProvider, ViewDataStructure viewDataStructure)
        {
            RootObjects = rootObjects;
            RootBrowsableProvider = browsableProvider;
            ViewDataStructure = viewDataStructure;
        }

        /// <summary>The grid's root rows, where it was given them as a collection.</summary>
        public IBrowsableCollection RootObjects { get; }

        public ViewData.IBrowsableProvider RootBrowsableProvider { get; }

        /// <summary>The parent of the grid's root rows.</summary>
        public IBrowsable RootObjectsParent { get; }

        public StandardBrowsableProvider BrowsableProvider { get; }

        public ViewDataStructure ViewDataStructure { get; }
    }
}
