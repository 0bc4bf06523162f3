/*
 * Builds the coded blocks generator for the main compile. CreateCodedBlocksGenerator creates one
 * interface update state and passes it to the generator and to the coded block creators, then
 * resolves the other collaborators from the service container. The creators are added in a fixed
 * order, with NoCodedNeededCreator last. Three interface creators are held in fields and built on
 * first use, so creators that take the same property share one instance, while services are
 * resolved again on each property access.
 */
using CodedInterfaceCreator = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodedBlocks.CodedInterfaceCreator;
using InstanceDbKnowledgebaseFilteredCodedInterfaceCreator = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodedBlocks.InstanceDbKnowledgebaseFilteredCodedInterfaceCreator;
using NoInterfaceCreationNeededCreator = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.CodedBlocks.NoInterfaceCreationNeededCreator;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories
{
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.Make;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Safety.Common.BlockGeneration;
  using Siemens.Welrator.Safety.Compiler.Common;
  using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
  using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Compiler;
  using Siemens.Welrator.Safety.Interface.Feedback;
  using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.KnowHow;
  using Siemens.Welrator.Safety.Interface.ServiceContainer;


  internal class CodedBlocksGeneratorFactory : AbstractFactory, ICodedBlocksGeneratorFactory
  {
    /// <summary>
    /// Built on first read of CodedInterfaceCreator and then reused by the three creators that take
    /// that property.
    /// </summary>
    private IInterfaceCreator                        m_CodedInterfaceCreator;

    /// <summary>
    /// Built on first read of InstanceDbFilteredInterfaceCreator; only CodedPlainLibraryIdbCreator
    /// receives it.
    /// </summary>
    private IInterfaceCreator                        m_InstanceDbFilteredInterfaceCreator;

    /// <summary>
    /// Built on first read of DisabledInterfaceCreator; only CodedPlainLibraryCodeBlockCreator
    /// receives it.
    /// </summary>
    private IInterfaceCreator                        m_DisabledInterfaceCreator;


    public CodedBlocksGeneratorFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
    }


    protected override void RegisterServices()
    {
      // Most interfaces are registered against a Dlcs identifier, IBlockPatcher against a literal
      // key, and the last two against concrete types.
      Register<ICompilerFlagService>                    (Dlcs.CompilerFlagService);
      Register<IBlockGenerationService>                 (Dlcs.BlockGenerationService);
      Register<IFailsafeKnowHowFactory>                 (Dlcs.FailsafeKnowHowFactory);
      Register<IFailsafeLibraryService>                 (Dlcs.FailsafeLibraryService);
      Register<IBlockPatcher>                           ("SPL.Make.BlockPatcher");
      Register<ICompileFeedbackProvider>                (Dlcs.CompileFeedbackProvider);
      Register<IBlockService>                           (Dlcs.BlockService);
      Register<IFailsafeMainCompileBlFactory,      FailsafeMainCompileBlFactory>();
      Register<ICompileCommonFactory, CompileCommonFactory>();
    }


    /// <summary>
    /// create CodedBlocksGenerator
    /// </summary>
    public ICodedBlocksGenerator CreateCodedBlocksGenerator()
    {
      // One state object is made per generator and handed both to the generator and, through
      // CreateCodedBlockCreators, to CodedCpuCommunicationBlockCreator, so both work on the same
      // interface update state.
      IInterfaceUpdateState      interfaceUpdateState = new InterfaceUpdateWithState(new InterfaceUpdate(ServiceContainer.Resolve<IBlockPatcher>(), false));
      ICodedBlocksGenerator      result               =
        new CodedBlocksGenerator(Resolve<ICompilerFlagService>(),
                                 CreateCodedBlockCreators(interfaceUpdateState),
                                 interfaceUpdateState,
                                 Resolve<ICompileFeedbackProvider>());
      return result;
    }

    /// <summary>
    /// Resolved on every access and used both for coded protection and as an argument to the two
    /// coded interface creators.
    /// </summary>
    private IFailsafeMainCompileBlFactory FailsafeMainCompileBlFactory
    {
      get
      {
        return Resolve<IFailsafeMainCompileBlFactory>();
      }
    }


    /// <summary>
    /// create coded protection
    /// </summary>
    private Plus.CodedProtection.Interface.IFailsafeCodedProtection CreateCodedProtection()
    {
      return FailsafeMainCompileBlFactory.CreateCodedProtection();
    }


    /// <summary>
    /// create coded block creators
    /// </summary>
    private ICollection<ICodedBlockCreator> CreateCodedBlockCreators(IInterfaceUpdateState interfaceUpdateState)
    {
      List<ICodedBlockCreator>      result          = new List<ICodedBlockCreator>();
      IFailsafeObjectFactory        fObjectFactory  = Resolve<IFailsafeObjectFactory>();
      // One updater instance is shared by the five creators below that take it, and one object
      // factory by the four that take it.
      IBlockNumbersUpdater          blockNumbersUpdater = CreateBlockNumbersUpdater();
      // The returned list keeps this insertion order. CodedPlainLibraryCodeBlockCreator is the
      // only one given the disabled interface creator and the library service in place of
      // BlockGenService.
      result.Add(new CodedCpuCommunicationBlockCreator     (FailsafeLibraryService, interfaceUpdateState));
      result.Add(new CodedKnowHowProtectedPlainSourceCreator(CodedInterfaceCreator, blockNumbersUpdater));
      result.Add(new CodedPlainSourceFunctionCreator       (CodedInterfaceCreator,      OptimizationConfiguraton, BlockGenService,     fObjectFactory, blockNumbersUpdater));
      result.Add(new CodedPlainLibraryCodeBlockCreator     (DisabledInterfaceCreator,   OptimizationConfiguraton, FailsafeLibraryService, fObjectFactory, blockNumbersUpdater));
      result.Add(new CodedPlainLibraryIdbCreator           (InstanceDbFilteredInterfaceCreator, OptimizationConfiguraton, BlockGenService,     fObjectFactory, blockNumbersUpdater));
      result.Add(new CodedPlainSourceCreator               (CodedInterfaceCreator,      OptimizationConfiguraton, BlockGenService,     fObjectFactory, blockNumbersUpdater));
      // Added last, and it takes no dependencies.
      result.Add(new NoCodedNeededCreator                  ());
      return result;
    }

    private IBlockNumbersUpdater CreateBlockNumbersUpdater()
    {
      return new BlockNumbersUpdater(Resolve<IBlockService>(), Resolve<ICompileFeedbackProvider>());
    }


    /// <summary>
    /// disabled interface creator
    /// </summary>
    private IInterfaceCreator DisabledInterfaceCreator
    {
      get
      {
        // Created only when the field is still null, so later reads return the same instance.
        if (m_DisabledInterfaceCreator == null)
        {
          m_DisabledInterfaceCreator = new NoInterfaceCreationNeededCreator();
        }
        return m_DisabledInterfaceCreator;
      }
    }

    /// <summary>
    /// fail-safe content generator
    /// </summary>
    private IBlockGenerationService BlockGenService
    {
      get
      {
        return Resolve<IBlockGenerationService>();
      }
    }

    /// <summary>
    /// coded interface creator
    /// </summary>
    private IInterfaceCreator CodedInterfaceCreator
    {
      get
      {
        if (m_CodedInterfaceCreator == null)
        {
          // Each of the two coded interface creators calls CreateCodedProtection and fetches the
          // guideline extension from ICompileCommonFactory on its own, when it is first built.
          m_CodedInterfaceCreator = new CodedInterfaceCreator(FailsafeMainCompileBlFactory, CreateCodedProtection(), Resolve<ICompileCommonFactory>().GetCodedInterfaceGuidelineFactoryExtension());
        }
        return m_CodedInterfaceCreator;
      }
    }

    /// <summary>
    /// instance DB filtered interface creator
    /// </summary>
    private IInterfaceCreator InstanceDbFilteredInterfaceCreator
    {
      get
      {
        if (m_InstanceDbFilteredInterfaceCreator == null)
        {
          // Unlike the plain coded interface creator, this one also takes the library know-how
          // from the know-how factory.
          m_InstanceDbFilteredInterfaceCreator = new InstanceDbKnowledgebaseFilteredCodedInterfaceCreator(FailsafeMainCompileBlFactory, CreateCodedProtection(), LibraryKnowHowPlus, Resolve<ICompileCommonFactory>().GetCodedInterfaceGuidelineFactoryExtension());
        }
        return m_InstanceDbFilteredInterfaceCreator;
      }
    }

    private ILibraryKnowHowPlus LibraryKnowHowPlus
    {
      get
      {
        // Resolves the know-how factory on each access and returns its LibraryKnowHowPlus.
        return Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;
      }
    }

    private IFailsafeLibraryService FailsafeLibraryService
    {
      get
      {
        return Resolve<IFailsafeLibraryService>();
      }
    }

    /// <summary>
    /// Each access returns a new BRIVOBEXOptimization, so every creator gets its own configurator
    /// instance.
    /// </summary>
    private IOptimizationConfigurator OptimizationConfiguraton
    {
      get
      {
        return new BRIVOBEXOptimization();
      }
    }
  }
}
