// Stand-in for the host framework: Siemens.Automation.FrameApplication.BrowsableGridSupport class
// AbstractCustomViewDataSupport, the base of a grid's custom view data support: a derived support creates the view data
// from the grid's column and browsing supports.
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractCustomViewDataSupport : ICustomViewDataSupport
    {
        public IViewData Create(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
        {
            return OnCreate(columnSupport, browsingSupport);
        }

        protected abstract IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport);
    }
}
