/*
 * Registers the services that flexible F-link operations need and builds the adder, updater,
 * remover and synchronizer objects from them. RegisterServices maps interfaces either to
 * implementation types or to instances held by Dlcs. Each Create method then resolves what it
 * needs, and the synchronizer is composed from a new updater and a new remover. The communication
 * model is created on first use and shared by every adder and synchronizer from this factory,
 * while a block-number finder is built per call for the CPU given.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Factory
{
    internal class FlexibleF_LinkServiceFactory : AbstractFactory, IFlexibleF_LinkServiceFactory
    {
        /// <summary>
        /// Lazily filled by the FCommunicationModel property and then reused.
        /// </summary>
        private IFCommunicationModel m_FCommunicationModel;

        public FlexibleF_LinkServiceFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// The generator and common factories are registered as types. The block generation,
        /// know-how protection, block, code cleaning and feedback services are registered as
        /// existing instances from Dlcs.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<ICoverGeneratorFactory, CoverGeneratorFactory>();
            Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<IBlockService>(Dlcs.BlockService);
            Register<ICodeBlockCleaner>(Dlcs.CodeGeneratorService);
            Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
        }

        /// <summary>
        /// Each call returns a new adder with its own block-number finder for fCpu and the shared
        /// communication model.
        /// </summary>
        public IAdder CreateCommunicationAdder(IFCpu fCpu)
        {
            return new Adder(Resolve<ICoverGeneratorFactory>(),
                Resolve<IBlockGenerationService>(), 
                GetCompileBlockNumbersFinder(fCpu),
                FCommunicationModel);
        }

        public IUpdater CreateCommunicationUpdater()
        {
            return new Updater();
        }

        /// <summary>
        /// Resolves IFailsafeObjectFactory, which is not among the registrations in
        /// RegisterServices.
        /// </summary>
        public IRemover CreateCommunicationRemover()
        {
            return new Remover(Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// Also builds a fresh updater and remover through this factory's own methods, so the
        /// synchronizer can update instance names and remove communications itself.
        /// </summary>
        public ISynchronizer CreateCommunicationSynchronizer(IFCpu fCpu)
        {
            return new Synchronizer(fCpu, 
                Resolve<ICoverGeneratorFactory>(), 
                Resolve<IBlockGenerationService>(), 
                GetCompileBlockNumbersFinder(fCpu),
                FCommunicationModel, 
                Resolve<ICodeBlockCleaner>(), 
                CreateCommunicationUpdater(), 
                Resolve<IFailsafeKnowHowProtection>(),
                CreateCommunicationRemover());
        }

        /// <summary>
        /// Created through IInterfaceCommonFactory on first access and cached in the field
        /// afterward.
        /// </summary>
        private IFCommunicationModel FCommunicationModel =>
            m_FCommunicationModel ?? (m_FCommunicationModel = Resolve<IInterfaceCommonFactory>().CreateCommunicationModel());

        /// <summary>
        /// Built per call because the finder is bound to the CPU passed in and to the resolved
        /// block service and feedback provider.
        /// </summary>
        private ICompileBlockNumbersFinder GetCompileBlockNumbersFinder(IFCpu fCpu)
        {
            return CompileBlockNumbersFinder.CreateCompileBlockNumbersFinder(fCpu,Resolve<IBlockService>(),Resolve<ICompileFeedbackProvider>());
        }
    }
}
