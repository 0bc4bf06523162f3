/*
 * Builds and hands out the business-logic objects of the failsafe library: block providers, block
 * services, caches, loaders, identity providers and validators. Most objects are created on first
 * access and then reused, and their dependencies come either from services registered in
 * RegisterServices and resolved from the container, or from other lazy members of this factory.
 * Block providers and services receive the factory itself, so they can reach the rest of it.
 * Safety version validators and validation consumers such as the block cache are linked through
 * the SafetyVersionChanged event, whichever of the two is created first. Project library
 * validators are kept per F-CPU, and entries for invalid CPUs are removed on each request.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Runtime.Library.Factories
{
    internal class FailsafeLibraryBlFactory : AbstractFactory, IFailsafeLibraryBlFactory
    {
        #region constructor

        public FailsafeLibraryBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            // The map is the only field set at construction; every other field stays null until
            // its member is first used.
            m_ProjectLibraryValidatorMap = new Dictionary<IFCpu, IProjectLibraryValidator>();
        }
        #endregion
        #region overrides of AbstractFactory

        /// <summary>
        /// Registers each service either by a lookup name or by an implementing type; the members
        /// below obtain them through Resolve.
        /// </summary>
        protected override void RegisterServices()
        {
            
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
            Register<ICoverEntityFactory, CoverEntityFactory>();
            Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            Register<IIecplTargetPublicFacade>(Dlcs.IecplUtilities);

        }

        #endregion
        #region public members

        public IBlocksProvider BlocksProvider
        {
            get
            {
                // The provider list is built once and shared by BlocksProvider and
                // PlainLibrarySourceSourceProvider.
                if (m_BlocksProvider == null)
                {
                    m_BlocksProvider =
                        new BlocksProvider(DefaultBlockProviders);
                }
                return m_BlocksProvider;
            }
        }

        public IFLibElementCache<BlockInformationBase> BlocksCache
        {
            get
            {
                // Creating the cache also makes it a validation consumer, so it is notified
                // whenever a validator raises SafetyVersionChanged.
                if (m_BlocksCache == null)
                {
                    CreateBlockCache();
                }
                return m_BlocksCache;
            }
        }
        public IFailsafeLibraryLoader FailsafeLibraryLoader
        {
            get
            {
                if (m_LibraryLoader == null)
                {
                    CreateLibraryLoader();
                }
                return m_LibraryLoader;
            }
        }

        public ICompilerBlocksService CompilerBlocksService
        {
            get
            {
                if (m_CompilerBlocksService == null)
                {
                    m_CompilerBlocksService =
                        new CompilerBlocksService(this);
                }
                return m_CompilerBlocksService;
            }
        }

        public IDriverBlocksService DriverBlocksService
        {
            get
            {
                if (m_DriverBlocksService == null)
                {
                    m_DriverBlocksService =
                        new DriverBlocksService(this);
                }
                return m_DriverBlocksService;
            }
        }

        public ISystemBlocksService SystemBlocksService
        {
            get
            {
                if (m_SystemBlockService == null)
                {
                    m_SystemBlockService =
                        new SystemBlockService(this);
                }
                return m_SystemBlockService;
            }
        }

        public IFailsafeLibraryCommonServices CommonServices
        {
            get
            {
                if (m_FailsafeLibraryCommonServices == null)
                {

                    // Built with this factory, three resolved services and the object factory; it
                    // is created once and reused on later reads.
                    m_FailsafeLibraryCommonServices =
                        new FailsafeLibraryCommonService(this, Resolve<IFailsafeKnowHowFactory>(),
                                                         Resolve<ILibraryVersionService>(), Resolve<IBlockService>(),
                                                         FailsafeObjectFactory);
                }
                return m_FailsafeLibraryCommonServices;
            }
        }

        public IFailsafeLibraryClassicService ClassicService
        {
            get
            {
                if (m_FailsafeLibraryClassicService == null)
                {
                    // Reading FailsafeLibraryLoader here creates the loader if it does not exist
                    // yet, so the classic service and the block providers share one loader.
                    m_FailsafeLibraryClassicService =
                        new FailsafeLibraryClassicService(FailsafeObjectFactory, FailsafeLibraryLoader);
                }
                return m_FailsafeLibraryClassicService;
            }
        }

        public IPlainLibrarySourceSourceProvider PlainLibrarySourceSourceProvider
        {
            get
            {
                // Returns the first default provider that implements the interface, or null if
                // none does; this is not cached, but the provider list it searches is.
                return DefaultBlockProviders.FirstOrDefault(t => t is IPlainLibrarySourceSourceProvider) as IPlainLibrarySourceSourceProvider;
            }
        }

        public ILibraryBlockIdentityProvider BlockIdentityProvider
        {
            get
            {
                if (m_LibraryBlockIdentityProvider == null)
                {
                    // The version GUID map is read from the know-how only once, when the provider
                    // is first built; later changes to the know-how are not seen through this
                    // instance.
                    m_LibraryBlockIdentityProvider =
                        new KnowledgeBaseBasedLibraryBlockIdentityProvider(Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.
                                                                               GetVersionGuidIdentitiesMap(),
                                                                           BlockIdentitySelectors,
                                                                           new List<ILibBlockAdditionalAttributeSetter>()
                                                                               {
                                                                                   new LibBlockCoverSchemaAttributeSetter(CoverEntityFactory),
                                                                                   new LibBlockHiddenFromUserAttributeSetter(FailsafeObjectFactory)
                                                                               },
                                                                           FailsafeObjectFactory);
                }
                return m_LibraryBlockIdentityProvider;
            }
        }

        public IEnumerable<IChannelBlockSpecifier> ChannelBlockSpecifiers
        {
            get
            {
                if (m_ChannelBlockSpecifiers == null)
                {
                    CreateChannelBlockSpecifiers();
                }
                return m_ChannelBlockSpecifiers;
            }
        }

        public IBlockUpdater CreateBlockUpdater(ICommonBlockBase block)
        {
            // Unlike most members, this returns a new updater on every call instead of caching
            // one.
            return new BlockUpdater(block);
        }

        #endregion

        #region Private

        private void CreateChannelBlockSpecifiers()
        {
            // Nine specifiers, created once and returned as the same list on every later read.
            m_ChannelBlockSpecifiers =
                new List<IChannelBlockSpecifier>
                    {
                        new F8BoolInput(),
                        new F8BoolOutput(),
                        new F8BoolInputNoChannelPassiviation(),
                        new F8BoolOutputNoChannelPassiviation(),
                        new FDintInput(),
                        new FDintOutput(),
                        new FIntInput(),
                        new FIntInputNoChannelPassivation(),
                        new FIntOutput(),
                    };
        }

        private void CreateBlockCache()
        {
            m_BlocksCache = new BlocksCache<BlockInformationBase>();
            // A cache added before the validators exist is subscribed when they are first built; one
            // added afterwards is subscribed by AddBlockValidationConsumer. The cast requires the
            // cache type to implement IBlockValidationConsumer.
            AddBlockValidationConsumer((IBlockValidationConsumer)m_BlocksCache);
        }

        private void CreateLibraryLoader()
        {
            m_LibraryLoader = new FailsafeLibraryLoader();
        }

        private IEnumerable<ILibBlockIdentitySelector> CreateBlockIdentitySelectors()
        {
            // Four selectors in a fixed order; the list is kept by BlockIdentitySelectors and
            // passed to the identity provider.
            return new List<ILibBlockIdentitySelector>
                       {
                           new IdbIdentitySelector(),
                           new ImageBlockIdentitySelector(),
                           new ShadowBlockIdentitySelector(),
                           new DefaultOnlyBlockIdentitySelector()
                       };
        }

        private IEnumerable<IFBlockSafetyVersionValidator> CreateSafetySystemVersionValidators()
        {
            // GetBlockSafetyVersionValidator returns the first validator whose CanValidate is
            // true, so this order decides which validator handles a block that both would accept.
            // The first uses the Plus know-how and the second uses the plain know-how.
            return new List<IFBlockSafetyVersionValidator>
                {
                    new FSafetySystemBlocksValidator(
                        Resolve<IFailsafeKnowHowFactory>().
                            LibraryKnowHowPlus),
                    new ClassicBlockValidator(Resolve<IFailsafeKnowHowFactory>().LibraryKnowHow)
                };
        }

        private void AddBlockValidationConsumer(IBlockValidationConsumer consumer)
        {
            // Duplicates are not filtered: adding the same consumer twice subscribes its handler
            // twice to each validator.
            if (m_BlockValidationConsumers == null)
            {
                m_BlockValidationConsumers = new List<IBlockValidationConsumer>();
            }
            m_BlockValidationConsumers.Add(consumer);
            // If the validators already exist, the new consumer is subscribed right away, because
            // CombineValidatorsWithValidationConsumers runs only once.
            if (m_SafetyVersionValidators != null)
            {
                foreach (var validator in m_SafetyVersionValidators)
                {
                    validator.SafetyVersionChanged += consumer.NotifyOnSafetySystemVersionChanged;
                }
            }
        }

        private void CombineValidatorsWithValidationConsumers()
        {
            // Links every consumer added so far to every validator; it does nothing if either list
            // has not been created yet.
            if (m_BlockValidationConsumers != null && m_SafetyVersionValidators != null)
            {
                foreach (var validator in m_SafetyVersionValidators)
                {
                    foreach (var consumer in m_BlockValidationConsumers)
                    {
                        validator.SafetyVersionChanged += consumer.NotifyOnSafetySystemVersionChanged;
                    }
                }
            }
        }

        private IEnumerable<IBlockProvider> CreateDefaultBlockProviders()
        {
            // The feedback provider is resolved once and shared by all eleven providers, which
            // also receive the same object factory, block service, know-how factory, loader and
            // this factory.
            ICompileFeedbackProvider feedbackProvider = Resolve<ICompileFeedbackProvider>();
            return new List<IBlockProvider>
                {
                    new CodedLibraryBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory, this,
                                                  FailsafeLibraryLoader, feedbackProvider),

                    new PlainLibraryBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory, this,
                                                  FailsafeLibraryLoader, feedbackProvider),

                    new PlainBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory, this,
                                           FailsafeLibraryLoader, feedbackProvider),

                    new SfbSystemBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory, this,
                                               FailsafeLibraryLoader, feedbackProvider),

                    new SystemBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory, this,
                                            FailsafeLibraryLoader, feedbackProvider),

                    new ClassicModuleDriverBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory,
                                                         this, FailsafeLibraryLoader, feedbackProvider),

                    new PlusModuleDriverBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory,
                                                      this, FailsafeLibraryLoader, feedbackProvider),

                    new ChannelDriverBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory,
                                                   this, FailsafeLibraryLoader, feedbackProvider),


                    new QAnalogConvertBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory,
                                                    this, FailsafeLibraryLoader, feedbackProvider),

                    new CpuCommunicationBlockProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory,
                                                      this, FailsafeLibraryLoader, feedbackProvider),

                    new AckOpBlocksProvider(FailsafeObjectFactory, BlockService, FailsafeKnowHowFactory, this,
                                            FailsafeLibraryLoader, feedbackProvider),
                }.AsReadOnly();

        }

        public IFBlockSafetyVersionValidator GetBlockSafetyVersionValidator(IFBlock blockToValidate)
        {
            // Validators are created on the first request and then reused for all later blocks.
            if (m_SafetyVersionValidators == null)
            {
                m_SafetyVersionValidators =
                    CreateSafetySystemVersionValidators();

                // This runs only on the first call; consumers added afterwards are subscribed when
                // they are added.
                CombineValidatorsWithValidationConsumers();
            }
            // CanValidate runs on each validator in turn until one returns true, and that call
            // stores the block in it. The result is null when no validator accepts the block.
            // Because the same instances are reused, a later request changes which block an
            // earlier returned validator will validate.
            return m_SafetyVersionValidators.FirstOrDefault(t => t.CanValidate(blockToValidate));
        }

        public IProjectLibraryValidator GetProjectLibraryValidator(IFCpu fCpu)
        {
            // Invalid CPUs are removed before the lookup, so stale entries do not build up between
            // requests.
            CleanProjectLibraryValidatorMap();

            // One validator is kept per F-CPU; asking again for the same CPU returns the stored
            // instance. Dictionary rejects a null key, so fCpu must not be null.
            if (!m_ProjectLibraryValidatorMap.ContainsKey(fCpu))
            {

                // All project library validators share the same block extractor, which is created
                // once by GetProjectLibraryBlockExtractor.
                m_ProjectLibraryValidator =
                    new ProjectLibraryValidator(fCpu, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                        GetProjectLibraryBlockExtractor());
                m_ProjectLibraryValidatorMap.Add(fCpu, m_ProjectLibraryValidator);
            }

            return m_ProjectLibraryValidatorMap[fCpu];
        }

        private void CleanProjectLibraryValidatorMap()
        {
            // The keys are copied with ToList before removal, because removing entries while the
            // Keys collection is being enumerated throws InvalidOperationException.
            foreach (var cpu in m_ProjectLibraryValidatorMap.Keys
                .Where(cpu => cpu == null || !cpu.IsValid).ToList())
            {
                m_ProjectLibraryValidatorMap.Remove(cpu);
            }
        }

        private IEnumerable<ILibBlockIdentitySelector> BlockIdentitySelectors
        {
            get
            {
                if (m_BlockIdentitySelectors == null)
                {
                    m_BlockIdentitySelectors = CreateBlockIdentitySelectors();
                }
                return m_BlockIdentitySelectors;
            }
        }

        private IFailsafeObjectFactory FailsafeObjectFactory
        {
            // Resolved from the container on every access instead of being stored in a field.
            get { return Resolve<IFailsafeObjectFactory>(); }
        }
        private IBlockService BlockService
        {
            get
            {
                return Resolve<IBlockService>();
            }
        }
        private IFailsafeKnowHowFactory FailsafeKnowHowFactory
        {
            get
            {
                return Resolve<IFailsafeKnowHowFactory>();
            }
        }
        private ICoverEntityFactory CoverEntityFactory
        {
            get
            {
                return Resolve<ICoverEntityFactory>();
            }
        }

        IEnumerable<IBlockProvider> DefaultBlockProviders
        {
            get
            {
                // Built once; creating the list also resolves the feedback provider and may create
                // the library loader.
                if (m_BlockProviders == null)
                {
                    m_BlockProviders = CreateDefaultBlockProviders();
                }
                return m_BlockProviders;
            }
        }

        #endregion

        private ILibraryParentBlockBuilder GetLibraryParentBlockBuilder()
        {
            if (m_LibraryParentBlockBuilder == null)
            {
                // Created once and reused by the single project library block extractor.
                m_LibraryParentBlockBuilder = new LibraryParentBlockBuilder(Resolve<IFailsafeObjectFactory>(), Resolve<IIecplTargetPublicFacade>());
            }
            return m_LibraryParentBlockBuilder;
        }

        private IProjectLibraryBlockExtractor GetProjectLibraryBlockExtractor()
        {
            if (m_ProjectLibraryBlockExtractor == null)
            {
                m_ProjectLibraryBlockExtractor = new ProjectLibraryBlockExtractor(GetLibraryParentBlockBuilder());
            }
            return m_ProjectLibraryBlockExtractor;
        }

        private IBlocksProvider m_BlocksProvider;
        private IFLibElementCache<BlockInformationBase> m_BlocksCache;
        private IFailsafeLibraryLoader m_LibraryLoader;
        private ICompilerBlocksService m_CompilerBlocksService;
        private ISystemBlocksService m_SystemBlockService;
        private IDriverBlocksService m_DriverBlocksService;
        private IFailsafeLibraryCommonServices m_FailsafeLibraryCommonServices;
        private List<IChannelBlockSpecifier> m_ChannelBlockSpecifiers;
        /// <summary>
        /// Null until the first call of GetBlockSafetyVersionValidator.
        /// </summary>
        private IEnumerable<IFBlockSafetyVersionValidator> m_SafetyVersionValidators;
        /// <summary>
        /// Null until the first consumer is added, for example when BlocksCache is first read.
        /// </summary>
        private List<IBlockValidationConsumer> m_BlockValidationConsumers;
        private IEnumerable<IBlockProvider> m_BlockProviders;
        /// <summary>
        /// Holds the project library validator created most recently; lookups go through the map
        /// instead.
        /// </summary>
        private IProjectLibraryValidator m_ProjectLibraryValidator;
        private readonly Dictionary<IFCpu, IProjectLibraryValidator> m_ProjectLibraryValidatorMap;
        private ILibraryParentBlockBuilder m_LibraryParentBlockBuilder;
        private IProjectLibraryBlockExtractor m_ProjectLibraryBlockExtractor;
        private ILibraryBlockIdentityProvider m_LibraryBlockIdentityProvider;
        private IEnumerable<ILibBlockIdentitySelector> m_BlockIdentitySelectors;
        private FailsafeLibraryClassicService m_FailsafeLibraryClassicService;
    }
}
