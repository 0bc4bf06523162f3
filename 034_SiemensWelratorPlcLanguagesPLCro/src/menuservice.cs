/*
 * Implements only the IDlc lifecycle with no behavior of its own. Attach stores the working
 * context, which WorkingContext then exposes, and every other hook does nothing.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Core;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  internal class MenuService
     : IDlc
  {
    private Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

     #region IDlc Members

    public void Dispose()
    {
    }

    public Siemens.Automation.Basics.IWorkingContext WorkingContext
    {
      get { return m_WorkingContext; }
    }

    /// <summary>Keeps the working context it is attached to.</summary>
    public bool Attach(IWorkingContext workingContext)
    {
      m_WorkingContext = workingContext;
      return true;
    }

    public void PostAttach()
    {
    }

    /// <summary>
    /// Returns null, so no copy of this DLC is offered for another working context.
    /// </summary>
    public IDlc Clone(IWorkingContext workingContext)
    {
      return null;
    }

    public void PreDetach()
    {
    }

    /// <summary>
    /// The class holds nothing but the context, so unloading never needs a check for unsaved
    /// changes.
    /// </summary>
    public PreDetachResults CanUnload
    {
      get { return PreDetachResults.CanUnloadWithoutDirtyCheck; }
    }

    public void Detach()
    {
    }

      public string ClassName
      {
          get
          {
              // Reports the runtime type, so a derived class would return its own full name.
              return this.GetType().FullName;
          }
      }
      #endregion
  }
}
