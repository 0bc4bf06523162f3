// Stand-in for the host framework: the standard supports of a browsable grid (browsing, columns,
// view data); a grid derives its own.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using System.Windows.Forms;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardSupportCreatorProvider : AbstractSupportCreatorProvider
    {
        public StandardSupportCreatorProvider(IGenericBrowser genericBrowser, IBrowsable rootObjectsParent, ViewDataStructure viewDataStructure)
        {
            GenericBrowser = genericBrowser;
            RootObjectsParent = rootObjectsParent;
            ViewDataStructure = viewDataStructure;
        }

        protected IGenericBrowser GenericBrowser { get; }

        /// <summary>The parent of the grid's root objects.</summary>
        protected IBrowsable RootObjectsParent { get; }

        /// <summary>Whether the grid shows its rows flat or as a hierarchy.</summary>
        protected ViewDataStructure ViewDataStructure { get; }


        protected virtual IBrowsingSupport OnCreateBrowsingSupport()
        {
            return default;
        }

        protected virtual IColumnSupport OnCreateColumnSupport()
        {
            return default;
        }

        protected virtual IInitializationSupport OnCreateInitializationSupport()
        {
            return default;
        }

        protected virtual ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            return default;
        }

        protected virtual IAutoFillSupport OnCreateAutoFillSupport()
        {
            return default;
        }

        protected virtual ISortingSupport OnCreateSortingSupport()
        {
            return default;
        }
    }
}
