/*
 * Builds the wizard page for the connection to a UMC server. It finds the PLC's CPU common
 * submodule and creates a view model backed by an adapter factory over that submodule's config
 * object. It loads a user control factory through the DLC manager and passes the working context
 * and config object to the view as named arguments. One view model instance is shared by the view
 * and the wizard page. A PLC without a CPU common submodule yields null instead of a page.
 */
#region

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;
using NameObjectCollection = Siemens.Automation.Basics.NameObjectCollection;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class ConnectionServerFactory : SecurityWizardFactoryBase
  {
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

      var connectionServerViewModel = new ConnectionServerViewModel(new ConnectionServerUIAdapterFactory(cpuCommon.GetConfigObject()));
      // The as cast gives null rather than an exception if the loaded object does not implement
      // IUserControlFactory, and that result goes to the view unchecked.
      var umcServerConfigurationUserControlFactory = this.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.ModulesFramework.UI.ProtectionAndSecurity.UmcServerConfigurationUserControlFactory") as IUserControlFactory;
      NameObjectCollection arguments = new NameObjectCollection
                                       {
                                         { "WorkingContext", this.WorkingContext },
                                         { "ConfigObject", cpuCommon.GetConfigObject() }
                                       };

      var view = new ConnectionToUmcServerView(connectionServerViewModel, umcServerConfigurationUserControlFactory, arguments);

      var wizardPage = new ConnectionServerWizardPage(connectionServerViewModel, view);

      return wizardPage;
    }
  }
}
