/*
 * Builds the ordered data conversion task sequences for the local and global data upgrade phases
 * when converting from V13SPx, and creates the context each CPU is converted in. Tasks are
 * produced lazily by iterator methods, so each enumeration constructs fresh task instances, and
 * the environment type decides which tasks are included. Two dictionaries owned by the factory tie
 * the global phase together: one signature calculation task fills the old storage, a later one
 * fills the current storage, and the mapping log task reads both. Enumeration produces the tasks
 * in the order of the yields.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Upgrade.DOL;
using Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Tia.Library.MasterCopy;


namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    internal class DataConvertTaskFactory : BaseConvertTaskFactory
    {
        private readonly IUpgradeLog m_UpgradeLog;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IFailsafeReleaseManagementService m_FailsafeReleaseManagementService;
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly ICoreUserActionService m_CoreUserActionService;
        private readonly IObjectCollector m_ObjectCollector;
        private readonly IPlainFunctionalSignatureServiceV13 m_FunctionalSignatureServiceV13;
        private readonly IFailsafeSignatureService m_SignatureService;
        private readonly IFailsafeLogService m_FailsafeLogService;
        private readonly IHwcnInfo m_HwcnInfo;
        private readonly ILibraryDisplayVersionSerivce m_LibraryDisplayVersionSerivce;
        private readonly IFDriverService m_FDriverService;
        
        /// <summary>
        /// Keyed by CPU and kept for the factory's lifetime, so entries accumulate across CPUs and
        /// a repeated conversion of the same CPU overwrites its entry; filled with results from the
        /// V13 handler.
        /// </summary>
        private readonly IDictionary<IFCpu, IFunctionalSignaturesBlockData<UInt32>> m_CalculatedOldSignatures = new Dictionary<IFCpu, IFunctionalSignaturesBlockData<UInt32>>();
        /// <summary>
        /// Filled by the calculation task that uses the V14 handler, and compared with the old
        /// storage by the mapping log task.
        /// </summary>
        private readonly IDictionary<IFCpu, IFunctionalSignaturesBlockData<UInt32>> m_CalculatedCurrentSignatures = new Dictionary<IFCpu, IFunctionalSignaturesBlockData<UInt32>>();

        public DataConvertTaskFactory(IUpgradeLog upgradeLog,
                                      IFailsafeObjectFactory failsafeObjectFactory,
                                      IObjectCollector objectCollector,
                                      IFailsafeKnowHowFactory failsafeKnowHowFactory,
                                      IFailsafeReleaseManagementService failsafeReleaseManagementService,
                                      ICommandProcessor commandProcessor,
                                      ICoreUserActionService coreUserActionService,
                                      IPlainFunctionalSignatureServiceV13 functionalSignatureServiceV13,
                                      IFailsafeSignatureService signatureService,
                                      ICoreContext coreContext,
                                      IFailsafeLogService failsafeLogService,
                                      IHwcnInfo hwcnInfo, 
                                      ILibraryDisplayVersionSerivce libraryDisplayVersionSerivce,
                                      IFailsafeDevSetting failsafeDevSetting,
                                      IFDriverService fDriverService
            )
            : base(coreContext)
        {
            if (upgradeLog == null) throw new ArgumentNullException("upgradeLog");
            if (failsafeObjectFactory == null) throw new ArgumentNullException("failsafeObjectFactory");
            if (objectCollector == null) throw new ArgumentNullException("objectCollector");
            if (failsafeKnowHowFactory == null) throw new ArgumentNullException("failsafeKnowHowFactory");
            if (failsafeReleaseManagementService == null) throw new ArgumentNullException("failsafeReleaseManagementService");
            if (commandProcessor == null) throw new ArgumentNullException("commandProcessor");
            if (functionalSignatureServiceV13 == null) throw new ArgumentNullException("functionalSignatureServiceV13");
            if (signatureService == null) throw new ArgumentNullException("signatureService");
            if (failsafeLogService == null) throw new ArgumentNullException("failsafeLogService");
            if (hwcnInfo == null) throw new ArgumentNullException("hwcnInfo");
            if (libraryDisplayVersionSerivce == null) throw new ArgumentNullException("libraryDisplayVersionSerivce");
            if (failsafeDevSetting == null) throw new ArgumentNullException("failsafeDevSetting");
            m_UpgradeLog = upgradeLog;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_ObjectCollector = objectCollector;
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_FailsafeReleaseManagementService = failsafeReleaseManagementService;
            m_CommandProcessor = commandProcessor;
            // This service may be null; GetLocalDataUpgradeV13Tasks then leaves out the two tasks
            // that need it.
            m_CoreUserActionService = coreUserActionService;
            m_FunctionalSignatureServiceV13 = functionalSignatureServiceV13;
            m_SignatureService = signatureService;
            m_FailsafeLogService = failsafeLogService;
            m_HwcnInfo = hwcnInfo;
            m_LibraryDisplayVersionSerivce = libraryDisplayVersionSerivce;
            m_FDriverService = fDriverService;
        }

        protected override void InitTaskCreators()
        {
            // Both phases get creators only for the V13SPx source version, each a method that
            // yields its tasks.
            AddTaskCreator(ConvertPhase.LocalDataUpgrade, ConvertFromVersion.V13SPx, GetLocalDataUpgradeV13Tasks);
            AddTaskCreator(ConvertPhase.GlobalDataUpgrade, ConvertFromVersion.V13SPx, GetGlobalDataUpgradeV13Tasks);
        }

        public override IConvertContext GetConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo)
        {
            // This overload ignores convertInfo and logs to the upgrade log given to the factory's
            // constructor.
            return new MainConvertContext(cpu, m_UpgradeLog);
        }

        public override IConvertContext GetConvertContext(IUnspecificCpu cpu, IUpgradeLog upgradeLog)
        {
            // This overload logs to the caller's upgrade log instead.
            return new MainConvertContext(cpu, upgradeLog);
        }
        
        private IEnumerable<IConvertTask> GetLocalDataUpgradeV13Tasks()
        {
            // Compile signatures of cover blocks are reset in every environment except AddOn.
            if (CoreContext.EnvironmentType != EnvironmentType.AddOn)
                yield return new ResetCompileSignatureForCoverBlocksTask();

            yield return new UpgradePackageContainerDataConvertTask(m_FailsafeReleaseManagementService);

            if (m_CoreUserActionService != null)
            {
                yield return new RegisterSafetyLoadTypeConvertTask(m_CoreUserActionService);
                yield return new InitializeMainSafetyBlockRanges(m_CoreUserActionService);
            }

            yield return new ResetSignatureForNotFUsedBlocksConvertTask();
            yield return new UpdateFUdtAttributeConvertTask(m_ObjectCollector, new FUdtConverter(m_FailsafeObjectFactory));
            yield return new CheckAndRepairFobHasFailsafeIntentTask();
            yield return new MasterCopySafetySubtypeConvertTask(m_ObjectCollector, m_FailsafeObjectFactory);

            // Only in AddOn are system blocks deleted in the local phase; the global phase deletes
            // them again in every environment, so AddOn runs this deletion twice.
            if (CoreContext.EnvironmentType == EnvironmentType.AddOn)
                yield return new DeleteAllSystemBlocksTask(m_FailsafeObjectFactory);
        }

        /// <summary>
        /// For example, in an environment that is neither AddOn nor AddOnUnitTesting this yields
        /// ten tasks, while in AddOn it yields four: the library block update, the library version
        /// change, the system block deletion and the overall signature reset.
        /// </summary>
        private IEnumerable<IConvertTask> GetGlobalDataUpgradeV13Tasks()
        {
            if (CoreContext.EnvironmentType != EnvironmentType.AddOn)
            {
                // Outside AddOn, the V13 signatures are calculated first, before any library or
                // system block change, and the module model check-and-repair runs as pre sub-task
                // just before that calculation, only when the overall signature is valid.
                yield return new CalculateSafetySignaturesTask(GetSafetySignaturesHandlerV13(), m_CalculatedOldSignatures, new CheckAndRepairModuleModelTask(m_HwcnInfo, m_FailsafeObjectFactory));
                yield return new CheckInstructionProfileTask();
                yield return new CheckAndRepairDriverIDBNamesTask(m_FDriverService);
            }

            yield return new UpdateSafetySystemLibBlocksConvertTask(m_FailsafeKnowHowFactory, m_CommandProcessor);

            // Only AddOn unit testing leaves out the library version change; plain AddOn includes
            // it.
            if (CoreContext.EnvironmentType != EnvironmentType.AddOnUnitTesting)
                yield return new ChangeUnsupportedLibraryVersionTask(m_LibraryDisplayVersionSerivce);

            if (CoreContext.EnvironmentType != EnvironmentType.AddOn)
            {
                // Compensates the functional signature version change from V13 to V14 for block
                // interface signatures before the V14 calculation that follows.
                yield return new FunctionalSignatureVersionChangeCompensationTask(
                    m_SignatureService,
                    new FunctionalSignatureVersionChangeCompensationTask.SignatureChangeCompensationDescription(
                        FunctionalSignatureVersion.V13,
                        FunctionalSignatureVersion.V14,
                        new[] { FunctionalSignatureType.BlockInterface },
                        false,
                        false));

                // Comes after the compensation and before the mapping log, which reads this
                // storage; SetTransientPropertiesTask runs only when the calculation does not
                // throw.
                yield return new CalculateSafetySignaturesTask(GetSafetySignaturesHandlerV14(), m_CalculatedCurrentSignatures, postSubTask: new SetTransientPropertiesTask());
                // Gets the same dictionary instances that the two calculation tasks fill, which
                // links the three tasks through the factory's state.
                yield return new CreateSignatureMappingLog(m_CalculatedOldSignatures, m_CalculatedCurrentSignatures, m_FailsafeLogService);
            }

            yield return new DeleteAllSystemBlocksTask(m_FailsafeObjectFactory);

            // Yielded last, after every task that reads the program's overall signature or its
            // validity.
            yield return new ResetOverallSignatureTask();

        }

        private ISafetySignaturesHandler GetSafetySignaturesHandlerV13()
        {
            // A new handler on each call, combining the plain V13 functional signature service
            // with the general signature service.
            return new SafetySignaturesV13Handler(m_FunctionalSignatureServiceV13, m_SignatureService);
        }

        private ISafetySignaturesHandler GetSafetySignaturesHandlerV14()
        {
            // The V14 handler needs only the general signature service.
            return new SafetySignaturesV14Handler(m_SignatureService);
        }
    }
}
