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

        /// <summary>The parent of the grid's root rows.</summary>
        public IBrowsable RootObjectsParent { get; }

        public StandardBrowsableProvider BrowsableProvider { get; }

        public ViewDataStructure ViewDataStructure { get; }
    }
}
