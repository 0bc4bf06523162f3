/*
 * Builds the objects that add, remove, update and change periphery driver blocks for an F-CPU,
 * choosing classic or plus (cover) implementations from the CPU's type information. Each public
 * Get method hands two constructor lambdas to CreateCpuSpecific, which runs only the one matching
 * the CPU, so only that branch's dependencies are resolved. Update and change objects are composed
 * from add and remove objects obtained through this factory's own Get methods. The name generator
 * and criteria mapping are created once per factory instance and shared by every product, while
 * block models are new for each object built.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic;
using ICoverGeneratorFactory = Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories.ICoverGeneratorFactory;
using CoverGeneratorFactory = Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories.CoverGeneratorFactory;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories
{
    /// <summary>
    /// Factory for all types of F-Drivers, e.g. F-Cover or classic F-Drivers. Offers factory for
    /// complete drivers or for modifying drivers (adding/removing peripheries).
    /// </summary>
    internal class FDriverFactory : AbstractFactory, IFDriverFactory
    {
        #region Protected methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceContainer">Service container.</param>
        public FDriverFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Registers services used by the different fdrivers.
        /// </summary>
        protected override void RegisterServices()
        {
            // Most services are registered by interface against a named entry (Dlcs constants or
            // literal strings); ICoverGeneratorFactory instead maps straight to its concrete
            // CoverGeneratorFactory type.
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<ICoverGeneratorFactory, CoverGeneratorFactory>();

            Register<IBulkService>(Dlcs.BulkService);
            Register<IBlocksFinder>("Siemens.Welrator.Safety.Core.BlocksFinder");
        }

        #endregion

        /// <summary>
        /// Cached mapping, null until the getter below first runs.
        /// </summary>
        private IDriverBlockCriteriaMapping m_DriverBlockCriteriaMapping;

        public IDriverBlockCriteriaMapping DriverBlockCriteriaMapping
        {
            get
            {
                // Created on first access and reused afterwards, so every caller of this factory
                // instance sees the same mapping object.
                if (m_DriverBlockCriteriaMapping == null)
                {
                    m_DriverBlockCriteriaMapping = new ModuleDriverBlockCriteriaMapping();
                }
                return m_DriverBlockCriteriaMapping;
            }
        }

        #region Public methods

        /// <summary>
        /// The classic variant receives this factory itself plus a freshly built remove object; the
        /// plus variant instead gets a new CachingDriverBlocksService over the library service, the
        /// cover generator factory and know-how protection. Each call yields new add, remove and
        /// block model instances.
        /// </summary>
        public IPeripheryBlocksAdd GetPeripheryBlocksAdd(IFCpu fCpu)
        {
            return CreateCpuSpecific<IPeripheryBlocksAdd>(fCpu,
                () => new ClassicPeripheryAdd(base.Resolve<ISupplementCachingFailsafeObjectFactory>(),
                    Resolve<IFailsafeLibraryService>(),
                    CreateClassicBlockLifeCycle(), fCpu,
                    Resolve<ICompileFeedbackProvider>(), Resolve<IBlockGenerationService>(), GetPeripheryBlocksRemove(fCpu), this,
                    Resolve<IHwcnInfo>(),
                    Resolve<IBlockService>(),
                    CreatePeripheryBlockNameGenerator()),
                () => new CoverPeripheryAdd(Resolve<ISupplementCachingFailsafeObjectFactory>(),
                    CreateFCoverBlockLifeCycle(),
                    fCpu, Resolve<ICompileFeedbackProvider>(), Resolve<IBlockGenerationService>(), GetPeripheryBlocksRemove(fCpu),
                    new CachingDriverBlocksService(Resolve<IFailsafeLibraryService>()), Resolve<ICoverGeneratorFactory>(),
                    Resolve<IFailsafeKnowHowProtection>(), Resolve<IHwcnInfo>(), Resolve<IBlockService>(), CreatePeripheryBlockNameGenerator()));
        }

        /// <summary>
        /// The two constructors take the block model and fCpu in opposite order (classic: model
        /// then CPU, cover: CPU then model), so argument order must be kept per branch. Neither
        /// remove variant needs the library service.
        /// </summary>
        public IPeripheryBlocksRemove GetPeripheryBlocksRemove(IFCpu fCpu)
        {
            return CreateCpuSpecific<IPeripheryBlocksRemove>(fCpu,
                    () => new ClassicPeripheryRemove(Resolve<ISupplementCachingFailsafeObjectFactory>(),
                    CreateClassicBlockLifeCycle(), fCpu, Resolve<ICompileFeedbackProvider>(),
                    Resolve<IHwcnInfo>(), Resolve<IBlockService>(), CreatePeripheryBlockNameGenerator()),
                    () => new CoverPeripheryRemove(Resolve<ISupplementCachingFailsafeObjectFactory>(), fCpu,
                    CreateFCoverBlockLifeCycle(),
                    Resolve<ICompileFeedbackProvider>(),Resolve<IHwcnInfo>(), Resolve<IBlockService>(), CreatePeripheryBlockNameGenerator()));
        }

        /// <summary>
        /// The plus branch casts the remove object to ICoverPeripheryRemove, so it expects
        /// GetPeripheryBlocksRemove for the same CPU to return an object implementing that
        /// interface. Because GetPeripheryBlocksAdd also builds its own remove object, the update
        /// object ends up holding two separate remove instances.
        /// </summary>
        public IPeripheryBlocksUpdate GetPeripheryBlocksUpdate(IFCpu fCpu)
        {
            return CreateCpuSpecific<IPeripheryBlocksUpdate>(fCpu,
                () => new ClassicPeripheryUpdate(Resolve<ISupplementCachingFailsafeObjectFactory>(),
                CreateClassicBlockLifeCycle(), Resolve<IFailsafeLibraryService>(), fCpu,
                GetPeripheryBlocksAdd(fCpu),
                GetPeripheryBlocksRemove(fCpu),
                Resolve<ICompileFeedbackProvider>(),
                Resolve<IHwcnInfo>(),
                Resolve<IBlockService>(),
                CreatePeripheryBlockNameGenerator()),
                () => new CoverPeripheryUpdate(Resolve<ISupplementCachingFailsafeObjectFactory>(),
                CreateFCoverBlockLifeCycle(), new CachingDriverBlocksService(Resolve<IFailsafeLibraryService>()),
                fCpu, GetPeripheryBlocksAdd(fCpu), (ICoverPeripheryRemove)GetPeripheryBlocksRemove(fCpu),
                Resolve<ICompileFeedbackProvider>(), Resolve<ICoverGeneratorFactory>(), Resolve<IHwcnInfo>(), Resolve<IBlockService>(), Resolve<IBulkService>(), CreatePeripheryBlockNameGenerator()));
        }

        /// <summary>
        /// Add and remove are created before dispatch and shared by whichever lambda runs. A null
        /// or unknown CPU therefore throws from inside GetPeripheryBlocksAdd before this method's
        /// own CreateCpuSpecific call, though with the same exception types.
        /// </summary>
        public IPeripheryBlocksChange GetPeripheryBlocksChange(IFCpu fCpu)
        {
            var addBlocks = GetPeripheryBlocksAdd(fCpu);
            var removeBlocks = GetPeripheryBlocksRemove(fCpu);

            return CreateCpuSpecific<IPeripheryBlocksChange>(fCpu, 
                () => new ClassicPeripheryChange(Resolve<ISupplementCachingFailsafeObjectFactory>(), CreateClassicBlockLifeCycle(), fCpu,
                    Resolve<ICompileFeedbackProvider>(), addBlocks, removeBlocks, Resolve<IHwcnInfo>(), Resolve<IBlockService>(), CreatePeripheryBlockNameGenerator(), Resolve<IBlocksFinder>()),
                () => new CoverPeripheryChange(Resolve<ISupplementCachingFailsafeObjectFactory>(), CreateFCoverBlockLifeCycle(), fCpu,
                    Resolve<ICompileFeedbackProvider>(), addBlocks, removeBlocks, Resolve<IHwcnInfo>(), Resolve<IBlockService>(), CreatePeripheryBlockNameGenerator(), Resolve<IBlocksFinder>()));
        }

        private IPeripheryBlockNameGenerator m_PeripheryBlockNameGenerator;

        /// <summary>
        /// Builds the generator only on the first call; later calls return that same instance, so
        /// all periphery objects from this factory share one name generator.
        /// </summary>
        public IPeripheryBlockNameGenerator CreatePeripheryBlockNameGenerator()
        {
            return m_PeripheryBlockNameGenerator ?? (m_PeripheryBlockNameGenerator = new PeripheryBlockNameGenerator());
        }

        #endregion

        #region Private methods
        

        /// <summary>
        /// Creates a new block model for classic F-Drivers.
        /// </summary>
        private IFClassicDriverBlocksModel CreateClassicBlockLifeCycle()
        {
            // A new model per call means an add object and the remove object it holds do not share
            // a block model.
            return new FClassicDriverBlocksModel();
        }

        private ICoverDriverBlocksModel CreateFCoverBlockLifeCycle()
        {
            return new FCoverDriverBlocksModel();
        }
        
        #endregion

        /// <summary>
        /// Checks run in order: null CPU gives ArgumentNullException, then IsClassic is tested
        /// before IsPlus, so a CPU reporting both flags gets the classic object. Example: IsClassic
        /// false and IsPlus true runs only createPlus. When neither flag is set,
        /// NotSupportedException is thrown and no lambda runs.
        /// </summary>
        private T CreateCpuSpecific<T>(IFCpu cpu, System.Func<T> createClassic, System.Func<T> createPlus)
        {
            if (cpu == null)
            {
                throw new System.ArgumentNullException("cpu");
            }
            if (cpu.TypeInformation.IsClassic)
            {
                return createClassic();
            }
            else if (cpu.TypeInformation.IsPlus)
            {
                return createPlus();
            }
            else
            {
                throw new System.NotSupportedException("Unknown CPU type");
            }
        }
    }
}
