// Stand-in for the host framework: creates the supports of a browsable grid; a grid derives its
// own and overrides the supports it brings; a support it does not create is null (the grid goes without it).
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow;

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

        public ISortingSupport CreateSortingSupport()
        {
            return OnCreateSortingSupport();
        }

        protected virtual IColumnSupport OnCreateColumnSupport()
        {
            return null;
        }

        protected virtual IBrowsingSupport OnCreateBrowsingSupport()
        {
            return null;
        }

        protected virtual IInitializationSupport OnCreateInitializationSupport()
        {
            return null;
        }

        protected virtual IEmptyRowSupport OnCreateEmptyRowSupport()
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

        protected virtual ISortingSupport OnCreateSortingSupport()
        {
            return null;
        }

        public Siemens.Automation.Basics.Clipboard.IDragDropSupport CreateDragDropSupport()
        {
            return OnCreateDragDropSupport();
        }

        protected virtual Siemens.Automation.Basics.Clipboard.IDragDropSupport OnCreateDragDropSupport()
        {
            return null;
        }
    }
}
