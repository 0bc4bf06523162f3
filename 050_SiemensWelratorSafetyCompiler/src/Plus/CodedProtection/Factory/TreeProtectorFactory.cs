/*
 * Builds the ordered list of tree protectors used for coded protection, and on request a D
 * signature call protection for one instruction block. RegisterServices registers the factories
 * that CreateTreeProtectors and its helpers later get through Resolve. The private Create and Get
 * helpers assemble inserters, wirings and correction elements, which are passed into the
 * protectors' constructors. CreateTreeProtectors creates a set of objects once per call, such as
 * the basic block administration, the jump label macro detector, detector data and call state. It
 * hands the same instances to several protectors, so those protectors share whatever state those
 * objects hold. Most Resolve calls rely on the registrations made in RegisterServices.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DOffset;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    /// <summary>
    /// Extended tree protector factory.
    /// </summary>
    internal class TreeProtectorFactory : AbstractFactory, ITreeProtectorFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeProtectorFactory"/> class.
        /// </summary>
        /// <param name="serviceContainer">The service container.</param>
        public TreeProtectorFactory(Siemens.Welrator.Safety.Interface.ServiceContainer.IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Registers the services provided by the factory.
        /// </summary>
        protected override void RegisterServices()
        {
            // Dlcs.FailsafeLibraryService and Dlcs.FailsafeKnowHowFactory are registered as
            // existing objects, whereas the following lines map interfaces to concrete types; the
            // rest of this class resolves both kinds by interface.
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);

            // Each pair maps an interface to the concrete type that Resolve hands out for it;
            // removing one leaves the matching Resolve call in CreateTreeProtectors or a helper
            // without this registration.
            Register<IProtectionInstructionFactory, ProtectionInstructionFactory>();
            Register<IFailsafeCodedProtectionFactory, FailsafeCodedProtectionFactory>();
            Register<IIdentifierMappingFactory, IdentifierMappingFactory>();
            Register<IFailsafeBSignatureFactory, FailsafeBSignatureFactory>();
            Register<ICodedProtectionValueFactory, CodedProtectionValueFactory>();
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
            Register<IValueCreatorFactory, ValueCreatorFactory>();
            Register<IPropagationExpectationFactory, PropagationExpectationFactory>();
            Register<ICodedTreeFactory, CodedTreeFactory>();
            Register<IInstructionFactory, InstructionFactory>();
            Register<ITracerCalculationFactory, TracerCalculationFactory>();
            Register<IGlobalTreeFactory, GlobalTreeFactory>();
            Register<ICompileCommonFactory, CompileCommonFactory>();
        }

        /// <summary>
        /// Creates a list of tree protectors. Each tree protector is added an element in a list. If an element is null, it should be filtered away
        /// </summary>
        /// <param name="codedTree">The CodedTree.</param>
        /// <returns>List of tree protectors.</returns>
        public IEnumerable<ITreeProtector> CreateTreeProtectors(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree)
        {
            // Every factory is resolved once here, and most protectors built below receive these
            // same local references, so the protectors created by one call share these factory
            // objects.
            var protectionInstructionFactory = Resolve<IProtectionInstructionFactory>();
            var failsafeCodedProtectionFactory = Resolve<IFailsafeCodedProtectionFactory>();
            // The explicit cast assumes the resolved coded protection factory also implements
            // IPropagationFactory; if it did not, the cast would throw InvalidCastException. The
            // result is used only by OnlyCallPropagationProtector.
            var propagationFactory = (IPropagationFactory)failsafeCodedProtectionFactory;
            var identifierMappingFactory = Resolve<IIdentifierMappingFactory>();
            var failsafeBSignatureFactory = Resolve<IFailsafeBSignatureFactory>();
            var codedProtectionValueFactory = Resolve<ICodedProtectionValueFactory>();
            var interfaceValueFactory = Resolve<IInterfaceValueFactory>();
            var failsafeLibraryService = Resolve<IFailsafeLibraryService>();
            var valueCreatorFactory = Resolve<IValueCreatorFactory>();
            var failsafeObjectFactory = Resolve<ISupplementCachingFailsafeObjectFactory>();
            var propagationExpectationFactory = Resolve<IPropagationExpectationFactory>();
            var codedTreeFactory = Resolve<ICodedTreeFactory>();
            var instructionFactory = Resolve<IInstructionFactory>();
            var tracerCalculationFactory = Resolve<ITracerCalculationFactory>();

            // Three B signature handlers: the temp and interface instance handlers go to the main
            // BSignatureAssigner near the end of the list, while the macro cache restricted
            // handler is used only inside the correction elements.
            var tempHandler = new TempBSignatureHandler(codedProtectionValueFactory, identifierMappingFactory, failsafeBSignatureFactory);
            var instanceHandler = new InterfaceInstanceBSignatureHandler(codedProtectionValueFactory, identifierMappingFactory);
            var restrictedhandler = new MacroCacheRestrictedTempBSignatureHandler(codedProtectionValueFactory, identifierMappingFactory, failsafeBSignatureFactory);
            // This one JumpLabelMacroDetector is shared by BasicBlockAssigner,
            // JumpLabelDirectionHandler, JumpLabelProtector and TracerProtector;
            // CallAndAccessTreeCreator and LocalDataProtector get their own new detectors instead.
            var jumpLabelMacroDetector = new JumpLabelMacroDetector();
            // basicBlockAdministration goes to BasicBlockAssigner, InterfaceSignatureInitializer,
            // BlockSectionCreator, DynamizeCreator, the coded block propagation protector,
            // TracerInitializer and JumpLabelProtector, so all of them work on the same
            // administration object.
            var basicBlockAdministration = new BasicBlockAdministration(codedTreeFactory);
            // blockDetectorData is shared by BasicBlockDetector and its BasicBlockAssigner, and
            // dynamizeBlockDetectorData is shared by VariableUsageDetector and DynamizeCreator;
            // the latter also supplies the map for the B signature assigner state.
            var blockDetectorData = new BlockDetectorData();
            var dynamizeBlockDetectorData = new DynamizeBlockDetectorData(codedTreeFactory);
            // callState is given to CallProtector, and the value of its DCorrState property is
            // given to the jump label correction elements, so JumpDCorrCorrection and
            // CallcheckExternalPropagation work with the DCorr state taken from this call state.
            var callState = new CallState();
            // The assigner state takes VariableToBSignatureAssignerDescriptionMap from
            // dynamizeBlockDetectorData at construction; this same state object is passed both to
            // the correction elements and to the main BSignatureAssigner.
            var bSignatureAssignerState = new BSignatureAssignerState() { VariableToBSignatureAssignerDescriptionMap = dynamizeBlockDetectorData.VariableToBSignatureAssignerDescriptionMap };

            // Correction elements are built before the protector list because JumpLabelProtector
            // takes them in its constructor; they receive restrictedhandler and the shared DCorr
            // and B signature assigner states.
            var correctionElements = this.CreateCorrectionElements(protectionInstructionFactory, interfaceValueFactory, codedProtectionValueFactory, failsafeObjectFactory, identifierMappingFactory, callState.DCorrState, bSignatureAssignerState, restrictedhandler);
            // library is a single GlobalDataBlockInterfaceMechanism shared by
            // CallAndAccessTreeCreator and GlobalContextImportRouting; the know-how and variable
            // conventions are read from freshly resolved factories.
            var library = new GlobalDataBlockInterfaceMechanism(Resolve<IGlobalTreeFactory>(), interfaceValueFactory, identifierMappingFactory, failsafeObjectFactory, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus, Resolve<ICompileCommonFactory>().PlainCodedVariableConventions);

            // The list order is the order in which the protectors are returned: 18 entries, from
            // BasicBlockDetector down to BSignatureCorrectionDefaultValueAssigner.
            var returnValue = new List<ITreeProtector>();
            // BasicBlockDetector receives two handlers in list order, BasicBlockAssigner then
            // JumpLabelDirectionHandler, plus a UsedVariableAssigner; both handlers hold the
            // shared jump label macro detector and the assigner also holds blockDetectorData.
            returnValue.Add(new BasicBlockDetector(new List<IBasicBlockHandler>() { new BasicBlockAssigner(instructionFactory, blockDetectorData, basicBlockAdministration, codedTreeFactory, jumpLabelMacroDetector), new JumpLabelDirectionHandler(jumpLabelMacroDetector) }, new UsedVariableAssigner(), blockDetectorData));
            returnValue.Add(new InterfaceSignatureInitializer(identifierMappingFactory, interfaceValueFactory, basicBlockAdministration));
            returnValue.Add(new BlockSectionCreator(protectionInstructionFactory, basicBlockAdministration));
            returnValue.Add(new VariableUsageDetector(new DynamizeVariableAssigner(true), dynamizeBlockDetectorData, true));
            // DynamizeCreator takes the list from CreateDynamizeProtectors, which holds one
            // LocalDataProtector, and the same dynamizeBlockDetectorData that
            // VariableUsageDetector holds.
            returnValue.Add(new DynamizeCreator(protectionInstructionFactory, failsafeLibraryService, interfaceValueFactory, basicBlockAdministration, this.CreateDynamizeProtectors(failsafeObjectFactory, protectionInstructionFactory, valueCreatorFactory, interfaceValueFactory, codedTreeFactory, identifierMappingFactory), failsafeObjectFactory, dynamizeBlockDetectorData));
            // PropagationProtector combines the coded block propagation protector built by the
            // helper with OnlyCallPropagationProtector, which is the only user of the cast
            // propagation factory.
            returnValue.Add(new PropagationProtector(this.CreateCodedBlockPropagationProtector(protectionInstructionFactory, failsafeLibraryService, codedProtectionValueFactory, propagationExpectationFactory, basicBlockAdministration, interfaceValueFactory, failsafeObjectFactory, identifierMappingFactory), new OnlyCallPropagationProtector(propagationFactory, failsafeObjectFactory), failsafeObjectFactory));
            // LoopEndProtector receives the five loop end correction elements in the order
            // GetLoopEndCorrectionElements lists them.
            returnValue.Add(new LoopEndProtector(failsafeObjectFactory, protectionInstructionFactory, this.GetLoopEndCorrectionElements(protectionInstructionFactory, interfaceValueFactory, codedProtectionValueFactory, failsafeObjectFactory, identifierMappingFactory)));
            // TracerInitializer gets its own tracer check value creator; CreateCallProtectors
            // requests a separate one for the DCorr correction.
            returnValue.Add(new TracerInitializer(failsafeCodedProtectionFactory, protectionInstructionFactory, basicBlockAdministration, failsafeObjectFactory, interfaceValueFactory, valueCreatorFactory.CreateTracerCheckValueCreator()));
            // DSignatureMacroProtector receives this factory itself, which exposes
            // CreateDSignatureMacroInterface, together with a temp D value creator and a
            // DSignatureBlockInit built with a static-and-temp D value creator.
            returnValue.Add(new DSignatureMacroProtector(this, valueCreatorFactory.CreateTempDValueCreator(), new DSignatureBlockInit(failsafeObjectFactory, protectionInstructionFactory, valueCreatorFactory.CreateDStaticAndTempValueCreator())));
            // CallProtector holds callState and the two call protectors from CreateCallProtectors,
            // plus a DCorrStatePreparation.
            returnValue.Add(new CallProtector(callState, this.CreateCallProtectors(failsafeObjectFactory, protectionInstructionFactory, valueCreatorFactory, interfaceValueFactory, codedProtectionValueFactory, identifierMappingFactory), new DCorrStatePreparation()));
            // The main BSignatureAssigner is wrapped in a TreeProtectorGeneralVisitor typed on its
            // state interface and gets the temp and instance handlers in that array order.
            returnValue.Add(new TreeProtectorGeneralVisitor<IBSignatureAssignerState>(new BSignatureAssigner(bSignatureAssignerState, new IBSignatureAssignerTypeHandler[] { tempHandler, instanceHandler })));
            // DOffsetProtector gets a fresh DOffsetState that no other protector holds.
            returnValue.Add(new TreeProtectorGeneralVisitor<IDOffsetState>(new DOffsetProtector(new DOffsetState(), codedProtectionValueFactory)));
            // JumpLabelProtector receives the eight correction elements built earlier in this
            // method, along with the shared administration and detector.
            returnValue.Add(new JumpLabelProtector(protectionInstructionFactory, basicBlockAdministration, jumpLabelMacroDetector, correctionElements));
            // TracerProtector shares the jump label macro detector with the basic block handlers
            // and JumpLabelProtector.
            returnValue.Add(new TracerProtector(codedProtectionValueFactory, tracerCalculationFactory, identifierMappingFactory, jumpLabelMacroDetector));
            // A new JumpLabelMacroDetector is created here instead of using the shared one, and
            // the global tree factory and variable conventions are resolved again rather than
            // taken from locals.
            returnValue.Add(new CallAndAccessTreeCreator(new JumpLabelMacroDetector(), Resolve<IGlobalTreeFactory>(), Resolve<ICompileCommonFactory>().PlainCodedVariableConventions, identifierMappingFactory, interfaceValueFactory, new DataMemberResolver(), library));
            returnValue.Add(new GlobalContextImportRouting(Resolve<IProtectionInstructionFactory>(), interfaceValueFactory, codedProtectionValueFactory, Resolve<IGlobalTreeFactory>(), failsafeObjectFactory, library));
            returnValue.Add(new CallAndAccessTreePersistanceStorer());
            // BSignatureCorrectionDefaultValueAssigner is the last entry and needs only the coded
            // protection value factory.
            returnValue.Add(new BSignatureCorrectionDefaultValueAssigner(codedProtectionValueFactory));
            // Where drops any null entry while keeping order, ToList copies the result, and
            // AsReadOnly wraps that copy, so later changes to returnValue do not reach the caller
            // and the wrapper rejects modification.
            return returnValue.Where(t => t != null).ToList().AsReadOnly();
        }

        /// <summary>
        /// Creates the coded block propagation protector.
        /// </summary>
        /// <param name="protectionInstructionFactory">The protection instruction factory.</param>
        /// <param name="failsafeLibraryService">The failsafe library service.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="propagationExpectationFactory">The propagation expectation factory.</param>
        /// <param name="basicBlockAdministration">The basic block administration.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="supplementCachingFailsafeObjectFactory">The supplement caching failsafe object factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <returns>CodedBlockPropagationProtector</returns>
        private CodedBlockPropagationProtector CreateCodedBlockPropagationProtector(
            IProtectionInstructionFactory protectionInstructionFactory,
            IFailsafeLibraryService failsafeLibraryService,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IPropagationExpectationFactory propagationExpectationFactory,
            IBasicBlockAdministration basicBlockAdministration,
            IInterfaceValueFactory interfaceValueFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IIdentifierMappingFactory identifierMappingFactory)
        {
            // One PropagationMacros helper is shared by the coded block propagation protector and
            // its CodedBlockSimplePropagationScanProtector.
            var helper = new PropagationMacros((ICodedTreeFactory)this.Resolve<ICodedTreeFactory>());

            // Arguments follow the constructor's order: a fresh PropagationCreatorData, the shared
            // helper and scan protector, then the four propagation macro inserters, the single
            // block inserter and the two cluster section inserters built by the helper methods.
            return new CodedBlockPropagationProtector(
                protectionInstructionFactory,
                failsafeLibraryService,
                codedProtectionValueFactory,
                propagationExpectationFactory,
                new PropagationCreatorData(),
                helper,
                basicBlockAdministration,
                new CodedBlockSimplePropagationScanProtector(helper),
                this.CreatePropagationInserter(protectionInstructionFactory, codedProtectionValueFactory, interfaceValueFactory),
                this.CreateBlockPropagationInserters(protectionInstructionFactory, codedProtectionValueFactory, interfaceValueFactory, supplementCachingFailsafeObjectFactory, identifierMappingFactory),
                this.CreateSectionPropagationInserters(protectionInstructionFactory, failsafeLibraryService));
        }

        /// <summary>
        /// Creates the block propagation inserters.
        /// </summary>
        /// <param name="protectionInstructionFactory">The protection instruction factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="supplementCachingFailsafeObjectFactory">The supplement caching failsafe object factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <returns></returns>
        private IEnumerable<IBlockPropagationInserter> CreateBlockPropagationInserters(
            IProtectionInstructionFactory protectionInstructionFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IInterfaceValueFactory interfaceValueFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IIdentifierMappingFactory identifierMappingFactory)
        {
            // As an iterator, this method constructs nothing until it is enumerated, and each new
            // enumeration constructs a new CallCheckPropagationInserter.
            yield return new CallCheckPropagationInserter(protectionInstructionFactory, codedProtectionValueFactory, interfaceValueFactory, supplementCachingFailsafeObjectFactory, identifierMappingFactory);
        }

        /// <summary>
        /// Creates the section propagation inserters.
        /// </summary>
        /// <param name="protectionInstructionFactory">The protection instruction factory.</param>
        /// <param name="failsafeLibraryService">The failsafe library service.</param>
        /// <returns></returns>
        private IEnumerable<IInstructionSectionPopagationInserter> CreateSectionPropagationInserters(IProtectionInstructionFactory protectionInstructionFactory, IFailsafeLibraryService failsafeLibraryService)
        {
            // Both section inserters of one enumeration share this ClusterPropagationMacros; since
            // the method is an iterator, enumerating it again builds a new macro object and new
            // inserters.
            var clusterMacro = new ClusterPropagationMacros(protectionInstructionFactory);
            yield return new ClusterInitPropagationSectionInserter(clusterMacro);
            yield return new ClusterPropagationSectionInserter(clusterMacro);
        }

        /// <summary>
        /// Creates the dynamize protectors.
        /// </summary>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <param name="instructionFactory">The instruction factory.</param>
        /// <param name="valueCreatorFactory">The value creator factory.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="codedTreeFactory">The coded tree factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <returns></returns>
        private IEnumerable<IDynamizeProtector> CreateDynamizeProtectors(
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory,
            IProtectionInstructionFactory instructionFactory,
            IValueCreatorFactory valueCreatorFactory,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedTreeFactory codedTreeFactory,
            IIdentifierMappingFactory identifierMappingFactory)
        {
            // The single LocalDataProtector gets its own JumpLabelMacroDetector, separate from the
            // one shared in CreateTreeProtectors.
            return new List<IDynamizeProtector>() { new LocalDataProtector(failsafeObjectFactory, instructionFactory, valueCreatorFactory, codedTreeFactory, identifierMappingFactory, new JumpLabelMacroDetector(), interfaceValueFactory) };
        }

        /// <summary>
        /// Creates the correction elements.
        /// </summary>
        /// <param name="protectionInstructionFactory">The protection instruction factory.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <param name="dCorrState">State of the d corr.</param>
        /// <param name="bSignatureAssignerState">State of the b signature assigner.</param>
        /// <param name="restrictedTempHandler">The restricted temporary handler.</param>
        /// <returns></returns>
        private IEnumerable<IJumpLabelCorrectionElement> CreateCorrectionElements(
            IProtectionInstructionFactory protectionInstructionFactory,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            IDCorrState dCorrState,
            IBSignatureAssignerState bSignatureAssignerState,
            IBSignatureAssignerTypeHandler restrictedTempHandler)
        {
            // Bundle of factories handed to every correction element below; ValueCreatorFactory is
            // resolved here rather than passed in by the caller.
            var factories = new JumpLabelCorrectionElementFactories()
            {
                InterfaceValueFactory = interfaceValueFactory,
                CodedProtectionValueFactory = codedProtectionValueFactory,
                InstructionFactory = protectionInstructionFactory,
                ValueCreatorFactory = this.Resolve<IValueCreatorFactory>(),
                FailsafeObjectFactory = failsafeObjectFactory
            };

            // Separate bundle used only by the jump correction wirings for forward, backward and
            // external call check jumps.
            var jumpCorrectionWiringFactories = new JumpCorrectionWiringFactories()
                {
                    CodedProtectionValueFactory = codedProtectionValueFactory,
                    IdentifierMappingFactory = identifierMappingFactory,
                    SupplementCachingFailsafeObjectFactory = failsafeObjectFactory,
                    InterfaceValueFactory = interfaceValueFactory
                };

            // Correction elements are returned in this order, from Rewiring to
            // FinishCorrectionBlock; JumpDCorrCorrection and CallcheckExternalPropagation share
            // the DCorr state passed in.
            var returnValue = new List<IJumpLabelCorrectionElement>();
            returnValue.Add(new Rewiring(factories));
            returnValue.Add(new VariablesSignatureCorrection(factories));
            // JumpDCorrCorrection gets two separately built wiring lists, one for forward and one
            // for backward jumps, so their entries are distinct objects even where the types
            // match.
            returnValue.Add(new JumpDCorrCorrection(factories, dCorrState, this.GetJumpCorrectionWiringsForForwardJump(jumpCorrectionWiringFactories), this.GetJumpCorrectionWiringsForBackwardJump(jumpCorrectionWiringFactories)));
            returnValue.Add(new AddLoopD(factories));
            returnValue.Add(new PropagationCorrectionElement(factories));
            // This element holds its own BSignatureAssigner over the same assigner state as the
            // main assigner in CreateTreeProtectors, but with only the restricted temp handler.
            returnValue.Add(new MacroCacheBSignatureCorrectionElement(bSignatureAssignerState, new TreeProtectorGeneralVisitor<IBSignatureAssignerState>(new BSignatureAssigner(bSignatureAssignerState, new IBSignatureAssignerTypeHandler[] { restrictedTempHandler }))));
            returnValue.Add(new CallcheckExternalPropagation(factories, dCorrState, GetJumpLabelCorrectionWiringsForExternalCallCheckPropagation(jumpCorrectionWiringFactories)));
            returnValue.Add(new FinishCorrectionBlock(factories));

            return returnValue;
        }

        /// <summary>
        /// Gets the jump correction wirings for forward jump.
        /// </summary>
        /// <param name="jumpCorrectionWiringFactories">The jump correction wiring factories.</param>
        /// <returns>A list of IJumpCorrectionWiring</returns>
        private List<IJumpCorrectionWiring> GetJumpCorrectionWiringsForForwardJump(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
        {
            // Forward jump wiring: a B signature parameter whose IInstructionParameter.HasValue is
            // false gets an ignorable B signature value of 0, and the D signature wiring, built
            // without a filter, creates D signature 0; the cast to IInstructionParameter throws
            // InvalidCastException for a parameter that does not implement it.
            return new List<IJumpCorrectionWiring>()
                {
                    new JumpDCorrectionVirtualInputWiring(jumpCorrectionWiringFactories),
                    new JumpDCorrectionDCorrWiring(jumpCorrectionWiringFactories),
                    new JumpDCorrectionConstantValueWiring<IBSignatureParameter>(jumpCorrectionWiringFactories, p => !((IInstructionParameter)p).HasValue, (t, p, bsig) => { return t.CreateToBeIgnoredBSignatureValue(0); }),
                    new JumpDCorrectionConstantValueWiring<IDSignatureParameter>(jumpCorrectionWiringFactories, (t, p, bsig) => { return t.CreateDSignature(0); }),
                };
        }

        /// <summary>
        /// Gets the jump correction wirings for backward jump.
        /// </summary>
        /// <param name="jumpCorrectionWiringFactories">The jump correction wiring factories.</param>
        /// <returns>A list of IJumpCorrectionWiring</returns>
        private List<IJumpCorrectionWiring> GetJumpCorrectionWiringsForBackwardJump(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
        {
            // Backward jump wiring differs from the forward case only in the D signature entries:
            // Min parameters get D signature 0, while Calculated parameters get a D signature
            // computed from bsig and the operand type of the parameter's data type, and the cast
            // to IDataTypeParameter throws if p does not implement it.
            return new List<IJumpCorrectionWiring>()
                {
                    new JumpDCorrectionVirtualInputWiring(jumpCorrectionWiringFactories),
                    new JumpDCorrectionDCorrWiring(jumpCorrectionWiringFactories),
                    new JumpDCorrectionConstantValueWiring<IBSignatureParameter>(jumpCorrectionWiringFactories, p => !((IInstructionParameter)p).HasValue, (t, p, bsig) => { return t.CreateToBeIgnoredBSignatureValue(0); }),
                    new JumpDCorrectionConstantValueWiring<IDSignatureParameter>(jumpCorrectionWiringFactories, t => t.DSignatureType == DSignatureType.Min, (t, p, bsig) => { return t.CreateDSignature(0); }),
                    new JumpDCorrectionConstantValueWiring<IDSignatureParameter>(jumpCorrectionWiringFactories, t => t.DSignatureType == DSignatureType.Calculated, (t, p, bsig) => { return t.CreateDSignature(bsig, ((IDataTypeParameter)p).DataType.OperandType); }),
                };
        }

        /// <summary>
        /// Gets the jump label correction wirings for external call check propagation.
        /// </summary>
        /// <param name="jumpCorrectionWiringFactories">The jump correction wiring factories.</param>
        /// <returns>A list of IJumpCorrectionWiring</returns>
        private static List<IJumpCorrectionWiring> GetJumpLabelCorrectionWiringsForExternalCallCheckPropagation(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
        {
            // External call check wiring starts with the three external call check wirings, then
            // the DCorr wiring, and carries only the B signature constant entry, with no D
            // signature constant wiring.
            return new List<IJumpCorrectionWiring>()
                {
                    new ExternalCallcheckCallParameterWiring(jumpCorrectionWiringFactories),
                    new ExternalCallcheckLastWiring(jumpCorrectionWiringFactories),
                    new ExternalCallcheckVariableWiring(jumpCorrectionWiringFactories),
                    new JumpDCorrectionDCorrWiring(jumpCorrectionWiringFactories),
                    new JumpDCorrectionConstantValueWiring<IBSignatureParameter>(jumpCorrectionWiringFactories, p => !((IInstructionParameter)p).HasValue, (t, p, bsig) => { return t.CreateToBeIgnoredBSignatureValue(0); }),
                };
        }

        /// <summary>
        /// Gets the loop end correction elements.
        /// </summary>
        /// <param name="protectionInstructionFactory">The protection instruction factory.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="supplementCachingFailsafeObjectFactory">The supplement caching failsafe object factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <returns></returns>
        private IEnumerable<ILoopEndCorrectionElement> GetLoopEndCorrectionElements(
            IProtectionInstructionFactory protectionInstructionFactory,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IIdentifierMappingFactory identifierMappingFactory)
        {
            // Same shape of factory bundle as in CreateCorrectionElements, again with
            // ValueCreatorFactory resolved here.
            var factories = new LoopEndFactories()
            {
                InterfaceValueFactory = interfaceValueFactory,
                CodedProtectionValueFactory = codedProtectionValueFactory,
                InstructionFactory = protectionInstructionFactory,
                ValueCreatorFactory = this.Resolve<IValueCreatorFactory>(),
                FailsafeObjectFactory = supplementCachingFailsafeObjectFactory
            };

            // Wiring factory bundle for the loop end DCorr wirings, built separately from the one
            // in CreateCorrectionElements.
            var jumpCorrectionWiringFactories = new JumpCorrectionWiringFactories()
            {
                CodedProtectionValueFactory = codedProtectionValueFactory,
                IdentifierMappingFactory = identifierMappingFactory,
                SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory,
                InterfaceValueFactory = interfaceValueFactory
            };

            // Five loop end correction elements in a fixed order; the DCorr loop end correction
            // has its own wiring list, whose B and D signature constant entries have no filter,
            // unlike the jump wirings that filter B signatures on HasValue.
            return new List<ILoopEndCorrectionElement>()
            {
                new DIncCalculation(factories),
                new VariableDCorrection(factories),
                new DCorrLoopEndCorrection(
                    factories,
                    new List<IJumpCorrectionWiring>()
                    {
                        new LoopEndDTempToDAddWiring(jumpCorrectionWiringFactories),
                        new JumpDCorrectionDCorrWiring(jumpCorrectionWiringFactories),
                        new JumpDCorrectionVirtualInputWiring(jumpCorrectionWiringFactories),
                        new JumpDCorrectionConstantValueWiring<IBSignatureParameter>(jumpCorrectionWiringFactories, (t, p, bsig) => { return t.CreateToBeIgnoredBSignatureValue(0); }),
                        new JumpDCorrectionConstantValueWiring<IDSignatureParameter>(jumpCorrectionWiringFactories, (t, p, bsig) => { return t.CreateDSignature(0); }),
                    }),
                new TrCheckAndPropagationCorrection(factories),
                new DTempReInit(factories)
            };
        }

        /// <summary>
        /// Creates the d correction zero wiring.
        /// </summary>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <returns></returns>
        private DZeroWiring CreateDCorrZeroWiring(IInterfaceValueFactory interfaceValueFactory, ICodedProtectionValueFactory codedProtectionValueFactory)
        {
            // Builds a DZeroWiring for DSignatureType.Max, used as the inner wiring of
            // DCorrWiring.
            return new DZeroWiring(interfaceValueFactory, codedProtectionValueFactory, DSignatureType.Max);
        }

        /// <summary>
        /// Creates the propagation inserter.
        /// </summary>
        /// <param name="protectionInstructionFactory">The protection instruction factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <returns></returns>
        private IEnumerable<IPropagationMacroInserter> CreatePropagationInserter(
            IProtectionInstructionFactory protectionInstructionFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IInterfaceValueFactory interfaceValueFactory)
        {
            // Four propagation macro inserters in a fixed order; only CallPropagationInserter
            // takes the interface value factory, and it resolves the failsafe object factory
            // itself.
            return new List<IPropagationMacroInserter>()
                {
                    new ExternalAndSimplePropagationInserter(protectionInstructionFactory, codedProtectionValueFactory),
                    new CorrectionPropagationInserter(protectionInstructionFactory, codedProtectionValueFactory),
                    new CallPropagationInserter(protectionInstructionFactory, codedProtectionValueFactory, interfaceValueFactory, this.Resolve<ISupplementCachingFailsafeObjectFactory>()),
                    new CallCorrectionPropagationInserter(protectionInstructionFactory, codedProtectionValueFactory),
                };
        }

        /// <summary>
        /// Creates a list of call protectors.
        /// </summary>
        /// <param name="supplementCachingFailsafeObjectFactory">The supplement caching failsafe object factory.</param>
        /// <param name="protectionInstructionFactory">The coded protection instruction factory.</param>
        /// <param name="valueCreatorFactory">The value creator factory.</param>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="identifierMappingFactory">The identifier mapping factory.</param>
        /// <returns></returns>
        private IEnumerable<ICallProtector> CreateCallProtectors(
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IProtectionInstructionFactory protectionInstructionFactory,
            IValueCreatorFactory valueCreatorFactory,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory)
        {
            // Two call protectors: the DCorr correction for the new global data concept, built
            // with the parameter wirings and two value creators, and InstanceBSupplier.
            var returnValue = new List<ICallProtector>();
                // ToList copies the wirings into a new List, so the DCorr correction holds a list
                // separate from the one the helper created.
                var parameterWiringList =
                    this.CreateDCorrParameterWiringsForNewGlobalDataConcept(
                        interfaceValueFactory,
                        codedProtectionValueFactory,
                        supplementCachingFailsafeObjectFactory)
                        .ToList();

                returnValue.Add(new DCorrCorrectionNewGlobalDataConcept(
                        supplementCachingFailsafeObjectFactory,
                        protectionInstructionFactory,
                        parameterWiringList,
                        valueCreatorFactory.CreateTracerCheckValueCreator(),
                        valueCreatorFactory.CreateTempDValueCreator()));
                returnValue.Add(new InstanceBSupplier(codedProtectionValueFactory, identifierMappingFactory));

                return returnValue;
        }

        /// <summary>
        /// Creates the d corr parameter wirings for new global data concept.
        /// </summary>
        /// <param name="interfaceValueFactory">The interface value factory.</param>
        /// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
        /// <param name="supplementCachingFailsafeObjectFactory">The supplement caching failsafe object factory.</param>
        /// <returns></returns>
        private IEnumerable<IParameterWiring> CreateDCorrParameterWiringsForNewGlobalDataConcept(
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
        {
            // DCorrWiring carries a DZeroWiring for Max, and two more DZeroWiring entries cover
            // Calculated and Min, so each of these three D signature types has its own zero
            // wiring.
            return new List<IParameterWiring>()
                {
                    new DCorrWiring(interfaceValueFactory, codedProtectionValueFactory, supplementCachingFailsafeObjectFactory, this.CreateDCorrZeroWiring(interfaceValueFactory, codedProtectionValueFactory)),
                    new AllCallParameterToDefaultCurrentCallWiring(interfaceValueFactory, codedProtectionValueFactory),
                    new AllInstanceBSignatureZeroWiring(interfaceValueFactory, codedProtectionValueFactory),
                    new DZeroWiring(interfaceValueFactory, codedProtectionValueFactory, DSignatureType.Calculated),
                    new DZeroWiring(interfaceValueFactory, codedProtectionValueFactory, DSignatureType.Min),
                };
        }

        /// <summary>
        /// Creates the d signature macro interface.
        /// </summary>
        /// <param name="instructionBlock">The instruction block.</param>
        /// <returns></returns>
        public IDSignatureCallProtection CreateDSignatureMacroInterface(IInstructionBlock instructionBlock)
        {
            // The factories are resolved on each call; the block extension is created from
            // instructionBlock.Block, so a null instructionBlock throws NullReferenceException on
            // that access.
            var failsafeObjectFactory = Resolve<ISupplementCachingFailsafeObjectFactory>();
            return new DSignatureCallProtection(failsafeObjectFactory.Create<Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.ICodedProtectionBlockExtension>(instructionBlock.Block), this.Resolve<ICodedProtectionValueFactory>(), this.Resolve<IProtectionInstructionFactory>(), this.Resolve<IInterfaceValueFactory>(), failsafeObjectFactory);
        }
    }
}
