/*
 * Builds the legacy access control page from a view model over the PLC's CPU common submodule and
 * returns null when no such submodule exists. Before the page is created, the working context is
 * handed to SecurityWizardHelper.
 */
#region

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class LegacyAccessControlSecurityWizardFactory : SecurityWizardFactoryBase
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

      SecurityWizardHelper.SetViewWorkingContext(this.WorkingContext);

      return new LegacyAccessWizardPage(new LegacyAccessControlViewModel(cpuCommon), this.GetWizardPosition(plc));
    }

    #endregion

    #region Helpers

    /// <summary>
    /// UMC mode support is tested first, so a PLC supporting both UMC mode and admin set-up gets 8,
    /// admin set-up alone gives 6, and neither gives 4.
    /// </summary>
    private uint GetWizardPosition(ICoreObject plc)
    {
      if (SecurityWizardHelper.IsUmcModeFeatureSupported(plc))
      {
        return 8;
      }

      if (SecurityWizardHelper.IsAdminSetUpFeatureSupported(plc))
      {
        return 6;
      }

      return 4;
    }

    #endregion
  }
}
