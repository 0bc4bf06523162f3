/*
 * Supplies the channel-specific parts of the browsable grid by overriding the factory methods of
 * the standard support creator provider. The root parent browsable is passed to the base class and
 * also kept to feed both browsing and column support, so rows and columns come from the same
 * object. The controller goes only to the browsable provider, and the working context goes only to
 * autofill support. Each factory method builds a new instance every time it is called.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    internal class ChannelsOverviewGridSupportCreatorProvider : StandardSupportCreatorProvider
    {
        /// <summary>
        /// Root browsable whose children become the grid rows; it is also passed to the base
        /// constructor.
        /// </summary>
        private readonly IBrowsable m_RootObjectsParent;

        private readonly IChannelsOverviewController m_ChannelsOverviewController;

        private readonly IWorkingContext m_WorkingContext;

        #region internal properties
        internal GridSelectionProvider SelectionProvider { get; set; }
        #endregion

        internal ChannelsOverviewGridSupportCreatorProvider(IBrowsable rootObjectsParent,
                             Automation.CommonServices.IGenericBrowser genericBrowser,
                             ViewDataStructure viewDataStructure, IChannelsOverviewController ChannelsOverviewController, IWorkingContext workingContext)
            : base(genericBrowser, rootObjectsParent, viewDataStructure)
        {
            m_RootObjectsParent = rootObjectsParent;
            m_ChannelsOverviewController = ChannelsOverviewController;
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Create browsing support
        /// </summary>
        /// <returns> the created browsing support</returns>
        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            // Browsing always uses a tabular structure, whatever ViewDataStructure was passed to
            // the constructor. Rows are resolved through a provider that consults the controller.
            ChaneelsOverviewBrowsableProvider chaneelsOverviewBrowsableProvider = new ChaneelsOverviewBrowsableProvider(this.GenericBrowser, m_ChannelsOverviewController);
            return new StandardBrowsingSupport(this.m_RootObjectsParent, chaneelsOverviewBrowsableProvider, ViewDataStructure.Tabular);
        }

        /// <summary>
        /// Create column support
        /// </summary>
        /// <returns> the created column support</returns>
        protected override IColumnSupport OnCreateColumnSupport()
        {
            // Columns are derived from the same root parent and generic browser that browsing
            // uses.
            return new ChannelsOverviewColumnSupport(this.m_RootObjectsParent, this.GenericBrowser);
        }

        /// <summary>
        /// Create intialization support
        /// </summary>
        /// <returns> the created intialization support</returns>
        protected override IInitializationSupport OnCreateInitializationSupport()
        {
            return new ChannelsOverviewIntializationSupport();
        }

        /// <summary>
        /// Create custom view data support.
        /// </summary>
        /// <returns>The custom view data support.</returns>
        protected override ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            // Replaces the standard view data so that cells are described by the channels overview
            // factories, one per column.
            return new ChannelsOverviewCustomViewDataSupport();
        }

        /// <summary>
        /// Create auto fill support
        /// </summary>
        /// <returns> the created auto fill support</returns>
        protected override IAutoFillSupport OnCreateAutoFillSupport()
        {
            // Autofill needs the working context that was handed in at construction.
            return new ChannelsOverviewAutoFillSupport(m_WorkingContext);
        }

        /// <summary>
        /// Create sorting support
        /// </summary>
        /// <returns> the created sorting support</returns>
        protected override ISortingSupport OnCreateSortingSupport()
        {
            // Sorting uses the standard behaviour, with no channel-specific ordering.
            return new StandardSortingSupport();
        }
    }
}
