/*
 * Runs the pre-compile phase of a safety compile for one F-CPU. CompileInternal first decides
 * whether the program must be generated again and stops if generation is needed but the user lacks
 * access. It then suspends consistency and access-control notifications, activates the classifier
 * cache, removes invalid blocks, runs the compile workflow add-in and the pre-compile checks,
 * notifies clients and unlocks generated system blocks. Only when generation is needed does
 * DoPreCompile put F-blocks into edit mode, update the periphery, synchronize F-links and run the
 * compiler extensions. Afterwards it logs outdated manual blocks on success and drops know-how
 * protection storage for unlocked blocks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile
{
    /// <summary>
    /// Pre-compile step built on CompileBase, which supplies the compile type, compile data,
    /// factory, developer settings and access state used throughout.
    /// </summary>
    internal class PreCompileBl : CompileBase
    {
        /// <summary>
        /// Clients are told about the coming compile in enumeration order, after the pre-compile
        /// checks have passed.
        /// </summary>
        readonly IEnumerable<IStandardCompileNotification> m_ClientsWhichStandardCompileNotifications;
        readonly IFPeripheryUpdate m_PeripheryUpdate;
        readonly IFailsafeLogService m_FailsafeLogService;
        readonly IOverallSignatureEvent m_OverallSignatureEvent;
        readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        readonly IUserKnowHowProtectionStorageService m_UserKnowHowProtectionStorageService;
        readonly IInvalidBlocksCleaner m_InvalidBlocksCleaner;
        readonly IFailsafeClassifierCache m_FailsafeClassifierCache;
        readonly IFlexibleF_LinkService m_FlexibleFLinkService;
        readonly IFailsafeAccessControlProviderService m_FailsafeAccessControlProviderService;
        readonly IEnumerable<ISafetyCompilerExtension> m_CompilerModuleExtensions;
        readonly ISafetyCompileWorkflowAddIn m_SafetyCompileWorkflowAddIn;


        /// <summary>
        /// Hands the shared compile pieces to CompileBase and throws ArgumentNullException for most
        /// services; failsafeObjectFactory, flexibleFLinkService and compilerModuleExtensions are
        /// stored as given.
        /// </summary>
        internal PreCompileBl(CompileType compileType,
                              IFCompileData fCompileData,
                              IFailsafeKnowHowProtection failsafeKnowHowProtection,
                              IEnumerable<IStandardCompileNotification> clientsWhichStandardCompileNotifications,
                              IFPeripheryUpdate peripheryUpdate,
                              IFailsafeLogService failsafeLogService,
                              IOverallSignatureEvent overallSignatureEvent,
                              IPlusCompileBlFactory compilerBlFactory,
                              IFailsafeDevSetting failsafeDevSetting,
                              IFailsafeObjectFactory failsafeObjectFactory,
                              IFailsafeAccessControl failsafeAccessControl,
                              IUserKnowHowProtectionStorageService userKnowHowProtectionStorageService,
                              IInvalidBlocksCleaner invalidBlocksCleaner,
                              IFailsafeClassifierCache failsafeClassifierCache,
                              IFlexibleF_LinkService flexibleFLinkService,
                              IFailsafeAccessControlProviderService failsafeAccessControlProviderService,
                              IEnumerable<ISafetyCompilerExtension> compilerModuleExtensions,
                              ISafetyCompileWorkflowAddIn safetyCompileWorkflowAddIn)
            : base(compileType, fCompileData, compilerBlFactory, failsafeDevSetting, failsafeAccessControl, failsafeKnowHowProtection)
        {
            m_ClientsWhichStandardCompileNotifications = clientsWhichStandardCompileNotifications ?? throw new System.ArgumentNullException("clientsWhichStandardCompileNotifications");
            m_PeripheryUpdate = peripheryUpdate ?? throw new System.ArgumentNullException("peripheryUpdate");
            m_FailsafeLogService = failsafeLogService ?? throw new System.ArgumentNullException("failsafeLogService");
            m_OverallSignatureEvent = overallSignatureEvent ?? throw new System.ArgumentNullException("overallSignatureEvent");
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_UserKnowHowProtectionStorageService = userKnowHowProtectionStorageService ?? throw new System.ArgumentNullException("userKnowHowProtectionStorageService");
            m_InvalidBlocksCleaner = invalidBlocksCleaner ?? throw new System.ArgumentNullException("invalidBlocksCleaner");
            m_FailsafeClassifierCache = failsafeClassifierCache ?? throw new System.ArgumentNullException("failsafeClassifierCache");
            m_FlexibleFLinkService = flexibleFLinkService;
            m_FailsafeAccessControlProviderService = failsafeAccessControlProviderService ?? throw new System.ArgumentNullException("failsafeAccessControlProviderService");
            m_CompilerModuleExtensions = compilerModuleExtensions;
            m_SafetyCompileWorkflowAddIn = safetyCompileWorkflowAddIn ?? throw new System.ArgumentNullException("safetyCompileWorkflowAddIn");
        }

        protected override bool CheckOverallCompileResult => false;

        /// <summary>
        /// Each read asks the factory for a new plain compile filter for the compile data's CPU.
        /// </summary>
        public override Plus.CompileFilter.FCompileFilterBase FCompileFilter => PlusCompilerBlFactory.CreateFPlainCompileFilter(FCompileData.Cpu);
        
        public override CompileFilterType FCompileFilterType => CompileFilterType.Init;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override CompileReturnValue CompileInternal()
        {
            // we cannot use ActivateProgressFeedbackSection(LabelFProgram) because its length is to big
            SendGenerateProgramEntry(FCompileData.FCpu);

            // The unlocked blocks are fetched once and used twice: to decide whether generation is
            // needed and, at the end, to clear their know-how protection storage.
            var unlockedUserKnowHowProtectedBlock = GetUnlockedUserKnowHowProtectedBlocks();
            // The flag is stored on the shared compile data, so later steps and callers see the
            // same decision.
            FCompileData.GenerationNeeded = DetermineGenerationNeeded(unlockedUserKnowHowProtectedBlock);

            // This check comes before any notification is suspended, so a denied compile leaves
            // the CPU's event state unchanged.
            if (FCompileData.GenerationNeeded && !UserHasAccess)
                return CompileReturnValue.ErrorDeliveredRes;

            // Crc updates, etc won't change the consistency state
            m_OverallSignatureEvent.SuspendConsistencyChangedEvent(FProgram.FCpu);
            m_FailsafeAccessControlProviderService.SuspendNotifications(FProgram.FCpu);

            // If we use a service instance on GB level of the CPU we don't need to clear it
            m_FailsafeClassifierCache.Activate();

            RemoveInvalidFobBlocks();

            // Call AddIn should be before PreCompileCheck because signing should
            // be done before consistency check for F Blocks: #6700108 [SUFO_Paketmanager_P-PRF-24286_F-F_deactivated]
            m_SafetyCompileWorkflowAddIn.InvokeAddIn(FProgram.FCpu, CompileFeedback, FailsafeDevSetting);

            var preCompileCheckResult = PreCompileCheck();
            // The enum is compared by its numeric value: Noerr and warnings up to
            // WarningDeliveredRes go on, and any higher value is returned at once.
            if ((int)preCompileCheckResult > (int)CompileReturnValue.WarningDeliveredRes)
                return preCompileCheckResult;

            NotifyClientsBeforeCompile(FProgram.FCpu);

            // Call just before do pre compile !
            UnlockCompileGeneratedSystemBlocks();

            // Noerr stays the result when no generation is needed, so an unchanged delta compile
            // still logs its outdated blocks.
            var result = CompileReturnValue.Noerr;

            if (FCompileData.GenerationNeeded)
                result = DoPreCompile();

            // Only an exact Noerr logs outdated blocks; a warning returned by DoPreCompile skips
            // the log.
            if (result == CompileReturnValue.Noerr)
                LogOutdatedBlocks(FProgram.FCpu);

            InvalidateKhpStoragesForUnlockedBlocks(unlockedUserKnowHowProtectedBlock);
            return result;
        }

        /// <summary>
        /// A delta compile needs generation if regeneration is forced by a developer setting, the
        /// program is not yet compiled, or any unlocked know-how protected block exists. Any other
        /// compile type always needs it. Example: a delta compile of a compiled program with the
        /// setting off and zero unlocked blocks returns false.
        /// </summary>
        private bool DetermineGenerationNeeded(IEnumerable<IFPlainSourceBlock> unlockedUserKnowHowProtectedBlock)
        {
            if (CompileType == CompileType.Delta)
            {
                // The consistency progress message is shown only on the delta path, where the
                // decision depends on program state.
                ProgressFeedback.UpdateProgress(PlusCompileResources.CheckingConsistencySafetyProgram);
                return FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CompileForceRegeneration) ||
                     !FProgram.Compiled ||
                     unlockedUserKnowHowProtectedBlock.Any();
            }
            else
            {
                return true;
            }
        }

        private void RemoveInvalidFobBlocks()
        {
            m_InvalidBlocksCleaner.RemoveInvalidFobBlocks(m_FailsafeObjectFactory, FProgram.FCpu);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the filter keeps manual blocks that changed in
        /// a delta compile, or every manual block in a full compile. The query is lazy and runs
        /// only when it is enumerated.
        /// </summary>
        private IEnumerable<IOfflineBlockBase> OutdatedBlocks(IFCpu fCpu)
        {
            return fCpu.FailsafeProgram.GetAllFBlocks().Where(t => t.FBlockExtension.Origin == BlockOrigin.Manual &&
                                                                   (IsDeltaCompile && t.CompileState == ChangeState.Changed || IsFullCompile));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CompileReturnValue PreCompileCheck()
        {
            var fastCommissioningCheckResult = CheckFastCommissioning(FProgram.FCpu);
            if ((int)fastCommissioningCheckResult > (int)CompileReturnValue.WarningDeliveredRes)
                return fastCommissioningCheckResult;

            // The checks are created anew on each call and share this compile's progress feedback.
            IEnumerable<IPreCompileConditionCheck> preCompileConditionChecks = PlusCompilerBlFactory.CreatePreCompileConditionChecks(ProgressFeedback);
            foreach (IPreCompileConditionCheck preCompileCondition in preCompileConditionChecks)
            {
                var preCompileStepResult = preCompileCondition.Check(FProgram.FCpu);
                if ((int)preCompileStepResult > (int)CompileReturnValue.WarningDeliveredRes)
                    return preCompileStepResult;
            }

            return CompileReturnValue.Noerr;
        }

        /// <summary>
        /// A full compile with fast commissioning enabled is rejected with an error entry for the
        /// CPU and Error. A delta compile, or a full compile with the setting off, returns Noerr.
        /// </summary>
        private CompileReturnValue CheckFastCommissioning(IFCpu fCpu)
        {
            var returnValue = CompileReturnValue.Noerr;
            if (CompileType == CompileType.Full && fCpu.FProgramSettings.FastCommissioningEnabled)
            {
                var entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.ProgressFeedback, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.FullCompileNotPossibleFastCommissioningAktive,
                    fCpu);

                CompileFeedback.Send(entry);
                returnValue = CompileReturnValue.Error;
            }
            return returnValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CompileReturnValue DoPreCompile()
        {
            BeginEditMode();

            if (!UpdatePeriphery())
                return CompileReturnValue.Error;

            m_FlexibleFLinkService.Synchronize(FProgram.FCpu, false);

            // The worst extension result wins because Max picks the highest enum value. An empty
            // extension sequence yields Noerr.
            return m_CompilerModuleExtensions.Select(x => x.DoPreCompile(FCompileData)).DefaultIfEmpty(CompileReturnValue.Noerr).Max();
        }

        /// <summary>
        /// The plain and coded know-how protection data of each block is removed one by one; an
        /// empty sequence does nothing.
        /// </summary>
        private void InvalidateKhpStoragesForUnlockedBlocks(IEnumerable<IFPlainSourceBlock> unlockedUserKnowHowProtectedBlocks)
        {
            foreach (IFPlainSourceBlock block in unlockedUserKnowHowProtectedBlocks)
            {
                m_UserKnowHowProtectionStorageService.RemoveKnowHowProtectionInformationPlainAndCoded(block);
            }
        }

        private void LogOutdatedBlocks(IFCpu fCpu)
        {
            // The changelog provider gets the Rids of the outdated blocks as an array, so the lazy
            // query is evaluated here once.
            m_FailsafeLogService.GetService<IChangelogServiceProvider>()
                .SetOutdatedFBlocks(fCpu,
                                    OutdatedBlocks(fCpu).Select(t => t.Rid).ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdatePeriphery()
        {
            // The full-compile flag is passed through so the periphery service can tell full and
            // delta compiles apart; false from it makes DoPreCompile fail.
            return m_PeripheryUpdate.UpdatePeriphery(FProgram.FCpu, ProgressFeedback, IsFullCompile);
        }

        private void SendGenerateProgramEntry(IFCpu fCpu)
        {
            ProgressFeedback.Send(FeedbackEntryFactory.CreateCpuSection(FeedbackType.ProgressFeedback, fCpu));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BeginEditMode()
        {
            FProgram.GetAllFBlocks()
                .Where(CanBeginEdit)
                .ForEach(t => t.CompileInterface.BeginEdit());
        }

        /// <summary>
        /// A block without an extension can always be edited. Blocks in the System,
        /// TechnologyObjects, CompileGenerated, Periphery or Plausibility groups, and blocks named
        /// FRun, GlobalData or one of the listed IO-map, shadow, scaling and plausibility names,
        /// cannot. Example: a block in group Periphery returns false; a manual user block with none
        /// of these values returns true.
        /// </summary>
        private bool CanBeginEdit(IFBlock fBlock)
        {
            if (!fBlock.HasBlockExtension)
                return true;

            IFBlockExtension fBlockExtension = fBlock.FBlockExtension;
            if (fBlockExtension.Group == BlockGroup.System || fBlockExtension.Group == BlockGroup.TechnologyObjects)
                return false;

            if (fBlockExtension.BlockName == BlockName.FRun || fBlockExtension.BlockName == BlockName.GlobalData)
                return false;

            return !(fBlockExtension.Group == BlockGroup.CompileGenerated ||
                    fBlockExtension.Group == BlockGroup.Periphery ||
                    fBlockExtension.Group == BlockGroup.Plausibility ||
                    fBlockExtension.BlockName == BlockName.IOMap ||
                    fBlockExtension.BlockName == BlockName.IOMapSwitchOver ||
                    fBlockExtension.BlockName == BlockName.ShadowActuator ||
                    fBlockExtension.BlockName == BlockName.PlausibilityData ||
                    fBlockExtension.BlockName == BlockName.ScalingActuator ||
                    fBlockExtension.BlockName == BlockName.ScalingSensor ||
                    fBlockExtension.BlockName == BlockName.ShadowActuatorShared);
        }

        /// <summary>
        /// Runs just before the generated system blocks are unlocked; an exception from a client
        /// stops the rest of the compile.
        /// </summary>
        private void NotifyClientsBeforeCompile(IFCpu fCpu)
        {
            foreach (var client in m_ClientsWhichStandardCompileNotifications)
            {
                client.NotifyBeforeCompile(fCpu);
            }
        }
    }
}
