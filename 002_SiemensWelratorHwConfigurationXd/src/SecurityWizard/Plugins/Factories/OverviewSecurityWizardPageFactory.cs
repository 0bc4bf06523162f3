/*
 * Builds the overview page of the security wizard by combining one adapter from each of three view
 * models created over the PLC's CPU common submodule. These are the master secret encryption
 * adapter, the OMS communication mode adapter and the protection password access level adapter.
 * Each view model is built here only to supply that single adapter to OverviewPluginViewModel.
 * Only the master secret adapter factory receives the working context. When the PLC has no CPU
 * common submodule, null is returned before any view model is created.
 */
#region

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class OverviewSecurityWizardPageFactory : SecurityWizardFactoryBase
  {
    #region Methods

    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      if (plc == null)
      {
        throw new ArgumentNullException(nameof(plc));
      }

      var cpuCommon = this.GetCpuCommonSubmodule(plc);

      // In the case of an S7–300 or S7–400, return NULL
      if (cpuCommon == null)
      {
        return null;
      }

      IMasterSecretViewModel masterSecretViewModel = new MasterSecretViewModel(
        new MasterSecretPropertyAdapterFactory(cpuCommon,
          this.WorkingContext),
        cpuCommon);
      // CreatePropertyAdapters runs before AllowEncryptMasterSecretAdapter is read below, in the
      // same order the master secret page factory uses before building its page.
      masterSecretViewModel.CreatePropertyAdapters();

      IProtectionPropertyAdapterFactory protectionPropertyAdapterFactory = new ProtectionPropertyAdapterFactory(cpuCommon);
      IProtectionPasswordViewModel protectionPasswordViewModel = new ProtectionPasswordViewModel(cpuCommon.GetConfigObject(), protectionPropertyAdapterFactory);

      IOmsViewModelFactory omsViewModelFactory = new OmsViewModelFactory(cpuCommon);
      IOmsCommunicationViewModel omsCommunicationViewModel = omsViewModelFactory.GetOmsCommunicationViewModel();

      var overviewPluginViewModel = new OverviewPluginViewModel(masterSecretViewModel.AllowEncryptMasterSecretAdapter,
        omsCommunicationViewModel.OmsCommunicationModeAdapter,
        protectionPasswordViewModel.AccessLevelAdapter);

      return new OverviewSecurityWizardPage(overviewPluginViewModel);
    }

    #endregion
  }
}
