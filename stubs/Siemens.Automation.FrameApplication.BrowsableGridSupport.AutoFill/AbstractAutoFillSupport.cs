// Stand-in for the host framework: the auto fill of a browsable grid; a grid derives its own.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.AutoFill
{
    public abstract class AbstractAutoFillSupport : IAutoFillSupport
    {
        protected virtual void OnDoHorizontalAutoFill(AutoFillArea sourceArea, AutoFillArea targetArea, AutoFillDirection direction)
        {
        }

        protected virtual IEnumerable<IBrowsable> OnDoVerticalAutoFillOverwrite(AutoFillArea sourceArea, AutoFillArea targetArea, AutoFillDirection direction, int rowCountInMarginGrid)
        {
            return default;
        }

        protected virtual IEnumerable<IBrowsable> OnDoVerticalAutoFillInsert(AutoFillArea sourceArea, int rowCountToBeInserted, AutoFillDirection direction)
        {
            return default;
        }

        protected virtual bool OnIsVerticalAutoFillInsertAllowed(AutoFillArea sourceArea, int rowCountToBeInserted, AutoFillDirection direction)
        {
            return default;
        }
    }
}
