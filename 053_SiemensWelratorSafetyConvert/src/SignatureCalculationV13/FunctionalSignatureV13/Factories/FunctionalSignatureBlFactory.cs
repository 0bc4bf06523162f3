/*
 * Builds, and in some cases caches, the collaborators of a functional-signature calculation: the
 * functional elements of the tree, the dependency resolution, the calculator factories, the
 * calculation strategy and several accessors. The constructor receives the shared services.
 * Derived classes supply the parser, the writer and the calculators through abstract methods. Many
 * products receive this factory itself, so they can call back into it for further objects. Some
 * members are created once on first use and reused, while the element methods return a new object
 * on every call. Every element gets the same signature factory.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.SourceElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Strategies;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Invariance;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    /// <summary>
    /// Abstract base that a concrete factory completes by implementing the abstract getters.
    /// Because several lazily created members call those abstract methods, they must not be read
    /// from the base constructor.
    /// </summary>
    internal abstract class FunctionalSignatureBlFactory : IFunctionalSignatureBlFactory, IDisposable
    {
        /// <summary>
        /// Capacity hint passed to group, operation and IO-wiring elements. The optional parameters
        /// of GetFOrganisationBlockFunctionalElement and GetCodeBlockFunctionalElement use their
        /// own literal 3, so changing this constant does not change those defaults.
        /// </summary>
        private const int DefaultEstimatedChildrenCount = 3;

        /// <summary>
        /// Created on the first call of GetFunctionalElementFactory and then reused. The tree
        /// creator, the dependency resolver factory, the satellite creator provider and the global
        /// references all share this one instance.
        /// </summary>
        private IFunctionalElementFactory m_FunctionalElementFactory;

        /// <summary>
        /// Injected in the constructor and never replaced. GetFSignatureFactory returns this same
        /// instance to every functional element, accessor and resolver.
        /// </summary>
        private readonly IFSignatureFactory m_SignatureFactory;
        /// <summary>
        /// Cache for GetFSignaturePartFactory. It is filled on first use.
        /// </summary>
        private IFSignaturePartFactory m_SignaturePartFactory;

        /// <summary>
        /// Backing field of the lazy PeripheryIdentificationAccessor property. It stays null until
        /// the first read.
        /// </summary>
        private IPeripheryIdentificationAccessor  m_PeripheryIdentificationAccessor;
        protected ILibIdentifierAccessor m_LibIdentifierAccessor;
        private IdentDataAccessFactory m_IdentDataAccessFactory;

        /// <summary>
        /// Cache for GetDataTypeMapper. It is protected so that a derived class overriding that
        /// virtual method can reuse or fill the same field.
        /// </summary>
        protected IDataTypeMapper m_DataTypeMapper;
        /// <summary>
        /// Cache for GetBlockInterfaceSignatureCalculatorFactory. The visualization flag is
        /// captured when it is first created.
        /// </summary>
        private IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        /// <summary>
        /// Cache for GetBlockInterfaceAccessor. It is held as the concrete type but handed out as
        /// the interface.
        /// </summary>
        private BlockInterfaceAccessor m_BlockInterfaceAccessor;
        /// <summary>
        /// Set by Dispose so that OnDispose runs at most once.
        /// </summary>
        private bool m_Disposed;
        /// <summary>
        /// Cache for InterfaceMemberDescriptionBuild. Which implementation it holds is decided on
        /// first access.
        /// </summary>
        private IInterfaceMemberDescriptionBuild m_InterfaceMemberDescriptionBuild;
        /// <summary>
        /// Derived classes implement these abstract getters. Whether each call returns a new or a
        /// shared object is up to the implementation.
        /// </summary>
        public abstract IBlockParser GetBlockParser();
        public abstract IFSignatureWriter GetFSignatureWriter();
        public abstract ILibIdentifierAccessor GetLibIdentifierAccessor();
        public abstract IIdentWrapperFactory GetIdentWrapperFactory();
        public abstract IBlockInterfaceSignatureCalculator GetBlockInterfaceSignatureCalculator();
        /// <summary>
        /// Used only when PeripheryIdentificationAccessor is first created, together with the
        /// shared signature factory.
        /// </summary>
        protected abstract ICodedIdentificationCalculator GetCodedIdentificationCalculator();

        /// <summary>
        /// Set once in the constructor and never null. Its LibraryKnowHowPlus value is read when
        /// the ident-data access factory and the block interface accessor are created.
        /// </summary>
        protected IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        /// <summary>
        /// Set once in the constructor. It is read for the visualization switch and for the legacy
        /// sort switch of the graph-sort strategy.
        /// </summary>
        protected IFailsafeDevSetting FailsafeDevSetting { get; }
        protected ICommandProcessor CommandProcessor { get; }
        protected Interface.TreeBuilder.ITreeBuilder TreeBuilder { get; }
        /// <summary>
        /// Injected in the constructor and handed out unchanged by GetFETreeSerializer.
        /// </summary>
        private IFProgramFETreeSerializer FProgramFeTreeSerializer { get; }
        private IBlockInterfaceFactory BlockInterfaceFactory { get; }
        private IInterfaceCommonFactory InterfaceCommonFactory { get; }
        /// <summary>
        /// Only passed on to module-driver system data block elements.
        /// </summary>
        private ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }
        /// <summary>
        /// The constructor does not check this for null. It is dereferenced here only when block
        /// interface visualization is enabled, and is otherwise just passed on to the part and
        /// calculator factories.
        /// </summary>
        private IFunctionalSignatureElementViewProvider FunctionalSignatureElementViewProvider { get; }

        protected IFCpu FCpu { get; }

        /// <summary>
        /// Created on first read from the derived class's coded identification calculator and the
        /// shared signature factory. After that, every caller gets the same instance.
        /// </summary>
        private IPeripheryIdentificationAccessor PeripheryIdentificationAccessor 
        {
            get 
            { return m_PeripheryIdentificationAccessor ?? (m_PeripheryIdentificationAccessor = new PeripheryIdentificationAccessor(GetCodedIdentificationCalculator(), GetFSignatureFactory())); }
        }

        /// <summary>
        /// Gets the report element for Block-Interface far signatures
        /// </summary>
        protected IInterfaceMemberDescriptionBuild InterfaceMemberDescriptionBuild
        {
            get 
            {
                // The choice is made once. If the developer settings change after the first
                // access, the cached implementation is still returned.
                if (m_InterfaceMemberDescriptionBuild == null)
                {
                    // With visualization on, the view provider builds a debug description.
                    // Otherwise a default visualization object is used, so callers never receive
                    // null.
                    if (this.IsBlockInterfaceVisualizationEnabled)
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
        /// Returns true if Block-Interface visualization is enabled
        /// </summary>
        private bool IsBlockInterfaceVisualizationEnabled
        {
            get
            {
                // Both settings must be active. With only CreateBlockInterfaceVisualization active
                // and development mode off, the result is false. The && also skips the second
                // lookup when development mode is off.
                return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SetDevelopmentMode)
                       && FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CreateBlockInterfaceVisualization);
            }
        }

        /// <summary>
        /// Checks ten of its eleven arguments for null and throws ArgumentNullException naming the
        /// first one that is null. The view provider is accepted even when null. All checks come
        /// before any assignment.
        /// </summary>
        internal FunctionalSignatureBlFactory(IFCpu cpu, IFSignatureFactory signatureFactory,
                                              IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDevSetting failsafeDevSetting, ICommandProcessor commandProcessor, Interface.TreeBuilder.ITreeBuilder treeBuilder,
                                              IFProgramFETreeSerializer fProgramFeTreeSerializer, IBlockInterfaceFactory blockInterfaceFactory, IInterfaceCommonFactory interfaceCommonFactory,
                                              ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider)
        {
            if (cpu == null)
                throw new ArgumentNullException("cpu");

            if (signatureFactory == null)
                throw new ArgumentNullException("signatureFactory");

            if (failsafeKnowHowFactory == null)
                throw new ArgumentNullException("failsafeKnowHowFactory");

            if (failsafeDevSetting == null)
                throw new ArgumentNullException("failsafeDevSetting");

            if (commandProcessor == null)
                throw new ArgumentNullException("commandProcessor");

            if (treeBuilder == null)
                throw new ArgumentNullException("treeBuilder");

            if (fProgramFeTreeSerializer == null)
                throw new ArgumentNullException("fProgramFeTreeSerializer");

            if (blockInterfaceFactory == null)
                throw new ArgumentNullException("blockInterfaceFactory");

            if (interfaceCommonFactory == null)
                throw new ArgumentNullException("interfaceCommonFactory");

            if (supplementCachingFailsafeObjectFactory == null)
                throw new ArgumentNullException("supplementCachingFailsafeObjectFactory");

            // Stores the dependencies that the getters and element methods below hand out or pass
            // on.
            this.FCpu = cpu;
            this.m_SignatureFactory = signatureFactory;
            this.FailsafeKnowHowFactory = failsafeKnowHowFactory;
            this.FailsafeDevSetting = failsafeDevSetting;
            this.CommandProcessor = commandProcessor;
            this.TreeBuilder = treeBuilder;
            this.FProgramFeTreeSerializer = fProgramFeTreeSerializer;
            this.BlockInterfaceFactory = blockInterfaceFactory;
            this.InterfaceCommonFactory = interfaceCommonFactory;
            this.SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            this.FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;
        }

        /// <summary>
        /// The visualization flag is read only when the part factory is first created, so later
        /// setting changes do not reach the cached instance. The part factory gets this factory and
        /// the view provider.
        /// </summary>
        private IFSignaturePartFactory GetFSignaturePartFactory()
        {
            //The FSignaturePartFactory has no state therefore can be cached
            return m_SignaturePartFactory ?? (m_SignaturePartFactory = new FSignaturePartFactory(this, IsBlockInterfaceVisualizationEnabled, FunctionalSignatureElementViewProvider));
        }

        /// <summary>
        /// Returns the injected instance on every call. Elements and accessors built here therefore
        /// all share one signature factory.
        /// </summary>
        public IFSignatureFactory GetFSignatureFactory()
        {
            return m_SignatureFactory;
        }

        /// <summary>
        /// Returns a new calculation on each call, bound to this factory so that it can request its
        /// own collaborators.
        /// </summary>
        public IFSignatureCalculation GetFSigCalulation()
        {
            return new FSignatureCalculation(this);
        }

        /// <summary>
        /// Wraps the overall signature, the system signature and the per-block map in a new object.
        /// T is restricted to value types, so the two signatures cannot be null, although the
        /// dictionary can.
        /// </summary>
        public IFunctionalSignaturesBlockData<T> GetFunctionalSignaturesBlockData<T>(T overallFunctionalSignature, T functionalSystemSignature, IDictionary<IFBlock, T> blockSignatures) where T : struct
        {
            return new FunctionalSignaturesBlockData<T>(overallFunctionalSignature, functionalSystemSignature, blockSignatures);
        }

        /// <summary>
        /// Return an instance that is responsible to calculate the FSignature
        /// </summary>
        /// <returns></returns>
        public virtual IFSignatureCalculatorFactory GetFSignatureCalculatorFactory()
        {
            return new FSignatureCalculatorFactory(this);
        }

        /// <summary>
        /// Returns an instance that is responsible to calculate the FSignature
        /// of an entire FSystemBlock
        /// </summary>
        /// <returns>instance of an IFSignatureCalculatorFactory</returns>
        public IFSignatureCalculatorFactory GetFSystemSignatureCalculatorFactory()
        {
            // Returns a new system-block calculator factory on each call, bound to this factory.
            return new FSystemSignatureCalculatorFactory(this);
        }

        protected IFunctionalElementFactory GetFunctionalElementFactory()
        {
            // Created once and bound to this factory. Later calls, including those from other
            // members here, reuse the same element factory.
            return m_FunctionalElementFactory ??
                  (m_FunctionalElementFactory = new AttributedFunctionalElementFactory(
                                                    this));
        }

        /// <summary>
        /// Returns an instance that is able to fully populate a tree based on
        /// one or more BlockParser instances
        /// </summary>
        /// <param name="dependencyResolution">Dependency resolution algorithm</param>
        /// <param name="blockParser">element creator and parser</param>
        /// <returns></returns>
        public virtual IFETreeCreator GetTreeCreator(IDependencyResolution dependencyResolution, IBlockParser blockParser)
        {
            // Creates a new tree creator on each call. The creator combines the given resolution
            // and parser with this factory and the shared cached element factory, so trees built
            // by separate creators still use one element factory.
            return new FETreeCreator(this, GetFunctionalElementFactory(), dependencyResolution, blockParser);
        }

        /// <summary>
        /// Returns an instance that is able to detect functional elements per F-Node
        /// </summary>
        /// <returns></returns>
        public IFunctionalElementDetection GetNodeBasedFunctionalElementDetection()
        {
            // Returns a new instance on each call. It takes no arguments from this factory.
            return new FNodeBasedFunctionalElementDetection();
        }

        /// <summary>
        /// Returns an instance of a tree builder
        /// </summary>
        /// <returns></returns>
        public Interface.TreeBuilder.ITreeBuilder GetTreeBuilder()
        {
            // Returns the tree builder injected in the constructor, the same instance every time.
            return TreeBuilder;
        }

        /// <summary>
        /// Returns an instance that is able to serialize an entire FETree
        /// stating from the parent container as FProgramFConainter
        /// </summary>
        /// <returns>FETree serializer instance</returns>
        public IFProgramFETreeSerializer GetFETreeSerializer()
        {
            // Returns the injected serializer unchanged.
            return FProgramFeTreeSerializer;
        }

        /// <summary>
        /// Returns an instance that is able to resolve dependencies of the given elements
        /// in a tree of functional elements by search for ContentReferences and Connector connections
        /// </summary>
        /// <typeparam name="TSource">type used to search for references</typeparam>
        /// <typeparam name="TConn">type used to search for connectors</typeparam>
        /// <returns></returns>
        public IDependencyResolution GetDependencyResolution<TSource, TConn>()
            where TSource : class, ISourceElement, ISourceElementConnections<TConn>
        {
            // Each call builds a new resolution with a new resolver factory. The type arguments
            // fix which source-element and connection types are searched.
            return new AttributedDependencyResolution<TSource, TConn>(this.GetDependencyResolverFactory<TSource, TConn>());
        }

        private IDependencyResolverFactory GetDependencyResolverFactory<TSource, TConn>()
            where TSource : class, ISourceElement, ISourceElementConnections<TConn>
        {
            // The resolver factory is new for each call, but it shares the cached element factory
            // and part factory and the injected signature factory.
            return new AttributedDependencyResolverFactory<TSource, TConn>(
                   GetFunctionalElementFactory(), GetFSignatureFactory(), GetFSignaturePartFactory());
        }

        /// <summary>
        /// Returns an FECalculationStrategy that calculates the FSignature with a GraphSortFirst approach.
        /// </summary>
        /// <returns>Instance of a FECalculationStrategy that sorts and then calculates the FSignature</returns>
        public IFECalculationStrategy GetGraphSortFirstCalculationStrategy()
        {
            // The UseLegacyFESort setting is read on every call, so each new strategy reflects the
            // setting at the time it is created. The calculator factory comes from the virtual
            // GetFSignatureCalculatorFactory.
            return new GraphSortFirstCalculationStrategy(GetFSignatureCalculatorFactory(),  FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.UseLegacyFESort));
        }

        public IIdentDataAccessFactory GetIdentDataAccessFactory()
        {
            // Created on first call from this factory and the know-how factory's
            // LibraryKnowHowPlus, then reused. A later change of LibraryKnowHowPlus does not reach
            // the cached instance.
            return m_IdentDataAccessFactory ?? (m_IdentDataAccessFactory = new IdentDataAccessFactory(this, FailsafeKnowHowFactory.LibraryKnowHowPlus));
        }

        public IPeripheryIdentificationAccessor GetPeripheryIdentificationAccessor()
        {
            // Returns the lazily created accessor. The first call triggers
            // GetCodedIdentificationCalculator on the derived class.
            return PeripheryIdentificationAccessor;
        }

        public IBlockInterfaceAccessor GetBlockInterfaceAccessor()
        {
            // Created on first call from LibraryKnowHowPlus and then reused. The interface return
            // type hides the concrete cached type.
            return m_BlockInterfaceAccessor ?? (m_BlockInterfaceAccessor = new BlockInterfaceAccessor(FailsafeKnowHowFactory.LibraryKnowHowPlus));
        }

        /// <summary>
        /// Returns an instance that is able to resolve indirect DataMember references
        /// </summary>
        /// <returns>instance of DataMemberResolver</returns>
        public IDataMemberResolver GetDataMemberResolver()
        {
            // Delegates to the injected common factory on each call. Nothing is cached here.
            return InterfaceCommonFactory.CreateDataMemberResolver();
        }

        protected ISatelliteElementsHandler GetSatelliteElementsHandler()
        {
            // Creates a new handler backed by a new creator provider on each call. Only the
            // element factory underneath is shared.
            return new SatelliteElementsHandler(GetSatelliteElementsCreatorProvider());
        }

        private ISatelliteElementsCreatorProvider GetSatelliteElementsCreatorProvider()
        {
            // The provider gets the shared cached element factory, so satellite elements come from
            // the same factory as the tree elements.
            return new SatelliteElementsCreatorProvider(GetFunctionalElementFactory());
        }

        /// <summary>
        /// Returns a new extractor on each call. It takes no input from this factory.
        /// </summary>
        protected ILibElementGuidExtractor GetLibElementGuidExtractor()
        {
            return new LibElementGuidExtractor();
        }

        public IBlockInterfaceSignatureCalculatorFactory GetBlockInterfaceSignatureCalculatorFactory()
        {
            // Created once with the visualization flag as it stands at that moment, then reused.
            return m_BlockInterfaceSignatureCalculatorFactory ?? (m_BlockInterfaceSignatureCalculatorFactory = new BlockInterfaceSignatureCalculatorFactory(this, IsBlockInterfaceVisualizationEnabled, FunctionalSignatureElementViewProvider));
        }

        public virtual IDataTypeMapper GetDataTypeMapper()
        {
            // Virtual and lazily cached. An override may use the protected field or bypass it.
            return m_DataTypeMapper ?? (m_DataTypeMapper = new Entities.DataTypeMapper());
        }

        protected Welrator.Safety.Interface.BlockInterface.IDataMemberConverter GetDataMemberConverter()
        {
            // Delegates to the injected block interface factory on each call, without caching.
            return BlockInterfaceFactory.CreateDataMemberConverter();
        }

        private IUsedIOModuleDetector GetUsedIoModuleDetector(IIdentDataAccess identDataAccess)
        {
            // Returns a new detector for each element. The generic DB state and DB read-access
            // elements pass null here, so the detector must accept a missing ident-data access.
            return new UsedIOModuleDetector(identDataAccess);
        }

        /// <summary>
        /// From here on, each method returns a new element for each call, passing on its arguments
        /// plus the shared signature factory. No element is cached.
        /// </summary>
        public IContainerFunctionalElement GetRuntimegroupFunctionalElement(IContainerFunctionalElement parentElement,
                                                                            IFRuntimegroup runtimegroup, IGlobalReferenceHandler globalReferenceHandler, ISystemBlocksHandler systemBlocksHandler)
        {
            return new RuntimegroupFunctionalElement(parentElement, runtimegroup, globalReferenceHandler, systemBlocksHandler, GetFSignatureFactory());
        }

        public IContainerFunctionalElement GetFProgramFunctionalElement(ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement ioWirings)
        {
            return new FProgramFunctionalElement(systemBlocksHandler, ioWirings, GetFSignatureFactory());
        }

        public IContainerFunctionalElement GetFOrganisationBlockFunctionalElement(IContainerFunctionalElement parentElement,
                                                                                  int estimatedCountOfChildrenBlocks = 3)
        {
            return new FobFunctionalElement(parentElement, GetFSignatureFactory(), estimatedCountOfChildrenBlocks);
        }

        public IContainerFunctionalElement GetGlobalReferences()
        {
            return new GlobalReferences(GetFSignatureFactory(), GetFunctionalElementFactory());
        }

        public IContainerFunctionalElement GetSystemBlocksFunctionalElement()
        {
            return new SystemBlocks(GetFSignatureFactory());
        }

        public IFunctionalElement GetDedicatedReferencesFunctionalElement(IContainerFunctionalElement parentElement, IReferenceHandler parentReferenceHandler)
        {
            return new DedicatedReferences(parentElement, parentReferenceHandler, GetFSignatureFactory());
        }

        /// <summary>
        /// Virtual so that a derived factory can return its own code block element type. Its
        /// capacity hint defaults to 3.
        /// </summary>
        public virtual ICodeBlockFunctionalElement GetCodeBlockFunctionalElement(IContainerFunctionalElement parentElement,
                                                                         int estimatedChildrenCount = 3)
        {
            return new CodeBlockFunctionalElement(parentElement, GetFSignatureFactory(), estimatedChildrenCount);
        }

        public IDataBlockFunctionalElement GetDataBlockFunctionalElement(IContainerFunctionalElement parentElement)
        {
            return new DataBlockFunctionalElement(parentElement, GetFSignatureFactory());
        }

        public ILibraryCodeBlockFunctionalElement GetLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor)
        {
            return new LibraryCodeBlockFunctionalElement(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetSystemCodeBlockFunctionalElement(
            IContainerFunctionalElement parentElement, IIdentDataAccess identDataAccess, ILibIdentifierAccessor libIdentifierAccessor)
        {
            return new SystemCodeBlockFunctionalElement(parentElement, identDataAccess, libIdentifierAccessor, GetFSignatureFactory());
        }

        /// <summary>
        /// The system data block gets the calculator from the caller, not from
        /// GetBlockInterfaceSignatureCalculator, so the caller decides which calculator is used.
        /// </summary>
        public IDataBlockFunctionalElement GetSystemDataBlockFunctionalElement(
            IContainerFunctionalElement parentElement, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            return new SystemDataBlockFunctionalElement(parentElement, blockInterfaceSignatureCalculator, GetFSignatureFactory());
        }

        public IDataBlockFunctionalElement GetModuleDriverSystemDataBlockFunctionalElement(
            IContainerFunctionalElement parentElement, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            // Unlike the plain system data block, this element also receives the
            // supplement-caching object factory.
            return new ModuleDriverSystemDataBlockFunctionalElement(parentElement, blockInterfaceSignatureCalculator,
                                                                    SupplementCachingFailsafeObjectFactory, GetFSignatureFactory());
        }

        public IFunctionalElement GetReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement)
        {
            return new ReferenceObjectFunctionalElement(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetDBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentElement)
        {
            return new DBReferenceObjectFunctionalElement(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetImpactFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement)
        {
            return new ImpactFunctionalElement(parent, declaringFunctionalElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parent, 
            IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess)
        {
            // The same ident-data access is given both to the element and to its own new IO-module
            // detector. Both therefore read from one source.
            return new DBStateImpactFunctionalElement(parent, declaringFunctionalElement, identDataAccess, GetFSignatureFactory(), GetUsedIoModuleDetector(identDataAccess));
        }

        public IFunctionalElement GetCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess)
        {
            return new CalledBlockFunctionalElement(parent, declaringFunctionalElement, identDataAccess, GetFSignatureFactory());
        }

        public IFunctionalElement GetCalledLibBlockFunctionalElement(
                    ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess, ILibIdentifierAccessor libIdentifierAccessor)
        {
            return new CalledLibBlockFunctionalElement(parent, declaringFunctionalElement, identDataAccess, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetFlowFunctionalElement(ICodeBlockFunctionalElement parentElement)
        {
            return new FlowFunctionalElement(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetGroupFunctionalElement(IContainerFunctionalElement parentElement, bool isOrderRelevant)
        {
            // A true isOrderRelevant selects OrderVariant, and false selects OrderInvariant. For
            // example, a group created with false passes OrderInvariant to the element.
            return new GroupFunctionalElement(parentElement, GetFSignatureFactory(), isOrderRelevant ? FSignatureOrderAlgorithm.OrderVariant : FSignatureOrderAlgorithm.OrderInvariant, DefaultEstimatedChildrenCount);
        }

        public IFunctionalElement GetOperationFunctionalElement(IContainerFunctionalElement parentElement)
        {
            // The operation element uses the shared default capacity of 3.
            return new OperationFunctionalElement(parentElement, GetFSignatureFactory(), DefaultEstimatedChildrenCount);
        }

        public IFunctionalElement GetOperatorFunctionalElement(IContainerFunctionalElement parentElement, IOperatorDescriptionData operatorDescriptionData)
        {
            return new OperatorFunctionalElement(parentElement, GetFSignatureFactory(), operatorDescriptionData);
        }

        public IFunctionalElement GetOperandFunctionalElement(IContainerFunctionalElement parentElement, IOperandDescriptionData operandDescription)
        {
            return new OperandFunctionalElement(parentElement, GetFSignatureFactory(), operandDescription);
        }

        public IFunctionalElement GetIoWiringsFunctionalElement(IContainerFunctionalElement parentElement)
        {
            // The IO-wirings element gets the same default capacity as groups and operations.
            return new IoWiringsFunctionalElement(parentElement, GetFSignatureFactory(), DefaultEstimatedChildrenCount);
        }

        /// <summary>
        /// The generic methods below create attributed elements for source type TSource, which must
        /// be a reference type implementing ISourceElement. Each call returns a new element with
        /// the shared signature factory.
        /// </summary>
        public IFunctionalElement GetDefaultFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedDefaultFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetMacroFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor) where TSource : class, ISourceElement
        {
            return new AttributedMacroFunctionalElement<TSource>(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetUserCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor) where TSource : class, ISourceElement
        {
            return new AttributedUserCallFunctionalElement<TSource>(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetLibCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor) where TSource : class, ISourceElement
        {
            return new AttributedLibCallFunctionalElement<TSource>(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetCodedCallFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor) where TSource : class, ISourceElement
        {
            return new AttributedCodedCallFunctionalElement<TSource>(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        /// <summary>
        /// Despite the method name, this returns an attributed input-data element.
        /// </summary>
        public IFunctionalElement GetLocalDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedInputDataFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetDBStateFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // The detector is created without ident-data access, unlike the detector in
            // GetDBStateImpactFunctionalElement.
            return new AttributedDBStateFunctionalElement<TSource>(parentElement, GetFSignatureFactory(), GetUsedIoModuleDetector(null));
        }

        public IFunctionalElement GetDBReadAccessFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            // Like the DB state element, this one gets a detector created with a null ident-data
            // access.
            return new AttributedDBReadAccessFunctionalElement<TSource>(parentElement, GetFSignatureFactory(), GetUsedIoModuleDetector(null));
        }

        public IFunctionalElement GetOutputDataFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedOutputDataFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetProxyFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedProxyFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetTabOperandFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor) where TSource : class, ISourceElement
        {
            return new AttributedTabOperandFunctionalElement<TSource>(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetLabelFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedLabelFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        public IFunctionalElement GetJumpFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement, ILibIdentifierAccessor libIdentifierAccessor) where TSource : class, ISourceElement
        {
            return new AttributedJumpFunctionalElement<TSource>(parentElement, libIdentifierAccessor, GetFSignatureFactory());
        }

        public IFunctionalElement GetNeutralFunctionalElement<TSource>(ICodeBlockFunctionalElement parentElement) where TSource : class, ISourceElement
        {
            return new AttributedNeutralFunctionalElement<TSource>(parentElement, GetFSignatureFactory());
        }

        #region IDisposable implementation
        /// <summary>
        /// Releases the unmanaged resources used by the factory and optionally releases the managed resources.
        /// </summary>
        public void Dispose()
        {
            // The flag is set before OnDispose runs, so a second Dispose, including one made from
            // inside OnDispose, does nothing. Dispose itself releases none of the cached members.
            if (!this.m_Disposed)
            {
                this.m_Disposed = true;
                OnDispose();
            }
        }

        /// <summary>
        /// Runs at most once, on the first Dispose. It is empty here, so derived classes that hold
        /// resources release them by overriding it.
        /// </summary>
        protected virtual void OnDispose()
        {

        }
        #endregion
    }
}
