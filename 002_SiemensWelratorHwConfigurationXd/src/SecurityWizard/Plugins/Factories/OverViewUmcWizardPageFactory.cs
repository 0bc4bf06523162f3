/*
 * Builds the overview page used on the UMC path. The page's view model collects several adapters,
 * all created from the PLC's common submodule: master-secret encryption, protection of all PLC
 * configuration data, OMS communication mode and anonymous access control. These come from
 * separate view models that exist only to supply them, plus a model-provider view model.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  using System;
  using System.ComponentModel.Composition;

  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;
  using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;

  /// <summary>
  /// Creates the overview Security wizard.
  /// </summary>
  internal class OverViewUmcWizardPageFactory : SecurityWizardFactoryBase
  {
    /// <inheritdoc/>
    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      if (plc == null)
      {
        throw new ArgumentNullException("plc");
      }

      // A PLC without a common submodule yields no page, so the caller gets null rather than an
      // exception.
      ICoreObject cpuCommon = GetCpuCommonSubmodule(plc);

      if (cpuCommon == null)
      {
        return null;
      }
      IMasterSecretViewModel masterSecretViewModel = new MasterSecretViewModel(new MasterSecretPropertyAdapterFactory(cpuCommon, this.WorkingContext), cpuCommon);
      // Must run before the adapter properties are read below, which depend on the adapters it
      // creates.
      masterSecretViewModel.CreatePropertyAdapters();
      IModelProviderUmacViewModel modelProviderUmacViewModel = new ModelProviderUmacViewModel();
      IOmsCommunicationViewModel omsCommunicationViewModel = new OmsViewModelFactory(cpuCommon).GetOmsCommunicationViewModel();
      // Built from the common submodule's config object, the same source the anonymous
      // authentication page factory uses.
      IAnonymousUserAuthenticationViewModel anonymousUserAuthenticationViewModel = new AnonymousUserAuthenticationViewModel(cpuCommon.GetConfigObject());

      // Unlike the other overview factories, this one also passes the adapter for protecting all
      // PLC configuration data.
      return new OverViewUmcWizardPage(new OverViewUmcWizardPageViewModel(
                                                                plc,
                                                                masterSecretViewModel.AllowEncryptMasterSecretAdapter,
                                                                masterSecretViewModel.MasterSecretProtectAllPlcConfigData,
                                                                omsCommunicationViewModel.OmsCommunicationModeAdapter,
                                                                anonymousUserAuthenticationViewModel?.EnableAnonymousAccessControlAdapter,
                                                                modelProviderUmacViewModel));
    }
  }
}
