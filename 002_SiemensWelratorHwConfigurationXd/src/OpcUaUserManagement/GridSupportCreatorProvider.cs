using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// Creates the supports of the user management grid: a flat grid of the user rows under the
    /// root, with the user management columns.
    /// </summary>
    internal class GridSupportCreatorProvider : StandardSupportCreatorProvider
    {
        private readonly UserBrowsable m_RootBrowsable;

        internal GridSupportCreatorProvider(IGenericBrowser genericBrowser, UserBrowsable rootBrowsable, IWorkingContext workingContext)
            : base(genericBrowser, rootBrowsable, ViewDataStructure.Tabular)
        {
            m_RootBrowsable = rootBrowsable;
            WorkingContext = workingContext;
        }

        /// <summary>The working context of the view that shows the grid.</summary>
        internal IWorkingContext WorkingContext { get; }

        /// <summary>The selection of the grid, set once the grid is created.</summary>
        internal ILocalSelectionProvider SelectionProvider { get; set; }

        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            var browsableProvider = new StandardBrowsableProvider(GenericBrowser, BrowsableCollectionBehavior.None);
            return new StandardBrowsingSupport(m_RootBrowsable, browsableProvider, ViewDataStructure.Tabular);
        }

        protected override IColumnSupport OnCreateColumnSupport()
        {
            return new UserManagementColumnSupport(m_RootBrowsable, GenericBrowser);
        }
    }
}
