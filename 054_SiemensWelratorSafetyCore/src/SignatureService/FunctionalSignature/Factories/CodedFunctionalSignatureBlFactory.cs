/*
 * Builds the coded-program variants of the functional signature services: source analyzers,
 * signature writers and determination, identification calculators, and hardware signature and data
 * accessors. It layers coded-tree-specific objects over the shared base factory. Many results read
 * the coded tree stored by SetCodedTree, and the identification calculator also needs the store
 * built by CreateCodedIdentificationStore, so both calls have to come before those members are
 * used. Most getters build a fresh object per call, while the ident wrapper factory and the lib
 * identifier accessor are created once and cached. Helpers form a chain: the source analyzer gets
 * an instruction list builder, which gets an instruction info factory, which gets an ident data
 * access builder backed by the cached ident wrapper factory, and subclasses swap links of that
 * chain through the virtual members.
 */
#region Usings

using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core.SignatureService.CompileSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.CompileSignatur;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using static Siemens.Welrator.Safety.Interface.DevelopmentSettings;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using FailureInjectionLibElementGuidExtractor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Utilities.SpecificFunctionalElementImplementations.FailureInjectionLibElementGuidExtractor;

#endregion

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
	/// <summary>
	/// Factory class of coded functional signature business logic layer
	/// </summary>
	internal class CodedFunctionalSignatureBlFactory : FunctionalSignatureBlFactory, ICodedFunctionalSignatureBlFactory
	{
		#region Fields

		/// <summary>
		/// Handed on to the signature writer and the system hardware signature accessor.
		/// </summary>
		private readonly IFailsafeSignatureServiceFactory m_FailsafeSignatureServiceFactory;

		/// <summary>
		/// Source of per-block expectations, queried by GetCodedProtectionBlockFacade each time a
		/// compile signature code block element is created.
		/// </summary>
		private readonly ICompileSignatureInformationBroker m_CompileSignatureInformationBroker;

		/// <summary>
		/// Filled lazily by GetIdentWrapperFactory; once set, later calls return it and
		/// CreateIdentWrapperFactory is not invoked again.
		/// </summary>
		private IIdentWrapperFactory m_IdentWrapperFactory;
		/// <summary>
		/// Set by SetCodedTree and cleared by OnDispose; writers, accessors and calculators receive
		/// whatever reference it holds at the moment they are created.
		/// </summary>
		private ICodedTree m_CodedTree;
		/// <summary>
		/// Built only by CreateCodedIdentificationStore; the property below guards reads against it
		/// still being null.
		/// </summary>
		private ICodedIdentificationStore m_CodedIdentificationStore;
		/// <summary>
		/// Given to every system code structure tree creator made by GetIoWiringsTreeCreator.
		/// </summary>
		private readonly IScsSystemSignatureActualFactory m_SignatureActualFactory;

		#endregion

		#region Properties

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.CodedIdentificationStore"/>
		/// </summary>
		/// <exception cref="InvalidOperationException">if the store has not been created</exception>
		public ICodedIdentificationStore CodedIdentificationStore
		{
			get
			{
				// A read before CreateCodedIdentificationStore fails fast with a message naming
				// the required call, instead of handing a null store to
				// GetCodedIdentificationCalculator.
				if (m_CodedIdentificationStore == null)
				{
					throw new InvalidOperationException(
						"Cannot get CodedIdentificationStore as it has not been set. Please use CreateCodedIdentificationStore method before accessing this property.");
				}
				return m_CodedIdentificationStore;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CodedFunctionalSignatureBlFactory"/> class.
		/// </summary>
		/// <param name="cpu">Cpu</param>
		/// <param name="signatureFactory">signature factory</param>
		/// <param name="failsafeKnowHowFactory">failsafe know how factory</param>
		/// <param name="failsafeDevSetting">Failsafe dev setting</param>
		/// <param name="commandProcessor">command processor</param>
		/// <param name="treeBuilder">tree builder</param>
		/// <param name="fProgramFeTreeSerializer">FETreeSerializer</param>
		/// <param name="blockInterfaceFactory">factory of block interface logic</param>
		/// <param name="interfaceCommonFactory">factory of interface common layer</param>
		/// <param name="compileSignatureInformationBroker">Provides the compile signature for a project</param>
		/// <param name="signatureActualFactory">Factory to create SignatureActual objects</param>
		/// <param name="failsafeSignatureServiceFactory">factory of failsafe signature service</param>
		/// <param name="functionalSignatureElementViewProvider">Class that creates FEView objects from FEs</param>
		/// <param name="fPluginMockFactory">FPluginMockFactory</param>
		/// <param name="supplementCachingFailsafeObjectFactory">FOM supplement caching factory</param>
		/// <param name="extensionPlugins">FSignature calculation extensions</param>
		public CodedFunctionalSignatureBlFactory(
			IFCpu cpu,
			IFSignatureFactory signatureFactory,
			IFailsafeKnowHowFactory failsafeKnowHowFactory,
			IFailsafeDevSetting failsafeDevSetting,
			ICommandProcessor commandProcessor,
			ITreeBuilder treeBuilder,
			IFProgramFETreeSerializer fProgramFeTreeSerializer,
			IBlockInterfaceFactory blockInterfaceFactory,
			IInterfaceCommonFactory interfaceCommonFactory,
			ICompileSignatureInformationBroker compileSignatureInformationBroker,
			IScsSystemSignatureActualFactory signatureActualFactory,
			IFailsafeSignatureServiceFactory failsafeSignatureServiceFactory,
			IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider,
			IFPluginMockFactory fPluginMockFactory,
			ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
			IEnumerable<Extension.IFunctionalSignatureExtensionPlugin> extensionPlugins)
			: base(
				cpu,
				signatureFactory,
				failsafeKnowHowFactory,
				failsafeDevSetting,
				commandProcessor,
				treeBuilder,
				fProgramFeTreeSerializer,
				blockInterfaceFactory,
				interfaceCommonFactory,
				functionalSignatureElementViewProvider,
				fPluginMockFactory,
				supplementCachingFailsafeObjectFactory,
				extensionPlugins)
		{
			m_FailsafeSignatureServiceFactory = failsafeSignatureServiceFactory;
			// Null is rejected here rather than on first use, because every compile signature code
			// block element depends on this broker.
			m_CompileSignatureInformationBroker = compileSignatureInformationBroker ??
			                                      throw new ArgumentNullException(
				                                      nameof(compileSignatureInformationBroker));
			m_SignatureActualFactory = signatureActualFactory;
		}

		#endregion

		#region ICodedFunctionalSignatureBlFactory

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.SetCodedTree"/>
		/// </summary>
		public void SetCodedTree(ICodedTree codedTree)
		{
			// Replaces any previous tree; objects created earlier were handed the old reference
			// and keep it.
			m_CodedTree = codedTree;
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetFInstructionInfoFactory"/>
		/// </summary>
		public virtual IFInstructionInfoFactory GetFInstructionInfoFactory()
		{
			// Each call builds a new info factory, but GetIdentDataAccessBuilder draws on the
			// cached ident wrapper factory, so all of them share that one wrapper factory.
			return new FInstructionInfoFactory(GetIdentDataAccessBuilder(), GetDataTypeMapper());
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetSourceAnalyzer"/>
		/// </summary>
		public virtual ISourceAnalyzer GetSourceAnalyzer(IFETreeCreator treeCreator, ICodedTree codedTree, bool preProtectRun)
		{
			// The system concept and the I/O wirings tree creator are built from the codedTree
			// argument, not from m_CodedTree, so the analysis runs against the tree passed in.
			// Each call also gets a fresh propagation calculator and instruction list builder.
			// CompileSignatureBlFactory overrides this to choose between two analyzer types by
			// preProtectRun.
			return new CodedSourceAnalyzer(this, treeCreator, GetInstructionListBuilder(), codedTree,
				CreateCodedPropagationCalculator(), new CodedFunctionalSignatureSystemConcept(codedTree.FCpu, ExtensionPlugins),
				GetIoWiringsTreeCreator(codedTree), ExtensionPlugins);
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.CreateCodedIdentificationStore"/>
		/// </summary>
		public void CreateCodedIdentificationStore(ICodedIdentificationSignatures codedIdentificationSignatures)
		{
			// Each call builds a new store from the given signatures and replaces the previous
			// one; calculators created earlier keep the store they were given.
			m_CodedIdentificationStore = new CodedIdentificationStoreBuilder().Build(codedIdentificationSignatures);
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetIoWiringsTreeCreator"/>
		/// </summary>
		public ISystemCodeStructureTreeCreator GetIoWiringsTreeCreator(ICodedTree codedTree)
		{
			// Uses the codedTree argument rather than m_CodedTree, so GetSourceAnalyzer can wire
			// the creator to the same tree it analyzes.
			return new CodedSystemCodeStructureTreeCreator(m_SignatureActualFactory, this,
				GetFunctionalElementFactory(), codedTree, GetFSignatureFactory());
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetFSignatureDetermination"/>
		/// </summary>
		public virtual IFSignatureDetermination GetFSignatureDetermination(ISourceAnalyzer sourceAnalyzer, ICodedTree codedTree)
		{
			// The SimulateDltVersion4 developer setting is read once, here, and passed as a bool
			// alongside the Fs4 signature version, so toggling the setting later does not affect a
			// determination that already exists.
			return new CodedFSignatureDetermination(this, sourceAnalyzer, codedTree, FailsafeDevSetting.IsDeveloperSettingActive(
				    DevelopmentSettings.SimulateDltVersion4),
				FailsafeDevSetting, FunctionalSignatureVersion.Fs4);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetBlockParser"/>
		/// </summary>
		public override IBlockParser GetBlockParser()
		{
			// Picks the coded block parser; CompileSignatureBlFactory asks the same builder for
			// the frame block parser instead.
			return GetBlockParserBuilder().GetCodedBlockParser();
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetLibIdentifierAccessor"/>
		/// </summary>
		public override ILibIdentifierAccessor GetLibIdentifierAccessor()
		{
			// Created on the first call and cached in the inherited field, so every caller shares
			// one accessor.
			return m_LibIdentifierAccessor ?? (m_LibIdentifierAccessor = new CodedLibIdentifierAccessor(GetFSignatureFactory()));
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetIdentWrapperFactory"/>
		/// </summary>
		public override IIdentWrapperFactory GetIdentWrapperFactory()
		{
			// The wrapper factory is built once, through the virtual CreateIdentWrapperFactory, so
			// a subclass override decides which type every ident data access builder receives.
			return m_IdentWrapperFactory ?? (m_IdentWrapperFactory = CreateIdentWrapperFactory());
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetFSignatureWriter()"/>
		/// </summary>
		public override IFSignatureWriter GetFSignatureWriter()
		{
			// The module hardware signature calculator is created with PriorityOnIdb, and the
			// writer gets m_CodedTree as it stands now, so SetCodedTree has to come first.
			return new CodedFSignatureWriter(m_FailsafeSignatureServiceFactory,
				GetModuleFunctionalHardwareSignatureCalculator(FhwsCalculationSource.PriorityOnIdb), m_CodedTree,
				FailsafeDevSetting);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetCodedIdentificationCalculator"/>
		/// </summary>
		public override ICodedIdentificationCalculator GetCodedIdentificationCalculator()
		{
			// Needs CreateCodedIdentificationStore to have run, since the property throws
			// otherwise, and SetCodedTree as well, since the cover cache is read from the tree.
			return new CodedIdentificationViaCodedCalculator(CodedIdentificationStore, FailsafeKnowHowFactory.LibraryKnowHowPlus,
				GetFSignatureFactory(), m_CodedTree.CoverCache);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator"/>
		/// </summary>
		public override IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator()
		{
			// Each call builds a fresh calculator bound to the coded tree currently set.
			return new CodedBlockInterfaceSignatureCalculator(GetBlockInterfaceSignatureCalculatorFactory(), GetDataMemberResolver(),
				GetDataMemberConverter(), GetFSignatureFactory(), m_CodedTree, InterfaceMemberDescriptionBuild);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetCompileSignatureCodeBlockFunctionalElement"/>
		/// </summary>
		public override ICompileSignatureCodeBlockFunctionalElement GetCompileSignatureCodeBlockFunctionalElement(
			IContainerFunctionalElement parentElement, IFCodeBlock block)
		{
			// The block's expectations are fetched from the broker right away, through
			// GetCodedProtectionBlockFacade, so the broker is consulted once per created element.
			return new CompileSignatureCodeBlockFunctionalElement(parentElement, GetFSignatureFactory(),
				GetCodedProtectionBlockFacade(block));
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetOperandContext{TOperand}"/>
		/// </summary>
		public IOperandContext<TOperand> GetOperandContext<TOperand>(IEnumerable<TOperand> operands)
		{
			return new OperandContext<TOperand>(operands);
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetCompileSignatureStartValueWriter"/>
		/// </summary>
		public override IFSignatureWriter GetCompileSignatureStartValueWriter()
		{
			// The writer is bound to the signature factory's compiler storage, which
			// CompileSignatureBlFactory also draws from for its source analyzers.
			return new CompileSignatureStartValueWriterForFrameBlocks(
				GetFSignatureFactory().FunctionalSignatureCompilerStorage);
		}

		/// <summary>
		/// see <see cref="ICodedFunctionalSignatureBlFactory.GetFunctionalHardwareSignatureAccessor"/>
		/// </summary>
		public override IFunctionalHardwareSignatureAccessor GetFunctionalHardwareSignatureAccessor(
			FhwsCalculationSource fhwsCalculationSource = FhwsCalculationSource.PriorityOnIdb)
		{
			// Callers that omit the source get PriorityOnIdb, the same setting GetFSignatureWriter
			// uses.
			return new CodedFunctionalHardwareSignatureAccessor(FCpu, m_CodedTree,
				GetModuleFunctionalHardwareSignatureCalculator(fhwsCalculationSource));
		}

		#endregion

		#region protected methods

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetFCommunicationDataAccessor"/>.
		/// </summary>
		protected override IFCommunicationDataAccessor GetFCommunicationDataAccessor(IFCommunication fCommunication,
			IFRuntimegroup fRuntimegroup)
		{
			// The coded accessor looks the communication up in m_CodedTree, so SetCodedTree must
			// have run before this is called.
			return new CodedFCommunicationDataAccessor(fCommunication, m_CodedTree, GetDataMemberResolver());
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetFModuleDataAccessor"/>
		/// </summary>
		protected override IFModuleDataAccessor GetFModuleDataAccessor(IFModule fModule, IFRuntimegroup fRuntimegroup)
		{
			return new CodedFModuleDataAccessor(fModule, m_CodedTree, GetDataMemberResolver());
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetSystemHardwareSignatureAccessor"/>
		/// </summary>
		protected override ISystemHardwareSignatureAccessor GetSystemHardwareSignatureAccessor()
		{
			return new CodedSystemHardwareSignatureAccessor(FCpu, m_FailsafeSignatureServiceFactory,
				m_CodedTree);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetLibElementGuidExtractor"/>.
		/// </summary>
		protected override ILibElementGuidExtractor GetLibElementGuidExtractor()
		{
			// When the InjectTemplateFailures developer setting is on, a failure-injecting
			// extractor replaces the base one. Because CreateIdentWrapperFactory consumes this and
			// its result is cached, the choice is fixed at the first GetIdentWrapperFactory call.
			if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.InjectTemplateFailures))
			{
				return new FailureInjectionLibElementGuidExtractor();
			}

			return base.GetLibElementGuidExtractor();
		}

		/// <summary>
		/// Returns a <see cref="ICodedInstructionsListBuilder"/>
		/// </summary>
		/// <returns></returns>
		protected ICodedInstructionsListBuilder GetInstructionListBuilder()
		{
			// The chain runs from instruction list builder to instruction info factory to ident
			// data access builder, so overriding GetIdentDataAccessBuilder changes what this
			// builder sees.
			return new CodedInstructionsListBuilder(GetFInstructionInfoFactory());
		}

		/// <summary>
		/// Creates a <see cref="ICodedPropagationCalculator"/>.
		/// </summary>
		/// <returns></returns>
		protected ICodedPropagationCalculator CreateCodedPropagationCalculator()
		{
			// The elements are handed to the calculator in this order, with
			// DefaultCodedPropagationCalculationElement last, and fresh instances are made for
			// every calculator.
			var codedPropagationCalculatorElements = new List<ICodedPropagationCalculationElement>()
			{
				new CodedPropagationSimplePropagationCalculationElement(),
				new CodedPropagationClusterInitMacroElement(),
				new CodedPropagationClusterPropagationMacroElement(),
				new PrbeDetectorBreakIterationElement(),
				new DefaultCodedPropagationCalculationElement()
			};

			return new CodedPropagationCalculator(codedPropagationCalculatorElements);
		}

		/// <summary>
		/// Creates a <see cref="IIdentWrapperFactory"/>.
		/// </summary>
		protected virtual IIdentWrapperFactory CreateIdentWrapperFactory()
		{
			// In this class it is called only through GetIdentWrapperFactory, whose cache keeps
			// the first result.
			return new CodedIdentWrapperFactory(FCpu, GetLibElementGuidExtractor());
		}

		/// <summary>
		/// Returns a <see cref="ICodedIdentDataAccessBuilder"/>
		/// </summary>
		/// <returns>a identifier caching data access builder</returns>
		protected virtual ICodedIdentDataAccessBuilder GetIdentDataAccessBuilder()
		{
			// Combines the base ident data access factory with the cached ident wrapper factory;
			// CompileSignatureBlFactory overrides this to build its compile-signature variant.
			return new CodedIdentDataAccessBuilder(GetIdentDataAccessFactory(), GetIdentWrapperFactory());
		}

		/// <summary>
		/// Returns a <see cref="ICodedBlockParserBuilder"/>
		/// </summary>
		protected ICodedBlockParserBuilder GetBlockParserBuilder()
		{
			// Both GetBlockParser implementations pick their parser from a builder made here,
			// which receives this factory instance.
			return new CodedBlockParserBuilder(GetFunctionalElementFactory(), GetSatelliteElementsHandler(), this);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.LoadGetDiverseModuleBitAddresses"/>.
		/// </summary>
		protected override IDiverseModuleBitAddresses LoadGetDiverseModuleBitAddresses(IFCpu fCpu)
		{
			// Taken from the coded tree's cover cache, so SetCodedTree must have run before this
			// is called.
			return m_CodedTree.CoverCache.DiverseModuleBitAddresses;
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.GetSystemAckOpDeterminer"/>
		/// </summary>
		protected override IDisableSafetyModeDataProvider GetSystemAckOpDeterminer()
		{
			return new CodedDisableSafetyModeDataProvider(FailsafeDevSetting);
		}

		/// <summary>
		/// see <see cref="FunctionalSignatureBlFactory.OnDispose"/>
		/// </summary>
		protected override void OnDispose()
		{
			// Only the tree reference is released; the cached ident wrapper factory and the
			// identification store stay set.
			m_CodedTree = null;
		}
		#endregion

		#region private methods

		private IFECSignatureCalculationDataProvider GetCodedProtectionBlockFacade(IFCodeBlock block)
		{
			// The broker is asked for this block's expectations on every call, and the facade
			// wraps that result as the calculation data provider for the block.
			return new CodedProtectionBlockFacade(m_CompileSignatureInformationBroker.GetExpectations(block));
		}
		#endregion
	}
}
