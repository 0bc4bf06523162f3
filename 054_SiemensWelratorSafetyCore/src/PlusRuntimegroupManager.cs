/*
 * Creates and maintains fail-safe runtime groups for a CPU. It builds the group record, creates or
 * reuses a fail-safe organisation block as the group's main caller, looks up the optional pre- and
 * post-processing blocks and the main safety block, and sets the maximum and warning cycle times.
 * After a normal creation, the shared F_CTRL_1 function block and one instance data block per
 * runtime group are deleted and rebuilt. UpdateControlBlocks does this rebuild only when
 * RebuildNeeded finds a missing, outdated or out-of-range block. Timing defaults come from
 * m_RuntimegroupValues, which GetDefaultOB and ChangeFobSubtype replace with values read from the
 * CPU they handle, so later cycle-time computations use those values.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Core.CommandTarget.Validation;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TypeSystemBlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Plus variant of the runtime group manager; the base class provides CoreLifeCycle,
    /// BlocksFinder, FailsafeLibraryService and the other services used here.
    /// </summary>
    internal class PlusRuntimegroupManager : BaseRuntimegroupManager, IPlusRuntimegroupManager
    {
        /// <summary>
        /// Not readonly: ChangeFobSubtype and GetDefaultOB replace it with a new RuntimegroupValues
        /// for their CPU. CreateRuntimegroup reads it without refreshing, so it uses whatever
        /// values were set last, starting with the injected instance.
        /// </summary>
        private IRuntimegroupValues m_RuntimegroupValues;
        private readonly ILibraryKnowHowPlus m_LibKkowHowPlus;
        private readonly IPlusRuntimeGroupBlockCreator m_BlockGenerationService;
        private readonly IRuntimeGroupManagerSupport m_ManagerSupport;

        public PlusRuntimegroupManager(IRuntimegroupCoreLifeCycle coreLifeCycle, IPlusRuntimeGroupBlockCreator blockCreator, IFailsafeObjectFactory failsafeObjectFactory,
            IBlockService blockService, IDefaultBlocknameService defaultBlocknameService,
            IRuntimegroupBlFactory runtimegroupBlFactory, IFailsafeLibraryService failsafeLibraryService, IFailsafeKnowHowProtection failsafeKnowHowProtection,
            IRuntimegroupValues runtimegroupValues, ILibraryKnowHowPlus libKkowHowPlus, IRuntimeGroupManagerSupport managerSupport, IBlocksFinder blocksFinder)
            : base(coreLifeCycle, blockCreator, failsafeObjectFactory, blockService, defaultBlocknameService, runtimegroupBlFactory, failsafeLibraryService, failsafeKnowHowProtection, blocksFinder)
        {
            m_RuntimegroupValues = runtimegroupValues;
            m_LibKkowHowPlus = libKkowHowPlus;
            // The same creator instance is also handed to the base class.
            m_BlockGenerationService = blockCreator;
            m_ManagerSupport = managerSupport;
        }

        /// <summary>
        /// Block number for the default runtime group's organisation block, read from the values
        /// object that is current at the time of reading.
        /// </summary>
        protected override int DefaultOBBlockNumber => m_RuntimegroupValues.FobNumberDefaultCyclicInterrupt;

        /// <summary>
        /// Replaces the group's organisation block with one of the requested subtype. The new block
        /// keeps the old number and name, but its cycle time, phase shift and priority are reset to
        /// the CPU defaults. Returns the result of rebinding in CoreLifeCycle. Returns false when
        /// the main caller is not a valid organisation block, its subtype already starts with
        /// subtype, its CPU is invalid, or the replacement is not valid.
        /// </summary>
        public override bool ChangeFobSubtype(IFRuntimegroup runtimegroup, string subtype)
        {
            if (runtimegroup == null)
            {
                throw new ArgumentNullException(nameof(runtimegroup));
            }

            if (runtimegroup.MainBlocks.SafetyMainCaller is IFOrganisationBlock fob && fob.IsValid)
            {
                // This is a prefix match, so an existing subtype "OB.CyclicInterrupt" with a
                // requested "OB.Cyclic" counts as unchanged and nothing is replaced.
                if (!fob.Subtype.StartsWith(subtype))
                {
                    var cpu = fob.FCpu;
                    if (cpu != null && cpu.IsValid)
                    {
                        // Number and name are read before Delete so the replacement can be created
                        // under them.
                        var oldBlockNumber = fob.BlockNumber;
                        var oldBlockName = fob.Name;
                        // The instance name is resolved on the runtime group's CPU, while the
                        // block itself is created on the block's CPU.
                        var newVersion = BlocksFinder.GetInstanceName(runtimegroup.FCpu, subtype);

                        // Refreshes the shared values for this CPU, which also changes what later
                        // users of m_RuntimegroupValues read.
                        m_RuntimegroupValues = new RuntimegroupValues(cpu);
                        var cycleTime = m_RuntimegroupValues.FobCycleTimeDefault;
                        var phaseShift = m_RuntimegroupValues.FobPhaseShiftDefault;
                        var priority = m_RuntimegroupValues.FobPriorityDefault;

                        // The old block is deleted first, and the replacement is created
                        // afterwards with the saved number and name.
                        fob.Delete();
                        var replacementFob = CreateFob(cpu, oldBlockNumber, oldBlockName, newVersion, cycleTime, phaseShift, priority);
                        if (replacementFob != null && replacementFob.IsValid)
                        {
                            return CoreLifeCycle.ChangeRuntimegroupCyclicInterrupt(runtimegroup, replacementFob);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Pre- and post-processing block changes are passed straight to CoreLifeCycle.
        /// </summary>
        public override void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase preProcessingBlock)
        {
            CoreLifeCycle.ChangeRuntimegroupPreProcessingBlock(runtimeGroup, preProcessingBlock);
        }

        public override void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase postProcessingBlock)
        {
            CoreLifeCycle.ChangeRuntimegroupPostProcessingBlock(runtimeGroup, postProcessingBlock);
        }

        #region GetOrCreateOB
        /// <summary>
        /// Returns the organisation block for a new runtime group. During upload recreation it
        /// looks up the existing F-block named by ArgumentFobName and reapplies CycleTime,
        /// PhaseShift and Priority to it. Otherwise it creates a new block from the interrupt name,
        /// number, subtype and timing arguments.
        /// </summary>
        private IOfflineBlockBase GetOrCreateOB(IFCpu cpu, NameObjectCollection arguments, bool isRecreation)
        {
            IOfflineBlockBase ob;

            if (isRecreation)
            {
                CommandArgumentValidation.ValidateArguments(arguments.AllKeys, "ArgumentFobName");

                // SingleOrDefault throws when two F-blocks share the name and yields null when
                // none matches.
                var fOB = cpu.FailsafeProgram.GetAllFBlocks().SingleOrDefault(t => (t.BlockName == (string)arguments["ArgumentFobName"]));
                SetupFob((IFOrganisationBlock)fOB, (int)arguments["CycleTime"],
                    (int)arguments["PhaseShift"], (int)arguments["Priority"]);
                ob = fOB;
            }
            else
            {
                // All six keys must be present before the casts below. The values are unboxed
                // directly, so the numeric ones must be stored as boxed ints and the names as
                // strings.
                CommandArgumentValidation.ValidateArguments(arguments.AllKeys, "NameInterrupt", "NumberInterrupt", "OBSubType", "CycleTime", "PhaseShift", "Priority");

                var icName = (string)arguments["NameInterrupt"];
                var icNumber = (int)arguments["NumberInterrupt"];
                var cycleTimeInMilliseconds = (int)arguments["CycleTime"];
                var phaseShift = (int)arguments["PhaseShift"];
                var priority = (int)arguments["Priority"];
                var ObSubType = (string)arguments["OBSubType"];

                // The subtype string is turned into the instance name the block creator expects.
                var InstanceName = BlocksFinder.GetInstanceName(cpu, ObSubType);
                ob = CreateFob(cpu, icNumber, icName, InstanceName, cycleTimeInMilliseconds, phaseShift, priority);
            }

            return ob;
        }
        #endregion

        /// <summary>
        /// Builds a cyclic-interrupt organisation block with the CPU's default block name and the
        /// CPU's default cycle time, phase shift and priority.
        /// </summary>
        protected override IOfflineBlockBase GetDefaultOB(IFCpu cpu, int blocknumber)
        {
            var icName = DefaultBlocknameService.GetDefaultFOBName(cpu.ExtractEncapsulatedCoreObject()).ToString();
            var InstanceName = BlocksFinder.GetInstanceName(cpu, "OB.CyclicInterrupt");
            m_RuntimegroupValues = new RuntimegroupValues(cpu);
            var cycleTimeInMilliseconds = m_RuntimegroupValues.FobCycleTimeDefault;
            var phaseShift = m_RuntimegroupValues.FobPhaseShiftDefault;
            var priority = m_RuntimegroupValues.FobPriorityDefault;
            return CreateFob(cpu, blocknumber, icName, InstanceName, cycleTimeInMilliseconds, phaseShift, priority);
        }

        /// <summary>
        /// Creates a runtime group from command arguments. ControllerTarget, RuntimegroupName and
        /// the timing keys read by GetOrCreateOB are required. Pre/post processors, MaxCycleTime
        /// and WarnCycleTime are optional. The main caller is assigned before the cycle-time
        /// defaults because IsSynchronousCycle inspects it.
        /// </summary>
        public override IFRuntimegroup CreateRuntimegroup(NameObjectCollection arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            // A missing IsRecreationDuringUpload key means a normal creation; a present value must
            // be a boxed bool for the cast further down.
            if (!arguments.TryGetValue("IsRecreationDuringUpload", out object isRecreationDuringUpload))
            {
                isRecreationDuringUpload = false;
            }

            // The as casts yield null for values of another type instead of throwing.
            var coreCpu = arguments["ControllerTarget"] as ICoreObject;
            var runtimegroupName = arguments["RuntimegroupName"] as string;

            var cpu = FailsafeObjectFactory.Create<IFCpu>(coreCpu);
            // The record gets the lowest unused runtime group ID before any block is attached to
            // it.
            var fRuntimegroup = CreateCoreRuntimegroupInfo(cpu, runtimegroupName);

            var Fob = GetOrCreateOB(cpu, arguments, (bool)isRecreationDuringUpload);

            fRuntimegroup.MainBlocks.SafetyMainCaller = Fob;

            // Both name and number must be given. The first block in the program folder matching
            // both is used, and null is stored when none matches or the match is not a code block.
            if (arguments.TryGetValue("NamePreProcessor", out string namePreProcessor) &&
                arguments.TryGetValue("NumberPreProcessor", out int numberPreProcessor))
            {
                fRuntimegroup.MainBlocks.PreProcessor = cpu.ProgamBlockFolder.AllBlocks.Where(blockBase =>
                    blockBase.BlockName == namePreProcessor &&
                    blockBase.BlockNumber == numberPreProcessor).FirstOrDefault() as ICodeBlockBase;
            }

            if (arguments.TryGetValue("NamePostProcessor", out string namePostProcessor) &&
                arguments.TryGetValue("NumberPostProcessor", out int numberPostProcessor))
            {
                fRuntimegroup.MainBlocks.PostProcessor = cpu.ProgamBlockFolder.AllBlocks.Where(blockBase =>
                    blockBase.BlockName == namePostProcessor &&
                    blockBase.BlockNumber == numberPostProcessor).FirstOrDefault() as ICodeBlockBase;
            }

            // Precedence is the explicit argument, then the fixed synchronous-cycle maximum, then
            // a value derived from CycleTime. For example, CycleTime 100 with a factor of 2 and an
            // offset of 10 gives 210.
            if (arguments.TryGetValue("MaxCycleTime", out int maxCycleTime))
            {
                fRuntimegroup.MainBlocks.MaxCycleTime = maxCycleTime;
            }
            else if (IsSynchronousCycle(fRuntimegroup))
            {
                fRuntimegroup.MainBlocks.MaxCycleTime = m_RuntimegroupValues.FobSynchronousCycletimeMax;
            }
            else
            {
                // The factor is applied and truncated to int first, then the offset is added.
                fRuntimegroup.MainBlocks.MaxCycleTime =
                    (int)((int)arguments["CycleTime"] * m_RuntimegroupValues.DefaultMaxCycleTimeFactorForRtg) +
                    m_RuntimegroupValues.HCpuLatchingTimeOffset;
            }

            // The warning time follows the same precedence as the maximum, using the warning
            // factor in the derived case.
            if (arguments.TryGetValue("WarnCycleTime", out int warnCycleTime))
            {
                fRuntimegroup.WarningCycletime = warnCycleTime;
            }
            else if (IsSynchronousCycle(fRuntimegroup))
            {
                fRuntimegroup.WarningCycletime = m_RuntimegroupValues.FobSynchronousCycletimeWarn;
            }
            else
            {
                fRuntimegroup.WarningCycletime =
                    (int)((int)arguments["CycleTime"] * m_RuntimegroupValues.DefaultWarningCycleTimeFactorForRtg) +
                    m_RuntimegroupValues.HCpuLatchingTimeOffset;
            }

            // The main safety block may be another block type than an FB; only an FB gets an
            // instance data block.
            var fSafetyFB = GetMainSafety(cpu, arguments);
            // The as cast stores null if the block is not an IFBlock.
            fRuntimegroup.MainBlocks.MainSafetyBlock = fSafetyFB as IFBlock;

            if (fSafetyFB is IFFunctionBlock)
            {
                var fSafetyFBIDB = GetMainSafetyIDB(cpu, fSafetyFB, arguments);
                fRuntimegroup.MainBlocks.MainSafetyIDB = fSafetyFBIDB;
            }

            // Only a normal creation rebuilds the control blocks, so every group, including the
            // new one, gets an F_CTRL_1 instance; upload recreation leaves them untouched.
            if (!(bool)isRecreationDuringUpload)
            {
                RebuildControlBlocks(cpu.FailsafeProgram);
            }

            return fRuntimegroup;
        }

        /// <summary>
        /// Creates a runtime group with default settings throughout: free FB and DB numbers from
        /// the main-safety ranges, default names, the default cyclic-interrupt block, limits
        /// derived from the default cycle time, and a default main safety FB with its instance DB.
        /// The control blocks are rebuilt at the end.
        /// </summary>
        public override void CreateDefaultRuntimegroup(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Both numbers are looked up before any block is created, searching from each range's
            // lower bound and only inside that range.
            int fbNumber = fCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).FindFree(
                TypeSystemBlockClass.FB,
                fCpu.FProgramSettings.BlockRanges.MainSafetyFB.LowerBound,
                new List<BlockRange>() { fCpu.FProgramSettings.BlockRanges.MainSafetyFB });
            var idbNumber = fCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).FindFree(
                TypeSystemBlockClass.DB,
                fCpu.FProgramSettings.BlockRanges.MainSafetyIdb.LowerBound,
                new List<BlockRange>() { fCpu.FProgramSettings.BlockRanges.MainSafetyIdb });

            var runtimegroupName = DefaultBlocknameService.GetDefaultRuntimegroupName(fCpu.ExtractEncapsulatedCoreObject()).ToString();

            var fRuntimegroup = CreateCoreRuntimegroupInfo(fCpu, runtimegroupName);

            // GetDefaultOB replaces m_RuntimegroupValues with values for fCpu before the limits
            // below are computed.
            var fob = GetDefaultOB(fCpu, DefaultOBBlockNumber);
            fRuntimegroup.MainBlocks.SafetyMainCaller = fob;

            // Here the whole sum is truncated, whereas CreateRuntimegroup truncates only the
            // product. For example, default cycle time 100, factor 2 and offset 10 give 210.
            fRuntimegroup.MainBlocks.MaxCycleTime = (int)(m_RuntimegroupValues.FobCycleTimeDefault * m_RuntimegroupValues.DefaultMaxCycleTimeFactorForRtg + m_RuntimegroupValues.HCpuLatchingTimeOffset);
            fRuntimegroup.WarningCycletime = (int)(m_RuntimegroupValues.FobCycleTimeDefault * m_RuntimegroupValues.DefaultWarningCycleTimeFactorForRtg + m_RuntimegroupValues.HCpuLatchingTimeOffset);

            var fSafetyFB = GetDefaultMainSafety(fCpu, TypeSystemBlockClass.FB, fbNumber);
            fRuntimegroup.MainBlocks.MainSafetyBlock = fSafetyFB;

            var fSafetyFBIDB = GetDefaultMainSafetyIDB(fCpu, fSafetyFB, idbNumber);
            fRuntimegroup.MainBlocks.MainSafetyIDB = fSafetyFBIDB;

            RebuildControlBlocks(fCpu.FailsafeProgram);
        }

        /// <summary>
        /// Creates the core runtime group object in the CPU's runtime-groups folder, wraps it, sets
        /// its free ID and name, and then calls RandomUpdateSystemAckOpAckIdIfOutOfRange on it.
        /// </summary>
        private IFRuntimegroup CreateCoreRuntimegroupInfo(IFCpu cpu, string runtimegroupName)
        {
            var freeRuntimegroupId = GetFreeRuntimegroupID(cpu);

            var folderRuntimegroups = (cpu as IHasAdditionalCoreObjects).GetAdditionalCoreObject(AdditionalCoreObjects.FolderRuntimegroups);
            var coreRtg = RuntimegroupInfo.CreateInstance(cpu.ExtractEncapsulatedCoreObject().Context, folderRuntimegroups);

            var fRuntimegroup = FailsafeObjectFactory.Create<IFRuntimegroup>(coreRtg);
            fRuntimegroup.RuntimegroupID = freeRuntimegroupId;
            fRuntimegroup.Name = runtimegroupName;
            fRuntimegroup.RandomUpdateSystemAckOpAckIdIfOutOfRange();

            return fRuntimegroup;
        }

        /// <summary>
        /// Returns the lowest positive ID that no existing group uses. IDs 1, 2 and 4 give 3, and a
        /// program without groups gives 1.
        /// </summary>
        private int GetFreeRuntimegroupID(IFCpu cpu)
        {
            List<int> rtgIdsInFProgram = new List<int>(2);
            foreach (var fRuntimegroup in cpu.FailsafeProgram.Runtimegroups)
            {
                rtgIdsInFProgram.Add(fRuntimegroup.RuntimegroupID);
            }

            int freeID = 1;
            while (rtgIdsInFProgram.Contains(freeID))
            {
                freeID++;
            }

            return freeID;
        }

        #region CreateFOB
        /// <summary>
        /// The block creator makes the OB with the instance name, number, name and cycle time;
        /// SetupFob then applies timing and priority.
        /// </summary>
        private IFOrganisationBlock CreateFob(IFCpu cpu, int blockNumber, string blockName, string instanceName, int cycletime, int phaseshift,
        int priority)
        {
            var fob = m_BlockGenerationService.CreateFob(cpu, TypeSystemBlockClass.OB, instanceName, blockNumber,
                 ProgrammingLanguage.BRIVOBEX, blockName, cycletime);

            SetupFob(fob, cycletime, phaseshift, priority);

            return fob;
        }

        /// <summary>
        /// Locks the block through the manager support, then writes values only where they differ.
        /// Cycle time and phase shift apply only to cyclic-interrupt blocks and are both written
        /// when either one differs.
        /// </summary>
        private void SetupFob(IFOrganisationBlock fob, int cycletime, int phaseshift, int priority)
        {
            m_ManagerSupport.Lock(fob);
            {
                if (fob is IFCyclicInterruptOrganisationBlock fcyclicIntOb)
                {
                    if (fcyclicIntOb.CycleTime != cycletime || fcyclicIntOb.Phaseshift != phaseshift)
                    {
                        fcyclicIntOb.CycleTime = cycletime;
                        fcyclicIntOb.Phaseshift = phaseshift;
                    }
                }

                if (fob.Priority != priority)
                {
                    fob.Priority = priority;
                }
            }
        }
        #endregion CreateFOB

        /// <summary>
        /// Public entry point that rebuilds only when RebuildNeeded reports a reason, whereas the
        /// creation paths rebuild unconditionally.
        /// </summary>
        public void UpdateControlBlocks(IFProgram fProgram)
        {
            if (RebuildNeeded(fProgram))
            {
                RebuildControlBlocks(fProgram);
            }
        }

        /// <summary>
        /// The checks run in this order: F_CTRL_1 exists, its library version matches the know-how,
        /// every group has an instance, the safety version is compatible, and the FB and all its
        /// instance DBs lie in the reserved ranges. The first failing check returns true.
        /// </summary>
        private bool RebuildNeeded(IFProgram fProgram)
        {
            // Control1 is missing
            if (!fProgram.ControlBlocks.HasControl1Schema)
            {
                return true;
            }

            // Unlike the other checks, a missing library entry throws instead of requesting a
            // rebuild.
            if (!m_LibKkowHowPlus.TryGetLibElementInfo(fProgram.ControlBlocks.Control1Schema, out ILibElementInfo libElementInfo, false))
            {
                throw new InvalidOperationException("No library element found in Knowledgebase for F_CTRL_1");
            }

            var versionInKnowhow = libElementInfo.VersionGuid;
            // The program's version GUID is turned into a string and compared case-insensitively
            // with the know-how version string.
            var versionInProgram = fProgram.ControlBlocks.Control1Schema.GetFBlockExtension<IFLibraryBlock>().VersionGuid;

            // Control1 is present but outdated
            if (!versionInKnowhow.Equals(versionInProgram.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            // check if instances are present
            foreach (var fRuntimegroup in fProgram.Runtimegroups)
            {
                if (!fRuntimegroup.ControlBlocks.HasControl1Instance)
                {
                    return true;
                }
            }

            // check version of schema
            var CTRL1 = fProgram.ControlBlocks.Control1Schema; 
            if (FailsafeLibraryService.CommonServices.IsSafetyVersionValid(CTRL1) != BlockSafetyVersionStatus.Compatible)
            {
                return true;
            }

            // check if F_CTRL_1 is in reserved block range
            if (!fProgram.FCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(fProgram.ControlBlocks.Control1Schema.BlockNumber))
            {
                return true;
            }

            // check if all IDBs are in reserved block range
            foreach (var instanceDataBlock in fProgram.ControlBlocks.Control1Schema.InstanceDataBlocks)
            {
                if (!fProgram.FCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(instanceDataBlock.BlockNumber))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cleanup runs first, so when BuildContro1Idb checks whether a group's stored symbol is
        /// unique, that group's old instance has already been deleted.
        /// </summary>
        private void RebuildControlBlocks(IFProgram fProgram)
        {
            CleanupConrolBlocks(fProgram);
            BuildControlBlocks(fProgram);
        }

        /// <summary>
        /// Stores the new instance's name as the group's symbol so the next rebuild can give its
        /// replacement the same name.
        /// </summary>
        private void RetainRuntimegroupSymbol(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup != null && fRuntimegroup.ControlBlocks.HasControl1Instance)
            {
                var idbName = fRuntimegroup.ControlBlocks.Control1Instance.Name;
                fRuntimegroup.ControlBlocks.Control1IDBSymbol = idbName;
            }
        }

        /// <summary>
        /// Removes the shared schema first and then each group's instance.
        /// </summary>
        private void CleanupConrolBlocks(IFProgram fProgram)
        {
            CleanupControl1(fProgram);
            CleanupRuntimegroupDBs(fProgram);
        }

        private void CleanupControl1(IFProgram fProgram)
        {
            if (fProgram != null && fProgram.ControlBlocks.HasControl1Schema)
            {
                fProgram.ControlBlocks.Control1Schema.Delete();
            }
        }

        private void CleanupRuntimegroupDB(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup != null && fRuntimegroup.ControlBlocks.HasControl1Instance)
            {
                fRuntimegroup.ControlBlocks.Control1Instance.Delete();
            }
        }

        private void CleanupRuntimegroupDBs(IFProgram fProgram)
        {
            if (fProgram != null)
            {
                foreach (var fRuntimegroup in fProgram.Runtimegroups)
                {
                    CleanupRuntimegroupDB(fRuntimegroup);
                }
            }
        }

        /// <summary>
        /// The single schema is created and bound first because each group's instance is created
        /// from the program's bound schema.
        /// </summary>
        private void BuildControlBlocks(IFProgram fProgram)
        {
            // Missing 'F_CTRL_1' needs to be recreated
            // recreate F_CTRL_1 for all IDBs
            var control1Schema = BuildControl1(fProgram);
            BindControl1(fProgram, control1Schema);

            foreach (var fRuntimegroup in fProgram.Runtimegroups)
            {
                var control1IDB = BuildContro1Idb(fRuntimegroup);
                BindControl1Idb(fRuntimegroup, control1IDB);
                RetainRuntimegroupSymbol(fRuntimegroup);
            }
        }

        /// <summary>
        /// Takes a system-block FB number and gets F_CTRL_1 from the library service. Throws
        /// FailsafeUserException when no number is free, and yields null if the returned block is
        /// not an FB.
        /// </summary>
        private IFFunctionBlock BuildControl1(IFProgram fProgram)
        {
            var wasFound = fProgram.GetBlockNumbersFinder(BlockService).TryFindSystemBlock(TypeSystemBlockClass.FB, out int fbControl1BlockNumber);
            if (!wasFound)
            {
                throw new FailsafeUserException("RuntimeGroup", FeedbackMessage.NoFreeBlocknumbers, "F_CTRL_1");
            }

            var systemBlockInformation = SystemBlockInformation.CreateCtrl1SystemBlockInformation(fProgram.FCpu, fbControl1BlockNumber);
            return FailsafeLibraryService.SystemBlocks.GetSystemBlock(systemBlockInformation) as IFFunctionBlock;
        }

        /// <summary>
        /// Reuses the stored symbol when it is set and still unique among DBs; otherwise a fresh
        /// name is generated.
        /// </summary>
        private IFInstanceDataBlock BuildContro1Idb(IFRuntimegroup fRuntimegroup)
        {
            string idbName = null;
            if (HasControl1Symbol(fRuntimegroup) && IsControl1SymbolUnique(fRuntimegroup))
            {
                //keep the old name the runtimegroup had as a symbol
                idbName = fRuntimegroup.ControlBlocks.Control1IDBSymbol;
            }
            else
            {
                //in case of copying rtg we need to build a new name
                idbName = BuildControl1IdbName(fRuntimegroup);
            }
            var fControl1FB = fRuntimegroup.FCpu.FailsafeProgram.ControlBlocks.Control1Schema;
            return m_BlockGenerationService.CreateRtgSysinfo(fControl1FB, idbName);
        }

        /// <summary>
        /// Tries RTG&lt;id&gt;SysInfo, then adds the suffixes _1, _2 and so on. For ID 2 with
        /// RTG2SysInfo taken, the result is RTG2SysInfo_1. Returns null when all 65536 candidates
        /// are taken.
        /// </summary>
        private string BuildControl1IdbName(IFRuntimegroup fRuntimegroup)
        {
            //keep the old naming convention to support symbols outside of failsafe
            int rtgId = fRuntimegroup.RuntimegroupID;
            string baseName = string.Format(CultureInfo.InvariantCulture, "RTG{0}SysInfo", rtgId);
            for (int i = 0; i < 65536; i++)
            {
                string newName = null;
                if (i > 0)
                {
                    newName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", baseName, i);
                }
                else
                {
                    newName = baseName;
                }

                if (BlocksFinder.IsBlockNameUnique(fRuntimegroup.FCpu, newName, TypeSystemBlockClass.DB, TRefBehaviour.UnifySymbolNames))
                {
                    return newName;
                }
            }
            return null;
        }

        private void BindControl1(IFProgram fProgram, IFFunctionBlock fFunctionBlock)
        {
            fProgram.ControlBlocks.Control1Schema = fFunctionBlock;
        }

        private void BindControl1Idb(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock control1Idb)
        {
            fRuntimegroup.ControlBlocks.Control1Instance = control1Idb;
        }

        /// <summary>
        /// Returns false for a null group or an empty symbol.
        /// </summary>
        private bool HasControl1Symbol(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup != null && !string.IsNullOrEmpty(fRuntimegroup.ControlBlocks.Control1IDBSymbol))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for a null group; otherwise checks the symbol against DB names with symbol
        /// names unified.
        /// </summary>
        private bool IsControl1SymbolUnique(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup != null)
            {
                string symbolName = fRuntimegroup.ControlBlocks.Control1IDBSymbol;
                return BlocksFinder.IsBlockNameUnique(fRuntimegroup.FCpu, symbolName, TypeSystemBlockClass.DB, TRefBehaviour.UnifySymbolNames);
            }
            return false;
        }

        /// <summary>
        /// True when the main caller is a synchronous interrupt organisation block, which selects
        /// the fixed synchronous cycle-time limits in CreateRuntimegroup.
        /// </summary>
        private bool IsSynchronousCycle(IFRuntimegroup createdRuntimegroup) => createdRuntimegroup.MainBlocks.SafetyMainCaller is IFSynchronousInterruptOrganisationBlock;
    }
}
