// Stands in for the host framework's Siemens.Automation.FrameApplication.GridView.BrowsableObjectView class
// BrowsableViewDataParams: what a grid of browsable objects shows - the collection and its columns.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.GridView.BrowsableObjectView
{
    public class BrowsableViewDataParams
    {
        public BrowsableViewDataParams(IBrowsableCollection collection, BrowsableColumn[] columns)
        {
            Collection = collection;
            Columns = columns ?? new BrowsableColumn[0];
        }

        /// <summary>The objects shown, one a row (may be null: an empty grid).</summary>
        public IBrowsableCollection Collection { get; }

        public BrowsableColumn[] Columns { get; }
    }
}
