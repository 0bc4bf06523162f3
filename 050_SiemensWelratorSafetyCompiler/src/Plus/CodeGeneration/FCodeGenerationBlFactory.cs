/*
 * Builds the services that generate code for BRIVOBEX safety blocks. It first registers its
 * dependencies in the service container. It then hands out code element factories, block code
 * writers, macro converters, a four-stage macro machine, interface updaters and data-block value
 * writers. The code generator and the propagation macro table are each built once on first use and
 * then shared. The generator's macro intrinsics use that same table and the macro descriptions
 * paired with their templates. Whether an F plug-in is installed decides if plug-in services are
 * registered and whether the macro machine uses them or built-in defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLCommon;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLCommon;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Compiler.Processes;
using Siemens.Welrator.Safety.Flx;
using Siemens.Welrator.Safety.Flx.Parsing;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Model;
using IQualifiersConvert = global::Siemens.Welrator.Safety.Common.Qualifiers.IQualifiersConvert;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
  internal class FCodeGenerationBlFactory : AbstractFactory, IFCodeGenerationBlFactory
  {
    /// <summary>
    /// Built on the first read of CodeGeneratorImplementation, whether directly or through
    /// CreateMacroMachine. Lazy's default mode runs CreateImplementation only once, even under
    /// concurrent first access.
    /// </summary>
    private readonly Lazy<ICodeGenerator> m_CodeGenerator;
    /// <summary>
    /// Loaded once from FlxFacade.PropagationMacroTable. The code generator's intrinsic builder and
    /// every repository from CreatePropagationMacroInformationRepository share it.
    /// </summary>
    private readonly Lazy<PropagationMacroTable> m_PropagationMacroTable;

    public FCodeGenerationBlFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
      this.m_CodeGenerator = new Lazy<ICodeGenerator>(new Func<ICodeGenerator>(this.CreateImplementation));
      this.m_PropagationMacroTable = new Lazy<PropagationMacroTable>((Func<PropagationMacroTable>) (() => ((ILoadingFactory<PropagationMacroTable>) new LoadingFactory<PropagationMacroTable>((IDeserializer<PropagationMacroTable>) new FCodeGenerationBlFactory.PropagationMacroTableDeserializer())).Load(FlxFacade.PropagationMacroTable)));
    }

    /// <summary>
    /// The service is resolved again on every read. The result is false when the resolved dev
    /// setting is null or does not implement IFailsafeDevSettingDispatch.
    /// </summary>
    private bool IsFPluginInstalled
    {
      get
      {
        IFailsafeDevSettingDispatch failsafeDevSettingDispatch = this.Resolve<IFailsafeDevSetting>() as IFailsafeDevSettingDispatch;
        return failsafeDevSettingDispatch != null && failsafeDevSettingDispatch.IsFPlugInInstalled;
      }
    }

    protected override void RegisterServices()
    {
      // This registration must come before the plug-in check below, because IsFPluginInstalled
      // resolves IFailsafeDevSetting.
      this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
      this.Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
      this.Register<Siemens.Welrator.Safety.Interface.Feedback.ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
      this.Register<IBlockPatcher>("SPL.Make.BlockPatcher");
      this.Register<Plus.CodeGeneration.Brivobex.Factory.IBrivobexCodeElementFactory, BrivobexCodeElementFactory>();
      this.Register<IQualifierIdentifierFactory, QualifierIdentifierFactory>();
      this.Register<ICompileCommonFactory, CompileCommonFactory>();
      this.Register<IXRefDataBaseSynchronization>(Dlcs.XRefDataBaseSynchronization);
      // Without an installed plug-in, the two logic-support services stay unregistered, and
      // CreateMacroMachine builds its own default instances instead of resolving them.
      if (!this.IsFPluginInstalled)
        return;
      this.Register<IBlockWriterProcessorLogicSupport>(Dlcs.BlockWriterProcessorLogicDevSupport);
      this.Register<IBlockBrivobexCodeProcessorLogicSupport>(Dlcs.BlockBrivobexCodeProcessorLogicDevSupport);
    }

    public ICodeGenerator CodeGeneratorImplementation
    {
      get
      {
        return this.m_CodeGenerator.Value;
      }
    }

    /// <summary>
    /// Runs only through m_CodeGenerator. One LocalStringFactory is shared by the macro sources and
    /// the intrinsic builder. The same description lookup table goes to both the builder and the
    /// generator, and the tree writer gets this factory plus the dev setting and cross-reference
    /// synchronization services.
    /// </summary>
    private ICodeGenerator CreateImplementation()
    {
      LocalStringFactory macroStringFactory = new LocalStringFactory();
      MacroDescriptionLookupTable descriptionLookupTable = new MacroDescriptionLookupTable(this.CreateMacroSources(macroStringFactory));
      PropagationMacroTable propagationMacroTable = this.GetPropagationMacroTable();
      MacroIntrinsicBuilder intrinsicBuilder = new MacroIntrinsicBuilder(descriptionLookupTable, macroStringFactory, propagationMacroTable);
      return (ICodeGenerator) new CodeGeneratorImplementation((IFCodeGenerationBlFactory) this, this.Resolve<IQualifierIdentifierFactory>(), (ICodedTreeWriter) new TreeWriter(this.Resolve<IFailsafeDevSetting>(), this, this.Resolve<IXRefDataBaseSynchronization>()), intrinsicBuilder, descriptionLookupTable);
    }

    /// <summary>
    /// This is an iterator, so nothing is loaded until the caller enumerates it, and each new
    /// enumeration reloads every description and template. Descriptions are parsed as XML with line
    /// info; templates are read as ASCII text from the runtime resources assembly.
    /// </summary>
    public IEnumerable<MacroSource> CreateMacroSources(
      LocalStringFactory macroStringFactory)
    {
      ILoadingFactory<XDocument> xDocLoadingFactory = (ILoadingFactory<XDocument>) new LoadingFactory<XDocument>((IDeserializer<XDocument>) new FCodeGenerationBlFactory.XDocDeserializer());
      ILoadingFactory<string> stringLoadingFactory = (ILoadingFactory<string>) new LoadingFactory<string>((IDeserializer<string>) new FCodeGenerationBlFactory.StringDeserializer());
      // Each description file is paired with a template of the same base name: "X_generated.xml"
      // loads "X.brivobex". The template must exist in the runtime resources assembly.
      foreach (IResourceFile file in FlxFacade.MacroDescriptions.Files)
      {
        string name1 = file.Name;
        // Replace removes every occurrence of "_generated", not only a suffix. For example,
        // "Valve_generated_a.xml" becomes "Valve_a.xml" and then "Valve_a.brivobex".
        string name2 = Path.ChangeExtension(name1.Replace("_generated", ""), ".brivobex");
        yield return new MacroSource(name1, xDocLoadingFactory.Load(file), stringLoadingFactory.Load((IResourceFile) new ResourceFile(name2, typeof (Siemens.Welrator.Safety.Runtime.Resources).Assembly)), macroStringFactory);
      }
    }

    public IFailsafeCodeElement CreateRootElement(IFCodeBlock codeBlock)
    {
      // Only BRIVOBEX blocks are accepted; any other language throws before a factory is asked.
      FCodeGenerationBlFactory.CheckForValidLProgrammingLanguage((ICodeBlockBase) codeBlock);
      return this.Resolve<Plus.CodeGeneration.Brivobex.Factory.IBrivobexCodeElementFactory>().CreateRootElement(codeBlock);
    }

    /// <summary>
    /// Yields exactly one DB interface updater. Because this is an iterator, the feedback provider
    /// and block patcher are resolved only when the sequence is enumerated.
    /// </summary>
    public IEnumerable<IBlockInterfaceUpdater> CreateBlockInterfaceUpdater(
      IEnumerable<IBlockEvtalinble> evtalinbles)
    {
      yield return (IBlockInterfaceUpdater) new DbInterfaceUpdater(evtalinbles, this.Resolve<Siemens.Welrator.Safety.Interface.Feedback.ICompileFeedbackProvider>(), (IInterfaceUpdateState) new InterfaceUpdateWithState((IInterfaceUpdate) new InterfaceUpdate(this.Resolve<IBlockPatcher>(), true)));
    }

    public IMacroConvert CreateMacroConvert()
    {
      // The UseConstantsForInterfaceBSignatures developer setting picks the BSignature-to-constant
      // converter when active and the plain BRIVOBEX converter otherwise. Each call builds a new
      // converter with its own QualifiersConvert and typed constant converter.
      return this.Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.UseConstantsForInterfaceBSignatures) ? (IMacroConvert) new BrivobexBSignatureToConstantMacroConvert((IQualifiersConvert) new QualifiersConvert(), this.Resolve<ICompileCommonFactory>().CreateTypedConstantConverter()) : (IMacroConvert) new BrivobexMacroConvert((IQualifiersConvert) new QualifiersConvert(), this.Resolve<ICompileCommonFactory>().CreateTypedConstantConverter());
    }

    public IBlockCodeWriter CreateFailsafeBlockCodeWriter(ICodeBlockBase codeBlock)
    {
      // Uses the same language guard as CreateRootElement, then delegates to the BRIVOBEX element
      // factory; CreateStandardBlockCodeWriter below does the same.
      FCodeGenerationBlFactory.CheckForValidLProgrammingLanguage(codeBlock);
      return this.Resolve<Plus.CodeGeneration.Brivobex.Factory.IBrivobexCodeElementFactory>().CreateFailsafeBlockCodeWriter(codeBlock);
    }

    public IBlockCodeWriter CreateStandardBlockCodeWriter(ICodeBlockBase codeBlock)
    {
      FCodeGenerationBlFactory.CheckForValidLProgrammingLanguage(codeBlock);
      return this.Resolve<Plus.CodeGeneration.Brivobex.Factory.IBrivobexCodeElementFactory>().CreateStandardBlockCodeWriter(codeBlock);
    }

    private static void CheckForValidLProgrammingLanguage(ICodeBlockBase codeBlock)
    {
      // Any language other than BRIVOBEX throws InvalidOperationException, with the rejected
      // language named in the message.
      if (codeBlock.Language != ProgrammingLanguage.BRIVOBEX)
        throw new InvalidOperationException(string.Format("No code facade found for {0}!", (object) codeBlock.Language));
    }

    /// <summary>
    /// Each call builds a new machine with new processors, but the code generator inside is the
    /// shared lazy one. With the plug-in installed, both logic supports must come from the
    /// container and a null result throws. Without it, new built-in supports are created.
    /// </summary>
    public IMacroMachine CreateMacroMachine()
    {
      IFailsafeDevSetting failsafeDevSetting = this.Resolve<IFailsafeDevSetting>();
      ICodeGenerator implementation = this.CodeGeneratorImplementation;
      IBlockWriterProcessorLogicSupport writerProcessorLogicSupport;
      if (!this.IsFPluginInstalled)
      {
        writerProcessorLogicSupport = (IBlockWriterProcessorLogicSupport) new BlockWriterProcessorLogicSupport();
      }
      else
      {
        writerProcessorLogicSupport = this.Resolve<IBlockWriterProcessorLogicSupport>();
        if (writerProcessorLogicSupport == null)
          throw new InvalidOperationException();
      }
      IBlockBrivobexCodeProcessorLogicSupport logicSupport1;
      if (!this.IsFPluginInstalled)
      {
        logicSupport1 = (IBlockBrivobexCodeProcessorLogicSupport) new BlockBrivobexCodeProcessorLogicSupport();
      }
      else
      {
        logicSupport1 = this.Resolve<IBlockBrivobexCodeProcessorLogicSupport>();
        if (logicSupport1 == null)
          throw new InvalidOperationException();
      }
      // The macro converter is attached at this point. The support returned by SetMacroConverter,
      // not logicSupport1, is what the BRIVOBEX processor receives.
      IBlockBrivobexCodeProcessorLogicSupport logicSupport2 = logicSupport1.SetMacroConverter(this.CreateMacroConvert());
      // Processors run in list order on shared data: BRIVOBEX code first, then variables, then writing,
      // then the version store.
      return (IMacroMachine) new MacroMachine((IEnumerable<IBlockProcessor>) new List<IBlockProcessor>()
      {
        (IBlockProcessor) new BlockBrivobexCodeProcessor(logicSupport2),
        (IBlockProcessor) new BlockVariableProcessor(failsafeDevSetting),
        (IBlockProcessor) new BlockWriterProcessor(implementation, writerProcessorLogicSupport),
        (IBlockProcessor) new CompilerBlockVersionStoreProcessor(this.Resolve<IFailsafeReleaseManagementService>())
      });
    }

    public IEnumerable<IDbValueWriter> CreateDbValueWriter(
      IEnumerable<IBlockEvtalinble> evtalinbles,
      out IDataMemberResolverWithCache dataMemberResolverWithCache)
    {
      // One resolver is shared by all writers and handed back through the out parameter as soon as
      // the call returns.
      IDataMemberResolverWithCache resolver = this.Resolve<ICompileCommonFactory>().CreateDataMemberResolverWithCache();
      dataMemberResolverWithCache = resolver;
      // The Select/Where chain is deferred. Writers and their modification lists are built only
      // when the result is enumerated, again on each enumeration, and blocks with nothing to write
      // are dropped.
      return evtalinbles.Select<IBlockEvtalinble, DbValueWriter>((Func<IBlockEvtalinble, DbValueWriter>) (t => new DbValueWriter(t, resolver))).Where<DbValueWriter>((Func<DbValueWriter, bool>) (t => t.HasValuesToWrite));
    }

    public IPropagationMacroInformationRepository CreatePropagationMacroInformationRepository()
    {
      // Every repository wraps the same cached propagation macro table.
      return (IPropagationMacroInformationRepository) new PropagationMacroInformationRepository(this.GetPropagationMacroTable());
    }

    private PropagationMacroTable GetPropagationMacroTable()
    {
      return this.m_PropagationMacroTable.Value;
    }

    private sealed class PropagationMacroTableDeserializer : IDeserializer<PropagationMacroTable>
    {
      PropagationMacroTable 
            IDeserializer<PropagationMacroTable>.Deserialize(
        Stream stream)
      {
        // SetLineInfo keeps line and column positions on the parsed nodes; the XDocDeserializer
        // below loads descriptions the same way.
        return new PropagationMacroTable(XDocument.Load(stream, LoadOptions.SetLineInfo));
      }
    }

    private sealed class XDocDeserializer : IDeserializer<XDocument>
    {
      XDocument 
            IDeserializer<XDocument>.Deserialize(
        Stream stream)
      {
        return XDocument.Load(stream, LoadOptions.SetLineInfo);
      }
    }

    private sealed class StringDeserializer : IDeserializer<string>
    {
      string 
            IDeserializer<string>.Deserialize(
        Stream stream)
      {
        // The whole stream is copied to memory before decoding as ASCII, so any byte above 0x7F
        // becomes '?'.
        using (MemoryStream destination = new MemoryStream())
        {
          stream.CopyTo(destination);
          return Encoding.ASCII.GetString(destination.ToArray());
        }
      }
    }
  }
}
