/*
 * Builds the creator objects that make safety program blocks. Each Create method picks one
 * concrete creator class and hands it the factory's shared services together with the per-call
 * arguments; the creator's own Create method then produces the block. Services come from the
 * service container through the base AbstractFactory's Resolve. Most of them are cached in private
 * m_ fields on first use, so every creator made by one factory instance shares the same service
 * objects. One classification header decorator is built lazily and passed both to most creators
 * and to the classification handler. CreateBlockCleanuper picks the cleanup object for a requested
 * strategy.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.Safety.Common.CodedBlockNameService;
using Siemens.Welrator.Safety.Common.ConsistencyCheck;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using BlockName = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName;
using BlockMainRole = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockMainRole;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;
using UsedImplicitlyAttribute = global::Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitlyAttribute;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    /// <summary>
    /// The m_ fields declared at the end of the class are null until their property is first read.
    /// Services a method resolves directly, rather than through a cached property, are looked up
    /// again on each call.
    /// </summary>
    [UsedImplicitly]
    internal class BlockCreationFactory : AbstractFactory, IBlockCreationFactory
    {
        /// <summary>
        /// Does no work of its own. Services are only resolved later, when a property or method
        /// first needs them, so building the factory costs nothing until it is used.
        /// </summary>
        public BlockCreationFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// Maps interfaces to service identifiers for the base class. Some identifiers are string
        /// literals and some are Dlcs members. ICoverEntityFactory is mapped to the
        /// CoverEntityFactory type instead of an identifier.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IBlocksFinder>("Siemens.Simatic.Safety.Core.BlocksFinder");
            Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IExternalServices>(Dlcs.ExternalServices);
            Register<IXRefDataBaseSynchronization>(Dlcs.XRefDataBaseSynchronization);
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<ICoverEntityFactory, CoverEntityFactory>();
            Register<IIecplInfoPublicFacade>(Dlcs.IecplUtilities);
            Register<ICodeBlockCleaner>(Dlcs.CodeGeneratorService);
            Register<IUserKnowHowProtectionStorageService>(Dlcs.UserKnowHowProtectionStorageService);
            Register<IFDriverService>(Dlcs.FDriverService);
            Register<ICodedBlockNameService>("Siemens.Simatic.Safety.Common.CodedBlockNameService.CodedBlockNameService");
        }

        /// <summary>
        /// The ?? assignment resolves the service once and stores it in the backing field, so later
        /// reads return the same object. The properties below that follow this shape behave the
        /// same way.
        /// </summary>
        private IXRefDataBaseSynchronization XRefDataBaseSynchronization =>
            m_XRefDataBaseSynchronization ?? (m_XRefDataBaseSynchronization = Resolve<IXRefDataBaseSynchronization>());

        /// <summary>
        /// Not cached. Each read resolves IInterfaceCommonFactory and creates a new link logic, so
        /// each coded creator built in CreateCodedCreator receives its own instance.
        /// </summary>
        private IPlainCodedLinkLogic PlainCodedLinkLogic =>
            Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic();

        private IBlockService BlockService =>
            m_BlockService ?? (m_BlockService = Resolve<IBlockService>());

        private ICompileFeedbackProvider CompileFeedbackProvider =>
            m_CompileFeedbackProvider ?? (m_CompileFeedbackProvider = Resolve<ICompileFeedbackProvider>());

        private IBlocksFinder BlocksFinder =>
            m_BlocksFinder ?? (m_BlocksFinder = Resolve<IBlocksFinder>());

        private IFailsafeObjectFactory FailsafeObjectFactory =>
            m_FailsafeObjectFactory ?? (m_FailsafeObjectFactory = Resolve<IFailsafeObjectFactory>());

        private IFailsafeKnowHowProtection FailsafeKnowHowProtection =>
            m_FailsafeKnowHowProtection ?? (m_FailsafeKnowHowProtection = Resolve<IFailsafeKnowHowProtection>());

        private IExternalServices ExternalServices =>
            m_ExternalServices ?? (m_ExternalServices = Resolve<IExternalServices>());

        private ICodedBlockNameService CodedBlockNameService =>
            m_CodedBlockNameService ?? (m_CodedBlockNameService = Resolve<ICodedBlockNameService>());

        /// <summary>
        /// Constructed here rather than resolved from the container. It wraps the
        /// IIecplInfoPublicFacade resolved on first access, and that one decorator instance is
        /// shared by all creators and by the handler below.
        /// </summary>
        private IBlockClassificationHeaderDecorator ClassificationHeaderDecorator =>
            m_ClassificationHeaderDecorator ??
            (m_ClassificationHeaderDecorator = new BlockClassificationHeaderDecorator(Resolve<IIecplInfoPublicFacade>()));

        /// <summary>
        /// Public, so callers outside the factory can reach it. It is built lazily around the
        /// shared ClassificationHeaderDecorator, so it classifies blocks the same way the creators
        /// do.
        /// </summary>
        public IFBlockCreationClassificationHandler BlockCreationClassificationHandler =>
            m_FBlockCreationClassificationHandler ??
            (m_FBlockCreationClassificationHandler = new BlockCreationClassificationHandler(ClassificationHeaderDecorator));

        /// <summary>
        /// Picks the coded creator by testing the runtime type of plainBlock.FBlock in a fixed
        /// order, and the first match wins. plainBlock and its FBlock must be non-null, because
        /// FCpu is read before any type test runs.
        /// </summary>
        public IBlockCreator CreateCodedCreator(IFPlainBlock plainBlock)
        {
            IFBlock fBlock = plainBlock.FBlock;
            IFCpu    fCpu  = fBlock.FCpu;

            // Only code blocks get system-generated BRIVOBEX settings; the data block creators below
            // take none.
            if (fBlock is IFCodeBlock)
            {
                return new CodedBlockCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                             ClassificationHeaderDecorator,
                                             fCpu, PlainCodedLinkLogic, XRefDataBaseSynchronization, CodedBlockNameService,
                                             CreateSystemGeneratedBrivobexBlockSettings());
            }

            // The instance, shared and F-UDT DB creators take the same services as the code block
            // creator, minus the brivobex settings.
            if (fBlock is IFInstanceDataBlock)
            {
                return new CodedInstanceDbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                                  ClassificationHeaderDecorator,
                                                  fCpu, PlainCodedLinkLogic, XRefDataBaseSynchronization, CodedBlockNameService);
            }

            if (fBlock is IFSharedDataBlock)
            {
                return new CodedSharedDbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                                ClassificationHeaderDecorator,
                                                fCpu, PlainCodedLinkLogic, XRefDataBaseSynchronization, CodedBlockNameService);
            }

            if (fBlock is IFUdtFDataBlock)
            {
                return new CodedFUdtDbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                              ClassificationHeaderDecorator,
                                              fCpu, PlainCodedLinkLogic, XRefDataBaseSynchronization, CodedBlockNameService);
            }

            // Reached when the block is none of the four tested kinds.
            throw new InvalidOperationException("No CodedCreator found!");
        }

        /// <summary>
        /// Gets only the CPU; all other inputs come from the shared services.
        /// </summary>
        public IBlockCreator CreateIdbCreator(IFCpu fCpu)
        {
            return new IdbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                  ClassificationHeaderDecorator, fCpu);
        }

        /// <summary>
        /// Creates a classic DB without the awareness that it might be single firmware compatible.
        /// </summary>
        public IBlockCreator CreateClassicIdbCreator(IFCpu fCpu, DbCreationInformation dbCreationInformation)
        {
            // Unlike CreateIdbCreator, the caller supplies the DB details through
            // dbCreationInformation.
            return new ClassicIdbCreator(FailsafeObjectFactory, 
                                         BlocksFinder, 
                                         CompileFeedbackProvider, 
                                         BlockService, 
                                         ClassificationHeaderDecorator,
                                         fCpu, 
                                         dbCreationInformation);
        }

        /// <summary>
        /// Creates a classic DB without the awareness that it might be single firmware compatible. The DB type will be of type 'Shared'.
        /// </summary>
        public IBlockCreator CreateClassicSharedDbCreator(IFCpu fCpu, DbCreationInformation info)
        {
            // Same inputs as CreateClassicIdbCreator, but a different creator class that yields
            // the shared DB type.
            return new ClassicSharedDbCreator(FailsafeObjectFactory,
                                              BlocksFinder,
                                              CompileFeedbackProvider,
                                              BlockService,
                                              ClassificationHeaderDecorator,
                                              fCpu,
                                              info);
        }

        public IBlockCreator CreateClassicCodeBlockCreator(BlockCreationInformation info)
        {
            // This creator receives no blocks finder, compile feedback provider or classification
            // decorator, and no separate CPU. Everything beyond BlockService and
            // FailsafeObjectFactory comes from info.
            return new ClassicCodeBlockCreator(info, BlockService, FailsafeObjectFactory);
        }

        public IBlockCreator CreateSystemBlockIdbCreator(IFCpu fCpu)
        {
            return new SystemBlockIdbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                             ClassificationHeaderDecorator, fCpu);
        }

        public IBlockCreator CreatePlainIdbCreator(IFCpu fCpu, string idbName, IFolder folder, int blockNumber)
        {
            // The caller fixes the name, the target folder and the block number, so this creator
            // does not have to pick them itself.
            return new PlainIdbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                       ClassificationHeaderDecorator, fCpu, idbName, folder, blockNumber);
        }

        public IBlockCreator CreateSystemPlainIdbCreator(IFCpu fCpu, string idbName)
        {
            return new SystemPlainIdbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                             ClassificationHeaderDecorator, fCpu, idbName);
        }

        /// <summary>
        /// Only two dbType values are accepted, and each has its own name rule. SystemInfoDb needs
        /// blockName to be null; GlobalCorrectionDb needs it to be non-null and non-empty. Any
        /// other value, such as GlobalCorrection, throws InvalidOperationException. For example,
        /// (SystemInfoDb, "X") and (GlobalCorrectionDb, "") both throw ArgumentOutOfRangeException.
        /// </summary>
        public IBlockCreator CreateSystemDbCreator(IFProgram fProgram, SystemDBType dbType, string blockName)
        {
            if (dbType == SystemDBType.SystemInfoDb)
            {
                if (blockName != null)
                {
                    throw new ArgumentOutOfRangeException(nameof(blockName));
                }

                // This constructor overload takes no block name.
                return new SystemDbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                           ClassificationHeaderDecorator, fProgram,
                                           FailsafeKnowHowProtection, dbType);
            }

            if (dbType == SystemDBType.GlobalCorrectionDb)
            {
                if (string.IsNullOrEmpty(blockName))
                {
                    throw new ArgumentOutOfRangeException(nameof(blockName));
                }

                // Here the validated name is passed through to the creator.
                return new SystemDbCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                           ClassificationHeaderDecorator, fProgram,
                                           FailsafeKnowHowProtection, blockName, dbType);
            }

            throw new InvalidOperationException("No SystemDbCreator found.");
        }

        public IBlockCreator CreateDriverBlockIdbCreator(IFCpu fCpu, string idbName, uint baseAddress, int idbNr, bool isShadow, bool isInSystemBlocksFolder)
        {
            // The header name is this prefix followed by the base address as at least four
            // upper-case hex digits. For example, 0x1A gives "FDRI001A" and 0x12345 gives
            // "FDRI12345".
            const string headerName = "FDRI";

            // The folder lambda is stored rather than invoked, so the folder is looked up only
            // when the creator calls it. The second branch is typed explicitly as Func<IFolder> so
            // the conditional expression has a type. isShadow picks between the F_DRVA and F_DRV
            // identities.
            return CreateCoverIdbCreator<IDriverInstance>(fCpu,
                                                          $"{headerName}{baseAddress:X4}",
                                                          isInSystemBlocksFolder
                                                              ? () => fCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder
                                                              : new Func<IFolder>(() => fCpu.ProgamBlockFolder.SafetyIoDataBlocksFolder),
                                                          isShadow
                                                              ? new FBlockIdentity(BlockName.F_DRVA)
                                                              : new FBlockIdentity(BlockName.F_DRV),
                                                          idbName,
                                                          idbNr);
        }

        public IBlockCreator CreateFobBlockCreator(FobCreationInformation creationInformation)
        {
            // Each call gets new brivobex settings from
            // CreateSystemGeneratedBrivobexBlockSettings.
            return new FobCreator(ExternalServices, ClassificationHeaderDecorator, creationInformation,
                                  CreateSystemGeneratedBrivobexBlockSettings());
        }

        public IStandardBlockCreator CreateStandardBlockCreator(BlockCreationInformation creationInformation)
        {
            // Returns the separate IStandardBlockCreator type, whose Create takes no base block.
            return new StandardBlockCreator(creationInformation, BlockService, FailsafeObjectFactory);
        }

        public IBlockCreator CreateRtgSysinfoCreator(IFCpu fCpu, string rtgSysInfoName)
        {
            return new RtgSysinfoCreator(FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider, BlockService,
                                         ClassificationHeaderDecorator, fCpu, rtgSysInfoName);
        }

        public IBlockCreator CreateSystemFunctionInBrivobexCreator(IFCpu fCpu, string blockName, BlockGroup blockGroup)
        {
            // Like the FOB creator, this one works through ExternalServices and new brivobex
            // settings rather than the block service.
            return new SystemFunctionInBrivobexCreator(ExternalServices, ClassificationHeaderDecorator, blockName, fCpu,
                                                  blockGroup, BlocksFinder, CreateSystemGeneratedBrivobexBlockSettings());
        }

        public IGlobalFioStatusBlockCreator CreateGlobalFIOStatusBlockCreator(IFCpu fCpu, string blockName)
        {
            // Returns IGlobalFioStatusBlockCreator, whose method takes no arguments, so all its
            // inputs are fixed here.
            return new GlobalFioStatusBlockCreator(ClassificationHeaderDecorator, fCpu, blockName,
                                                   ExternalServices, BlocksFinder);
        }

        /// <summary>
        /// Returns a new object on every call, so no two creators share one settings instance.
        /// </summary>
        public ISystemGeneratedBrivobexBlockSettings CreateSystemGeneratedBrivobexBlockSettings()
        {
            return new SystemGeneratedBrivobexBlockSettings();
        }

        public IBlockCreator CreateCommunicationBlockIdbCreator(IFCpu fCpu, string idbName, int idbNr)
        {
            // Unlike the driver IDB, the header name is the constant "F_COM" with no address
            // suffix. The identity is spelled out as role, origin, group and name, and the folder
            // is the safety communication data blocks folder.
            return CreateCoverIdbCreator<ICommunicationCoverInstance>(fCpu,
                                                                      "F_COM",
                                                                      () => fCpu.ProgamBlockFolder.SafetyCommDataBlocksFolder,
                                                                      new FBlockIdentity(
                                                                         BlockMainRole.Driver,
                                                                         BlockOrigin.Siemens,
                                                                         BlockGroup.Communication,
                                                                         BlockName.F_COM),
                                                                      idbName, 
                                                                      idbNr);
        }

        public IBlockCreator CreateCoverIdbCreator<TCoverInstance>(IFCpu fCpu,
                                                                   string headerName,
                                                                   Func<IFolder> getFolder,
                                                                   FBlockIdentity blockIdentity,
                                                                   string idbName, 
                                                                   int idbNr) where TCoverInstance : class, ICoverInstance
        {
            // headerName and blockIdentity are wrapped in lambdas that always return the captured
            // values. getFolder is passed unchanged and is still evaluated lazily.
            return new CoverIdbCreator<TCoverInstance>(
                                                       FailsafeObjectFactory, 
                                                       BlocksFinder, 
                                                       CompileFeedbackProvider, 
                                                       BlockService, 
                                                       ClassificationHeaderDecorator,
                                                       fCpu, 
                                                       () => headerName,
                                                       getFolder, 
                                                       ()=>blockIdentity, 
                                                       idbNr,
                                                       idbName);
        }

        public IBlockCleanuper CreateBlockCleanuper(CleanupStrategy strategy)
        {
            // Only Complete gives the complete cleanuper. Every other value, ContentOnly and
            // PlainCompiled included, falls to the content cleanuper.
            if (strategy == CleanupStrategy.Complete)
            {
                return new CompleteBlockCleanuper();
            }
            else
            {
                // Passes this factory itself along with four services resolved on each call,
                // IFailsafeKnowHowProtection included, so the cached property is not used here.
                return new ContentBlockCleanuper(this,
                                                 Resolve<IFDriverService>(),
                                                 Resolve<IUserKnowHowProtectionStorageService>(),
                                                 Resolve<IFailsafeKnowHowProtection>(),
                                                 Resolve<ICodeBlockCleaner>());
            }
        }

        public IBlockCreator CreateEmptyCoverSchemaCreator(IFCpu                  fCpu,
                                                           string                 blockName,
                                                           FBlockIdentity         fBlockIdentity,
                                                           CoverSchemaType coverSchemaType)
        {
            // A compile block numbers finder is built for this CPU on each call and handed to the
            // creator.
            ICompileBlockNumbersFinder compileBlockNumbersFinder = CompileBlockNumbersFinder.CreateCompileBlockNumbersFinder(fCpu, BlockService, CompileFeedbackProvider);

            return new EmptyCoverSchemaCreator(ClassificationHeaderDecorator,
                                               blockName,
                                               fCpu,
                                               Resolve<ICoverEntityFactory>().CreateCoverSchemaTypePersistance(),
                                               ExternalServices,
                                               CreateSystemGeneratedBrivobexBlockSettings(),
                                               compileBlockNumbersFinder,
                                               fBlockIdentity,
                                               coverSchemaType);
        }

        public IBlockCreator CopyCreator(IFCodeBlock sourceBlock)
        {
            // Takes no CPU argument; the creator is given only the source block and the shared
            // services.
            return new BlockCopyCreator(sourceBlock, FailsafeObjectFactory, BlocksFinder, CompileFeedbackProvider,BlockService, ClassificationHeaderDecorator);
        }

        /// <summary>
        /// Backing fields for the lazy properties above. Each stays null until its property is
        /// first read, and after that it is reused for the factory's lifetime.
        /// </summary>
        private IBlockClassificationHeaderDecorator  m_ClassificationHeaderDecorator;
        private IFBlockCreationClassificationHandler m_FBlockCreationClassificationHandler;
        private IXRefDataBaseSynchronization         m_XRefDataBaseSynchronization;
        private ICompileFeedbackProvider             m_CompileFeedbackProvider;
        private IBlockService                        m_BlockService;
        private IBlocksFinder                        m_BlocksFinder;
        private IFailsafeObjectFactory               m_FailsafeObjectFactory;
        private IFailsafeKnowHowProtection           m_FailsafeKnowHowProtection;
        private IExternalServices                    m_ExternalServices;
        private ICodedBlockNameService               m_CodedBlockNameService;
    }
}
