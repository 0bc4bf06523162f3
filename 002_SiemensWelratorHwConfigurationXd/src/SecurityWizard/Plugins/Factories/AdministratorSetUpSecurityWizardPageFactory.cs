/*
 * Builds the administrator set-up page of the security wizard for a PLC. A generic browser is
 * loaded through the working context's DLC manager, and a view model is created with a
 * select-or-add-user button adapter taken from an adapter provider. The view model's device user
 * account root browsable and the browser feed a support creator provider, from which a browsable
 * grid is built once the browser is initialised. The page receives all of these plus a position
 * chosen from the PLC's UMC mode support, and WorkingContext must already have been set by Attach.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.BrowsableGrid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class AdministratorSetUpSecurityWizardPageFactory : SecurityWizardFactoryBase
  {
    #region Methods

    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      // The explicit cast throws InvalidCastException if the loaded object does not implement
      // IGenericBrowser.
      IGenericBrowser genericBrowser = (IGenericBrowser)this.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");

      IAdminSetupPropertyAdapterProviderFactory adminSetupPropertyAdapterProviderFactory = new AdminSetupPropertyAdapterProviderFactory();

      ISelectOrAddUserButtonAdapterProvider selectOrAddUserButtonAdapterProvider = adminSetupPropertyAdapterProviderFactory.CreateSelectOrAddUserButtonAdapterProvider(plc, this.WorkingContext.DlcResolver);

      IAdministratorSetUpViewModel administratorSetUpViewModel = new AdministratorSetUpViewModel(plc, selectOrAddUserButtonAdapterProvider.SelectOrAddUserButtonAdapter);

      IDeviceFullAccessUserGridBrowsable deviceUserAccountRootBrowsable = administratorSetUpViewModel.DeviceUserAccountRootBrowsable;

      AbstractSupportCreatorProvider abstractSupportCreatorProvider = new AdminSupportCreatorProvider(genericBrowser, deviceUserAccountRootBrowsable);

      string browserDialog = "Siemens.Simatic.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls.DeviceUserAccountBrowser";
      // The browser is handed to the support creator provider above and initialised here with the
      // dialog identifier before the grid is created from that provider.
      genericBrowser.InitBrowser(browserDialog);

      var browsableGrid = BrowsableGridCreator.CreateGrid(
        this.WorkingContext,
        abstractSupportCreatorProvider,
        Supports.Test);

      return new View.AdministratorSetUpWizardPage(plc, this.WorkingContext, browsableGrid, deviceUserAccountRootBrowsable, administratorSetUpViewModel, (uint)this.GetPositionBasedOnPlc(plc));
    }

    /// <summary>
    /// Returns 4 when the UMC mode feature is not supported and 6 when it is; the caller casts the
    /// result to uint for the page.
    /// </summary>
    private int GetPositionBasedOnPlc(ICoreObject plc)
    {
      if (!SecurityWizardHelper.IsUmcModeFeatureSupported(plc))
      {
        return 4;
      }

      return 6;
    }

    #endregion
  }
}
