/*
 * Bundles the services that the block consistency service depends on into one object, so they can
 * be handed over as a single IBlockConsistencyServiceDependencies instead of 23 separate
 * arguments. The constructor receives every service and stores it in a matching get-only
 * auto-property. After construction nothing can reassign them, and consumers only read them. No
 * code here calls any of the services.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.CompileNotification;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.Mapper.AccessControl.Internal;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// A holder with no behaviour of its own: it does not create, validate or dispose the services,
    /// so their lifetime stays with whoever built them and passed them in.
    /// </summary>
    internal class BlockConsistencyServiceDependencies : IBlockConsistencyServiceDependencies
    {
        public ICompileNotificationTrigger CompileNotificationTrigger { get; }

        public IFailsafeBlockTableFactory FailsafeBlockTableFactory { get; }

        public IFailsafeData FailsafeData { get; }

        public IFailsafeSignatureFactory FailsafeSignatureFactory { get; }

        public IConsistencyCheckService ConsistencyCheck { get; }

        public IClassifier Classifier { get; }

        public IFailsafeReleaseManagementService FailsafeReleaseManagementService { get; }

        public IClassicCompileFactory ClassicCompileFactory { get; }

        public IFailsafeAccessControl AccessControl { get; }

        public IEngineeringAccess EngineeringAccess { get; }

        public IFailsafeDevSetting FailsafeDevSetting { get; }

        public IFailsafeObjectFactory ObjectFactory { get; }

        public IFEngine FEngine { get; }

        public IFailsafeFaultInsertionTest FailsafeFaultInsertionTest { get; }

        public IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        public IFailsafeLogService FailsafeLogService { get; }

        public IChangeListenerBlFactory ChangeListenerBlFactory { get; }

        public IFailsafeLibraryService FailsafeLibraryService { get; }

        public IFailsafeBlockManager FailsafeBlockManager { get; }

        public IIECPLSystemfolderService IecplSystemfolderService { get; }

        public ICommandProcessor CommandProcessor { get; }

        public IFailsafeClassifierCache FailsafeClassifierCache { get; }

        public IFailsafeAccessControlProviderService FailsafeAccessControlProviderService { get; }

        /// <summary>
        /// Each parameter has its own interface type, so passing arguments in the wrong order is a
        /// compile error rather than a silent mix-up. Adding a dependency means adding a parameter,
        /// a property and an assignment here, and updating every caller of this constructor.
        /// </summary>
        public BlockConsistencyServiceDependencies(ICompileNotificationTrigger compileNotificationTrigger,
            IFailsafeBlockTableFactory failsafeBlockTableFactory,
            IFailsafeData failsafeData,
            IFailsafeSignatureFactory failsafeSignatureFactory,
            IConsistencyCheckService consistencyCheck,
            IClassifier classifier,
            IFailsafeReleaseManagementService failsafeReleaseManagementService,
            IClassicCompileFactory classicCompileFactory,
            IFailsafeAccessControl accessControl,
            IEngineeringAccess engineeringAccess,
            IFailsafeDevSetting failsafeDevSetting,
            IFailsafeObjectFactory objectFactory,
            IFEngine fEngine,
            IFailsafeFaultInsertionTest failsafeFaultInsertionTest,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IFailsafeLogService failsafeLogService,
            IChangeListenerBlFactory changeListenerBlFactory,
            IFailsafeLibraryService failsafeLibraryService,
            IFailsafeBlockManager failsafeBlockManager,
            IIECPLSystemfolderService iecplSystemfolderService,
            ICommandProcessor commandProcessor,
            IFailsafeClassifierCache failsafeClassifierCache,
            IFailsafeAccessControlProviderService failsafeAccessControlProviderService)
        {
            // References are stored exactly as passed, with no null checks. A null service is
            // accepted here and only fails later, when a consumer first uses that property.
            CompileNotificationTrigger = compileNotificationTrigger;
            FailsafeBlockTableFactory = failsafeBlockTableFactory;
            FailsafeData = failsafeData;
            FailsafeSignatureFactory = failsafeSignatureFactory;
            // Some property names differ from their type names: IConsistencyCheckService is
            // exposed as ConsistencyCheck, and IFailsafeAccessControl as AccessControl. Search by
            // type when tracing where a service is used.
            ConsistencyCheck = consistencyCheck;
            Classifier = classifier;
            FailsafeReleaseManagementService = failsafeReleaseManagementService;
            ClassicCompileFactory = classicCompileFactory;
            AccessControl = accessControl;
            EngineeringAccess = engineeringAccess;
            FailsafeDevSetting = failsafeDevSetting;
            // IFailsafeObjectFactory is exposed as ObjectFactory, without the Failsafe prefix.
            ObjectFactory = objectFactory;
            FEngine = fEngine;
            FailsafeFaultInsertionTest = failsafeFaultInsertionTest;
            FailsafeKnowHowFactory = failsafeKnowHowFactory;
            FailsafeLogService = failsafeLogService;
            ChangeListenerBlFactory = changeListenerBlFactory;
            FailsafeLibraryService = failsafeLibraryService;
            FailsafeBlockManager = failsafeBlockManager;
            IecplSystemfolderService = iecplSystemfolderService;
            CommandProcessor = commandProcessor;
            FailsafeClassifierCache = failsafeClassifierCache;
            FailsafeAccessControlProviderService = failsafeAccessControlProviderService;
        }
    }
}
