/*
 * Migrates the fail-safe program of a source CPU to a target CPU in phases: each public entry
 * point calls a virtual hook that derived classes override, and InitPlcMigration first logs an
 * error for each source F-block whose plain code is user know-how protected. The protected helpers
 * work on a source and a target CPU: they recreate runtime groups by building argument sets for
 * the S7FP.CreateRuntimegroup command, recreate protected instance DBs, clear the fail-safe intent
 * of former main callers and log warnings. Source blocks are matched to target blocks through the
 * migration services' block mapping, and a failed lookup leads to a warning or a skipped item.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Hwcn.Safety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;
using System.Collections.Generic;
using System.Linq;
using FailsafePlcMigrationFeedback = Siemens.Welrator.Safety.Core.PlcMigration.FailsafePlcMigrationFeedback;
using NotificationType = Siemens.Automation.CommonServices.FeedbackService.NotificationType;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
    internal abstract class ConcretePlcMigrationBase<TSourceCpu> : IConcretePlcMigration where TSourceCpu : ICpuBase
    {
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IFailsafePlcMigrationServices m_MigrationServices;
        private readonly IBlockService m_BlockService;
        private readonly IBlockGenerationService m_BlockGenerationService;
        private readonly IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;
        private readonly IHwcnInfo m_HwcnInfo;
        /// <summary>
        /// Read through the migration services on every access, so logging and progress always use
        /// the services' current instances.
        /// </summary>
        private VelvoTroMigrationLogging LoggingService => m_MigrationServices.FeedbackServices.LoggingService;
        private VelvoTroMigrationProgressService ProgressService => m_MigrationServices.FeedbackServices.ProgressService;
        /// <summary>
        /// Filled only by InitMainSafetyCallerList and read by IsOldSafetyMainCallerOnTarget, so it
        /// stays null until ResetTargetFailsafeIntents has run.
        /// </summary>
        private List<IOfflineBlockBase> SourceMainSafetyCallers { get; set; }

        protected ConcretePlcMigrationBase(ICommandProcessor commandProcessor, IFailsafePlcMigrationServices migrationServices,
            IBlockService blockService, IBlockGenerationService blockGenerationService, IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
            TSourceCpu sourceCpu, IHwcnInfo hwcnInfo)
        {
            m_CommandProcessor = commandProcessor;
            m_MigrationServices = migrationServices;
            m_BlockService = blockService;
            m_BlockGenerationService = blockGenerationService;
            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory;
            m_HwcnInfo = hwcnInfo;
            SourceCpu = sourceCpu;
        }
        
        protected TSourceCpu SourceCpu { get; }
        
        /// <summary>
        /// The source check runs before the derived hook and only logs errors, so initialisation
        /// goes on even when protected F-blocks are found.
        /// </summary>
        public void InitPlcMigration()
        {
            CheckForSourceKhpBlocks();
            OnInitPlcMigration();
        }

        public void RunAfterCopyBlocksMigration()
        {
            OnRunAfterCopyBlocksMigration();
        }

        public void RunFinalization()
        {
            OnRunFinalization();
        }

        public void Close()
        {
            OnClose();
        }

        /// <summary>
        /// The four hooks do nothing by default, so a derived class overrides only the phases it
        /// needs.
        /// </summary>
        protected virtual void OnInitPlcMigration()
        {
        }

        protected virtual void OnRunAfterCopyBlocksMigration()
        {
        }

        protected virtual void OnRunFinalization()
        {
        }
        
        protected virtual void OnClose()
        {
        }

        protected void ClearBlocksOfCpu(IFCpu fCpu)
        {
            // ToList takes a snapshot first, so the loop walks a fixed set of blocks while each
            // Delete removes one from the folder tree.
            foreach (IOfflineBlockBase block in fCpu.ProgamBlockFolder.BlocksDeep.ToList())
            {
                block.Delete();
            }
        }

        protected void ResetTargetFailsafeIntents(IFCpu sourceFCpu, IFCpu targetFCpu)
        {
            // The caller list must be rebuilt from the source before the filter runs, because
            // IsOldSafetyMainCallerOnTarget reads it. Target blocks are matched by
            // BlockAbsoluteName, so a copied caller loses its fail-safe intent even though it is a
            // different object from the source block.
            InitMainSafetyCallerList(sourceFCpu);
            foreach (IOfflineBlockBase block in targetFCpu.GetAllBlocks()
                         .Where(IsOldSafetyMainCallerOnTarget))
            {
                block.HasFailsafeIntent = false;
            }
        }

        protected void ConvertBlockAccessMode(IFCpu fCpu)
        {
            foreach (var fBlock in fCpu.FailsafeProgram.GetAllFBlocks())
            {
                // A block that refuses the switch with InvalidOperationException only has its
                // message written to the console, and the loop goes on with the next F-block.
                try
                {
                    fBlock.OnlySymbolicAccess = true;
                }
                catch (System.InvalidOperationException e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }
        }

        protected void DeleteRuntimegroups(IFCpu fCpu)
        {
            foreach (IFRuntimegroup runtimegroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                runtimegroup.Delete();
            }
        }

        protected void MigrateRuntimegroups(IFCpu sourceFCpu, IFCpu targetFCpu)
        {
            // One set of target runtime group values is built per call and shared by every
            // migrated group, so all groups get the same defaults and limits.
            IRuntimegroupValues targetRuntimegroupValues = new RuntimegroupValues(targetFCpu);
            foreach (IFRuntimegroup sourceRuntimegroup in sourceFCpu.FailsafeProgram.Runtimegroups)
            {
                MigrateRuntimegroup(sourceRuntimegroup, targetFCpu, targetRuntimegroupValues);
            }
        }
        
        protected void RecreateKnowHowProtectedIdbs(IFCpu sourceFCpu, IFCpu targetFCpu)
        {
            // Only source F-blocks of class FB are taken, unwrapped to core objects so they can be
            // looked up in the block mapping.
            ICoreObject[] sourceFailsafeblocks = sourceFCpu
                .FailsafeProgram
                .GetAllFBlocks()
                .Where(block => block.BlockType == BlockClass.FB)
                .Select(t => t.ExtractEncapsulatedCoreObject())
                .ToArray();

            foreach (ICoreObject sourceFailsafeBlock in sourceFailsafeblocks)
            {
                // An FB with no mapped target block is skipped, so its instance DBs are not
                // recreated.
                if (m_MigrationServices.BlockMapping.TryGetDestinationBlock(sourceFailsafeBlock, out IBlock targetBlock))
                {
                    // Only instance DBs with ProtectionMode.KnowHow or KnowHowReadOnly are
                    // recreated; instance DBs with any other protection mode are left out.
                    IFInstanceDataBlock[] clonableKhpIdbs = GetIdbsOf(sourceFailsafeBlock)
                                                            .Where(idb => idb.ProtectionMode == ProtectionMode.KnowHow
                                                                          || idb.ProtectionMode ==
                                                                          ProtectionMode.KnowHowReadOnly)
                                                            .ToArray();

                    foreach (IFInstanceDataBlock clonableKhpIdb in clonableKhpIdbs)
                    {
                        this.CreateIdb(targetFCpu, clonableKhpIdb, targetBlock);
                    }
                }
            }
        }

        protected void LogWarningMessageForOldMainCall(IFCpu sourceFCpu, IFCpu targetFCpu)
        {
            foreach (IFRuntimegroup sourceRuntimegroup in sourceFCpu.FailsafeProgram.Runtimegroups)
            {
                if (sourceRuntimegroup.MainBlocks.HasSafetyMainCaller)
                {
                    // The Boolean results are ignored: an unmapped block leaves its out variable
                    // null, and "n/a" then stands in its place in the text. Both variables hold
                    // mapped target blocks despite their names.
                    m_MigrationServices.BlockMapping.TryGetDestinationBlock(
                        sourceRuntimegroup.MainBlocks.MainSafetyBlock.ExtractEncapsulatedCoreObject(),
                        out IBlock sourceMainBlock);
                    m_MigrationServices.BlockMapping.TryGetDestinationBlock(
                        sourceRuntimegroup.MainBlocks.SafetyMainCaller.ExtractEncapsulatedCoreObject(),
                        out IBlock sourceMainCaller);

                    // Source and target groups are paired by RuntimegroupID; if no target group
                    // has the same ID, no warning is written.
                    IFRuntimegroup targetRtg =
                        targetFCpu.FailsafeProgram.Runtimegroups.FirstOrDefault(t =>
                            t.RuntimegroupID == sourceRuntimegroup.RuntimegroupID);

                    if (targetRtg != null)
                    {
                        MultilingualText warningText = FailsafePlcMigrationFeedback.CreateText("Warn_DeleteCallFromOldOb",
                                sourceMainBlock?.Name ?? "n/a", sourceMainCaller?.Name ?? "n/a", targetRtg.Name);
                        // The warning is attached to the mapped caller block when there is one,
                        // otherwise it is logged without a block.
                        if (sourceMainCaller != null)
                        {
                            Log(warningText, NotificationType.WarningMessage, sourceMainCaller);
                        }
                        else
                        {
                            Log(warningText, NotificationType.WarningMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the path of the source instance DB's folder from the root down by inserting each
        /// parent name at the front, then drops the root name so the path is relative. For example,
        /// root/Safety/Sub becomes Safety, Sub, which GetTargetFolder resolves under the target
        /// CPU's program block folder.
        /// </summary>
        private IFolder GetTargetFolderOfIdb(IFCpu targetFCpu, IFInstanceDataBlock idb)
        {
            IFolder folder = idb.Folder;

            List<string> namesReversed = new List<string>();
            namesReversed.Add(folder.Name);

            while (folder.HasParentFolder)
            {
                folder = folder.ParentFolder;
                namesReversed.Insert(0, folder.Name);
            }

            if (namesReversed.Count > 0)
            {
                namesReversed.RemoveAt(0);
            }

            return GetTargetFolder(targetFCpu, namesReversed);
        }

        private IFolder GetTargetFolder(IFCpu targetFCpu, IEnumerable<string> sourceFolderNames)
        {
            IFolder targetFolder = targetFCpu.ProgamBlockFolder;
            // Each name is looked up under the previous match, starting at the target root.
            // If any name is not found the root is used, so the instance DB still gets a folder.
            IFolder currentFolder = targetFolder;
            foreach (string folderName in sourceFolderNames)
            {
                currentFolder = GetSubFolder(currentFolder, folderName);
                if (currentFolder == null)
                {
                    return targetFolder;
                }
            }
            return currentFolder;
        }

        private IFolder GetSubFolder(IFolder parentFolder, string subfolderName)
        {
            // Folder names are compared ordinally and ignoring case, and the first match wins, so
            // "safety" finds a target folder named "Safety".
            return parentFolder.Folders.FirstOrDefault(t =>
                t.Name.Equals(subfolderName, System.StringComparison.OrdinalIgnoreCase));
        }

        private void InitMainSafetyCallerList(IFCpu sourceFCpu)
        {
            SourceMainSafetyCallers = new List<IOfflineBlockBase>();
            foreach (IFRuntimegroup sourceRuntimegroup in sourceFCpu.FailsafeProgram.Runtimegroups)
            {
                if (sourceRuntimegroup.MainBlocks.HasSafetyMainCaller)
                {
                    // Only groups with a safety main caller add an entry, so the list can be empty
                    // and then no target block matches.
                    SourceMainSafetyCallers.Add(sourceRuntimegroup.MainBlocks.SafetyMainCaller);
                }
            }
        }

        private bool IsOldSafetyMainCallerOnTarget(IOfflineBlockBase block)
        {
            return SourceMainSafetyCallers.Any(mainCaller => mainCaller.BlockAbsoluteName == block.BlockAbsoluteName);
        }

        private void Log(MultilingualText message, NotificationType notificationType, IBlock block)
        {
            // The block's core object is passed so that the log entry refers to that block.
            LoggingService.Log(block.CoreObject, -1, -1, notificationType, message, -1, OnlineHelpFiles.PlcMigrationNormal);
        }

        private void Log(MultilingualText message, NotificationType notificationType)
        {
            // The parent is cast to PlcMigrationLogParent so that the null argument selects this
            // Log overload and the entry has no block.
            LoggingService.Log((PlcMigrationLogParent)null, notificationType, message, -1, OnlineHelpFiles.PlcMigrationNormal);
        }

        private void MigrateRuntimegroup(IFRuntimegroup sourceRuntimegroup, IFCpu targetFCpu, IRuntimegroupValues targetRuntimegroupValues)
        {
            ICoreObject targetCpu = targetFCpu.ExtractEncapsulatedCoreObject();
            IBlock targetIbBlockIdb = null;
            // A group without a main safety block, or whose main safety block has no mapped
            // target, is not created and only gets the Warn_AlgCantBeMigrated warning.
            if (sourceRuntimegroup.MainBlocks.HasMainSafetyBlock)
            {
                ICoreObject sourceMainSafetyBlockCo = sourceRuntimegroup.MainBlocks.MainSafetyBlock.ExtractEncapsulatedCoreObject();
                if (!m_MigrationServices.BlockMapping.TryGetDestinationBlock(sourceMainSafetyBlockCo, out IBlock targetIbBlockFBlockMainsafety))
                {
                    Log(FailsafePlcMigrationFeedback.CreateText("Warn_AlgCantBeMigrated", sourceRuntimegroup.Name), NotificationType.WarningMessage);
                    return;
                }

                NameObjectCollection commandArguments = new NameObjectCollection
                {
                    { "ControllerTarget", targetCpu },
                    { "RuntimegroupName", sourceRuntimegroup.Name },
                    { "RequiresInputValidation", false}

                };

                // The FOB and cycle-time arguments are added before the main safety block and the
                // instance DB arguments, all into the same collection.
                AddFobArguments(sourceRuntimegroup, targetRuntimegroupValues, commandArguments, targetFCpu);
                commandArguments.Add("IBlockMainSafety", targetIbBlockFBlockMainsafety);

                if (sourceRuntimegroup.MainBlocks.HasMainSafetyIDB)
                {
                    ICoreObject sourceMainSafetyIDB = sourceRuntimegroup.MainBlocks.MainSafetyIDB.ExtractEncapsulatedCoreObject();
                    // The IDB is looked for in order: first through the block mapping, then by the
                    // source IDB's name among the target CPU's DBs, and if both fail the command
                    // gets a new name and number instead of an existing block.
                    if (!m_MigrationServices.BlockMapping.TryGetDestinationBlock(sourceMainSafetyIDB, out targetIbBlockIdb))
                    {
                        ICoreObject idb = m_BlockService.FindBlockByName(targetCpu, BlockClass.DB, sourceRuntimegroup.MainBlocks.MainSafetyIDB.BlockName);
                        if (idb != null)
                        {
                            targetIbBlockIdb = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(idb) as IBlock;
                        }
                    }
                }

                if (targetIbBlockIdb != null)
                {
                    commandArguments.Add("IBlockIDB", targetIbBlockIdb);
                }
                else
                {
                    commandArguments.Add("NameIDB", this.GetTargetMainIdbDefaultName(sourceRuntimegroup));
                    // The number comes from the target fail-safe program's block number finder for
                    // class DB, with 1 passed as the second argument.
                    commandArguments.Add("NumberIDB", targetFCpu.FailsafeProgram.GetBlockNumbersFinder(m_BlockService).GetNextFreeBlockNumber(BlockClass.DB, 1));
                }

                ExecuteCreateCommand(commandArguments);
            }
            else
            {
                Log(FailsafePlcMigrationFeedback.CreateText("Warn_AlgCantBeMigrated", sourceRuntimegroup.Name), NotificationType.WarningMessage);
            }
        }

        private void AddFobArguments(IFRuntimegroup sourceRuntimegroup, IRuntimegroupValues targetRuntimegroupValues, NameObjectCollection arguments, IFCpu targetCpu)
        {
            // Defaults to a program-cycle OB with the default cycle time; a group whose caller is
            // OB 1 or is not an OB keeps these defaults and gets priority 1.
            int cycleTime = targetRuntimegroupValues.FobCycleTimeDefault;
            string obSubType = "OB.ProgramCycle";

            if (sourceRuntimegroup.MainBlocks.HasSafetyMainCaller)
            {
                IOfflineBlockBase mainSafetyCaller = sourceRuntimegroup.MainBlocks.SafetyMainCaller;

                // A caller that is an OB other than OB 1 turns the FOB into a cyclic interrupt.
                // Its cycle time comes from the source CPU's interval for that OB number, and
                // MaxCycleTime and WarnCycleTime both get the source maximum multiplied by 1000.
                if (mainSafetyCaller.BlockType == BlockClass.OB && mainSafetyCaller.BlockNumber != 1)
                {
                    cycleTime = this.GetCycleTimeForClassicObNumber(mainSafetyCaller.BlockNumber, targetRuntimegroupValues);

                    int maxCycleTime = sourceRuntimegroup.MainBlocks.MaxCycleTime * 1000;
                    // Going over the target limit only logs a warning; the value is still passed
                    // on unchanged.
                    if (maxCycleTime > targetRuntimegroupValues.RtgCycletimeMax)
                    {
                        Log(FailsafePlcMigrationFeedback.CreateText("Warn_MaxCycleTimeExceeded",
                            sourceRuntimegroup.Name,
                            targetRuntimegroupValues.RtgCycletimeMax.ToString(),
                            targetCpu.Name),
                            NotificationType.WarningMessage);
                    }

                    obSubType = "OB.CyclicInterrupt";
                    arguments.Add("MaxCycleTime", maxCycleTime);
                    arguments.Add("WarnCycleTime", maxCycleTime);
                }
            }
            else
            {
                // A group without any safety main caller also becomes a cyclic interrupt, with the
                // default cycle time and no MaxCycleTime or WarnCycleTime arguments.
                obSubType = "OB.CyclicInterrupt";
            }

            int priority = obSubType == "OB.CyclicInterrupt" ? targetRuntimegroupValues.FobPriorityDefault : 1;
            arguments.Add("PhaseShift", targetRuntimegroupValues.FobPhaseShiftDefault);
            // The name and number are derived from the runtime group ID: for ID 1 the OB is named
            // FOB_1 and gets number 123.
            arguments.Add("NameInterrupt", string.Format("FOB_{0}", sourceRuntimegroup.RuntimegroupID));
            arguments.Add("NumberInterrupt", 122 + sourceRuntimegroup.RuntimegroupID);
            arguments.Add("CycleTime", cycleTime);
            arguments.Add("OBSubType", obSubType);
            arguments.Add("Priority", priority);
        }

        private int GetCycleTimeForClassicObNumber(int obNumber, IRuntimegroupValues targetRuntimegroupValues)
        {
            SuccessCode status = SuccessCode.Error;
            // Reads the source CPU's "ExecutionIntervalOB3x" attribute; status starts as Error, so
            // the default is used unless the call reports Success.
            object executionIntervalOb3XRawValue = m_HwcnInfo.GetCpuAttribute("ExecutionIntervalOB3x", SourceCpu.ExtractEncapsulatedCoreObject(), ref status, 0);
            if (status == SuccessCode.Success)
            {
                // The value is used only if it is a Dictionary<int, uint> with an entry for this
                // OB number; the entry is multiplied by 1000, so an entry of 100 gives 100000.
                if (executionIntervalOb3XRawValue is Dictionary<int, uint> map && map.ContainsKey(obNumber))
                {
                    return (int)map[obNumber] * 1000;
                }
            }

            return targetRuntimegroupValues.FobCycleTimeDefault;
        }

        private string GetTargetMainIdbDefaultName(IFRuntimegroup sourceRuntimegroup)
        {
            // Builds the default name from the main safety block's name, so a main block named
            // Main_Safety gets an instance DB named Main_Safety_DB.
            return sourceRuntimegroup.MainBlocks.MainSafetyBlock.Name + "_DB";
        }

        private void ExecuteCreateCommand(NameObjectCollection arguments)
        {
            // The command runs inside a new cascaded progress scope with a single phase sized 100,
            // and both are disposed once Execute returns.
            using (ICascadedProgressConsumer progressService = ProgressService.NewCascadeProgress())
            using (progressService.StartNewPhase(100, null, null))
            {
                var createCommand = m_CommandProcessor.CreateCommand("S7FP.CreateRuntimegroup");
                createCommand.Arguments = arguments;
                m_CommandProcessor.Execute(createCommand);
            }
        }
        
        private void CreateIdb(IFCpu targetFCpu, IFInstanceDataBlock systemKhpUserDb, IBlock targetFb)
        {
            // The mapped target FB is wrapped as an IFFunctionBlock so the new instance DB is
            // bound to the target code block, not the source one.
            var targetCodeBlock= m_FailsafeCoreObjectFactory
                .Create<IFFunctionBlock>(targetFb.CoreObject);
            IFolder folder = this.GetTargetFolderOfIdb(targetFCpu, systemKhpUserDb);

            // Name and block number are copied from the source instance DB, and the folder copies
            // its source path where the target has the same folders.
            DbCreationInformation creationInformation = new DbCreationInformation
            {
                CodeBlock = targetCodeBlock,
                BlockName = systemKhpUserDb.Name,
                Folder = folder,
                BlockNumber = systemKhpUserDb.BlockNumber
            };

            m_BlockGenerationService.CreateIdb(creationInformation);
        }

        private IEnumerable<IFInstanceDataBlock> GetIdbsOf(ICoreObject block)
        {
            IEnumerable<IFInstanceDataBlock> idbs = Enumerable.Empty<IFInstanceDataBlock>();
            IFFunctionBlock fb;
            // A block that cannot be created as an IFFunctionBlock yields an empty sequence, so
            // callers need no null check.
            if (m_FailsafeCoreObjectFactory.TryCreate<IFFunctionBlock>(block, out fb))
            {
                idbs = fb.InstanceDataBlocks;
            }
            return idbs;
        }

        private void CheckForSourceKhpBlocks()
        {
            var sourceFCpu = SourceCpu;
            // Only F-blocks among all source blocks are checked, through their FBlockExtension
            // flag.
            var ownKhpFBlocks = sourceFCpu
                .GetAllBlocks()
                .OfType<IFBlock>()
                .Where(t => t.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected);

            foreach (var fBlock in ownKhpFBlocks)
            {
                // Each protected block gets its own error entry, attached to that block.
                Log(FailsafePlcMigrationFeedback.CreateText("Err_RemoveKhpFromFailsafeBlock", fBlock.Name),
                    NotificationType.ErrorMessage, fBlock.ExtractEncapsulatedBlock<IBlock>());
            }
        }
    }
}
