/*
 * Base for the security wizard page factories that stores the working context given to Attach and
 * offers a lookup of a PLC's CPU common submodule. Derived factories read WorkingContext in
 * CreateSecurityWizardPage, so Attach must run first, and it rejects a null context.
 */
#region

using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories
{
  internal abstract class SecurityWizardFactoryBase : ISecurityWizardPageFactory, IAttachable
    {
    #region Imports

    protected IWorkingContext WorkingContext;

    #endregion

    #region Interface impl.

    public abstract ISecurityWizardPage CreateSecurityWizardPage(ICoreObject plc);

    public bool Attach(IWorkingContext workingContext)
    {
      this.WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));

        return true;
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Walks the submodules in GetSubModulesSorted order and returns the first one whose subtype is
    /// flagged CpuCommon, or null when none is; callers then return no page.
    /// </summary>
    protected ICoreObject GetCpuCommonSubmodule(ICoreObject plc)
    {
      // Get the CPU-Common submodule
      foreach (ICoreObject subModule in plc.GetSubModulesSorted())
      {
        if (Subtype.Get(subModule).CpuCommon)
        {
          return subModule;
        }
      }

      return null;
    }

    #endregion

    public void PostAttach()
    {
    }
  }
}
