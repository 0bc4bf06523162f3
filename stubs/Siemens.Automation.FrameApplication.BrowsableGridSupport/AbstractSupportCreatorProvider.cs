// Stand-in for the host framework: Siemens.Automation.FrameApplication.BrowsableGridSupport class
// AbstractSupportCreatorProvider, the factory of a browsable grid's supports: a derived provider creates those its grid
// has; a support it does not create is null (the grid goes without it).
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractSupportCreatorProvider
    {
        public IInitializationSupport CreateInitializationSupport()
        {
            return OnCreateInitializationSupport();
        }

        public IBrowsingSupport CreateBrowsingSupport()
        {
            return OnCreateBrowsingSupport();
        }

        public IColumnSupport CreateColumnSupport()
        {
            return OnCreateColumnSupport();
        }

        public IContextMenuSupport CreateContextMenuSupport()
        {
            return OnCreateContextMenuSupport();
        }

        public IToolTipSupport CreateToolTipSupport()
        {
            return OnCreateToolTipSupport();
        }

        public ICustomViewDataSupport CreateCustomViewDataSupport()
        {
            return OnCreateCustomViewDataSupport();
        }

        protected virtual IInitializationSupport OnCreateInitializationSupport()
        {
            return null;
        }

        protected virtual IBrowsingSupport OnCreateBrowsingSupport()
        {
            return null;
        }

        protected virtual IColumnSupport OnCreateColumnSupport()
        {
            return null;
        }

        protected virtual IContextMenuSupport OnCreateContextMenuSupport()
        {
            return null;
        }

        protected virtual IToolTipSupport OnCreateToolTipSupport()
        {
            return null;
        }

        protected virtual ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            return null;
        }
    }
}
