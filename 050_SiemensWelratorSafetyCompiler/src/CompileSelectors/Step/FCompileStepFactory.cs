/*
 * Chooses which compile step object runs for a CPU in the pre, main and post phases of a build.
 * CreateCompileStep resolves the CPU from the compile data. A non-F CPU gets an inert step, and a
 * Plus CPU gets the Plus pre, main and post compilers. A Classic CPU gets block consistency
 * services for pre and post, and an inert step for main. RegisterServices binds the services these
 * steps depend on, and each Classic consistency step receives its own dependency bundle.
 * FDisabledCompile is the inert step: it compiles nothing and, when allowed, holds a feedback
 * object between Init and Dispose.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Openness.Mapper.AccessControl.Internal;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.CompileNotification;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Welrator.Safety.Tia;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors.Step
{
    /// <summary>
    /// Also serves as the feedback factory handed to the Classic main-phase FDisabledCompile.
    /// </summary>
    internal class FCompileStepFactory : AbstractFactory, IFCompileStepFactory, IFSpecialCompileFeedbackFactory
    {
        public FCompileStepFactory(Interface.ServiceContainer.IServiceContainer serviceContainer) :
            base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // IFailsafeDevSetting and IFailsafeDevSettingDispatch are bound to the same DLC id, as
            // are IClassifier and IFailsafeClassifierCache further down.
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IPlusCompileBlFactory, PlusCompileBlFactory>();

            // Classic registrations are always made, whatever CPU type is compiled later.
            RegisterClassicServices();
        }

        private void RegisterClassicServices()
        {
            Register<IFailsafeDevSettingDispatch>(Dlcs.DevSettingDispatch);
            Register<ICompileNotificationTrigger>(Dlcs.CompileNotificationService);
            Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
            Register<IEngineeringAccess>(Dlcs.EngineeringAccess);
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IClassicCompileFactory, ClassicCompileFactory>();
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
            Register<IFailsafeBlockTableFactory>(Dlcs.FailsafeBlockTableFactory);
            Register<IFEngine>(Dlcs.FEngineDlc);
            Register<IFailsafeFaultInsertionTest>(Dlcs.FPluginMethodInvocation);
            Register<IChangeListenerBlFactory, ChangeListenerBlFactory>();
            Register<IIECPLSystemfolderService>("PlcLanguages.Blocklogic.SystemfolderService");
            Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFailsafeClassifierCache>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeAccessControlProviderService>(Dlcs.FailsafeAccessControlProviderService);
        }

        private IBlockConsistencyServiceDependencies CreateConsistencyServiceDependencies()
        {
            // The argument order must match the BlockConsistencyServiceDependencies constructor.
            // Resolve runs again on each call, so every consistency step gets its own bundle, and
            // the fault insertion test is passed only when the F plug-in is installed, otherwise
            // null.
            var dependencies = new BlockConsistencyServiceDependencies(
                Resolve<ICompileNotificationTrigger>(),
                Resolve<IFailsafeBlockTableFactory>(),
                Resolve<IFailsafeData>(),
                Resolve<IClassicCompileFactory>().CreateFailsafeSignatureFactory(),
                Resolve<IConsistencyCheckService>(),
                Resolve<IClassifier>(),
                Resolve<IFailsafeReleaseManagementService>(),
                Resolve<IClassicCompileFactory>(),
                Resolve<IFailsafeAccessControl>(),
                Resolve<IEngineeringAccess>(),
                Resolve<IFailsafeDevSettingDispatch>(),
                Resolve<IFailsafeObjectFactory>(),
                Resolve<IFEngine>(),
                Resolve<IFailsafeDevSettingDispatch>().IsFPlugInInstalled ? Resolve<IFailsafeFaultInsertionTest>() : null,
                Resolve<IFailsafeKnowHowFactory>(),
                Resolve<IFailsafeLogService>(),
                Resolve<IChangeListenerBlFactory>(),
                Resolve<IFailsafeLibraryService>(),
                Resolve<IFailsafeBlockManager>(),
                Resolve<IIECPLSystemfolderService>(),
                Resolve<ICommandProcessor>(),
                Resolve<IFailsafeClassifierCache>(),
                Resolve<IFailsafeAccessControlProviderService>());
            return dependencies;
        }

        public ICompile CreateCompileStep(FCompileStep compileStep, ICompileData compileData)
        {
            // The CPU is created from CompileBase through the object factory, and its type then
            // decides which kind of step, if any, does failsafe work.
            IUnspecificCpu unspecificCpu = Resolve<Interface.FOM.IFailsafeObjectFactory>().Create<Interface.FOM.IUnspecificCpu>(compileData.CompileBase);
            if (!(unspecificCpu is IFCpu))
            {
                // A CPU that is not an F-CPU gets a step that can never become active, so no
                // feedback factory is needed.
                return new FDisabledCompile(false, null);
            }

            // Plus is tested before Classic, so a type reporting both takes the Plus path.
            if (unspecificCpu.TypeInformation.IsPlus)
            {
                return CreatePlusCompileStep(compileStep);
            }

            if (unspecificCpu.TypeInformation.IsClassic)
            {
                return CreateClassicCompileStep(compileStep);
            }

            // Reached only when the F-CPU reports neither Plus nor Classic.
            throw new InvalidOperationException("It could not be determined if the compile target is a plus or a classic device");
        }

        private ICompile CreatePlusCompileStep(FCompileStep compileStep)
        {
            // Each call builds a new step and passes it the resolved dev settings and Plus BL
            // factory.
            switch (compileStep)
            {
                case FCompileStep.Pre:
                    return new Plus.PreCompile.FPlusPreCompile(Resolve<IFailsafeDevSetting>(), Resolve<IPlusCompileBlFactory>());
                case FCompileStep.Main:
                    return new Plus.MainCompile.FPlusMainCompile(Resolve<IFailsafeDevSetting>(), Resolve<IPlusCompileBlFactory>());
                case FCompileStep.Post:
                    return new Plus.PostCompile.FPlusPostCompile(Resolve<IFailsafeDevSetting>(), Resolve<IPlusCompileBlFactory>());
                default:
                    // Any other FCompileStep value, including an undefined cast, ends here.
                    throw new InvalidOperationException(string.Format("No implementation for {0} available.", compileStep));
            }
        }

        private ICompile CreateClassicCompileStep(FCompileStep compileStep)
        {
            switch (compileStep)
            {
                case FCompileStep.Pre:
                    // The pre and post phases both run block consistency services, each with a
                    // separately built dependency bundle.
                    return new F_BlockConsistencyServiceRun1(CreateConsistencyServiceDependencies());
                case FCompileStep.Main:
                    // The Classic main phase compiles nothing but may be active, so it gets this
                    // factory to create its user feedback in Init.
                    return new FDisabledCompile(true, this);
                case FCompileStep.Post:
                    return new F_BlockConsistencyService(CreateConsistencyServiceDependencies());
                default:
                    throw new InvalidOperationException(string.Format("No implementation for {0} available.", compileStep));
            }
        }

        public IProgressFeedback CreateUserFeedback(IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState)
        {
            // The compile feedback uses the resolved command processor and is wrapped in a
            // ProgressFeedback together with the process state.
            return new ProgressFeedback(domainServiceProcessState, new CompileFeedback(messagePathFactory, Resolve<ICommandProcessor>()));
        }
    }

    /// <summary>
    /// A compile step that does no work and reports NoOperationSuccess. Every member ignores the id
    /// argument.
    /// </summary>
    internal class FDisabledCompile : ICompile, Interface.Feedback.ICompileFeedbackProvider
    {
        /// <summary>
        /// False for non-F CPUs, where the feedback factory may be null; it is then never used.
        /// </summary>
        private readonly bool m_CanBeActive;
        private readonly IFSpecialCompileFeedbackFactory m_FeedbackFactory;

        /// <summary>
        /// Set by Init and cleared by Dispose; while it is set, a step that can be active counts as
        /// active.
        /// </summary>
        private Interface.Feedback.ICompileFeedback m_CompileFeedback;

        public FDisabledCompile(bool canBeActive, IFSpecialCompileFeedbackFactory feedbackFactory)
        {
            m_CanBeActive = canBeActive;
            m_FeedbackFactory = feedbackFactory;
        }

        public void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, ICompileData compileData, ICompileCommonData compileCommonData)
        {
            // Feedback is created at most once per Init and Dispose cycle, so a second Init before
            // Dispose keeps the existing object.
            if (m_CanBeActive && m_CompileFeedback == null)
                m_CompileFeedback = m_FeedbackFactory.CreateUserFeedback(messagePathFactory, domainServiceProcessState);
        }

        public bool CanCalculateTotalCompileSize(int id)
        {
            // The size can never be calculated, and CalculateTotalCompileSize always returns 0.
            return false;
        }

        public long CalculateTotalCompileSize(int id)
        {
            return 0;
        }

        public CompileReturnValue Compile(int id)
        {
            return CompileReturnValue.NoOperationSuccess;
        }

        public void Dispose(int id)
        {
            // Dropping the feedback makes IsCompileActive false and lets a later Init create a new
            // one.
            m_CompileFeedback = null;
        }

        public bool IsCompileActive => m_CanBeActive && m_CompileFeedback != null;
        public Interface.Feedback.ICompileFeedback CompileFeedback
        {
            get
            {
                if (m_CompileFeedback != null)
                    return m_CompileFeedback;
                // Reading this with no feedback, for example before Init, after Dispose or on a
                // step that cannot be active, throws, so check IsCompileActive first.
                throw new InvalidOperationException("Disabled compile can't provide compile feedback when not active.");
            }
        }
    }

}
