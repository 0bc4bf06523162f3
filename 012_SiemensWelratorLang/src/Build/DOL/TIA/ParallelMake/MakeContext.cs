/*
 * Holds the shared state of one make run: logger, selection, build parameters, target, progress,
 * the notification sink, and an error flag that callers may set. Construction switches on the
 * block interface storage lifetime cache and keeps its cookie. OnStartingCompile later adds
 * cross-reference synchronisation and, when one is available, starts the SW unit accessibility
 * check cache. Dispose releases the cookie first and then every service registered along the way,
 * so these services stay active until the context is disposed.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification.LegacyEventingAdapters;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.Connections;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using Make = Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake
{
  internal class MakeContext : IDisposable, IMakeContext, IMakeContextInternal
  {
    public IParallelMakeLogger Logger { get; }

    public IParallelMakeSelection Selection { get; }

    public BuildParameter BuildParameter { get; }

    public ISplSwTarget Target { get; }

    public IProgress Progress { get; }

    public INotifyOnMake NotifyOnMake { get; }

    public bool CompileHasErrors { get; set; }

    /// <summary>
    /// Cookie returned by EnableStorageLifeTimeCache; disposing it ends the cache scope opened in
    /// the constructor.
    /// </summary>
    readonly IDisposable m_BlockInterfaceStorageLifeTimeCacheCookie;
    /// <summary>
    /// Disposables gathered by OnStartingCompile, released in the order they were added.
    /// </summary>
    readonly List<IDisposable> m_AdditionalServices = new List<IDisposable>();

    public MakeContext(IParallelMakeLogger logger, IParallelMakeSelection selection, BuildParameter buildParameter,
      ISplSwTarget target, IBlockInterfaceCompileSupport blockInterfaceCompileSupport, IProgress progress, INotifyOnMake notifyOnMake)
    {
      // The compile support is only used to open the cache, so it is checked here but not stored;
      // buildParameter is taken without a null check.
      if (blockInterfaceCompileSupport == null)
        throw new ArgumentNullException(nameof(blockInterfaceCompileSupport));
      NotifyOnMake = notifyOnMake ?? throw new ArgumentNullException(nameof(notifyOnMake));
      Logger = logger ?? throw new ArgumentNullException(nameof(logger));
      Selection = selection ?? throw new ArgumentNullException(nameof(selection));
      Target = target ?? throw new ArgumentNullException(nameof(target));
      Progress = progress ?? throw new ArgumentNullException(nameof(progress));
      BuildParameter = buildParameter;
      CompileHasErrors = false;

      m_BlockInterfaceStorageLifeTimeCacheCookie = blockInterfaceCompileSupport.EnableStorageLifeTimeCache(true);
    }

    /// <summary>
    /// Reachable only through IMakeContextInternal; each call registers more disposables, which
    /// stay active until Dispose.
    /// </summary>
    void IMakeContextInternal.OnStartingCompile(VELVOTROInfo plcInfo)
    {
      var cpu = plcInfo.ControllerTarget;
      // The service locator is built from the working context of the controller target, and the
      // services below are loaded through it.
      var dlcLocater = new DlcLocater(Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(cpu));
      var xrefDataBaseSynchronization = dlcLocater.LoadDlc<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization);
      m_AdditionalServices.Add(xrefDataBaseSynchronization.EnableXRefSynchronisationOnIdentAdaption());
      var swUnitAccessibilityCheckFactory = dlcLocater.GetCommonService<ISplSwUnitServiceFactory>();
      var swUnitAccessibilityCheckService = swUnitAccessibilityCheckFactory.GetSplUnitService<ISplSwUnitAccessibilityCheck>(cpu);
      var swUnitAccessibilityCheckCache = DlcExtensions.GetService<ISplSwUnitAccessibilityCheckCache>(swUnitAccessibilityCheckService);
      // The accessibility service may not expose a cache; in that case nothing is started or
      // registered.
      if (swUnitAccessibilityCheckCache != null)
      {
        swUnitAccessibilityCheckCache.Start();
        // Wrapping Stop in a disposable lets Dispose stop the cache together with the other
        // registered services.
        m_AdditionalServices.Add(OnDispose.Invoke(swUnitAccessibilityCheckCache.Stop));
      }
    }

    public void Dispose()
    {
      m_BlockInterfaceStorageLifeTimeCacheCookie?.Dispose();
      // Null entries are skipped by the null-conditional call.
      m_AdditionalServices.ForEach(_ => _?.Dispose());
    }
  }
}
