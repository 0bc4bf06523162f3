/*
 * Supplies the services of this diagram language as a DLC: each interface method builds a new
 * network, serializer, migration, language-convert, compile-tree or helper object for the compile
 * unit or code block it is given. Two factories are cached only through weak references, the
 * ident-data factory and the part-library proxy factory. They are reused while something else
 * keeps them alive and are rebuilt on the next request after collection. GetFactoryForIdents
 * builds a fresh idents factory on every call but takes its ident-data factory from
 * GetFactoryForIdentData. Clone makes a new provider attached to another working context, and
 * PreDetach drops the proxy factory before the base detach runs.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.Dlc;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph.DLC;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.IndexIdentUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Cache;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertBlock;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertCompileUnit;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvertMigration;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration;
using Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.DLC;
using Siemens.Welrator.Lang.FLDiagram.DOL.ServicesForFLG;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Dlc;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertCompileUnit;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.FLDiagram.StandardMigration;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.EOM.Dlc;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.EOM.FLDEOM;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.Dlc
{
  /// <summary>
  /// Holds no state beyond the two weak references, so a new empty instance is a complete copy for
  /// Clone.
  /// </summary>
  internal class FLDServiceProviderDlc : DlcBase, IFLDServiceProviderDlcPrivate, IFLDServiceProviderDlcInternal,
           IFLGNetSerializerDlc, IPartLibProxyFactoryProvider, IFLDServicesForFLGDlc, IFLDEOMDlc, IFactoryForIdentDataEOMProvider,
           IGraphMigToFldDlc, IFldUnitCompilerClassicForGraphDlc, VELVOTROMigrationDlc, IFLDClassicTreeDlc, ILanguageConvertForMigrationDlc, ILangConvertCompileUnitDlc, IReplaceNetworkForStandardMigrationDlc,
           ILanguageConvertBlockDlc, ICountXRefLocationCheckForGraphActionListDlc
  {
    /// <summary>
    /// Starts empty and is filled by GetFactoryForIdentData; being weak, the factory and its
    /// ident-data cache can be collected once no caller holds them.
    /// </summary>
    private readonly WeakReference<IFactoryForIdentDataEOM> m_FactoryForIdentData = 
            new WeakReference<IFactoryForIdentDataEOM>(null);
    /// <summary>
    /// Filled lazily by IPartLibProxyFactoryProvider.GetFactory and emptied in PreDetach.
    /// </summary>
    private readonly WeakReference<IFLDPartLibProxyFactory> m_PartLibProxyFactory = new WeakReference<IFLDPartLibProxyFactory>(null);

    /// <summary>
    /// Empty constructor
    /// </summary>
    public FLDServiceProviderDlc()
    {
    }

    /// <summary>
    /// The clone gets its own empty weak references, so cached factories are never shared between
    /// the original and the clone.
    /// </summary>
    protected override IDlc Clone(IWorkingContext workingContext)
    {
      // Attach is called through the IDlc interface to bind the new instance to the given working
      // context before it is returned.
      var created = new FLDServiceProviderDlc();
      ((IDlc)created).Attach(workingContext);
      return created;
    }

    protected override void PreDetach()
    {
      // Clearing the target makes the next GetFactory call after detach build a new proxy factory.
      m_PartLibProxyFactory.SetTarget(null);
      base.PreDetach();
    }

    IFLDEOMNet IFLDEOMDlc.GetNewFLDEOMNet(ICompileUnit compileUnit)
    {
      // A null compile unit is rejected here instead of being passed into the FLDEOMNet
      // constructor.
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      return new FLDEOMNet(compileUnit);
    }

    /// <summary>
    /// Maps the language to a syntax-check service type and asks the block for it; for example STL
    /// gives ISTXCompileSyntaxCheck and FBD gives IFLGCompileSyntaxCheck.
    /// </summary>
    private static ISyntaxCheck GetSynatxCheck(IBlock parent, ProgrammingLanguage language)
    {
      Type checkType = null;
      switch (language)
      {
        case ProgrammingLanguage.FUP:
        case ProgrammingLanguage.FUPSIMATIC:
        case ProgrammingLanguage.SAFETY:
        case ProgrammingLanguage.HiGraph:
        case ProgrammingLanguage.GRAPH:
        case ProgrammingLanguage.FBD:
        case ProgrammingLanguage.ASSIGNFUPSIMATIC:
        case ProgrammingLanguage.ASSIGNSAFETY:
        case ProgrammingLanguage.ASSIGNMXSAFETY:
        case ProgrammingLanguage.HierarchicalGraph:
          checkType = typeof(IFLGCompileSyntaxCheck);
          break;
        case ProgrammingLanguage.STL:
        case ProgrammingLanguage.AWL:
          checkType = typeof(ISTXCompileSyntaxCheck);
          break;
      }

      ISyntaxCheck check = null;
      // For a language not listed in the switch, checkType stays null, the block is never queried,
      // and null is returned.
      if (checkType != null)
      {
        // If the service is missing, the result is null; a service of another type throws
        // InvalidCastException.
        check = (ISyntaxCheck)parent.GetLanguageService(checkType);
      }
      return check;
    }

    /// <summary>
    /// With resetCache true, a live factory whose cache holds 3 ident data is dropped and rebuilt,
    /// while one whose cache holds 0 is kept.
    /// </summary>
    IFactoryForIdentDataEOM IFactoryForIdentDataEOMProvider.GetFactoryForIdentData(bool resetCache)
    {
      IFactoryForIdentDataEOM factory = null;
      if (resetCache && m_FactoryForIdentData.TryGetTarget(out factory))
      {
        // A factory that is not the cache decorator yields null here; null > 0 is false, so that
        // factory is kept.
        if ((factory as IFactoryForIdentDataEOMDecoratorForCache)?.Cache.CountIdentDataInCache > 0)
        {
          m_FactoryForIdentData.SetTarget(null);
          factory = null;
        }
      }
      if (factory == null)
      {
        // Also reached when resetCache is false or the weak target was collected; an existing live
        // factory is reused before a new one is built.
        if (!m_FactoryForIdentData.TryGetTarget(out factory))
        {
          // The same cache object goes to both the inner factory and the decorator, so both see
          // the same cached entries.
          var defaultCache = new FactoryForIdentDataEOMCache();
          factory = new FactoryForIdentDataEOMDecoratorForCache(new FactoryForIdentDataEOM(
                  WorkingContext.DlcResolver.Get<Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().CreateIdentInfo(), defaultCache),
                  defaultCache);
          m_FactoryForIdentData.SetTarget(factory);
        }
      }

      return factory;
    }

    IFactoryForIdentsEOM IFactoryForIdentDataEOMProvider.GetFactoryForIdents(Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, SWImportOptions opnsImportOptions,
                                                                             bool resetCache)
    {
      // The ident manager must carry an external context whose block is a code block; otherwise
      // codeBlock is null and reading PLC on the next line throws.
      var codeBlock = (ICodeBlock)identManager?.ExternalContext?.ContextBL;

      VELVOTROInfo PLCInfo = codeBlock.PLC;
      var commonServices = PLCInfo.Services;
      VELVOTROLibraryServiceInternal library = commonServices.Get<VELVOTROLibraryServiceInternal>();

      // OB blocks resolve library elements in the Application namespace and every other block kind
      // in Global.
      LibraryElementNamespace nameSpace = codeBlock.Kind == Lang.Blocks.DOLExternal.BlockKind.OB ?
          LibraryElementNamespace.Application : LibraryElementNamespace.Global;
      // If the ident manager is not an IServiceProvider or has no such service, null is passed on
      // as the container creation.
      var blockInterfaceInfoContainerCreation =
          (Lang.IdentManager.DOLInternal.Factory.IBlockInterfaceInfoContainerCreation)(identManager as IServiceProvider)?.GetService(
          typeof(Lang.IdentManager.DOLInternal.Factory.IBlockInterfaceInfoContainerCreation));
      // Forwards resetCache, so a reset clears only the shared ident-data factory, not the idents
      // factory built below.
      var defaultFactoryForIdentData = ((IFactoryForIdentDataEOMProvider)this).GetFactoryForIdentData(resetCache);
      // The parser access is created on each invocation of the delegate and always works on the
      // first compile unit of the block.
      Func<IParserAccess> createParserAccess = () =>
        new ParserAccess(codeBlock.CompileUnits[0], identManager, commonServices.Get<Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().CreateErrorLogger());


      // The syntax check and the ident-info creation are passed as delegates, so their lookups run
      // only when the dependency uses them.
      var factoryForIdentEOMDependency = new FactoryForIdentsEOMDependency(identManager, blockInterfaceInfoContainerCreation,
              library, nameSpace, codeBlock, () => GetSynatxCheck(codeBlock, codeBlock.Language), defaultFactoryForIdentData.GetStringToOperandSoftwareTypeConverter(PLCInfo),
              defaultFactoryForIdentData, createParserAccess, opnsImportOptions, () => commonServices.Get<Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().CreateIdentInfo());

      // One new cache per call is shared by the inner factory, the index-update decorator and the
      // outer cache decorator.
      var defaultCache = new FactoryForIdentsEOMCache();
            return new FactoryForIdentsEOMDecoratorForCache(
                 new IndexIdentUpdateDecorator(new FactoryForIdentsEOM(factoryForIdentEOMDependency, defaultCache),
                  defaultCache, defaultFactoryForIdentData), defaultCache);
    }

    IFLDGraphNet IGraphMigToFldDlc.GetNewGraphNet(ICompileUnit compileUnit)
    {
      return new FLDGraphNet(compileUnit);
    }

    IFldUnitCompilerClassicForGraph IFldUnitCompilerClassicForGraphDlc.GetNewFLDGraphNet(ICompileUnit compileUnit)
    {
      return new FldUnitCompilerClassicForGraph(compileUnit);
    }

    /// <summary>
    /// The resolver's providers are passed on as delegates, so compile unit, block, ident manager
    /// and working context are read from the container when needed, not now.
    /// </summary>
    private static Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNetSerializerFactoryDependeny GetDependencyObject(NameObjectCollection dependencyContainer)
    {
      var dlcResolver = new FLGDlcDependencyResolver(dependencyContainer);
      var result = NetSerializerFactoryDependeny.Create(dlcResolver.CompileUnitProvider, dlcResolver.ParentBlockProvider, dlcResolver.IdentManagerProvider, dlcResolver.WorkingContextProvider,
        dlcResolver.OperandTypeStringConverterProvider, () => dlcResolver.WorkingContextProvider().DlcResolver.Get<Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>(), dlcResolver.UseLegacySupport);
      return result;
    }
    IFLGNetSerializer IFLGNetSerializerDlc.GetNewFLGNetSerializer(NameObjectCollection dependencyContainer)
    {
      // The container is checked here because GetDependencyObject reads it without a check.
      if (dependencyContainer == null)
      {
        throw new ArgumentNullException("dependencyContainer");
      }
      return new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.DLC.FLGNetSerializer(GetDependencyObject(dependencyContainer));
    }

    /// <summary>
    /// Returns true only when the weak target is still alive; factory is null otherwise.
    /// </summary>
    bool GetFLDPartLibProxyFactoryFromWeakReference(out IFLDPartLibProxyFactory factory)
    {
      m_PartLibProxyFactory.TryGetTarget(out factory);
      return factory != null;
    }

    IFLDPartLibProxyFactory IPartLibProxyFactoryProvider.GetFactory()
    {
      IFLDPartLibProxyFactory factory;
      // Reuses a live proxy factory; after collection or PreDetach a new one is created and stored
      // weakly.
      if (!GetFLDPartLibProxyFactoryFromWeakReference(out factory))
      {
        factory = new FLDPartLibProxyFactory();
        m_PartLibProxyFactory.SetTarget(factory);
      }
      return factory;
    }
    VELVOTROMigrationNet VELVOTROMigrationDlc.GetNewPlcMigrationNet(ICompileUnit compileUnit)
    {
      // Same null guard as the other compile-unit factories; the migration net is never built
      // without a compile unit.
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      return new PLCMigrationNet(compileUnit);
    }

    /// <summary>
    /// Builds the classic compile tree through its static Create, which receives the compile unit
    /// wrapped in a dependency object.
    /// </summary>
    IFLDClassicTreeInternal IFLDClassicTreeDlc.GetNewClassicTree(ICompileUnit compileUnit)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      return FLDClassicTree.Create(new FLDClassicTreeDependency(compileUnit));
    }

    ILanguageConvertForMigration ILanguageConvertForMigrationDlc.GetNewLanguageConvertForMigration(ICodeBlock codeBlock, IWorkingContext workingContext)
    {
      return new MigrationLanuageConvertFrame(codeBlock, workingContext);
    }

    ILanguageConvertFrame ILangConvertCompileUnitDlc.GetNewCompileUnitLanguageConvertFrame(ICompileUnit compileUnit)
    {
      return new CompileUnitLanguageConvertFrame(compileUnit);
    }

    IReplaceNetworkForStandardMigration IReplaceNetworkForStandardMigrationDlc.GetNewReplaceNetworkForStandardMigration()
    {
      return new ReplaceNetworkForStandardMigration();
    }

    ILanguageConvertFrame ILanguageConvertBlockDlc.GetNewPlusCodeBlockLanguageConvertFrame(ICodeBlock codeBlock, Siemens.Automation.CommonServices.IFeedbackContext defaultFeedbackContext)
    {
      return new PlusCodeBlockLanguageConvertFrame(codeBlock, defaultFeedbackContext);
    }

    ILanguageConvertFrame ILanguageConvertBlockDlc.GetNewClassicCodeBlockLanguageConvertFrame(
      Func<IPropertyAdapterExtend> getPropertyAdapterForLanguageString, ICodeBlock codeBlock,
      Siemens.Automation.CommonServices.IFeedbackContext defaultFeedbackContext, LoseingSTLCommentsBehavior loseingSTLCommentsBehavior)
    {
      return new ClassicCodeBlockLanguageConvertFrame(getPropertyAdapterForLanguageString, codeBlock, defaultFeedbackContext, loseingSTLCommentsBehavior);
    }

    /// <summary>
    /// Fully qualified interface name on this explicit implementation; it returns a new
    /// FLDServicesForFLG for a non-null compile unit.
    /// </summary>
    IFLDServicesForFLG Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG.IFLDServicesForFLGDlc.GetNewFLDServicesForFLG(ICompileUnit compileUnit)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      return new FLDServicesForFLG(compileUnit);
    }

    /// <summary>
    /// Public rather than explicit like the other members, and returns a new check object on every
    /// call.
    /// </summary>
    public ICountXRefLocationCheckForGraphActionList GetNewInstance()
    {
      return new CountXRefLocationCheckForGraphActionList();
    }
  }
}
