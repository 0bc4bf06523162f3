/*
 * Acts as the shared base factory for functional signature calculation: it hands out calculators,
 * accessors, dependency resolution, tree creation and the many functional element kinds that make
 * up a functional element tree. Derived classes supply the parser, writer, identification and
 * hardware accessors through abstract members, and this base combines them with the constructor
 * services. Helpers with internal state (element factory, signature part factory, periphery
 * identification accessor, ident data access factory, block interface accessor and calculator
 * factory, data type mapper, diverse bit addresses) are created on first request and reused; most
 * other getters build a new object on every call. One customer setting, read once at construction,
 * decides whether string-keyed child dictionaries sort with the culture-invariant comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Strategies;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using IBlockInterfaceFactory = Siemens.Welrator.Safety.Interface.BlockInterface.IBlockInterfaceFactory;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    /// <summary>
    /// Implements IDisposable only to run the OnDispose hook once; it releases none of the cached
    /// helpers itself.
    /// </summary>
    internal abstract class FunctionalSignatureBlFactory : IFunctionalSignatureBlFactory, IDisposable
    {
        /// <summary>
        /// Created lazily by GetFunctionalElementFactory and shared by every later caller,
        /// including the tree creator, the dependency resolver factory and the satellite handlers.
        /// </summary>
        private IFunctionalElementFactory m_FunctionalElementFactory;
        /// <summary>
        /// The one signature factory passed to nearly every functional element this class builds,
        /// so all elements of a tree share it.
        /// </summary>
        private readonly IFSignatureFactory m_SignatureFactory;

        /// <summary>
        /// Lazily built by GetFSignaturePartFactory; it captures the visualization flag as it was
        /// at first creation.
        /// </summary>
        private IFSignaturePartFactory m_SignaturePartFactory;
        /// <summary>
        /// Backing field for the PeripheryIdentificationAccessor property, filled on its first
        /// read.
        /// </summary>
        private IPeripheryIdentificationAccessor m_PeripheryIdentificationAccessor;
        /// <summary>
        /// Protected so derived classes can set or read it directly; the abstract
        /// GetLibIdentifierAccessor is the public route to an accessor.
        /// </summary>
        protected ILibIdentifierAccessor m_LibIdentifierAccessor;
        /// <summary>
        /// Typed as the concrete IdentDataAccessFactory, while GetIdentDataAccessFactory exposes it
        /// only through the interface.
        /// </summary>
        private IdentDataAccessFactory m_IdentDataAccessFactory;
        /// <summary>
        /// Protected so an override of GetDataTypeMapper or a derived class can fill it; the base
        /// getter creates a DataTypeMapper only while it is still null.
        /// </summary>
        protected IDataTypeMapper m_DataTypeMapper;

        /// <summary>
        /// Cached by GetBlockInterfaceSignatureCalculatorFactory and shared with the periphery
        /// identification accessor.
        /// </summary>
        private IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;

        /// <summary>
        /// Cached by GetBlockInterfaceAccessor; it is built from the know-how factory's
        /// LibraryKnowHowPlus.
        /// </summary>
        private BlockInterfaceAccessor m_BlockInterfaceAccessor;
        /// <summary>
        /// Set before OnDispose runs, so a second Dispose call skips the hook.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Filled on first read of InterfaceMemberDescriptionBuild with either the debug build or
        /// the default visualization.
        /// </summary>
        private IInterfaceMemberDescriptionBuild m_InterfaceMemberDescriptionBuild;
        /// <summary>
        /// Holds the first result of GetDiverseModuleBitAddresses; once set, it is returned for
        /// every later call.
        /// </summary>
        private IDiverseModuleBitAddresses m_DiverseModuleBitAddresses;

        /// <summary>
        /// Readonly and stays null when the constructor receives no plugin factory; it is read only
        /// when the UseFPluginsMock developer setting is active.
        /// </summary>
        private readonly IFPluginMockFactory m_FPluginMockFactory;

        /// <summary>
        /// Read once from the CPU's customer-specific settings at construction; later changes to
        /// that setting do not affect this instance.
        /// </summary>
        private bool m_CultureInvariantSignatureDevSettingActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalSignatureBlFactory" /> class.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        /// <param name="signatureFactory">The signature factory.</param>
        /// <param name="failsafeKnowHowFactory">The failsafe know how factory.</param>
        /// <param name="failsafeDevSetting">The failsafe development settings.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="treeBuilder">The tree builder.</param>
        /// <param name="fProgramFeTreeSerializer">The f program fe tree serializer.</param>
        /// <param name="blockInterfaceFactory">The block interface factory.</param>
        /// <param name="interfaceCommonFactory">The interface common factory.</param>
        /// <param name="functionalSignatureElementViewProvider">The functional signature element view provider.</param>
        /// <param name="fPluginMockFactory">The f plugin mock factory.</param>
        /// <param name="supplementCachingFailsafeObjectFactory"></param>
        internal FunctionalSignatureBlFactory(
            IFCpu cpu,
            IFSignatureFactory signatureFactory,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFailsafeDevSetting failsafeDevSetting,
            ICommandProcessor commandProcessor,
            ITreeBuilder treeBuilder,
            IFProgramFETreeSerializer fProgramFeTreeSerializer,
            IBlockInterfaceFactory blockInterfaceFactory,
            IInterfaceCommonFactory interfaceCommonFactory,
            IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider,
            IFPluginMockFactory fPluginMockFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins
         )

        {
            // Nine of the thirteen arguments are rejected when null; the view provider, supplement
            // factory, extension plugins and plugin factory are accepted as null and stored as
            // given.
            FCpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            m_SignatureFactory = signatureFactory ?? throw new ArgumentNullException(nameof(signatureFactory));
            FailsafeKnowHowFactory = failsafeKnowHowFactory ?? throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
            FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
            TreeBuilder = treeBuilder ?? throw new ArgumentNullException(nameof(treeBuilder));
            FProgramFeTreeSerializer = fProgramFeTreeSerializer ?? throw new ArgumentNullException(nameof(fProgramFeTreeSerializer));
            BlockInterfaceFactory = blockInterfaceFactory ?? throw new ArgumentNullException(nameof(blockInterfaceFactory));
            InterfaceCommonFactory = interfaceCommonFactory ?? throw new ArgumentNullException(nameof(interfaceCommonFactory));
            // Not checked for null, yet it is dereferenced in InterfaceMemberDescriptionBuild when
            // both visualization developer settings are active, and it is handed to the part and
            // calculator factories.
            FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;
            SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            ExtensionPlugins = extensionPlugins;
            // The field is readonly, so it can only be set here; a null argument leaves it at its
            // default null.
            if (fPluginMockFactory != null)
            {
                m_FPluginMockFactory = fPluginMockFactory;
            }

            // Safe to dereference FCpu here because the null check on cpu has already run; the
            // flag picks the comparer for every sorted dictionary built later.
            m_CultureInvariantSignatureDevSettingActive = FCpu.CustomerSpecificSettingsStorage.HasCustomerSpecificSetting(CustomerSpecificSettings.CultureInvariantC6SignatureBuilding);
        }

        /// <summary>
        /// Gets the diverse module bit addresses. Caches the result.
        /// </summary>
        public IDiverseModuleBitAddresses GetDiverseModuleBitAddresses(IFCpu fCpu)
        {
            // Only the first call loads; a later call with a different fCpu still returns the
            // value cached for the first one.
            return m_DiverseModuleBitAddresses ?? (m_DiverseModuleBitAddresses = LoadGetDiverseModuleBitAddresses(fCpu));
        }

        /// <summary>
        /// Virtual so derived classes can load the addresses another way; the base reads the cover
        /// cache of the plain tree built for the first runtime group.
        /// </summary>
        protected virtual IDiverseModuleBitAddresses LoadGetDiverseModuleBitAddresses(IFCpu fCpu)
        {
            // ElementAt(0) throws ArgumentOutOfRangeException when the failsafe program has no
            // runtime groups, so at least one must exist before this is called.
            return TreeBuilder.GetPlainTree(fCpu.FailsafeProgram.Runtimegroups.ElementAt(0)).CoverCache.DiverseModuleBitAddresses;
        }

        /// <summary>
        /// The abstract members below are the extension points a concrete factory must provide; the
        /// base calls several of them lazily while assembling composite services.
        /// </summary>
        public abstract IBlockParser GetBlockParser();

        public abstract IFSignatureWriter GetFSignatureWriter();

        public abstract ILibIdentifierAccessor GetLibIdentifierAccessor();

        public abstract IIdentWrapperFactory GetIdentWrapperFactory();

        public abstract IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator();

        public abstract ICodedIdentificationCalculator GetCodedIdentificationCalculator();

        /// <summary>
        /// Used only by GetFProgramFunctionalElement, which calls it afresh for each program
        /// element it builds.
        /// </summary>
        protected abstract ISystemHardwareSignatureAccessor GetSystemHardwareSignatureAccessor();

        /// <summary>
        /// Both this override's default and GetModuleFunctionalHardwareSignatureCalculator's
        /// default branch treat PriorityOnIdb as the normal source; GetFProgramFunctionalElement
        /// relies on that default.
        /// </summary>
        public abstract IFunctionalHardwareSignatureAccessor GetFunctionalHardwareSignatureAccessor(FhwsCalculationSource fhwsCalculationSource = FhwsCalculationSource.PriorityOnIdb);

        /// <summary>
        /// Called once per runtime group element in GetRuntimegroupFunctionalElement to give that
        /// element its safety-mode data provider.
        /// </summary>
        protected abstract IDisableSafetyModeDataProvider GetSystemAckOpDeterminer();

        /// <summary>
        /// Called per communication by GetFCommunicationFunctionalElement, so a derived class can
        /// build accessors scoped to one communication within one runtime group.
        /// </summary>
        protected abstract IFCommunicationDataAccessor GetFCommunicationDataAccessor(IFCommunication fCommunication, IFRuntimegroup fRuntimegroup);

        /// <summary>
        /// Called per module by GetFModuleDriverInitializationFunctionalElement, paired with the
        /// runtime group that owns the module.
        /// </summary>
        protected abstract IFModuleDataAccessor GetFModuleDataAccessor(IFModule fModule, IFRuntimegroup fRuntimegroup);

        public abstract ICompileSignatureCodeBlockFunctionalElement GetCompileSignatureCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IFCodeBlock block);

        /// <summary>
        /// Its LibraryKnowHowPlus feeds both the ident data access factory and the block interface
        /// accessor.
        /// </summary>
        protected IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        /// <summary>
        /// Queried on demand for developer settings: visualization flags, plugin use and
        /// calculation statistics.
        /// </summary>
        protected IFailsafeDevSetting FailsafeDevSetting { get; }

        protected ICommandProcessor CommandProcessor { get; }

        protected ITreeBuilder TreeBuilder { get; }

        /// <summary>
        /// Private; outside code reaches it only through GetFETreeSerializer.
        /// </summary>
        private IFProgramFETreeSerializer FProgramFeTreeSerializer { get; }

        private IBlockInterfaceFactory BlockInterfaceFactory { get; }

        private IInterfaceCommonFactory InterfaceCommonFactory { get; }

        /// <summary>
        /// May be null, because the constructor stores it without a check.
        /// </summary>
        private IFunctionalSignatureElementViewProvider FunctionalSignatureElementViewProvider { get; }

        /// <summary>
        /// Gets the f cpu.
        /// </summary>
        /// <value>
        /// The f cpu.
        /// </value>
        protected IFCpu FCpu { get; }

        /// <summary>
        /// The periphery identification accessor combines two subclass-supplied calculators with
        /// base-owned helpers, so it is only safe to build once the derived instance is fully
        /// constructed.
        /// </summary>
        private IPeripheryIdentificationAccessor PeripheryIdentificationAccessor
        {
            get
            {
                // Built on first read, never during construction, so the abstract
                // GetCodedIdentificationCalculator and GetBlockInterfaceSignatureCalculator calls
                // reach a fully constructed derived instance.
                return m_PeripheryIdentificationAccessor ?? (m_PeripheryIdentificationAccessor = new PeripheryIdentificationAccessor(
                    GetCodedIdentificationCalculator(),
                    new AddressIdentificationCalculator(m_SignatureFactory),
                    GetFSignatureFactory(),
                    GetBlockInterfaceSignatureCalculatorFactory(),
                    GetBlockInterfaceSignatureCalculator()));
            }
        }


        /// <summary>
        /// Protected so derived classes reuse one description build; its kind is fixed by the
        /// visualization flag at first read.
        /// </summary>
        protected IInterfaceMemberDescriptionBuild InterfaceMemberDescriptionBuild
        {
            get
            {
                if (m_InterfaceMemberDescriptionBuild == null)
                {
                    // With both developer settings active, the view provider supplies a debug
                    // description build; in every other case the default visualization is used.
                    if (IsBlockInterfaceVisualizationEnabled)
                    {
                        m_InterfaceMemberDescriptionBuild = FunctionalSignatureElementViewProvider.CreateInterfaceMemberDebugDescriptionBuild();
                    }
                    else
                    {
                        m_InterfaceMemberDescriptionBuild = new DefaultInterfaceMemberDescriptionVisualization();
                    }
                }

                return m_InterfaceMemberDescriptionBuild;
            }
        }

        /// <summary>
        /// Re-evaluated on each read, but consumers that cache their result keep whatever value it
        /// had when they were first created.
        /// </summary>
        private bool IsBlockInterfaceVisualizationEnabled
        {
            get
            {
                // Both developer settings must be active; if either is off, visualization stays
                // off.
                return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.VisualizePeripheryIdentificationDataInTree) && FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.BlockInterfaceVisualization);
            }
        }

        public ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        public IEnumerable<IFunctionalSignatureExtensionPlugin> ExtensionPlugins { get; }

        /// <summary>
        /// Gets the signature part factory
        /// </summary>
        /// <returns>the signature part factory</returns>
        public IFSignaturePartFactory GetFSignaturePartFactory()
        {
            // Passes this factory to the part factory along with the visualization flag, the view
            // provider and the plugins, then caches the result for all callers.
            return m_SignaturePartFactory ?? (m_SignaturePartFactory = new FSignaturePartFactory(this, IsBlockInterfaceVisualizationEnabled, FunctionalSignatureElementViewProvider, ExtensionPlugins));
        }

        /// <summary>
        /// Gets the signature factory
        /// </summary>
        public IFSignatureFactory GetFSignatureFactory()
        {
            // Returns the constructor instance unchanged, so every element and helper shares the
            // same signature factory.
            return m_SignatureFactory;
        }

        /// <summary>
        /// Gets the f signature calulation.
        /// </summary>
        public IFSignatureCalculation GetFSigCalulation()
        {
            // A new calculation object is built on every call; it receives this factory and draws
            // its collaborators from it.
            return new FSignatureCalculation(this);
        }

        /// <summary>
        /// Gets the functional signatures data.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public IFunctionalSignaturesData<T> GetFunctionalSignaturesData<T>(ICalculatedSignatures calculatedSignatures) where T : struct, IConvertible
        {
            // Converts each of the six calculated signatures to T via GetValue and passes them in
            // a fixed positional order that must match the data constructor, for example T = uint
            // yields six uint values.
            return new FunctionalSignaturesData<T>(calculatedSignatures.SoftwareFunctionalSignature.GetValue<T>(),
                                                   calculatedSignatures.SoftwareSystemSignature.GetValue<T>(),
                                                   calculatedSignatures.HardwareFunctionalSignature.GetValue<T>(),
                                                   calculatedSignatures.HardwareSystemSignature.GetValue<T>(),
                                                   calculatedSignatures.CommunicationPropertiesSignature.GetValue<T>(),
                                                   calculatedSignatures.CommunicationAdressSignature.GetValue<T>());
        }

        /// <summary>
        /// Gets the functional signatures block data.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="calculatedSignatures">CalculatedSignatures</param>
        /// <param name="blockSignatures">BlockSignature</param>
        public IFunctionalSignaturesBlockData<T> GetFunctionalSignaturesBlockData<T>(ICalculatedSignatures calculatedSignatures, IDictionary<IFBlock, T> blockSignatures) where T : struct, IConvertible
        {
            // Same six conversions in the same order as GetFunctionalSignaturesData, with the
            // per-block signature dictionary appended unchanged as the seventh argument.
            return new FunctionalSignaturesBlockData<T>(calculatedSignatures.SoftwareFunctionalSignature.GetValue<T>(),
                                                        calculatedSignatures.SoftwareSystemSignature.GetValue<T>(),
                                                        calculatedSignatures.HardwareFunctionalSignature.GetValue<T>(),
                                                        calculatedSignatures.HardwareSystemSignature.GetValue<T>(),
                                                        calculatedSignatures.CommunicationPropertiesSignature.GetValue<T>(),
                                                        calculatedSignatures.CommunicationAdressSignature.GetValue<T>(),
                                                        blockSignatures);
        }

        /// <summary>
        /// Gets the signature calculator factory
        /// </summary>
        public virtual IFSignatureCalculatorFactory GetFSignatureCalculatorFactory()
        {
            // Virtual and built fresh on each call; GetGraphSortFirstCalculationStrategy calls it,
            // so an override changes the calculators that strategy uses.
            return new FSignatureCalculatorFactory(this);
        }

        public IFSignatureCalculatorFactory GetFSystemSignatureCalculatorFactory()
        {
            // Not virtual, unlike GetFSignatureCalculatorFactory; it always returns a system
            // signature calculator factory tied to this instance.
            return new FSystemSignatureCalculatorFactory(this);
        }

        /// <summary>
        /// Gets the functional element factory
        /// </summary>
        public IFunctionalElementFactory GetFunctionalElementFactory()
        {
            // The attributed element factory receives this base factory, so elements it creates
            // are built through the Get...FunctionalElement methods below.
            return m_FunctionalElementFactory ?? (m_FunctionalElementFactory = new AttributedFunctionalElementFactory(this));
        }

        /// <summary>
        /// Gets the FE tree creator
        /// </summary>
        public virtual IFETreeCreator GetTreeCreator(IDependencyResolution dependencyResolution, IBlockParser blockParser)
        {
            // Virtual; the tree creator gets the cached element factory together with the caller's
            // dependency resolution and block parser.
            return new FETreeCreator(this, GetFunctionalElementFactory(), dependencyResolution, blockParser);
        }

        /// <summary>
        /// Gets the functional element detection based on source nodes
        /// </summary>
        public IFunctionalElementDetection GetNodeBasedFunctionalElementDetection()
        {
            // This and the two detection getters below each return a new detection object and pass
            // nothing from this factory into it.
            return new FNodeBasedFunctionalElementDetection();
        }

        /// <summary>
        ///  Gets the functional element detection based on source instructions
        /// </summary>
        public IFunctionalElementDetection GetInstructionBasedFunctionalElementDetection()
        {
            return new FInstructionBasedFunctionalElementDetection();
        }

        /// <summary>
        /// Gets the functional element detection based on source parameter
        /// </summary>
        public IFunctionalElementDetection GetParameterBasedFunctionalElementDetection()
        {
            return new FParameterBasedFunctionalElementDetection();
        }

        /// <summary>
        /// Gets the FE tree serializer
        /// </summary>
        public IFProgramFETreeSerializer GetFETreeSerializer()
        {
            // Returns the serializer from the constructor; no new instance is created.
            return FProgramFeTreeSerializer;
        }

        /// <summary>
        /// Gets the dependency resolution
        /// </summary>
        /// <typeparam name="TSource">Type of the source.</typeparam>
        /// <typeparam name="TConn">Type of the conn.</typeparam>
        public IDependencyResolution GetDependencyResolution<TSource, TConn>()
            where TSource : class, ISourceElement, ISourceElementConnections<TConn>
        {
            // TSource must be a reference type that is both a source element and exposes
            // connections of type TConn; a new resolver factory is built for each call.
            return new AttributedDependencyResolution<TSource, TConn>(this.GetDependencyResolverFactory<TSource, TConn>());
        }

        private IDependencyResolverFactory GetDependencyResolverFactory<TSource, TConn>()
            where TSource : class, ISourceElement, ISourceElementConnections<TConn>
        {
            // Fresh per call but built from the cached element and part factories, so resolvers of
            // different source types share those two.
            return new AttributedDependencyResolverFactory<TSource, TConn>(GetFunctionalElementFactory(), GetFSignatureFactory(), GetFSignaturePartFactory(), FailsafeDevSetting, ExtensionPlugins);
        }

        /// <summary>
        /// Gets the graph sort first calculation strategy
        /// </summary>
        public IFECalculationStrategy GetGraphSortFirstCalculationStrategy()
        {
            // The statistics flag is read at the moment the strategy is created, so toggling
            // VisualizeCalculationStatistics affects only strategies built later.
            return new GraphSortFirstCalculationStrategy(GetFSignatureCalculatorFactory(), FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.VisualizeCalculationStatistics));
        }

        public IIdentDataAccessFactory GetIdentDataAccessFactory()
        {
            // Cached after the first call; the ident data access factory receives this instance
            // and the library know-how.
            return m_IdentDataAccessFactory ?? (m_IdentDataAccessFactory = new IdentDataAccessFactory(this, FailsafeKnowHowFactory.LibraryKnowHowPlus));
        }

        /// <summary>
        /// Gets the IO identification facade
        /// </summary>
        /// <returns>The IO identification facade</returns>
        public IPeripheryIdentificationAccessor GetPeripheryIdentificationAccessor()
        {
            // Each call returns the same lazily built accessor held by the private property.
            return PeripheryIdentificationAccessor;
        }

        public IBlockInterfaceAccessor GetBlockInterfaceAccessor()
        {
            // Lazily created once and reused; no argument varies between calls.
            return m_BlockInterfaceAccessor ?? (m_BlockInterfaceAccessor = new BlockInterfaceAccessor(FailsafeKnowHowFactory.LibraryKnowHowPlus));
        }

        public IDataMemberResolver GetDataMemberResolver()
        {
            // Delegates to the common interface factory on each call with no caching here;
            // GetModuleFunctionalHardwareSignatureCalculator uses it for its IDB accessors.
            return InterfaceCommonFactory.CreateDataMemberResolver();
        }

        protected ISatelliteElementsHandler GetSatelliteElementsHandler()
        {
            // Builds a handler, its creator provider and, through that, a link to the cached
            // element factory on each call.
            return new SatelliteElementsHandler(GetSatelliteElementsCreatorProvider());
        }

        private ISatelliteElementsCreatorProvider GetSatelliteElementsCreatorProvider()
        {
            return new SatelliteElementsCreatorProvider(GetFunctionalElementFactory());
        }

        /// <summary>
        /// Virtual so derived classes can substitute another extractor; the base returns a new one
        /// per call.
        /// </summary>
        protected virtual ILibElementGuidExtractor GetLibElementGuidExtractor()
        {
            return new LibElementGuidExtractor();
        }

        public IBlockInterfaceSignatureCalculatorFactory GetBlockInterfaceSignatureCalculatorFactory()
        {
            // Cached on first use and shared with the periphery identification accessor; the
            // visualization flag is captured at creation.
            return (m_BlockInterfaceSignatureCalculatorFactory ?? (m_BlockInterfaceSignatureCalculatorFactory = new BlockInterfaceSignatureCalculatorFactory(this, IsBlockInterfaceVisualizationEnabled, FunctionalSignatureElementViewProvider)));
        }

        public virtual IDataTypeMapper GetDataTypeMapper()
        {
            // Virtual; the base version fills the protected field only when it is still null, so a
            // value set beforehand by a derived class is kept.
            return (m_DataTypeMapper ?? (m_DataTypeMapper = new DataTypeMapper()));
        }

        protected IDataMemberConverter GetDataMemberConverter()
        {
            // Delegates to the block interface factory on each call; nothing is cached here.
            return BlockInterfaceFactory.CreateDataMemberConverter();
        }

        private IUsedCoverDbDetector GetUsedIoModuleDetector(IIdentDataAccess identDataAccess)
        {
            // Creates a new detector each time; the attributed DB state and read-access elements
            // call it with null, while the DB state impact element passes its own ident data
            // access.
            return new UsedCoverDbDetector(identDataAccess);
        }

        public virtual IFSignatureWriter GetCompileSignatureStartValueWriter()
        {
            // The writer works on the compiler storage exposed by the shared signature factory.
            return new CompileSignatureStartValueWriter(GetFSignatureFactory().FunctionalSignatureCompilerStorage);
        }

        /// <summary>
        /// Gets the module functional hardware signature calculator
        /// </summary>
        /// <returns>The module functional hardware signature calculator</returns>
        public IModuleFunctionalHardwareSignatureCalculator GetModuleFunctionalHardwareSignatureCalculator(FhwsCalculationSource fhwsCalculationSource)
        {
            // Two accessor slots: one reads values by hardware configuration and one reads them
            // per module; the branches below either share one object between them or fill them
            // differently.
            IHardwareParameterAccessor fhsValueAccessorByHardwareConfiguration;
            IHardwareParameterAccessor fhsValueAccessorForModule;

            // With the plugin developer setting on, the source argument is ignored and both slots
            // get the same accessor wrapped around a new HWCN accessor.
            if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.UseFPluginsMock))
            {
                var accessorTestMock = m_FPluginMockFactory.CreateHardwareAccessorTestMock(new FhsValueAccessorViaHwcn());
                fhsValueAccessorForModule = accessorTestMock;
                fhsValueAccessorByHardwareConfiguration = accessorTestMock;
            }
            else
            {
                // OnlyIdb and OnlyModules each use a single accessor for both slots; any other
                // value, including PriorityOnIdb, takes the default branch.
                switch (fhwsCalculationSource)
                {
                    case FhwsCalculationSource.OnlyIdb:
                        FhsValueAccessorViaIdb fhsValueAccessorViaIdb = new FhsValueAccessorViaIdb(GetDataMemberResolver());
                        fhsValueAccessorForModule = fhsValueAccessorViaIdb;
                        fhsValueAccessorByHardwareConfiguration = fhsValueAccessorViaIdb;
                        break;
                    case FhwsCalculationSource.OnlyModules:
                        FhsValueAccessorViaHwcn fhsValueAccessorViaHwcn = new FhsValueAccessorViaHwcn();
                        fhsValueAccessorForModule = fhsValueAccessorViaHwcn;
                        fhsValueAccessorByHardwareConfiguration = fhsValueAccessorViaHwcn;
                        break;
                    default:
                        // Mixed case: hardware configuration values come from HWCN while module
                        // values come from the IDB, each with its own new accessor.
                        fhsValueAccessorByHardwareConfiguration = new FhsValueAccessorViaHwcn();
                        fhsValueAccessorForModule = new FhsValueAccessorViaIdb(GetDataMemberResolver());
                        break;
                }
            }

            // The chosen source is also passed on, so the calculator knows which of the cases
            // above built its accessors.
            return new ModuleFunctionalHardwareSignatureCalculator(fhsValueAccessorByHardwareConfiguration, fhsValueAccessorForModule, fhwsCalculationSource, true);
        }

        /// <summary>
        /// Gets the runtime group functional element
        /// </summary>
        public IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup, IGlobalReferenceHandler globalReferenceHandler, ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement fCommunications, IContainerFunctionalElement fModules)
        {
            // The two branches differ only in the comparer of the child dictionary; with the
            // setting on, StringComparer.InvariantCulture orders the keys the same way whatever
            // the current culture.
            if (m_CultureInvariantSignatureDevSettingActive)
            {
                return new RuntimegroupFunctionalElement(parentElement, runtimegroup, globalReferenceHandler, systemBlocksHandler, GetFSignatureFactory(), GetSystemAckOpDeterminer(), fCommunications, fModules,
                    new SortedKeyDictionary<string, IFobFunctionalElement>(StringComparer.InvariantCulture));
            }

            return new RuntimegroupFunctionalElement(parentElement, runtimegroup, globalReferenceHandler, systemBlocksHandler, GetFSignatureFactory(), GetSystemAckOpDeterminer(), fCommunications, fModules,
                new SortedKeyDictionary<string, IFobFunctionalElement>());
        }


        /// <summary>
        /// Gets the F program functional element
        /// </summary>
        public IContainerFunctionalElement GetFProgramFunctionalElement(ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement ioWirings)
        {
            // Program element of the tree; the functional hardware accessor comes from the
            // abstract getter with its default PriorityOnIdb source, and runtime groups are kept
            // in an ordered rather than sorted dictionary.
            return new FProgramFunctionalElement(systemBlocksHandler,
                ioWirings,
                GetSystemHardwareSignatureAccessor(),
                GetFSignatureFactory(),
                GetFunctionalHardwareSignatureAccessor(), new OrderedKeyDictionary<string, IRuntimegroupFETree>());
        }

        /// <summary>
        /// Gets the F organisation block functional element
        /// </summary>
        public IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(IContainerFunctionalElement parentElement, int estimatedCountOfChildrenBlocks = 3)
        {
            // The default of three estimated child blocks only sizes the element's storage and
            // does not limit how many children it can hold.
            if (m_CultureInvariantSignatureDevSettingActive)
            {
                return new FobFunctionalElement(parentElement, GetFSignatureFactory(), new SortedKeyDictionary<string, IBlockFunctionalElement>(StringComparer.InvariantCulture), estimatedCountOfChildrenBlocks);
            }

            return new FobFunctionalElement(parentElement, GetFSignatureFactory(), new SortedKeyDictionary<string, IBlockFunctionalElement>(), estimatedCountOfChildrenBlocks);
        }

        /// <summary>
        /// Gets the global references functional element
        /// </summary>
        public IContainerFunctionalElement GetGlobalReferences()
        {
            // Same comparer choice as the runtime group element; here the sorted keys name the
            // dedicated reference handlers.
            if (m_CultureInvariantSignatureDevSettingActive)
            {
                return new GlobalReferences(GetFSignatureFactory(), GetFunctionalElementFactory(), new SortedKeyDictionary<string, IDedicatedReferenceHandler>(StringComparer.InvariantCulture));
            }

            return new GlobalReferences(GetFSignatureFactory(), GetFunctionalElementFactory(), new SortedKeyDictionary<string, IDedicatedReferenceHandler>());
        }

        /// <summary>
        /// Gets the system blocks functional element
        /// </summary>
        public IContainerFunctionalElement GetSystemBlocksFunctionalElement()
        {
            // Same comparer choice, applied to the string-keyed system block children.
            if (m_CultureInvariantSignatureDevSettingActive)
            {
                return new SystemBlocks(GetFSignatureFactory(), new SortedKeyDictionary<string, IFunctionalElement>(StringComparer.InvariantCulture));
            }

            return new SystemBlocks(GetFSignatureFactory(), new SortedKeyDictionary<string, IFunctionalElement>());
        }

        /// <summary>
        /// Gets the dedicated references functional element
        /// </summary>
        public IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentElement, IReferenceHandler parentReferenceHandler)
        {
            // No child dictionary; the dedicated references get the parent element and its
            // reference handler.
            return new DedicatedReferences(parentElement, parentReferenceHandler, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the code block functional element
        /// </summary>
        public virtual ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, int estimatedChildrenCount = 3)
        {
            // Virtual so derived classes can return another code block element; the estimated
            // children count defaults to three.
            return new CodeBlockFunctionalElement(parentElement, GetFSignatureFactory(), estimatedChildrenCount);
        }

        /// <summary>
        /// Gets the data block functional element
        /// </summary>
        public IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentElement)
        {
            return new DataBlockFunctionalElement(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the lib code block functional element
        /// </summary>
        public ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentElement)
        {
            return new LibraryCodeBlockFunctionalElement(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the user knowhow code block functional element
        /// </summary>
        public IFunctionalElement GetUserKnowHowCodeBlockFunctionalElement(IContainerFunctionalElement parentFElement, IFBlock fBlock, IEnumerable<IFModule> usedFModules, IEnumerable<IFCommunication> usedCommunications)
        {
            // Each of the two dictionaries is sorted by key; the customer setting below decides
            // whether the comparer is culture-invariant.
            SortedKeyDictionary<string, IFModule> usedFModulesDict;
            SortedKeyDictionary<string, IFCommunication> usedFCommunicationDict;

            if (m_CultureInvariantSignatureDevSettingActive)
            {
                usedFModulesDict = new SortedKeyDictionary<string, IFModule>(StringComparer.InvariantCulture);
                usedFCommunicationDict = new SortedKeyDictionary<string, IFCommunication>(StringComparer.InvariantCulture);
            }
            else
            {
                usedFModulesDict = new SortedKeyDictionary<string, IFModule>();
                usedFCommunicationDict = new SortedKeyDictionary<string, IFCommunication>();
            }

            // Modules are keyed by module id and communications by communication name; a null
            // sequence makes foreach throw NullReferenceException.
            foreach (var fModule in usedFModules)
            {
                usedFModulesDict.Add(fModule.ModuleInformation.ModuleId, fModule);
            }

            foreach (var fCommunication in usedCommunications)
            {
                usedFCommunicationDict.Add(fCommunication.CommunicationName, fCommunication);
            }

            // The protected block gets both sorted lookups and an empty ordered child dictionary
            // to fill later.
            return new UserKnowHowProtectedBlockFunctionalElement(parentFElement, GetFSignatureFactory(), fBlock, usedFModulesDict, usedFCommunicationDict,
                new OrderedKeyDictionary<object, IFunctionalElement>());
        }

        /// <summary>
        /// Gets the system code block functional element
        /// </summary>
        public IFunctionalElement GetSystemCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IIdentDataAccess identDataAccess)
        {
            // The system code block element keeps the ident data access it is given.
            return new SystemCodeBlockFunctionalElement(parentElement, identDataAccess, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the system data block functional element
        /// </summary>
        public IDataBlockFunctionalElement GetSystemDataBlockFunctionalElement(IContainerFunctionalElement parentElement)
        {
            return new SystemDataBlockFunctionalElement(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the restored reference object functional element
        /// </summary>
        public IFunctionalElement GetRestoredReferenceObjectFunctionalElement(IContainerFunctionalElement parentElement, Entities.FOM.IKnowHowProtectedFunctionalSignatureElement persistentSignature)
        {
            // Wraps the persisted know-how protected signature so the restored element can take
            // part in the tree.
            return new RestoredReferenceObjectFunctionalElement(parentElement, GetFSignatureFactory(), persistentSignature);
        }

        /// <summary>
        /// Gets the reference object functional element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement)
        {
            // This and the DB reference element below differ only in the element type created;
            // both take a code block parent.
            return new ReferenceObjectFunctionalElement(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement)
        {
            return new DBReferenceObjectFunctionalElement(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the impact functional element
        /// </summary>
        public IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement)
        {
            // Links the impact to the element that declares it, under the given code block parent.
            return new ImpactFunctionalElement(parent, declaringFunctionalElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the DB state impact functional element
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="declaringFunctionalElement"></param>
        /// <param name="identDataAccess"></param>
        /// <returns></returns>
        public IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess)
        {
            // The used-module detector is built from the same ident data access passed to the
            // element, so both read the same data.
            return new DBStateImpactFunctionalElement(parent, declaringFunctionalElement, identDataAccess, GetFSignatureFactory(), GetUsedIoModuleDetector(identDataAccess));
        }

        /// <summary>
        /// Gets the called user block functional element.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="declaringFunctionalElement">The declaring functional element.</param>
        /// <param name="identDataAccess">The ident data access.</param>
        public IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess)
        {
            // User block calls and library block calls differ only in the element type; both keep
            // the ident data access.
            return new CalledBlockFunctionalElement(parent, declaringFunctionalElement, identDataAccess, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the called library block functional element.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="declaringFunctionalElement">The declaring functional element.</param>
        /// <param name="identDataAccess">The ident data access.</param>
        public IFunctionalElement GetCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess)
        {
            return new CalledLibBlockFunctionalElement(parent, declaringFunctionalElement, identDataAccess, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the flow functional element
        /// </summary>
        public IFunctionalElement GetFlowFunctionalElement(ICodeBlockFunctionalElement parentElement)
        {
            // A flow element has only its parent and the shared signature factory.
            return new FlowFunctionalElement(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the group functional element
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        /// <param name="isOrderRelevant">Decides between order and variant dictionary.</param>
        public IFunctionalElement GetGroupFunctionalElement(IContainerFunctionalElement parentElement, bool isOrderRelevant)
        {
            // isOrderRelevant true selects OrderVariant, false selects OrderInvariant; children are
            // kept in insertion order in either case.
            return new GroupFunctionalElement(parentElement, GetFSignatureFactory(), new OrderedKeyDictionary<object, IFunctionalElement>(), isOrderRelevant ? FSignatureOrderAlgorithm.OrderVariant : FSignatureOrderAlgorithm.OrderInvariant, 3);
        }

        /// <summary>
        /// Gets the operation functional element
        /// </summary>
        public IFunctionalElement GetOperationFunctionalElement(IContainerFunctionalElement parentElement)
        {
            // Unlike GetGroupFunctionalElement, no order algorithm is passed; children go into an
            // ordered dictionary sized for three.
            return new OperationFunctionalElement(parentElement, GetFSignatureFactory(), new OrderedKeyDictionary<object, IFunctionalElement>(), 3);
        }

        /// <summary>
        /// Gets the operator functional element
        /// </summary>
        public IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentElement, IOperatorDescriptionData operatorDescriptionData)
        {
            // The operator description data is passed through unchanged, as is the operand
            // description in the next method.
            return new OperatorFunctionalElement(parentElement, GetFSignatureFactory(), operatorDescriptionData);
        }

        /// <summary>
        /// Gets the operand functional element
        /// </summary>
        public IFunctionalElement GetOperandFunctionalElement(IContainerFunctionalElement parentElement, IOperandDescriptionData operandDescription)
        {
            return new OperandFunctionalElement(parentElement, GetFSignatureFactory(), operandDescription);
        }

        /// <summary>
        /// Gets the io wirings functional element
        /// </summary>
        public IFunctionalElement GetIoWiringsFunctionalElement(IContainerFunctionalElement parentElement)
        {
            // IO wirings start with an empty ordered child dictionary, the same as operation
            // elements.
            return new IoWiringsFunctionalElement(parentElement, GetFSignatureFactory(), new OrderedKeyDictionary<object, IFunctionalElement>(), 3);
        }

        /// <summary>
        /// Gets the F communications container functional element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetFCommunicationsContainerFunctionalElement(IContainerFunctionalElement parentElement)
        {
            // The communications container keeps its communication children in insertion order.
            return new FCommunicationsContainerFunctionalElement(parentElement, GetFSignatureFactory(), new OrderedKeyDictionary<object, IFCommunicationFunctionalElement>());
        }

        /// <summary>
        /// Gets the F communication functional element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        /// <param name="fCommunication">The f communication.</param>
        /// <param name="fRuntimegroup">The f runtimegroup.</param>
        public IFunctionalElement GetFCommunicationFunctionalElement(IContainerFunctionalElement parentElement, IFCommunication fCommunication, IFRuntimegroup fRuntimegroup)
        {
            // The abstract data accessor is built here for this one communication and runtime
            // group before the element is created.
            return new FCommunicationFunctionalElement(parentElement, GetFSignatureFactory(), GetFCommunicationDataAccessor(fCommunication, fRuntimegroup));
        }


        /// <summary>
        /// Gets the f module driver initializations container functional element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetFModuleDriverInitializationsContainerFunctionalElement(IContainerFunctionalElement parentElement)
        {
            // Module init data children always use OrderVariant; no argument can change that,
            // unlike the group element.
            return new FModuleInitDataContainerFunctionalElement(parentElement, GetFSignatureFactory(), new OrderedKeyDictionary<object, IFModuleInitDataFunctionalElement>(), FSignatureOrderAlgorithm.OrderVariant);
        }

        /// <summary>
        /// Gets the f module driver initialization functional element.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        /// <param name="fModule">The f module.</param>
        /// <param name="fRuntimegroup">The f runtimegroup.</param>
        public IFunctionalElement GetFModuleDriverInitializationFunctionalElement(IContainerFunctionalElement parentElement, IFModule fModule, IFRuntimegroup fRuntimegroup)
        {
            // Each module element gets its own accessor from the abstract GetFModuleDataAccessor.
            return new FModuleInitDataFuntionalElement(parentElement, GetFSignatureFactory(), GetFModuleDataAccessor(fModule, fRuntimegroup));
        }

        /// <summary>
        /// Gets the default functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetDefaultFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // This and the following generic getters each create the attributed element type for
            // TSource under a code block parent, all sharing the one signature factory.
            return new AttributedDefaultFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the macro functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetMacroFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedMacroFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the user call functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetUserCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedUserCallFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the lib call functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetLibCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedLibCallFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the coded call functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetCodedCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedCodedCallFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the local data functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetLocalDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // The local data getter creates the attributed input data element type.
            return new AttributedInputDataFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the DB state access functional element.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="parentElement"></param>
        /// <returns></returns>
        public IFunctionalElement GetDBStateFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // Passes a null ident data access to the detector, unlike
            // GetDBStateImpactFunctionalElement.
            return new AttributedDBStateFunctionalElement<TSource>(parentElement, GetFSignatureFactory(), GetUsedIoModuleDetector(null));
        }

        public IFunctionalElement GetDBReadAccessFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // Same null detector input as the DB state element above.
            return new AttributedDBReadAccessFunctionalElement<TSource>(parentElement, GetFSignatureFactory(), GetUsedIoModuleDetector(null));
        }

        /// <summary>
        /// Gets the output data functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetOutputDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedOutputDataFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the proxy functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetProxyFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedProxyFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the tab operand functional element
        /// </summary>
        /// <typeparam name="TSource">The type of the source</typeparam>
        /// <param name="parentElement">The parent element</param>
        public IFunctionalElement GetTabOperandFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedTabOperandFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the label functional element.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="parentElement">The parent element.</param>
        public IFunctionalElement GetLabelFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedLabelFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the jump functional element
        /// </summary>
        /// <typeparam name="TSource">The type of the source</typeparam>
        /// <param name="parentElement">The parent element</param>
        public IFunctionalElement GetJumpFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedJumpFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        /// <summary>
        /// Gets the neutral functional element
        /// </summary>
        /// <typeparam name="TSource">The type of the source</typeparam>
        /// <param name="parentElement">The parent element</param>
        public IFunctionalElement GetNeutralFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // Neutral elements take only the parent and the signature factory, like most
            // attributed elements.
            return new AttributedNeutralFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        public void Dispose()
        {
            // The flag makes Dispose idempotent: only the first call reaches OnDispose.
            if (!m_Disposed)
            {
                m_Disposed = true;
                OnDispose();
            }
        }

        /// <summary>
        /// Empty in the base; derived classes override it to release their own resources, and it
        /// runs at most once per instance.
        /// </summary>
        protected virtual void OnDispose()
        {

        }
    }
}
