using System;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Service locator for the fail-safe engine: each service is resolved from the container on
    /// every call, so the factory holds no state of its own apart from what the base class keeps.
    /// </summary>
    public class FEngineDlcFactory : AbstractFactory, IFEngineDlcFactory
    {
            /// <summary>
        /// Initializes a new instance of the <see cref="FEngineDlcFactory"/> class.
        /// </summary>
        /// <param name="serviceContainer">The container with all services that implement the factory.</param>
        public FEngineDlcFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        #region IAbstractFactory public members
        /// <summary>
        /// Registers the services of an concrete instance.
        /// </summary>
        protected override void RegisterServices()
        {
            // Each interface is bound to one entry of Dlcs; resolving an interface not listed
            // here, such as IFailsafeObjectFactory, depends on the container passed to the
            // constructor.
            Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
            Register<IFDriverService>(Dlcs.FDriverService);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);
            Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            // The facade entry serves the hardware configuration info that the module models
            // consume through HwcnInfo.
            Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
            Register<IDefaultBlockRanges>(Dlcs.DefaultBlockRangesService);
            Register<ISafetyClientService>(Dlcs.SafetyClientService);
        }
        #endregion

        #region IFEngineDlcFactory public members
        /// <summary>
        /// Gets the FHWCNInfo.
        /// </summary>
        private IHwcnInfo HwcnInfo => Resolve<IHwcnInfo>();

        /// <summary>
        /// Creates the channel model for driver concepts.
        /// </summary>
        /// <returns>The driver concepts for channel model.</returns>
        private IModuleChannelModel CreateModuleChannelModel()
        {
            // A new channel model is made per lifecycle, so no channel state is shared between
            // CPUs.
            return new ModuleChannelModel();
        }

        /// <summary>
        /// Creates the event adapter for module.
        /// </summary>
        /// <returns>The event adapter for module.</returns>
        private IModuleEventAdapter CreateModuleEventAdapter()
        {
            return new ModuleEventAdapter();
        }

        /// <summary>
        /// Creates the model for one or more modules of a simatic-m-cpu.
        /// </summary>
        /// <param name="fCpu">Treated f-cpu.</param>
        /// <param name="peripheryUpdateType">Set to 'ForHardware' for exchange hardware update.</param>
        /// <returns>The valid model.</returns>
        public IModuleModelLifecycle CreateModuleModelLifecycle(IFCpu fCpu, PeripheryUpdateType peripheryUpdateType)
        {
            // The null check runs first because TypeInformation is read from fCpu right after.
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // Plus CPUs get a model that builds channel info objects; classic CPUs get one that
            // uses the consistency check service instead.
            if (fCpu.TypeInformation.IsPlus)
            {
                return new ModuleModelLifecyclePlus(
                    Resolve<IFailsafeObjectFactory>(),
                    fCpu,
                    HwcnInfo,
                    CreateModuleChannelModel(),
                    Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                    peripheryUpdateType);
            }

            // Both branches pass LibraryKnowHowPlus, so the classic model also receives the Plus
            // library know-how.
            return new ModuleModelLifecycleClassic(
                Resolve<IFailsafeObjectFactory>(),
                fCpu,
                HwcnInfo,
                Resolve<IConsistencyCheckService>(),
                Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                peripheryUpdateType);
        }

        /// <summary>
        /// Creates the facade for peripheries to fEngine.
        /// </summary>
        /// <returns>New instance of the interface.</returns>
        public IFEnginePeripheryBl CreatePeripheryBl()
        {
            // Each facade gets its own event adapter, so module events from one facade never reach
            // subscribers of another.
            return new FEnginePeripheryBl(
                Resolve<IFailsafeObjectFactory>(),
                Resolve<IFDriverService>(), 
                this, 
                CreateModuleEventAdapter(),
                new ModuleModelValidation(Resolve<IFailsafeObjectFactory>()),
                Resolve<IFailsafeLibraryService>());
        }

        /// <summary>
        /// Builds the default safety program from block generation, runtime group logic and block
        /// management services.
        /// </summary>
        public ICpuDefaultSafetyProgram CreateCpuDefaultSafetyProgram()
        {
            return
                new CpuDefaultSafetyProgram(
                    Resolve<IBlockGenerationService>(), 
                    GetSafetyClientService(), 
                    Resolve<IRuntimegroupLogic>(),
                    Resolve<IFailsafeBlockManager>());
        }

        public IFEnginePeripheryInformation CreatePeripheryInformation()
        {
            return new FEnginePeripheryInformation(Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// Returns the registered instance rather than a new one; CreateCpuDefaultSafetyProgram
        /// reuses it the same way.
        /// </summary>
        public ISafetyClientService GetSafetyClientService()
        {
            return Resolve<ISafetyClientService>();
        }

        /// <summary>
        /// Despite the name this resolves the registered service and does not build a new object.
        /// </summary>
        public IDefaultBlockRanges CreateDefaultBlockRanges()
        {
            return Resolve<IDefaultBlockRanges>();
        }

        /// <summary>
        /// Creates the environment of an F-CPU
        /// </summary>
        public IModelEnvironment CreateCpuEnvironment()
        {
            return new FCpuModelEnvironment(
                Resolve<IFailsafeKnowHowFactory>(),
                Resolve<IFailsafeReleaseManagementService>(),
                Resolve<IFailsafeLibraryService>(),
                Resolve<IFailsafeObjectFactory>());
        }

        #endregion
    }
}
