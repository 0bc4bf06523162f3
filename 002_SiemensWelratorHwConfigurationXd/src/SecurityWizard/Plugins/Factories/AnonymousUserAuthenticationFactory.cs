/*
 * Builds the anonymous-user authentication page for a PLC. The page's view model comes from the
 * CPU's common submodule, and the page's position depends on whether the PLC supports UMC mode.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
    using System;
    using System.ComponentModel.Composition;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;

    /// <summary>
    /// Creates the anonymous user authentication page.
    /// </summary>
    internal class AnonymousUserAuthenticationFactory : SecurityWizardFactoryBase
    {
      #region SecurityWizard

      /// <inheritdoc/>
      public override ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc)
      {
        if (plc == null)
        {
          throw new ArgumentNullException("plc");
        }

        // Without a common submodule this factory yields no page instead of throwing.
        ICoreObject cpuCommon = this.GetCpuCommonSubmodule(plc);
        if (cpuCommon == null)
        {
          return null;
        }

        // The position is passed as uint, so the PLC's mode decides where the command target's
        // ordering puts this page.
        return new AuthenticationWizardPage(new AnonymousUserAuthenticationViewModel(cpuCommon.GetConfigObject()), plc, (uint)this.GetPositionBasedOnPlc(plc));
      }
      #endregion

      #region Private
      private int GetPositionBasedOnPlc(ICoreObject plc)
      {
        // 7 when UMC mode is supported, 5 otherwise.
        var position =  SecurityWizardHelper.IsUmcModeFeatureSupported(plc) ? 7 : 5;
        return position;
      }
      #endregion
    }
}
