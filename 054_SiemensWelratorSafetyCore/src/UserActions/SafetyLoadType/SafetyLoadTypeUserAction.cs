/*
 * Serves as the base for actions that register or unregister safety load types for a CPU. It
 * checks its arguments, keeps the CPU and the load type service, and offers a check of whether a
 * load type is among the CPU's download load types. Subclasses implement Do.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.UserActions.SafetyLoadType
{
  abstract class SafetyLoadTypeUserAction : IUserAction
  {
    private readonly ICompileLoadTypeService m_LoadTypeService;
    public abstract void Do();

    protected IFCpu FCpu { get; }
    
    protected ICompileLoadTypeService LoadtypeService
    {
      get { return m_LoadTypeService; }
    }

    protected ICoreObject CpuCore
    {
      get
      {
        return FCpu.ExtractEncapsulatedCoreObject();
      }
    }

    protected List<string> FailsafeLoadTypes { get; }

    /// <summary>
    /// Returns false when the service returns no list. The core object is extracted again on each
    /// call.
    /// </summary>
    protected bool IsFailsafeLoadTypeInLoadTypesList(string loadType)
    {
        var downloadLoadTypes = m_LoadTypeService.GetLoadTypes4Download(CpuCore);
        return downloadLoadTypes != null && downloadLoadTypes.Contains(loadType);
    }

    protected SafetyLoadTypeUserAction(IFCpu fCpu, ICompileLoadTypeService loadTypeService)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof(fCpu));
      }

      if (loadTypeService == null)
      {
        throw new ArgumentNullException(nameof(loadTypeService));
      }

      this.FCpu = fCpu;
      m_LoadTypeService = loadTypeService;
      // Both failsafe load type names are set here for every subclass.
      FailsafeLoadTypes = new List<string> { "FAILSAFEOBJECTS_HW", "FAILSAFEOBJECTS" };
    }
  }
}
