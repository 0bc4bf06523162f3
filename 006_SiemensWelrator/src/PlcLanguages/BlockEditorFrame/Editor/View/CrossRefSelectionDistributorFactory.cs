/*
 * Builds the selection provider for a block editor view on demand, and reads each dependency
 * through a delegate only when Create runs, not at construction. The constructor just checks that
 * every delegate and the base provider are non-null and stores them. Create has four outcomes. It
 * returns null when the working context, compile units or ident manager is missing. In two
 * environments it wraps the base selection with cross-reference disabled. It throws when the XRef
 * browsable service is absent. Otherwise it returns a cross-reference selection distributor that
 * combines the base provider, a browsable lookup and two ident strategies.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.Lang.Infrastructure.UI.BlockEditorFrame.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
  /// <summary>
  /// Factory for CrossRefSelectionDistributors to support lazy initialization
  /// </summary>
  internal sealed class CrossRefSelectionDistributorFactory
  {
    /// <summary>
    /// Every non-null result of Create wraps this base provider, whichever branch is taken.
    /// </summary>
    private readonly ILocalSelectionProvider    m_BaseSelectionProvider;
    /// <summary>
    /// These delegates are invoked again on each Create call, so a later call can see services that
    /// were not yet available at construction time.
    /// </summary>
    private readonly Func<IWorkingContext>      m_WorkingContextProvider;
    private readonly Func<ICompileUnitCollection> m_CompileUnitCollectionProvider;
    private readonly Func<IIdentManagerExternal>  m_IdentManagerProvider;
    private readonly Func<IXRefBrowsableProvider> m_XRefBrowsableProviderFunc;

    public CrossRefSelectionDistributorFactory(Func<IWorkingContext>        workingContextProvider,
                                               Func<ICompileUnitCollection> compileUnitCollectionProvider,
                                               Func<IIdentManagerExternal>  identManagerProvider,
                                               Func<IXRefBrowsableProvider> xRefBrowsableProviderFunc,
                                               ILocalSelectionProvider baseSelectionProvider)
    {
      // Only the delegates themselves are checked here; the values they return may still be null
      // and are checked in Create.
      if (workingContextProvider == null)
      {
        throw new ArgumentNullException("workingContextProvider");
      }

      if (compileUnitCollectionProvider == null)
      {
        throw new ArgumentNullException("compileUnitCollectionProvider");
      }

      if (identManagerProvider == null)
      {
        throw new ArgumentNullException("identManagerProvider");
      }

      if (xRefBrowsableProviderFunc == null)
      {
        throw new ArgumentNullException("xRefBrowsableProviderFunc");
      }

      if (baseSelectionProvider == null)
      {
        throw new ArgumentNullException("baseSelectionProvider");
      }

      m_WorkingContextProvider = workingContextProvider;
      m_CompileUnitCollectionProvider = compileUnitCollectionProvider;
      m_IdentManagerProvider = identManagerProvider;
      m_XRefBrowsableProviderFunc = xRefBrowsableProviderFunc;
      m_BaseSelectionProvider = baseSelectionProvider;
    }

    /// <summary>
    /// Will return the created ILocalSelectionProvider. The created ILocalSelectionProvider
    /// has to support XRef for the property ClientBrowsable to return the necessary XRef
    /// information. Creation of the ILocalSelectionProvider depends on WorkingContext.
    /// </summary>
    internal ILocalSelectionProvider Create()
    {
      // A missing working context gives a null result rather than an exception, so callers of
      // Create must handle null.
      IWorkingContext workingContext = m_WorkingContextProvider();
      if (workingContext == null)
      {
        return null;
      }

      // For PLCSIM or NortaVel the XRef-disabled wrapper is returned before the compile unit,
      // ident manager or XRef delegates are called, so those services are never requested in these
      // environments.
      if ((workingContext.WorkingContextEnvironment == WorkingContextEnvironment.PLCSIM) ||
          (workingContext.WorkingContextEnvironment == WorkingContextEnvironment.NortaVel))
      {
        return new DisableXRefSelectionProvider(m_BaseSelectionProvider);
      }

      ICompileUnitCollection    compileUnits = m_CompileUnitCollectionProvider();
      IIdentManagerExternal     identManager = m_IdentManagerProvider();
      // Missing compile units or ident manager give null, but a missing XRef browsable provider
      // below throws, so only that service is treated as mandatory once the others exist.
      if ((compileUnits == null) || (identManager == null))
      {
        return null;
      }

      IXRefBrowsableProvider  xRefBrowsableProvider = m_XRefBrowsableProviderFunc();
      if (xRefBrowsableProvider == null)
      {
        throw new System.InvalidOperationException("Service of IXRefBrowsableProvider not available.");
      }

      // GetXRefBrowsable is passed as a method group, so browsable lookup runs inside the
      // distributor when needed; the compile-unit ident strategy comes before the default one.
      return new CrossRefSelectionDistributor(m_BaseSelectionProvider,
                                              xRefBrowsableProvider.GetXRefBrowsable,
                                              CrossRefSelectionDistributor.GetIdentStrategyForCompileUnit(compileUnits, identManager),
                                              CrossRefSelectionDistributor.GetDefaultIdentStrategy()
                                              );
    }
  }
}
