/*
 * Finds the named value type business object for an instance by its name within one controller
 * target. GetNamedValueType builds a semantic tree for the target's software target and links the
 * instance name, split into namespace parts, against NamedValueType declarations only. A unique
 * match is then handed to the data provider of that declaration, whose business logic resolver
 * returns the object. The software target and both factories are loaded lazily and cached in the
 * resolver, while a new tree and linker are built on every call; missing, ambiguous or
 * unresolvable names give null.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  using IDeclaration = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration;

  //--------------------------------------------------------------------------------
  /// <summary>
  ///   Resolves a NamedValueType based on the <see cref="INamedValueTypeInstance"/>.
  /// </summary>
  //--------------------------------------------------------------------------------
  internal class NamedValueTypeResolver
  {
    #region -------------------------------- properties ---

    /// <summary>
    /// Looked up from the controller target on first access and reused; if the lookup returns null,
    /// it is tried again on the next access.
    /// </summary>
    private SwTarget.DOLExternal.SwTarget.ISwTarget SwTarget
    {
      get
      {
        if (m_SwTarget == null)
          m_SwTarget = DomainEntityAccess.Instance.GetSplSwTarget(m_ControllerTarget);

        return m_SwTarget;
      }
    }

    private ISymbolFactory SymbolFactory
    {
      // Loaded through the controller target's locator on first use and cached, the same way as
      // SemanticTreeFactory below.
      get { return m_SymbolFactory ?? (m_SymbolFactory = m_ControllerTarget.DlcLocater().LoadDlc<ISymbolFactory>("Lang.Symbols.SemanticModel.SymbolFactory")); }
    }

    private ISemanticTreeFactory SemanticTreeFactory
    {
      get { return m_SemanticTreeFactory ?? (m_SemanticTreeFactory = m_ControllerTarget.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory")); }
    }

    #endregion ----------------------------- properties ---

    #region ---------------------------- construction ---

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Inits a new instance of the <see cref="NamedValueTypeResolver"/> class.
    /// </summary>
    /// <param name="controllerTarget">The controller target.</param>
    /// <exception cref="System.ArgumentNullException">controllerTarget is null.</exception>
    //--------------------------------------------------------------------------------
    public NamedValueTypeResolver(ICoreObject controllerTarget)
    {
      // The controller target is required because every lazily loaded service is located through
      // it.
      if (controllerTarget == null)
        throw new System.ArgumentNullException("controllerTarget");

      m_ControllerTarget = controllerTarget;
    }

    #endregion ------------------------- construction ---

    #region ------------------------------- interface ---

    //--------------------------------------------------------------------------------
    /// <summary>
    ///   Returns the NamedValueType for the given NamedValueTypeInstance
    /// </summary>
    /// <param name="instance">The intance to resolve.</param>
    /// <returns>The resolved NamedValueType.</returns>
    //--------------------------------------------------------------------------------
    public INamedValueType GetNamedValueType(INamedValueTypeInstance instance)
    {
      // A new semantic tree is created on each call rather than cached in the resolver.
      var semanticTree = SemanticTreeFactory.CreateSemanticTree(SwTarget);

      var symbolLinker = SymbolFactory.CreateLinkerInstance(semanticTree);
      var linkerMatchCondition = SymbolFactory.CreateDeclarationKindMatchCondition(new List<DeclarationKind>() { DeclarationKind.NamedValueType }, false);
      // The instance name is split into its namespace parts so the linker can match a qualified
      // name.
      var splitedName = NamespaceUtilities.SplitNamespaceToParts(instance.Name);

      var symbolResolution = symbolLinker.LinkSymbol(splitedName, linkerMatchCondition);
      // No match and an ambiguous match both give null, rather than picking one of several
      // declarations.
      if (symbolResolution.Declaration == null || symbolResolution.Declaration is IAmbiguousDeclaration)
        return null;

      return GetNamedValueTypeBusinessLogicObject(symbolResolution.Declaration);
    }

    #endregion ---------------------------- interface ---

    private INamedValueType GetNamedValueTypeBusinessLogicObject(IDeclaration declaration)
    {
      // The data provider is chosen by the id stored on the declaration; a missing provider, or
      // one without a business logic resolver, yields null.
      var symbolDataProvider = SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
      var businessLogicResolver = symbolDataProvider?.GetService<IBusinessLogicResolver>();

      if (businessLogicResolver == null)
        return null;

      return businessLogicResolver.GetBusinessLogic<INamedValueType>(declaration);
    }

    private SwTarget.DOLExternal.SwTarget.ISwTarget m_SwTarget;
    private ISemanticTreeFactory m_SemanticTreeFactory;
    private ISymbolFactory m_SymbolFactory;
    /// <summary>
    /// Set once in the constructor and never null; all lazy lookups start from it.
    /// </summary>
    private readonly ICoreObject m_ControllerTarget;
  }
}
