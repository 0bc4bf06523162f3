#region

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  /// <summary>
  /// Builds the master secret page; returns null when the PLC has no CPU-common submodule.
  /// </summary>
  internal class MasterSecretSecurityWizardPageFactory : SecurityWizardFactoryBase
  {
    #region Methods

    /// <summary>
    /// Create an instance of a Master Secret wizard page.
    /// </summary>
    /// <param name="plc">The PLC core object.</param>
    /// <returns>The Master Secret wizard page, or null if the PLC has no CPU common submodule.</returns>
    /// <exception cref="System.ArgumentNullException">plc</exception>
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

      IMasterSecretViewModel viewModel = new MasterSecretViewModel(
        new MasterSecretPropertyAdapterFactory(cpuCommon,
          this.WorkingContext),
        cpuCommon);
      // The adapters must exist before the page binds to the view model.
      viewModel.CreatePropertyAdapters();

      return new MasterSecretSecurityWizardPage(viewModel);
    }

    #endregion
  }
}
