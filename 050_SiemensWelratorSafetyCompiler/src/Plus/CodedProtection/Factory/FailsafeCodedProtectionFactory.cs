/*
 * Builds the coded-protection pipeline for a coded tree and the helper objects that pipeline and
 * its propagation code need. CreateCodedTreeProtection asks CreateProtectors for five protector
 * groups in a fixed order: load stored data, analyze, main protect, store data, global data
 * access. It hands these groups, together with a lazily built block interface variable creator, to
 * a CodedTreeProtection. The other public methods create value converters, propagation inserters
 * and connecters, interface variable creators and global-data protection elements. Several of
 * these objects share one lazily cached BSignature resolver, which CleanCache drops so that the
 * next access builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Common.Implementation;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Storage;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Storage;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using CodedMemberInitializer = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    internal class FailsafeCodedProtectionFactory : AbstractFactory, IFailsafeCodedProtectionFactory, ICodedProtectionProtectionElementFactory, IPropagationFactory
    {
        /// <summary>
        /// Labels passed to the tree protector executers and the data block init protector to name
        /// their stage. Value initialisation is used by the main group, and the others by the
        /// analyze and main groups.
        /// </summary>
        private const string IdbProtectorStageValueInitialisation = "Value initialisation";
        private const string TreeProtectorStageGlobalCallDetection = "Global call detection";
        private const string TreeProtectorStageLockAndJumpDcorr = "Generic-locking and jump DCorr";
        private const string TreeProtectorStageVirtualInOutMapping = "Virtual InOut mapping";
        private const string TreeProtectorStageNormalProtect = "Protect";

        /// <summary>
        /// Filled once in the constructor and only read afterwards, so CreateValueConverter hands
        /// the same converter instance to every caller asking for a given type.
        /// </summary>
        private readonly IDictionary<TypeClass, ICodedProtectionValueConverter> m_ValueConverters;
        /// <summary>
        /// Built on the first call of CreateConcreteInterfaceCreators and never reset, so every
        /// aggregation from CreateInterfaceCreator wraps the same eight creator instances.
        /// </summary>
        private List<IInterfaceVariableCreator> m_InterfaceCreators;
        /// <summary>
        /// Created on first access by the BlockInterfaceVariableCreator property and shared by
        /// every coded tree protection and implementation this factory creates; CleanCache leaves
        /// it in place.
        /// </summary>
        private IBlockInterfaceVariableCreatorInternal m_BlockInterfaceVariableCreator;
        /// <summary>
        /// The one resolver given to every CodedTreeBSignatureResolver this factory builds, so a
        /// resolver rebuilt after CleanCache still shares it. The global data mapper in
        /// CreateDataProtectors gets its own separate instance instead.
        /// </summary>
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal = new DataMemberResolverInternal();
        /// <summary>
        /// Cache behind the CodedTreeBSignatureResolver property; null means the next access builds
        /// a new resolver.
        /// </summary>
        private ICodedTreeBSignatureResolver m_CodedTreeBSignatureResolver;

        public FailsafeCodedProtectionFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            // INT32 and UINT16 both get 16, DINT32 and UDINT32 get 32, L_INT and L_UINT get 64.
            // The flag is true for the first three entries and false for the last three.
            m_ValueConverters = new Dictionary<TypeClass, ICodedProtectionValueConverter>()
                {
                    { TypeClass.INT32, new CodedProtectionValueConverter(16, true) },
                    { TypeClass.DINT32, new CodedProtectionValueConverter(32, true) },
                    { TypeClass.L_INT, new CodedProtectionValueConverter(64, true) },
                    { TypeClass.UINT16, new CodedProtectionValueConverter(16, false) },
                    { TypeClass.UDINT32, new CodedProtectionValueConverter(32, false) },
                    { TypeClass.L_UINT, new CodedProtectionValueConverter(64, false) }
                };
        }

        /// <summary>
        /// The first four entries bind interfaces to Dlcs values and the rest to concrete classes,
        /// and later Resolve calls in this class depend on them.
        /// ISupplementCachingFailsafeObjectFactory and IInterfaceCommonFactory are resolved here
        /// without being registered in this method.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<ICompilerFlagService>(Dlcs.CompilerFlagService);
            Register<IIdentifierMappingFactory, IdentifierMappingFactory>();
            Register<ITreeProtectorFactory, TreeProtectorFactory>();
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
            Register<ICodedTreeFactory, CodedTreeFactory>();
            Register<IPropagationExpectationFactory, PropagationExpectationFactory>();
            Register<IProtectionInstructionFactory, ProtectionInstructionFactory>();
            Register<ICodedProtectionValueFactory, CodedProtectionValueFactory>();
            Register<IValueCreatorFactory, ValueCreatorFactory>();
            Register<IGlobalTreeFactory, GlobalTreeFactory>();
        }

        /// <summary>
        /// Resolved anew on each access, as are the two properties below; nothing is cached in
        /// fields.
        /// </summary>
        private ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory
        {
            get { return Resolve<ISupplementCachingFailsafeObjectFactory>(); }
        }

        private IIdentifierMappingFactory IdentifierMappingFactory
        {
            get { return Resolve<IIdentifierMappingFactory>(); }
        }

        private IFailsafeDevSetting DevSettings
        {
            get { return Resolve<IFailsafeDevSetting>(); }
        }

        private IBlockInterfaceVariableCreatorInternal BlockInterfaceVariableCreator
        {
            get
            {
                // Resolves its four dependencies only on the first access; later accesses return
                // the stored instance.
                return m_BlockInterfaceVariableCreator ?? (m_BlockInterfaceVariableCreator =
                        new BlockInterfaceVariableCreator(Resolve<IIdentifierMappingFactory>(), this,
                                SupplementCachingFailsafeObjectFactory, Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver()));
            }
        }

        /// <summary>
        /// Looks up the table filled in the constructor. For example, TypeClass.L_UINT returns the
        /// converter built with 64 and false. Any type not among the six keys throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        public ICodedProtectionValueConverter CreateValueConverter(TypeClass targetType)
        {
            ICodedProtectionValueConverter converter;
            if (!m_ValueConverters.TryGetValue(targetType, out converter))
            {
                throw new InvalidOperationException(string.Format("No value converter available for target type {0}!", targetType));
            }
            return converter;
        }

        /// <summary>
        /// Iterator method, so nothing below runs until the caller enumerates it. CallChains, the
        /// IDB init protectors and the dynamize detector data are then built once, before the first
        /// group is produced, and shared by the groups that take them.
        /// </summary>
        private IEnumerable<IEnumerable<IProtector>> CreateProtectors(ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            var treeProtectorFactory = Resolve<ITreeProtectorFactory>();
            var callChains = new CallChains(codedTree, IdentifierMappingFactory);
            var interfaceValueFactory = Resolve<IInterfaceValueFactory>();

            // Built here, ahead of the main group, so the DataBlockInitProtector at the end of
            // that group receives the initializers.
            var idbInitProtectors = GetIdbInitProtectors(callChains);

            var codedTreeFactory = Resolve<ICodedTreeFactory>();
            // One instance shared with the analyze group's VariableUsageDetector.
            IDynamizeBlockDetectorData dynamizeBlockDetectorData =
                new DynamizeBlockDetectorData(codedTreeFactory);

            // ToArray runs each inner iterator at once. Every protector in a group is therefore
            // constructed, and its services resolved, when the groups are produced rather than
            // when they are later walked. The yield order here is the order CodedTreeProtection
            // receives them.
            yield return CreateLoadProtectionDataProtectors(codedTree).ToArray().AsEnumerable();
            yield return CreateAnalyzeProtectors(codedTree, progressFeedback, interfaceValueFactory, dynamizeBlockDetectorData).ToArray().AsEnumerable();
            yield return CreateMainProtectors(codedTree, progressFeedback, idbInitProtectors, treeProtectorFactory, interfaceValueFactory).ToArray().AsEnumerable();
            yield return CreateStoreProtectionDataProtectors(codedTree).ToArray().AsEnumerable();
            yield return CreateDataProtectors(codedTree, progressFeedback).ToArray().AsEnumerable();
        }

        /// <summary>
        /// Yields a feedback context update first, then the mapper for global F-program context
        /// data block values. The mapper gets a fresh interface children cache and a fresh data
        /// member resolver.
        /// </summary>
        private IEnumerable<IProtector> CreateDataProtectors(ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            yield return new TreeProtectorFeedbackContextUpdater(progressFeedback, PlusCompileResources.AnalyzingGlobalDataAccess);
            var globalTreeFactory = Resolve<IGlobalTreeFactory>();

            yield return
                new GlobalFProgramContextDataBlockValueMapper(codedTree, globalTreeFactory,
                                                              new InterfaceChildrenCache
                                                              <ICompileInterfaceMember>(),
                                                              new DataMemberResolverInternal());
        }

        private IEnumerable<IProtector> CreateStoreProtectionDataProtectors(ICodedTree codedTree)
        {
            // Same storage list as the load group, but each stored entry is written with Store,
            // and the flag passed is true where the load group passes false.
            yield return new StorageProtector(codedTree,
                (data, block) => data.Store(block),
                CreateStorageProtectors(),
                true);
        }
        
        private IEnumerable<IProtector> CreateLoadProtectionDataProtectors(ICodedTree codedTree)
        {
            // Counterpart of the store group: reads each storage entry with Load and passes false.
            yield return new StorageProtector(codedTree,
                (data, block) => data.Load(block),
                CreateStorageProtectors(),
                false);
        }
        
        /// <summary>
        /// Because this is an iterator, each enumeration of the returned sequence creates a new
        /// InterfaceGuidelineStorage.
        /// </summary>
        private IEnumerable<IStorageProtectionData> CreateStorageProtectors()
        {
            yield return new InterfaceGuidelineStorage();
        }

        /// <summary>
        /// Main group in order: the factory's tree protectors under the Protect stage, the call and
        /// access tree loader, the global F-program context creator, and finally the IDB value
        /// initialisation.
        /// </summary>
        private IEnumerable<IProtector> CreateMainProtectors(ICodedTree codedTree, IProgressFeedback progressFeedback, IEnumerable<IDataBlockInitProtector> idbInitProtectors, ITreeProtectorFactory treeProtectorFactory, IInterfaceValueFactory interfaceValueFactory)
        {
            var globalTreeFactory = Resolve<IGlobalTreeFactory>();
            // Reports progress only for blocks whose GenerationNeeded is set; other blocks pass
            // through silently.
            Action<IInstructionBlock> onInstructionBlockAction = instructionBlock =>
            {
                if (instructionBlock.GenerationNeeded)
                {
                    progressFeedback.UpdateProgress(string.Format(PlusCompileResources.ProtectingCodedSafetyProgramBlock, instructionBlock.Name, instructionBlock.BlockAbsoluteName));
                }
            };
            yield return new TreeProtectorExecuter(treeProtectorFactory.CreateTreeProtectors(codedTree), codedTree, TreeProtectorStageNormalProtect, DevSettings, progressFeedback, onInstructionBlockAction);
            yield return new CallAndAccessTreeLoader(codedTree, globalTreeFactory, new GlobalDataBlockInterfaceMechanism(globalTreeFactory, interfaceValueFactory, IdentifierMappingFactory, SupplementCachingFailsafeObjectFactory, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus, new PlainCodedVariableConventions("\"")));
            // The correction placement and data block creator are built here and only handed to
            // the GlobalFProgramContextCreator below.
            IGlobalCorrectionPlacement globalCorrectionPlacement = new GlobalCorrectionPlacement(IdentifierMappingFactory, Resolve<IProtectionInstructionFactory>(), Resolve<IValueCreatorFactory>(), Resolve<ICodedTreeFactory>(), Resolve<IInterfaceValueFactory>(), globalTreeFactory);
            IGlobalFProgramContextDataBlockCreator globalFProgramContextCreator = new GlobalFProgramContextDataBlockCreator(Resolve<IBlockGenerationService>(), Resolve<ICompilerFlagService>());
            yield return
                new GlobalFProgramContextCreator(codedTree, globalCorrectionPlacement, globalTreeFactory,
                                                 globalFProgramContextCreator,
                                                 new GlobalDataMemberInit(this));

            //* Init- DBs
            yield return
                new DataBlockInitProtector(idbInitProtectors, codedTree,
                                           IdbProtectorStageValueInitialisation,
                                           DevSettings, progressFeedback);
        }

        /// <summary>
        /// Analyze group in order: feedback context, coded identification calculation, global call
        /// detection, virtual InOut mapping, then generic locking with jump-label propagation. Each
        /// TreeProtectorExecuter here gets its own stage label and protector list.
        /// </summary>
        private IEnumerable<IProtector> CreateAnalyzeProtectors(ICodedTree codedTree, IProgressFeedback progressFeedback,
                                                                IInterfaceValueFactory interfaceValueFactory,
                                                                IDynamizeBlockDetectorData dynamizeBlockDetectorData)
        {
            yield return new TreeProtectorFeedbackContextUpdater(progressFeedback, PlusCompileResources.AnalyzingCodedSafetyProgram);
            yield return new CodedIdentificationCalculationProtector(codedTree.CodedIdentification, IdentifierMappingFactory.CreateCodedIdentificationCalculation());

            ITreeProtector locateGlobalCallDetector = new GlobalCallDetector(new ContextScanState(), interfaceValueFactory, new NothingTodoInstructionBlockConfigurator());
            yield return new TreeProtectorExecuter(new List<ITreeProtector>() {locateGlobalCallDetector}, codedTree, TreeProtectorStageGlobalCallDetection, DevSettings, progressFeedback);
            ITreeProtector dynamizeVariableReferenceTree = new VariableUsageDetector(new DynamizeVariableAssigner(false), dynamizeBlockDetectorData, false);
            yield return new TreeProtectorExecuter(new List<ITreeProtector>() { dynamizeVariableReferenceTree }, codedTree, TreeProtectorStageVirtualInOutMapping, DevSettings, progressFeedback);

            // The locker and the jump-label propagator run inside one executer under a single
            // stage.
            yield return new TreeProtectorExecuter(new List<ITreeProtector>{new GenericInstructionLocker(), new BlockContainsJumpLabelPropagator()}, codedTree, TreeProtectorStageLockAndJumpDcorr, DevSettings, progressFeedback);
        }

        /// <summary>
        /// Returns a list holding one DataBlockCodedMemberInitializeProtector with eight
        /// initializers in the order shown.
        /// </summary>
        private IEnumerable<IDataBlockInitProtector> GetIdbInitProtectors(ICallChains callChains)
        {
            var idbInitProtectors = new List<IDataBlockInitProtector>();
            // ToList materializes the calculators once, so the seven initializers that take
            // plainToCoded share the same calculator instances. The first initializer gets a lazy
            // sequence whose first calculator is PlainCalculator instead of
            // PlainWithBSignatureCalculator.
            var plainToCoded = GetPlainToCodedValueCalculators().ToList();
            var propagationExpectationFactory = Resolve<IPropagationExpectationFactory>();
            idbInitProtectors.Add(new DataBlockCodedMemberInitializeProtector(callChains,
                new List<CodedMemberInitializer.ICodedMemberInitializer>()
                    {
                        new CodedMemberInitializer.WithProtectionElementInitializer(this, CodedTreeBSignatureResolver, GetPlainToCodedValueCalculators(true)),
                        new CodedMemberInitializer.CodedUserArrayInitializer(this, CodedTreeBSignatureResolver, plainToCoded), 
                        new CodedMemberInitializer.IsNotCalledOrSharedDbInitializer(this, CodedTreeBSignatureResolver, plainToCoded),
                        new CodedMemberInitializer.CodedArrayInitializer(this, CodedTreeBSignatureResolver, plainToCoded),
                        new CodedMemberInitializer.CodedInitializer(this, CodedTreeBSignatureResolver, plainToCoded),
                        new CodedMemberInitializer.TracerStartInitializer(this, CodedTreeBSignatureResolver, plainToCoded),     
                        new CodedMemberInitializer.GlobalStorageInitializer(this, CodedTreeBSignatureResolver, plainToCoded, propagationExpectationFactory),
                        new CodedMemberInitializer.GlobalContextVariableInitializer(this, CodedTreeBSignatureResolver, plainToCoded)
                    }));
            return idbInitProtectors;
        }
        
        /// <summary>
        /// Each call returns a new aggregation, but every aggregation wraps the cached creator
        /// list.
        /// </summary>
        public IInterfaceVariableCreator CreateInterfaceCreator()
        {
            return new InterfaceVariableCreatorAggregation(CreateConcreteInterfaceCreators());
        }

        #region Propagation related

        /// <summary>
        /// Casts the block to IFBlock, so a block of another kind throws InvalidCastException. It
        /// then wraps the Control2Instance of the runtime group that the block is the safety main
        /// caller of.
        /// </summary>
        private ICodedProtectionBlockExtension GetCtrl2InstanceOf(IInstructionBlock fOrganisationBlock, ISupplementCachingFailsafeObjectFactory fom)
        {
            IFRuntimegroup runtimegroup = GetRuntimegroupOf((IFBlock)fOrganisationBlock.Block);
            return
                fom.Create<ICodedProtectionBlockExtension>(
                    runtimegroup.ControlBlocks.Control2Instance);
        }

        private IFRuntimegroup GetRuntimegroupOf(IFBlock fOb)
        {
            // Single throws unless exactly one runtime group names this block as its safety main
            // caller. The && checks HasSafetyMainCaller first, so SafetyMainCaller is read only on
            // groups that have one.
            return
                fOb.FCpu.FailsafeProgram.Runtimegroups.Single(
                    t => t.MainBlocks.HasSafetyMainCaller && t.MainBlocks.SafetyMainCaller.Equals(fOb));
        }

        #endregion

        public ICodedTreeProtection CreateCodedTreeProtection(ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            // The count check guards the fixed positional mapping below. If the array is not
            // exactly five groups long, the constructor would otherwise receive misplaced or
            // missing groups.
            var allProtectors = CreateProtectors(codedTree, progressFeedback).ToArray();
            if (allProtectors.Length != 5)
            {
                throw new FCodedProtectionException("Create Protectors returned incorrect amount of protectors.");
            }

            return new CodedTreeProtection(codedTree, BlockInterfaceVariableCreator, allProtectors[0], allProtectors[1], allProtectors[2], allProtectors[3], allProtectors[4]);
        }

        /// <summary>
        /// Passes this factory and the cached BlockInterfaceVariableCreator, so the implementation
        /// shares state with every coded tree protection created here.
        /// </summary>
        public IFailsafeCodedProtection CreateFailsafeCodedProtectionImplementation(IFomPackage fomPackage)
        {
            return new FailsafeCodedProtectionImplementation(this, Resolve<IIdentifierMappingFactory>(), fomPackage,
                                                             BlockInterfaceVariableCreator, Resolve<IPropagationExpectationFactory>(), SupplementCachingFailsafeObjectFactory,
                                                             Resolve<IGlobalTreeFactory>());
        }

        /// <summary>
        /// Only the BSignature resolver is dropped. Objects already holding the old resolver keep
        /// it, and the value converters, interface creators and block interface variable creator
        /// stay cached.
        /// </summary>
        public void CleanCache()
        {
            m_CodedTreeBSignatureResolver = null;
        }


        /// <summary>
        /// IsFob is tested before IsCover, so a block with both flags gets the global inserter. A
        /// block with neither flag throws FCodedProtectionException.
        /// </summary>
        public IOnlyCallPropagationInserter CreateOnlyCallPropagationInserter(IInstructionBlock instructionBlock)
        {
            var propagationExpectationFactory = Resolve<IPropagationExpectationFactory>();
            var fom = SupplementCachingFailsafeObjectFactory;
            ICodedProtectionBlockExtension blockExtension = fom.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);
            IProtectionInstructionFactory protectionInstructionFactory = Resolve<IProtectionInstructionFactory>();
            if (blockExtension.IsFob)
            {
                // Needs the Control2 instance extension of the block's runtime group, found
                // through GetCtrl2InstanceOf.
                var propagationInfo = new GlobalPropagationInfo(instructionBlock, propagationExpectationFactory, GetCtrl2InstanceOf(instructionBlock, fom), blockExtension);
                return new GlobalPropagationInserter(propagationExpectationFactory,
                                                         Resolve<ICodedProtectionValueFactory>(), this,
                                                         protectionInstructionFactory, propagationInfo, Resolve<IInterfaceValueFactory>(), fom);
            }
            if (blockExtension.IsCover)
            {
                IPropagationExpectationSignature propagationExpectationSignature =
                    propagationExpectationFactory.GetPropagationExpectation(instructionBlock.Block);
                return new DriverPropagationInserter(propagationExpectationFactory, Resolve<ICodedProtectionValueFactory>(), this,
                                                         protectionInstructionFactory, propagationExpectationSignature, fom);
            }
            throw new FCodedProtectionException("Cannot get a propagation inserter for: " + instructionBlock.Name);
        }

        /// <summary>
        /// Only this connecter method rejects a null argument; the other Create...Connecter methods
        /// pass their arguments on unchecked.
        /// </summary>
        public IGlobalPropagationConnecter CreateGlobalPropagationSumConnecter(PropagationSumConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            return new GlobalPropagationSumConnecter(IdentifierMappingFactory, Resolve<ICodedProtectionValueFactory>(), Resolve<IInterfaceValueFactory>(), connection);
        }

        public IGlobalPropagationConnecter CreateGlobalPropagationCheckConnecter(IMacroInstruction macro, IGenericInstruction call, IPropagationExpectationSignature fobExpectationSignature, ICompileInterfaceMember globalPropagationVariable)
        {
            return new GlobalPropagationCheckConnecter(Resolve<ICodedProtectionValueFactory>(), Resolve<IInterfaceValueFactory>(), macro, call, fobExpectationSignature, globalPropagationVariable);
        }

        public IGlobalPropagationConnecter CreateGlobalPropagationGlobalInitConnecter(IMacroInstruction macro,
                                                                                      IPropagationExpectationSignature
                                                                                          fobExpectationSignature,
                                                                                      IGenericInstruction ctrl1Call)
        {
            return new GlobalPropagationGlobalInitConnecter(Resolve<ICodedProtectionValueFactory>(), Resolve<IInterfaceValueFactory>(), macro, fobExpectationSignature,
                                                            ctrl1Call);
        }

        public IGlobalPropagationConnecter CreateGlobalPropagationSumCoverConnecter(PropagationSumCoverConnection connection)
        {
            return new GlobalPropagationSumCoverConnecter(IdentifierMappingFactory, Resolve<ICodedProtectionValueFactory>(), Resolve<IInterfaceValueFactory>(), connection);
        }
        #region CreateConcreteInterfaceCreators
        /// <summary>
        /// Fills the list once; AsReadOnly returns a read-only view over that same list, so callers
        /// cannot add or remove creators.
        /// </summary>
        private IEnumerable<IInterfaceVariableCreator> CreateConcreteInterfaceCreators()
        {
            if (m_InterfaceCreators == null)
            {
                m_InterfaceCreators = new List<IInterfaceVariableCreator>
                    {
                        new TempDVariableCreators(),
                        new DVariableCreator(),
                        new PropagationVariableCreator(),
                        new TracerCheckVariableCreator(),
                        new CallCheckVariableCreator(),
                        new TracerStartVariableCreator(),
                        new TracerVariableCreator(),
                        new GlobalCorrectionVariableCreator()
                    };
            }
            return m_InterfaceCreators.AsReadOnly();
        }
        #endregion

        private ICodedTreeBSignatureResolver CodedTreeBSignatureResolver
        {
            // Uses the ?? assignment so the resolver is built at most once between CleanCache
            // calls.
            get { return m_CodedTreeBSignatureResolver ?? (m_CodedTreeBSignatureResolver = new CodedTreeBSignatureResolver(IdentifierMappingFactory, m_DataMemberResolverInternal)); }
        }

        /// <summary>
        /// This and the following global-data element creators share the cached BSignature
        /// resolver, except the CCorr array element, which receives this factory instead.
        /// </summary>
        public IProtectionElement CreateForNewGlobalDataConcept(ICompileInterfaceMember compileIntefaceMember,
                                                                long bsignature)
        {
            return new NewGlobalDataConceptDataMemberInitProtectionElement(CodedTreeBSignatureResolver, compileIntefaceMember, bsignature);
        }

        public IProtectionElement CreateForNewGlobalDataConceptOverwriteConstant(
            ICompileInterfaceMember compileIntefaceMember, long constant)
        {
            return new NewGlobalDataConceptConstantDataInitProtectionElement(CodedTreeBSignatureResolver, compileIntefaceMember, constant);
        }

        public IDataMemberInitProtectionElement CreateForNewGlobalDataConceptCCorr(ICompileInterfaceMember cCorrInterfaceMember, long value)
        {
            return new NewGdConceptCCorrDataMemberInitProtectionElement(CodedTreeBSignatureResolver, cCorrInterfaceMember, value);
        }

        public ICCorrArrayProtectionElement CreateForNewGlobalDataConceptCCorrArray(IBlockEvtalinble topLevelEvtalinble, ICompileInterfaceMember arrayParent)
        {
            return new NewGlobalDataConceptCCorrArrayProtectionElement(arrayParent, topLevelEvtalinble, this);
        }

        public IProtectionElement CreateForNewGlobalDataConceptStaticInitOnly(ICompileInterfaceMember compileIntefaceMember, long bsignature, long instanceBsignature)
        {
            return new NewGlobalDataStaticOnlyDataMemberProtectionElement(CodedTreeBSignatureResolver, compileIntefaceMember, bsignature, instanceBsignature);
        }
        #region Helper Methods

        /// <summary>
        /// Always yields four calculators; only the first depends on the flag. With the default
        /// false the order is PlainWithBSignatureCalculator, CodedCalculator,
        /// CodedLibConstantCalculator, PreCodedCalculator; with true, PlainCalculator replaces the
        /// first. Each enumeration creates new instances.
        /// </summary>
        private IEnumerable<IPlainToCodedValueCalculator> GetPlainToCodedValueCalculators(bool plainWithoutBSignature = false)
        {
            if (plainWithoutBSignature)
            {
                yield return new PlainCalculator();
            }
            else
            {
                yield return new PlainWithBSignatureCalculator(CodedTreeBSignatureResolver);
            }
            yield return new CodedCalculator();
            yield return new CodedLibConstantCalculator(CodedTreeBSignatureResolver);
            yield return new PreCodedCalculator();
        }
        #endregion
    }
}
