/*
 * Builds the user management wizard page for a PLC. A UI adapter factory over the CPU common
 * submodule's config object feeds a view model, and the view and the wizard page share that one
 * view model. A PLC without that submodule yields null instead of a page, and a null PLC throws
 * ArgumentNullException.
 */
#region

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class UserManagementFactory : SecurityWizardFactoryBase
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

      var uiAdapterFactory = new UmcUIAdaptersFactory(cpuCommon.GetConfigObject());
      var userManagementViewModel = new UserManagementViewModel(uiAdapterFactory);
      var userManagmentView = new UserManagmentView(userManagementViewModel);
      var wizardPage = new UserManagementWizardPage(userManagementViewModel, userManagmentView);

      return wizardPage;
    }

    #endregion
  }
}
