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
