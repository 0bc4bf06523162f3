/*
 * Creates the access protection page directly from the PLC. Unlike most sibling factories, it
 * neither looks up a CPU common submodule nor checks the PLC for null.
 */
#region

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal class PlcAccessProtectionPageFactory : SecurityWizardFactoryBase
  {
    #region Methods

    public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
    {
      return new AccessWizardPage(plc);
    }

    #endregion
  }
}
