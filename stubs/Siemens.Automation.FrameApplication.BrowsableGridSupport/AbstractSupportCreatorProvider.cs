// Stand-in for the host framework: creates the supports of a browsable grid; a grid derives its
// own and overrides the supports it brings.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractSupportCreatorProvider
    {
        protected virtual IColumnSupport OnCreateColumnSupport()
        {
            return default;
        }

        protected virtual IBrowsingSupport OnCreateBrowsingSupport()
        {
            return default;
        }

        protected virtual IInitializationSupport OnCreateInitializationSupport()
        {
            return default;
        }

        protected virtual IEmptyRowSupport OnCreateEmptyRowSupport()
        {
            return default;
        }

        protected virtual IContextMenuSupport OnCreateContextMenuSupport()
        {
            return default;
        }
    }
}
