/*
 * Builds the overview page for the S7-1200 DLC list. It gathers the master-secret encryption, OMS
 * communication mode and anonymous access control adapters into one page view model, together with
 * a model-provider view model.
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
  internal class OverviewSecurityWizardPageFactoryFor1200 : SecurityWizardFactoryBase
  {
    /// <inheritdoc/>
    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      // There is no null check on plc or on the submodule here; whatever GetCommonSubModule
      // returns goes straight into the view models.
      ICoreObject cpuCommon = SecurityWizardHelper.GetCommonSubModule(plc);
      IMasterSecretViewModel masterSecretViewModel = new MasterSecretViewModel(new MasterSecretPropertyAdapterFactory(cpuCommon, this.WorkingContext), cpuCommon);
      // Must run before AllowEncryptMasterSecretAdapter is read below.
      masterSecretViewModel.CreatePropertyAdapters();
      IModelProviderUmacViewModel modelProviderUmacViewModel = new ModelProviderUmacViewModel();
      IOmsCommunicationViewModel omsCommunicationViewModel = new OmsViewModelFactory(cpuCommon).GetOmsCommunicationViewModel();
      // This view model is built from the PLC's own config object, not from the common
      // submodule's.
      IAnonymousUserAuthenticationViewModel anonymousUserAuthenticationViewModel = new AnonymousUserAuthenticationViewModel(plc.GetConfigObject());

      return new OverviewSecurityWizardPage1200(new OverviewPluginViewModelFor1200(
                                                                plc,
                                                                masterSecretViewModel.AllowEncryptMasterSecretAdapter,
                                                                omsCommunicationViewModel.OmsCommunicationModeAdapter,
                                                                modelProviderUmacViewModel,
                                                                anonymousUserAuthenticationViewModel.EnableAnonymousAccessControlAdapter));
    }
  }
}
