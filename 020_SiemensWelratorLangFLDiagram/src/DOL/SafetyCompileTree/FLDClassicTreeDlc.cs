/*
 * Supplies FLDClassicTree with its collaborators for one compile unit, and gives compile units an
 * extension method that gets a classic tree through a loaded service provider. The parent block,
 * ident manager and block compiler are looked up on first access and kept in fields, while
 * IsPlusPLC is read through Parent each time. The ident manager is also reached through Parent, so
 * both depend on the compile unit having a parent block. Each GetNewFLDNetInstance call makes a
 * new net bound to the compile unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree
{
  using Siemens.Automation.Basics;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.CodeGenPlus.Util;
  using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  internal class FLDClassicTreeDependency : IFLDClassicTreeDependency
  {
    /// <summary>
    /// Checked for null in the constructor; the other three fields are filled lazily.
    /// </summary>
    private readonly ICompileUnit m_CompileUnit;
    private IBlock m_Parent;
    private IIdentManager m_IdentManager;
    private IIECPLBlockCompiler m_BlockCompiler;

    public FLDClassicTreeDependency(ICompileUnit compileUnit)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException(nameof(compileUnit));
      }

      m_CompileUnit = compileUnit;
    }

    private ICompileUnit CompileUnit
    {
      get
      {
        return m_CompileUnit;
      }
    }

    public ProgrammingLanguage CompileUnitLanguage
    {
      get { return CompileUnit.ProgrammingLanguage; }
    }

    public IBlock Parent
    {
      // Cached on first read; if the compile unit's Parent is null, the `??` makes the next access
      // read it again.
      get { return m_Parent ?? (m_Parent = CompileUnit.Parent); }
    }

    public IIdentManager IdentManager
    {
      get
      {
        // The cast throws if the parent's ident manager does not implement IIdentManager.
        return m_IdentManager ?? (m_IdentManager = (IIdentManager)Parent.IdentManager);
      }
    }

    public IIECPLBlockCompiler BlockCompiler
    {
      get
      {
        // The compile unit must implement ILanguageServiceProvider or the cast throws; a null
        // service is not cached, so it is requested again next time, and FLDClassicTree treats
        // null as failure.
        return m_BlockCompiler ?? (m_BlockCompiler = (IIECPLBlockCompiler)((ILanguageServiceProvider)CompileUnit)
          .GetLanguageService(typeof(IIECPLBlockCompiler)));
      }
    }

    public bool IsPlusPLC
    {
      get { return Parent.PLC.IsPlusPLC; }
    }

    public IFLDNet GetNewFLDNetInstance()
    {
      // Each call builds a new, unread net with LAD passed as its language; FLDClassicTree reads
      // its XML afterwards.
      return new Net(CompileUnit, ProgrammingLanguage.LAD);
    }

    public TargetType GetTargetType(IFLDNet net)
    {
      return CompilerSettingsFLD.GetTargetType(net);
    }
  }

  internal static class FLDClassicTreeDlcAccess
  {
    /// <summary>
    /// Throws on null, then loads the service provider through the parent block's working context
    /// and lets it create the tree; the cast requires the loaded object to implement
    /// IFLDClassicTreeDlc.
    /// </summary>
    public static IFLDClassicTreeInternal GetNewClassicTree(this ICompileUnit compileUnit)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException(nameof(compileUnit));
      }
      return ((IFLDClassicTreeDlc)compileUnit.Parent.DlcLocater().WorkingContext.DlcManager.LoadByDlcId<Siemens.Automation.Basics.IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc, true)).
        GetNewClassicTree(compileUnit);
    }
  }
}
