// Stand-in for the host framework: custom view data of a browsable grid; a grid derives its own.
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using System.Collections.Generic;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData
{
    public abstract class AbstractCustomViewDataSupport
    {
        protected virtual IViewData OnCreate(IColumnSupport columnSupport, IBrowsingSupport browsingSupport)
        {
            return default;
        }
    }
}
