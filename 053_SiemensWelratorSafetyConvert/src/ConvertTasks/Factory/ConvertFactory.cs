namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    using Automation.ObjectFrame;
    using Interface;
    using Interface.Common;
    using Interface.FDriver;
    using Interface.FOM;
    using Interface.ServiceContainer;
    using Interface.SignatureService;
    using Interface.UserAction;
    using MainConvert;
    using Model;
    using ModelConvert.Interfaces;
    using PlcLanguages.BlockLogic;
    using System;
    using System.Collections.Generic;

    using AbstractFactory = Siemens.Welrator.Safety.Interface.AbstractFactory;

    /// <summary>
    /// Provides the services and task factories for the convert phases.
    /// </summary>
    internal class ConvertFactory : AbstractFactory, IConvertFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertFactory" /> class.
        /// </summary>
        /// <param name="serviceContainer">The service container.</param>
        public ConvertFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {            
        }

        /// <summary>
        /// Registers services.
        /// </summary>
        protected override void RegisterServices()
        {
            // Each service is registered under a key from Interface.Dlcs; the factory methods
            // below only resolve these, so every type they resolve needs a registration here or in
            // the base class.
            this.Register<IFailsafeReleaseManagementService>(Interface.Dlcs.FailsafeReleaseManagementService);
            this.RegisterCoreActionsService();
            this.Register<ICoreContext>(Interface.Dlcs.CoreContext);
            this.Register<IFailsafeSignatureService>(Interface.Dlcs.FailsafeSignatureService);
            this.Register<IFDriverService>(Interface.Dlcs.FDriverService);
            this.Register<Tia.BlockLogic.FBlockIdentityStorage.IFBlockCreationHandler>(Interface.Dlcs.FailsafeBlockIdentityStorage);
            this.Register<Core.ConsistencyCheck.ChangeListener.IChangeListenerBlFactory, Core.ConsistencyCheck.ChangeListener.ChangeListenerBlFactory>();
            this.Register<Compiler.TreeBuilder.KopFup.Factories.IKopFupBlFactory, Compiler.TreeBuilder.KopFup.Factories.KopFupBlFactory>();
            this.Register<Common.OfflineDataBasedUploadRegeneration.Factory.ICoverRegeneratorFactory, Common.OfflineDataBasedUploadRegeneration.Factory.CoverRegeneratorFactory>();
            this.Register<IInterfaceCommonFactory, Siemens.Welrator.Safety.Interface.Common.Implementation.InterfaceCommonFactory>();
            this.Register<ILibraryVersionService>(Interface.Dlcs.LibraryVersionService);
            this.Register<Automation.Umac.BL.ProjectProtection.IProjectProtectionService>(Siemens.Welrator.Safety.Interface.Dlcs.ProjectProtectionService);
            this.Register<Automation.Umac.BL.ProjectUpgrade.ToVersion15_1.IUmacConvertState>(Siemens.Welrator.Safety.Interface.Dlcs.UmacConvertState);
            // Unlike the other keys, this one is a literal type name string rather than a Dlcs
            // constant, so renaming that type will not show up at compile time.
            this.Register<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IFCpuSigning>("Siemens.Simatic.Hwcn.FHwcn.FEngineItf.FCpuInfo");
            this.Register<Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver.IHwcnChangeObserver>(Interface.Dlcs.HwcnChangeObserver);
            // The services the V13 data conversion's task factory takes (GetDataConvertTaskFactory).
            this.Register<Interface.KnowHow.IFailsafeKnowHowFactory>(Interface.Dlcs.FailsafeKnowHowFactory);
            this.Register<Automation.CommonServices.ICommandProcessor>(Interface.Dlcs.CommandProcessor);
            this.Register<SignatureCalculationV13.IPlainFunctionalSignatureServiceV13>(SignatureCalculationV13.PlainFunctionalSignatureServiceV13.DlcId);
            this.Register<IFailsafeLogService>(Interface.Dlcs.FailsafeLogService);
            this.Register<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>(Interface.Dlcs.FEngineFacadeDlc);
            this.Register<Interface.FailsafeLibrary.ILibraryDisplayVersionSerivce>(Interface.Dlcs.LibraryDisplayVersionSerivce);
            this.Register<IFailsafeDevSetting>(Interface.Dlcs.DevSettingDispatch);
        }

        /// <summary>
        /// Gets the <see cref="IConvertTaskFactory"/> of the V13 data conversion (global and local
        /// data upgrade), writing to the given upgrade log.
        /// </summary>
        public IConvertTaskFactory GetDataConvertTaskFactory(Siemens.Welrator.Lang.Upgrade.DOL.IUpgradeLog upgradeLog)
        {
            // The user action service is given only where it is registered (the Tia working
            // context); the factory skips the tasks that need it otherwise.
            return new DataConvertTaskFactory(
                upgradeLog,
                this.Resolve<IFailsafeObjectFactory>(),
                new ModelConvert.ObjectCollector(this.Resolve<ICoreContext>()),
                this.Resolve<Interface.KnowHow.IFailsafeKnowHowFactory>(),
                this.Resolve<IFailsafeReleaseManagementService>(),
                this.Resolve<Automation.CommonServices.ICommandProcessor>(),
                this.ServiceContainer.WorkingContext.WorkingContextEnvironment == Automation.Basics.WorkingContextEnvironment.Tia ? this.Resolve<ICoreUserActionService>() : null,
                this.Resolve<SignatureCalculationV13.IPlainFunctionalSignatureServiceV13>(),
                this.Resolve<IFailsafeSignatureService>(),
                this.Resolve<ICoreContext>(),
                this.Resolve<IFailsafeLogService>(),
                this.Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>(),
                this.Resolve<Interface.FailsafeLibrary.ILibraryDisplayVersionSerivce>(),
                this.Resolve<IFailsafeDevSetting>(),
                this.Resolve<IFDriverService>());
        }

        /// <summary>
        /// Gets the <see cref="IConvertTaskFactory"/> of the V13 model upgrade of the given client upgrade.
        /// </summary>
        public IConvertTaskFactory GetModelConvertTaskFactory(Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade)
        {
            return new ModelConvertTaskFactory(this.Resolve<ICoreContext>(), splClientModelUpgrade);
        }

        /// <summary>
        /// Gets the <see cref="IConvertTaskFactory"/> of the null conversion (old objects no other task maps).
        /// </summary>
        public IConvertTaskFactory GetNullConvertTaskFactory(Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade)
        {
            return new NullConvertTaskFactory(this.Resolve<ICoreContext>(), splClientModelUpgrade);
        }

        /// <summary>
        /// Gets the task engine.
        /// </summary>
        /// <param name="convertTaskFactory">The convert task factory.</param>
        public ITaskEngine GetTaskEngine(IConvertTaskFactory convertTaskFactory)
        {
            // A new engine is created on every call and wraps the given task factory; nothing is
            // cached in this factory.
            return new TaskEngine(convertTaskFactory);
        }

        /// <summary>
        /// Registers the service for user actions.
        /// </summary>
        [Obsolete("Register load types need to be handled also for targets in master copy")]
        private void RegisterCoreActionsService()
        {
            // The user action service is registered only in the Tia working context, so outside it
            // ICoreUserActionService is never registered by this factory.
            if (this.ServiceContainer.WorkingContext.WorkingContextEnvironment == Automation.Basics.WorkingContextEnvironment.Tia)
            {
                this.Register<ICoreUserActionService>(Interface.Dlcs.CoreUserActionService);
            }
        }

        /// <summary>
        /// Gets <see cref="ICoreUserActionService"/> if present.
        /// </summary>
        [Obsolete("Register load types need to be handled also for targets in master copy")]
        private ICoreUserActionService CoreUserActionService
        {
            get
            {
                // This repeats the environment check used at registration, so Resolve is only
                // called where the service was registered; elsewhere callers get null and have to
                // handle it.
                if (this.ServiceContainer.WorkingContext.WorkingContextEnvironment == Automation.Basics.WorkingContextEnvironment.Tia)
                {
                    return this.Resolve<ICoreUserActionService>();
                }

                return null;
            }
        }

        /// <summary>
        /// Gets <see cref="IFDriverService"/>.
        /// </summary>
        private IFDriverService FDriverService
        {
            get
            {
                // IFDriverService is registered in every context, yet this property resolves it
                // only in the Tia context and returns null otherwise.
                if (this.ServiceContainer.WorkingContext.WorkingContextEnvironment == Automation.Basics.WorkingContextEnvironment.Tia)
                {
                    return this.Resolve<IFDriverService>();
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the <see cref="IConvertTaskFactory"/> used in pre-convert phase.
        /// </summary>
        /// <param name="coreContext">The ICoreContext.</param>
        /// <param name="gctxRelationStorage">Storage for the relation between standard blocks and GCTX</param>
        /// <param name="libraryBlocksUsedInFProgram">List of f-blocks with block instance and its failsafe lobrary dependencies</param>
        /// <returns>
        /// A <see cref="IConvertTaskFactory" />.
        /// </returns>
        public IConvertTaskFactory GetPreConvertTaskFactory(ICoreContext coreContext,
            IList<LibBlockGctxRelation> gctxRelationStorage,
            IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram)
        {
            // gctxRelationStorage and libraryBlocksUsedInFProgram are passed through as they are,
            // so the pre and post factories share the same collections when the caller passes the
            // same instances to both.
            return new PreConvertTaskFactory(
                coreContext,
                gctxRelationStorage,
                libraryBlocksUsedInFProgram,
                this.Resolve<IFailsafeObjectFactory>(),
                this.Resolve<IInterfaceCommonFactory>());
        }

        /// <summary>
        /// Gets the <see cref="IConvertTaskFactory"/> used in post-convert phase.
        /// </summary>
        /// <param name="coreContext">The ICoreContext.</param>
        /// <param name="gctxRelationStorage">Storage for the relation between standard blocks and GCTX</param>
        /// <param name="libraryBlocksUsedInFProgram">List of f-blocks with block instance and its failsafe lobrary dependencies</param>
        /// <returns>
        /// A <see cref="IConvertTaskFactory" />.
        /// </returns>
        public IConvertTaskFactory GetPostConvertTaskFactory(ICoreContext coreContext,
            IList<LibBlockGctxRelation> gctxRelationStorage,
            IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram)
        {
            // The order of arguments has to match the PostConvertTaskFactory constructor; several
            // are interfaces, so a swap between two of the same type would still compile.
            return new PostConvertTaskFactory(
                coreContext,
                this.Resolve<IFailsafeReleaseManagementService>(),
                this.Resolve<Common.OfflineDataBasedUploadRegeneration.Factory.ICoverRegeneratorFactory>(),
                gctxRelationStorage,
                this.Resolve<Tia.BlockLogic.FBlockIdentityStorage.IFBlockCreationHandler>(),
                this.Resolve<Core.ConsistencyCheck.ChangeListener.IChangeListenerBlFactory>(),
                this.Resolve<Compiler.TreeBuilder.KopFup.Factories.IKopFupBlFactory>(),
                this.Resolve<ILibraryVersionService>(),
                this.Resolve<IFailsafeSignatureService>(),
                this.Resolve<IInterfaceCommonFactory>(),
                libraryBlocksUsedInFProgram,
                this.Resolve<Automation.Umac.BL.ProjectProtection.IProjectProtectionService>(),
                this.Resolve<Automation.Umac.BL.ProjectUpgrade.ToVersion15_1.IUmacConvertState>(),
                this.Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IFCpuSigning>(),
                this.Resolve<Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver.IHwcnChangeObserver>());
        }

        /// <summary>
        /// Gets IConvertTaskFactory needed for the Main-Convert phase depending on ConvertScope.
        /// </summary>
        /// <returns>IConvertTaskFactory</returns>
        public IConvertTaskFactory GetMainConvertTaskFactory(ConvertScope convertScope)
        {
            IObjectCollector objectCollector;
            // Each branch builds its own ObjectCollector from the registered ICoreContext, so no
            // collector is shared between factories or calls.
            switch (convertScope)
            {
                case ConvertScope.FCpu:
                    objectCollector = new ModelConvert.ObjectCollector(this.Resolve<ICoreContext>());
                    return new MainConvertTaskFactory(
                        this.Resolve<IFailsafeObjectFactory>(),
                        this.Resolve<ICoreContext>(),
                        objectCollector);

                case ConvertScope.OtherCpu:
                    objectCollector = new ModelConvert.ObjectCollector(this.Resolve<ICoreContext>());
                    return new UnspecificCpuMainConvertTaskFactory(
                        this.Resolve<IFailsafeObjectFactory>(),
                        this.Resolve<ICoreContext>(),
                        objectCollector);

                // Any scope besides FCpu and OtherCpu, including a value added to ConvertScope
                // later, fails here instead of falling back to a default factory.
                default:
                    throw new InvalidOperationException(string.Format("Could not create a factory for ConvertScope {0}.", convertScope));
            }
        }
    }
}
