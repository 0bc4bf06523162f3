/*
 * Keeps the services a compile run needs together and holds a compile timestamp for the session's
 * lifetime. The constructor checks its dependencies, calls FixCurrentCompileTime(true) before
 * reading EnhancedUtcNow into CompileTime, and registers the ident manager of each body to
 * compile, keeping the returned cookies. Dispose releases those cookies, closes both held
 * sub-sessions and calls FixCurrentCompileTime(false), so the fixed time spans exactly the
 * session. After disposal, every property that reaches a sub-session throws
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.TIA.Internal.MakeWorkflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SymbolTable.Export;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
using Siemens.Welrator.PlcLanguages.Make;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
  /// <summary>
  /// Unsealed, with the usual protected virtual Dispose(bool) pattern but no finalizer, so cleanup
  /// happens only through an explicit Dispose call.
  /// </summary>
  internal class CompileSession : ITiaCompileSession
  {
    /// <summary>
    /// Set once, at the start of cleanup, and checked by the getters that reach the sub-sessions.
    /// </summary>
    private bool m_Disposed;
    private IBlockInterfaceEnvironmentSession m_BlockInterfaceEnvironmentSession;
    private IConfiguredTypesGeneratorSession m_ConfiguredTypesGeneratorSession;
    /// <summary>
    /// One cookie per entry of bodiesToCompile, in list order; the field is set to null during
    /// Dispose.
    /// </summary>
    private IList<IIdentManagerCookie> m_IdentManagerCookies = new List<IIdentManagerCookie>();

    public IBlockInterfaceEnvironmentSession BlockInterfaceEnvironmentSession
    {
      get
      {
        if (m_Disposed)
          throw new ObjectDisposedException(nameof (CompileSession));
        return m_BlockInterfaceEnvironmentSession;
      }
    }

    public ICompilationServiceFactory CompilationServiceFactory { get; }

    /// <summary>
    /// Goes through the guarded getter, so it also throws ObjectDisposedException after Dispose.
    /// </summary>
    public IBlockInterfaceFactory BlockInterfaceFactory => BlockInterfaceEnvironmentSession.BlockInterfaceFactory;

    public ISwTargetFeatures SwTargetFeatures { get; }

    public DateTime CompileTime { get; }

    public IConfiguredTypesGenerator ConfiguredTypesGenerator
    {
      get
      {
        if (m_Disposed)
          throw new ObjectDisposedException(nameof (CompileSession));
        // The field is null after Dispose, but the guard above throws before it is dereferenced.
        return m_ConfiguredTypesGeneratorSession.ConfiguredTypesGenerator;
      }
    }

    public Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.DataBlockBlobs.IDataBlockBlobGenerator DataBlockBlobGenerator { get; }

    public CompileSession(
      IBlockInterfaceEnvironmentSession blockInterfaceEnvironmentSession,
      ICompilationServiceFactory compilationServiceFactory,
      ISwTargetFeatures swTargetFeatures,
      IConfiguredTypesGeneratorSession configuredTypesGenerator,
      Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.DataBlockBlobs.IDataBlockBlobGenerator dataBlockBlobGenerator,
      IList<BodyCompileInputData> bodiesToCompile)
    {
      m_BlockInterfaceEnvironmentSession = blockInterfaceEnvironmentSession ?? throw new ArgumentNullException(nameof (blockInterfaceEnvironmentSession));
      CompilationServiceFactory = compilationServiceFactory ?? throw new ArgumentNullException(nameof (compilationServiceFactory));
      SwTargetFeatures = swTargetFeatures ?? throw new ArgumentNullException(nameof (swTargetFeatures));
      m_ConfiguredTypesGeneratorSession = configuredTypesGenerator ?? throw new ArgumentNullException(nameof (configuredTypesGenerator));
      DataBlockBlobGenerator = dataBlockBlobGenerator ?? throw new ArgumentNullException(nameof (dataBlockBlobGenerator));
      // FixCurrentCompileTime(true) runs before EnhancedUtcNow is read; Dispose undoes it with
      // FixCurrentCompileTime(false).
      Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.FixCurrentCompileTime(true);
      CompileTime = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow;
      if (bodiesToCompile == null)
        throw new ArgumentNullException(nameof (bodiesToCompile));
      // AllowOverwrite lets a body whose ident manager is already registered be registered again;
      // an empty list leaves no cookies to release.
      foreach (BodyCompileInputData bodyCompileInputData in bodiesToCompile)
        m_IdentManagerCookies.Add(bodyCompileInputData.IecplObject.IdentManager.Register(IdentManagerRegisterMode.AllowOverwrite));
    }

    public void Dispose() => Dispose(true);

    protected virtual void Dispose(bool disposing)
    {
      // Dispose(false) does nothing, and a second Dispose(true) returns here because the flag is
      // set before any cleanup runs.
      if (!disposing || m_Disposed)
        return;
      m_Disposed = true;
      // Cookies are released before the sub-sessions are closed, and the compile time is released
      // last.
      foreach (IIdentManagerCookie identManagerCookie in (IEnumerable<IIdentManagerCookie>) m_IdentManagerCookies)
        identManagerCookie.Dispose();
      m_IdentManagerCookies = (IList<IIdentManagerCookie>) null;
      if (m_BlockInterfaceEnvironmentSession != null)
        m_BlockInterfaceEnvironmentSession.Close();
      m_BlockInterfaceEnvironmentSession = (IBlockInterfaceEnvironmentSession) null;
      if (m_ConfiguredTypesGeneratorSession != null)
        m_ConfiguredTypesGeneratorSession.Close();
      m_ConfiguredTypesGeneratorSession = (IConfiguredTypesGeneratorSession) null;
      Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.FixCurrentCompileTime(false);
    }
  }
}
