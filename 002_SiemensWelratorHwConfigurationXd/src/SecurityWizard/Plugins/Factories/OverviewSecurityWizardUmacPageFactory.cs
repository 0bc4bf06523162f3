/*
 * Builds the overview page for the UMAC DLC list. It gathers the master-secret encryption and OMS
 * communication mode adapters, taken from view models created on the PLC's common submodule, into
 * one page view model together with a model-provider view model. It passes no anonymous-access
 * adapter.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  using System.ComponentModel.Composition;

  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;

  /// <summary>
  /// Creates the overview Security wizard wizard.
  /// </summary>
  internal class OverviewSecurityWizardUmacPageFactory : SecurityWizardFactoryBase
  {
    /// <inheritdoc/>
    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      // There is no null check on plc or on the submodule before they reach the view models.
      ICoreObject cpuCommon = SecurityWizardHelper.GetCommonSubModule(plc);
      IMasterSecretViewModel masterSecretViewModel = new MasterSecretViewModel(new MasterSecretPropertyAdapterFactory(cpuCommon, this.WorkingContext), cpuCommon);
      // Must run before AllowEncryptMasterSecretAdapter is read below.
      masterSecretViewModel.CreatePropertyAdapters();
      IModelProviderUmacViewModel modelProviderUmacViewModel = new ModelProviderUmacViewModel();
      IOmsCommunicationViewModel omsCommunicationViewModel = new OmsViewModelFactory(cpuCommon).GetOmsCommunicationViewModel();

      return new OverviewSecurityWizardUmacPage(new OverviewPluginUmacViewModel(
                                                                plc,
                                                                masterSecretViewModel.AllowEncryptMasterSecretAdapter,
                                                                omsCommunicationViewModel.OmsCommunicationModeAdapter,
                                                                modelProviderUmacViewModel));
    }
  }
}
