/*
 * Supplies a browsable grid with the admin setup layout and with browsing that starts at a given
 * device user account root, both in hierarchy structure. The base class receives the same root and
 * structure, while this class keeps the root so it can build its own browsing support.
 */
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.BrowsableGrid
{
    internal class AdminSupportCreatorProvider : StandardSupportCreatorProvider
    {
        private IBrowsable m_DeviceUserAccountRootBrowsable;

        internal AdminSupportCreatorProvider(IGenericBrowser genericBrowser, IBrowsable deviceUserAccountRootBrowsable) : base(genericBrowser, deviceUserAccountRootBrowsable, ViewDataStructure.hierarchy)
        {
            m_DeviceUserAccountRootBrowsable = deviceUserAccountRootBrowsable;
        }       

        protected override IInitializationSupport OnCreateInitializationSupport()
        {
            return new GridSupport.AdminSetupInitializationSupport();
        }

        /// <summary>
        /// The browsable provider reads through the inherited GenericBrowser with the
        /// all-view-object collection behavior, and the browsing support starts from the stored
        /// root.
        /// </summary>
        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            var standardBrowsableProvider = new StandardBrowsableProvider(GenericBrowser, BrowsableCollectionBehavior.AllViewObjectCollectionBehavior);
            return new StandardBrowsingSupport(m_DeviceUserAccountRootBrowsable, standardBrowsableProvider, ViewDataStructure.hierarchy);
        }
    }
}
