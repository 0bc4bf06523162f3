/*
 * Builds the services for the plain-tree variant of the functional signature calculation. Each Get
 * method either constructs a new service or returns one cached in a field, and most hand this
 * factory to the new object so it can request further services from the same source.
 * GetSourceAnalyzer and GetFSignatureDetermination assemble the analyzer and the determination
 * from the smaller parts built here, such as the instruction list builder, the node info factory,
 * the propagation calculator and the I/O wiring tree creator. The node info factory, ident wrapper
 * factory, block interface signature calculator and lib identifier accessor are created on first
 * request and then shared. Extension plugins contribute filters, identifier accessors and
 * parameter resolvers through their plain system signature extensions.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Debug.Interfaces;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.BlockInterface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

    /// <summary>
    ///     Builder responsible for creating all services which are necessary for the Plain Fsignature calculation
    /// </summary>
    internal class PlainFunctionalSignatureBlFactory : FunctionalSignatureBlFactory, IPlainFunctionalSignatureBlFactory
    {
        /// <summary>
        /// Filled on the first call of GetIdentWrapperFactory. GetIdentDataAccessBuilder also
        /// reaches this instance, so the node info factory and direct callers share one wrapper
        /// factory.
        /// </summary>
        private IIdentWrapperFactory m_IdentWrapperFactory;
        /// <summary>
        /// Filled by GetFNodeInfoFactory. The instruction list builder and the block parser builder
        /// both obtain it there, so every parser and instruction list built by this factory uses
        /// the same node info factory.
        /// </summary>
        private IFNodeInfoFactory m_FNodeInfoFactory;
        /// <summary>
        /// Filled on the first call of GetBlockInterfaceSignatureCalculator and returned unchanged
        /// afterwards.
        /// </summary>
        private IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
        /// <summary>
        /// Invoked with a CPU on every GetSourceAnalyzer call. The cache it returns is wrapped in a
        /// new PlainPropagationCalculator each time.
        /// </summary>
        private readonly Func<IFCpu, IPropagationInformationCache> m_PlainPropagationCalculatorCreator;
        /// <summary>
        /// Optional. It stays null when the constructor receives null and is then handed on as null
        /// to each determination.
        /// </summary>
        private readonly IFSignatureCompensationService m_FSignatureCompensationService;

        /// <summary>
        /// Forwards the shared dependencies to the base factory and checks two of its own. A null
        /// value factory or a null propagation creator throws ArgumentNullException, while a null
        /// compensation service is accepted.
        /// </summary>
        public PlainFunctionalSignatureBlFactory(IFCpu cpu, IFSignatureFactory signatureFactory,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDevSetting failsafeDevSetting,
            ICommandProcessor commandProcessor, ITreeBuilder treeBuilder,
            IFProgramFETreeSerializer fProgramFeTreeSerializer, IBlockInterfaceFactory blockInterfaceFactory,
            IInterfaceCommonFactory interfaceCommonFactory, 
            IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider,
            IFSignatureValueFactory functionalSignatureValueFactory, IFPluginMockFactory fPluginMockFactory,
            Func<IFCpu, IPropagationInformationCache> plainPropagationCalculatorCreator,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IFSignatureCompensationService fSignatureCompensationService,
            IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
            : base(cpu, signatureFactory, failsafeKnowHowFactory, failsafeDevSetting, commandProcessor, treeBuilder,
                fProgramFeTreeSerializer, blockInterfaceFactory, interfaceCommonFactory,
                functionalSignatureElementViewProvider, fPluginMockFactory,
                supplementCachingFailsafeObjectFactory, extensionPlugins)
        {
            if (functionalSignatureValueFactory == null) 
                throw new ArgumentNullException("functionalSignatureValueFactory");
            m_PlainPropagationCalculatorCreator = plainPropagationCalculatorCreator ??
                                                  throw new ArgumentNullException("plainPropagationCalculatorCreator");
            // A null service does not throw; the readonly field keeps its default null.
            if (fSignatureCompensationService != null) 
                m_FSignatureCompensationService = fSignatureCompensationService;
        }

        /// <inheritdoc />
        public IFSignatureDetermination GetFSignatureDetermination(IFCpu cpu, ISourceAnalyzer sourceAnalyzer,
            bool persistSignatures,
            FunctionalSignatureVersion fSignatureVersion = FunctionalSignatureVersion.Version3)
        {
            // The logger setting is queried on each call, not once in the constructor, and decides
            // the debug mode of the determination returned.
            var isDevelopmentSettingAvailable =
                FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.PlainSignatureComparisonLogger);
            // The determination receives this factory so it can request the analyzer parts and
            // calculators defined here.
            return new PlainFSignatureDetermination(this, cpu, fSignatureVersion: fSignatureVersion,
                sourceAnalyzer: sourceAnalyzer, persistSignatures: persistSignatures,
                debugMode: isDevelopmentSettingAvailable,
                failsafeDevSetting: FailsafeDevSetting,
                fSignatureCompensationService: m_FSignatureCompensationService
                );
        }

        /// <summary>
        /// Builds a complete analyzer for the given CPU from new parts on each call. These include
        /// a fresh propagation calculator over the cache the creator returns for fCpu and a fresh
        /// instruction list builder. The I/O wiring tree creator is fed the diverse module bit
        /// addresses of fCpu rather than of the factory's own FCpu.
        /// </summary>
        public ISourceAnalyzer GetSourceAnalyzer(IFETreeCreator treeCreator, IFCpu fCpu)
        {
            return new PlainSourceAnalyzer(this, TreeBuilder, treeCreator,
                GetInstructionsListBuilder(), fCpu,
                new PlainPropagationCalculator(m_PlainPropagationCalculatorCreator.Invoke(fCpu)),
                new PlainFunctionalSignatureSystemConcept(), GetIoWiringsTreeCreator(GetDiverseModuleBitAddresses(fCpu)),
                new PlainTreeIsUpToDateCheck(), ExtensionPlugins);
        }

        /// <summary>
        /// Lazily builds the node info factory. The first call also creates the cached ident
        /// wrapper factory through GetIdentDataAccessBuilder; later calls return the stored
        /// instance without touching either.
        /// </summary>
        public IFNodeInfoFactory GetFNodeInfoFactory()
        {
            return m_FNodeInfoFactory ??
                   (m_FNodeInfoFactory = new FNodeInfoFactory(GetIdentDataAccessBuilder(), GetDataTypeMapper()));
        }

        public IntegratedOverallSignatureCalculator GetIntegratedOverallSignatureCalculator()
        {
            return new IntegratedOverallSignatureCalculator();
        }

        /// <summary>
        /// Lazily built from the block interface calculator factory, the data member converter and
        /// resolver, the signature factory and the member description builder. Later calls return
        /// the stored calculator even if those parts would now differ.
        /// </summary>
        public override IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator()
        {
            return m_BlockInterfaceSignatureCalculator ?? (m_BlockInterfaceSignatureCalculator =
                new PlainBlockInterfaceSignatureCalculator(GetBlockInterfaceSignatureCalculatorFactory(), GetDataMemberConverter(),
                    GetFSignatureFactory(), GetDataMemberResolver(), InterfaceMemberDescriptionBuild));
        }

        /// <summary>
        /// A new parser builder is assembled on each call, but it reuses the cached node info
        /// factory.
        /// </summary>
        public override IBlockParser GetBlockParser()
        {
            return GetBlockParserBuilder().GetPlainBlockParser();
        }

        /// <summary>
        /// Same lazy pattern as the other cached services: the field is filled on the first call
        /// with an accessor bound to FCpu and returned afterwards.
        /// </summary>
        public override ILibIdentifierAccessor GetLibIdentifierAccessor()
        {
            return m_LibIdentifierAccessor ??
                   (m_LibIdentifierAccessor = new PlainLibIdentifierAccessor(FCpu,
                    FailsafeKnowHowFactory, GetFSignatureFactory()));
        }

        public override IFSignatureWriter GetFSignatureWriter()
        {
            return new PlainFSignatureWriter(FailsafeDevSetting);
        }

        /// <summary>
        /// Built with FCpu and the lib element GUID extractor on first use.
        /// GetIdentDataAccessBuilder relies on this cached instance.
        /// </summary>
        public override IIdentWrapperFactory GetIdentWrapperFactory()
        {
            return m_IdentWrapperFactory ?? (m_IdentWrapperFactory =
                new PlainIdentWrapperFactory(FCpu, GetLibElementGuidExtractor()));
        }

        /// <summary>
        /// The plain tree has no compile signature functional elements, so every call throws
        /// InvalidOperationException whatever the arguments. Plain-mode callers must not request
        /// one.
        /// </summary>
        public override ICompileSignatureCodeBlockFunctionalElement GetCompileSignatureCodeBlockFunctionalElement(
            IContainerFunctionalElement parentElement, IFCodeBlock block)
        {
            throw new InvalidOperationException("It is not possible create Functional Element for the compile signature in the plain tree.");
        }

        /// <summary>
        /// Combines a driver block signature repository with the signature factory, new start
        /// values and the diverse module bit addresses of FCpu. The repository is built from the
        /// reader chosen by CreateRepositoryReader, the library know-how and FCpu.
        /// </summary>
        public override ICodedIdentificationCalculator GetCodedIdentificationCalculator()
        {
            return new CodedIdentificationViaPlainCalculator(new DriverBlocksBSignatureRepository(CreateRepositoryReader(),
                                                     FailsafeKnowHowFactory.LibraryKnowHowPlus, FCpu),
                                                     GetFSignatureFactory(), new CodedIdentificationStartValues(),
                                                     GetDiverseModuleBitAddresses(FCpu));
        }

        /// <summary>
        /// Each call creates new I/O and F-link cover determiners. The bit addresses come from the
        /// caller, as GetSourceAnalyzer supplies them for its CPU.
        /// </summary>
        public ISystemCodeStructureTreeCreator GetIoWiringsTreeCreator(IDiverseModuleBitAddresses determineDiverseModuleBitAddresses)
        {
            return new PlainSystemCodeStructureTreeCreator(this,
                new IoCoverTransformNeededDeterminer(),
                determineDiverseModuleBitAddresses,
                new FLinkCoverTransformNeededDeterminer());
        }

        public ISystemCodeStructureExpectationGenerator GetDriverStructureExpectationGenerator(
            IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer,IFLinkCoverTransformNeededDeterminer comCoverTransformNeededDeterminer,
            IPlainTree plainTree)
        {
            // The generator takes the plain tree before the communication determiner, unlike this
            // method's parameter order, so keep the positions in step when either signature
            // changes.
            return new SystemCodeStructureExpectationGenerator(this, coverTransformNeededDeterminer,
                                                               plainTree, comCoverTransformNeededDeterminer,
                                                               ExtensionPlugins);
        }

        public IModuleStructureExpectationGenerator GetBiDirectionModuleStructureExpectationGenerator(
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable,
            IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer,
            string safetySystemversion)
        {
            // A fresh I/O cover template integrator over the same driver template access is
            // created for each generator. No integrator state carries over between calls.
            return new BiDirectionModuleStructureExpectationGenerator(this, driverTemplateAccess,
                                                                      fobCodeTemplateExtentable,
                                                                      coverTransformNeededDeterminer,
                                                                      new IoCoverTemplatesIntegrator(
                                                                          this, driverTemplateAccess),
                                                                          safetySystemversion);
        }

        public IModuleStructureExpectationGenerator GetSingleDirectionModuleStructureExpectationGenerator(
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable,
            IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer,
            string safetySystemversion)
        {
            // Mirrors the bidirectional variant, with its own new template integrator over the
            // given driver template access.
            return new SingleDirectionModuleStructureExpectationGenerator(this, driverTemplateAccess,
                                                                          fobCodeTemplateExtentable,
                                                                          coverTransformNeededDeterminer,
                                                                          new IoCoverTemplatesIntegrator(
                                                                              this, driverTemplateAccess),
                                                                              safetySystemversion);
        }

        public IBlockInfoAccessor GetFobBlockInfoAccessor(IDriverTemplateAccess driverTemplateAccess,
            IFOrganisationBlock fob,IPlainTree plainTree)
        {
            // The FOB filter built from the plain tree always comes first. Plugin filters follow
            // in plugin and extension order; with no plugins, or no extension that yields a
            // filter, the list holds only this one.
            var plainTreeFilters = new List<ICodeExpectationFeatureFilter>()
            {
                new PlainTreeBasedFeatureFilterForFob(plainTree)
            };
            
            // ForEach Schleife zum zum Filter hinzufügen
            ExtensionPlugins.ForEach(extensionPlugins =>
            {
                extensionPlugins.PlainSystemSignatureExtensions.ForEach(plainExtension =>
                {
                    // Only extensions that report success contribute a filter. A false result adds
                    // nothing, and one extension can add at most one filter per call.
                    if (plainExtension.TryGetPlainTreeBasedFeatureFilterForOpcUa(plainTree, out var filter))
                    {
                        plainTreeFilters.Add(filter);
                    }
                });
            });

            return new FobBlockInfoAccessor(
                                   this, driverTemplateAccess, fob,
                                   plainTreeFilters);
        }

        public IIoCoverBlockInfoAccessor GetCoverBlockInfoAccessor(IDriverTemplateAccess driverTemplateAccess,
                                                                   BlockType blockType,
                                                                   TargetBlocks targetBlocks,
                                                                   IDiverseFModule module)
        {
            return new IoCoverBlockInfoAccessor(
                                    this, driverTemplateAccess, blockType, targetBlocks, module);
        }

        public IChannelBlockResolver GetChannelBlockResolver()
        {
            return new ChannelBlockResolver();
        }

        public IExpectationsToFunctionalElementsTransformer GetExpectationsToFunctionalElementsTransformer()
        {
            // The identifier accessor and the parameter resolver are both built from the plain
            // system signature extensions of all plugins. The other parts come from this factory
            // or are new instances.
            return new ExpectationsToFunctionalElementsTransformer(GetFunctionalElementFactory(),
                                                                   GetIdentifierAccessor(), GetParameterExpressionParser(),
                                                                   GetParameterResolver(), FailsafeDevSetting, new IdentifierContext(), 
                                                                   GetContainerFunctionalElementCreator() ,GetDataTypeMapper());
        }

        public IBlockTemplateData GetBlockTemplateData(IDriverTemplateAccess driverTemplateAccess,
                                                       BlockType blockType,
                                                       TargetBlocks targetBlock,
                                                       string safetySystemVersion)
        {
            return new BlockTemplateData(this, driverTemplateAccess, blockType, targetBlock, safetySystemVersion);
        }

        public IPlainOperandContext GetOperandContext(IEnumerable<IFNode> operands, 
                                                      IFNodeInfo parentNodeInfo)
        {
            return new PlainOperandContext(operands, parentNodeInfo);
        }

        public IFLinkStructureExpectationGenerator GetFLinkStructureExpectationGenerator(
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable,
            IFLinkCoverTransformNeededDeterminer communicationCoverTransformNeededDeterminer)
        {
            // A new F-link cover template integrator is created over the given driver template
            // access for each generator.
            return new FLinkStructureExpectationGenerator(this,
                driverTemplateAccess,
                fobCodeTemplateExtentable, 
                communicationCoverTransformNeededDeterminer,
                new FLinkCoverTemplatesIntegrator(driverTemplateAccess));
        }

        public IFLinkCoverBlockInfoAccessor GetFLinkCoverBlockInfoAccessor(IDriverTemplateAccess driverTemplateAccess,
            BlockType blockType, TargetBlocks cover, IFCommunication communication)
        {
            return new FLinkCoverBlockInfoAccessor(this,
               driverTemplateAccess, blockType, cover, communication);
        }

        public IPlainFunctionalSignatureExtensionContext GetFunctionalSignatureExtensionContext(IPlainTree plainTree)
        {
              // The provider is given a one-element array, so the extension context sees exactly
              // this tree.
              var sourceTreeProvider = new SourceTreeProvider(new[] { plainTree });
              return new PlainFunctionalSignatureExtensionContext(this, sourceTreeProvider);
        }

        protected override ISystemHardwareSignatureAccessor GetSystemHardwareSignatureAccessor()
        {
            // Bound to FCpu, not to a CPU passed by the caller.
            return new PlainSystemHardwareSignatureAccessor(FCpu);
        }

        public override IFunctionalHardwareSignatureAccessor GetFunctionalHardwareSignatureAccessor(
            FhwsCalculationSource fhwsCalculationSource = FhwsCalculationSource.PriorityOnIdb)
        {
            // Bound to FCpu like the system hardware accessor.
            return new PlainFunctionalHardwareSignatureAccessor(FCpu);
        }

        protected override IDisableSafetyModeDataProvider GetSystemAckOpDeterminer()
        {
            return new PlainDisableSafetyModeDataProvider();
        }

        protected override IFCommunicationDataAccessor GetFCommunicationDataAccessor(IFCommunication fCommunication, IFRuntimegroup fRuntimegroup)
        {
            // Shares the resolver from GetDataMemberResolver with the module data accessor and the
            // block interface calculator.
            return new PlainFCommunicationDataAccessor(fCommunication, fRuntimegroup, GetDataMemberResolver());
        }

        protected override IFModuleDataAccessor GetFModuleDataAccessor(IFModule fModule, IFRuntimegroup fRuntimegroup)
        {
            return new PlainFModuleDataAccessor(fModule, fRuntimegroup, GetDataMemberResolver());
        }

        /// <summary>
        /// A new builder per call that shares the cached node info factory.
        /// </summary>
        private IPlainInstructionsListBuilder GetInstructionsListBuilder()
        {
            return new PlainInstructionsListBuilder(GetFNodeInfoFactory());
        }

        private DriverBlocksBSignatureRepositoryReader CreateRepositoryReader()
        {
            // With the override developer setting active, the signatures are read through the
            // reader built on the command processor. Otherwise they come from the repository XML
            // file under the relative CodedProtection data folder.
            return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.OverrideDriverBSignaturesFromTfs)
                       ? (DriverBlocksBSignatureRepositoryReader)new TfsDriverBlocksBSignatureRepositoryReader(CommandProcessor)
                       : new DriverBlocksBSignatureRepositoryReader("data\\S7FP\\BusinessLogic\\CodedProtection",
                                                                        "DriverBlocksBSignatureRepository.xml");
        }

        /// <summary>
        /// Uses the cached ident wrapper factory, so the first call creates it.
        /// </summary>
        private IPlainIdentDataAccessBuilder GetIdentDataAccessBuilder()
        {
            return new PlainIdentDataAccessBuilder(
                GetIdentDataAccessFactory(), GetIdentWrapperFactory());
        }

        /// <summary>
        /// Passes this factory and the cached node info factory to the builder, so parsers can
        /// request further services from here.
        /// </summary>
        private IPlainBlockParserBuilder GetBlockParserBuilder()
        {
            return new PlainBlockParserBuilder(GetFunctionalElementFactory(),
                GetSatelliteElementsHandler(), this,
                GetFNodeInfoFactory());
        }

        private IdentifierAccessorFacade GetIdentifierAccessor()
        {
            // SelectMany is deferred, so the flattened sequence re-reads the plugins and their
            // extensions each time it is enumerated, not once here.
            return new IdentifierAccessorFacade(ExtensionPlugins.SelectMany(t => t.PlainSystemSignatureExtensions));
        }

        private IParameterExpressionParser GetParameterExpressionParser()
        {
            return new ParameterExpressionParser();
        }

        private IParameterResolver GetParameterResolver()
        {
            // Built over the same deferred sequence of all plugins' plain system signature
            // extensions as the identifier accessor.
            return new ParameterResolver(ExtensionPlugins.SelectMany(t => t.PlainSystemSignatureExtensions));
        }

        private IContainerFunctionalElementCreator GetContainerFunctionalElementCreator()
        {
            return new ContainerFunctionalElementCreator();
        }

        /// <summary>
        /// Only the tree builder is released, and only when it implements IDisposable; otherwise
        /// disposing does nothing here.
        /// </summary>
        protected override void OnDispose()
        {
            (TreeBuilder as IDisposable)?.Dispose();
        }
    }
}
