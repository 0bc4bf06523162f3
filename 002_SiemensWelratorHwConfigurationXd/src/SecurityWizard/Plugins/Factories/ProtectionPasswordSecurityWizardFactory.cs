/*
 * Builds the protection password wizard page for a PLC. The page's view model reads the CPU common
 * submodule's config object and takes its property adapters from a factory over that same
 * submodule. A PLC without that submodule yields null, and a null PLC throws
 * ArgumentNullException.
 */
#region

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class ProtectionPasswordSecurityWizardFactory : SecurityWizardFactoryBase
  {
    #region Methods

    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      if (plc == null)
      {
        throw new ArgumentNullException(nameof(plc));
      }

      var cpuCommon = this.GetCpuCommonSubmodule(plc);

      // In the case of an S7–300 or S7–400, return NULL.
      if (cpuCommon == null)
      {
        return null;
      }

      IProtectionPropertyAdapterFactory protectionPropertyAdapterFactory = new ProtectionPropertyAdapterFactory(cpuCommon);
      return new ProtectionPasswordWizardPage(new ProtectionPasswordViewModel(cpuCommon.GetConfigObject(), protectionPropertyAdapterFactory));
    }

    #endregion
  }
}
