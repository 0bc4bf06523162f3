/*
 * Prepares a failsafe CPU's program for use by the failsafe engine through InitializeFProgram,
 * which runs its steps in a fixed order. It calculates default block ranges, builds an FProgram
 * from the CPU's program-blocks folder, initializes migration and compilation info, and stores the
 * program signature. It then copies GlobDB values into the program settings, records the last
 * generation time and flags system-library blocks of migrated programs. Finally it recompiles
 * qualifying instance DBs. Every collaborator is obtained through Resolve, so the registrations
 * made in OnPostAttach must be in place before InitializeFProgram is called.
 */
namespace Siemens.Welrator.Safety.Compiler.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using Automation.ObjectFrame.Extensions;
    using Core.Migration;
    using Interface;
    using Interface.Commands;
    using Interface.Common;
    using Interface.Compiler.Classic;
    using Interface.FOM;
    using Jobs;
    using IFCpu = global::Siemens.Welrator.Safety.Interface.FOM.IFCpu;
    using IFDataBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFDataBlock;
    using IFailsafeBlockManager = global::Siemens.Welrator.Safety.Interface.Compiler.Classic.IFailsafeBlockManager;
    using IFailsafeData = global::Siemens.Welrator.Safety.Interface.IFailsafeData;
    using IFailsafeEngineHelper = global::Siemens.Welrator.Safety.Core.Migration.IFailsafeEngineHelper;
    using IUnspecificCpu = global::Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu;
    
    /// <summary>
    /// This class implements the standard interface {@link IFailsafeEngineHelper} for usage by the failsafe engine.
    /// </summary>
    public class FailsafeEngineHelper : AbstractDlc, IFailsafeEngineHelper
    {
        /// <summary>
        /// Implements {@link IFailsafeEngineHelper#initializeFProgram}
        /// </summary>
        void IFailsafeEngineHelper.InitializeFProgram(IFCpu cpu)
        {
            // Apply random and fixed base number for F-Blocks and F-DBs (necessary to apply default base number and default number range)
            SetDefaultBlockRanges(cpu);

            // This folder is the input for the factory; the cast to the concrete FProgram throws
            // an InvalidCastException if the registered factory returns another IFailsafeProgram
            // type.
            IFolder progBlocksFolder = FailsafeBlockManager.GetFolderForProgramBlocks(cpu);
            Compiler.Classic.FProgram fProgram = (Compiler.Classic.FProgram)Resolve<Compiler.Classic.IClassicCompileFactory>().CreateFailsafeProgram(progBlocksFolder);
            // Called before CreateCompilationInfo and before any GlobDB value is read below.
            fProgram.InitMigration();

            //Now initialize the necessary structures (e.g. GlobDB, FUnits) to be able to show the generated code in an editor.
            fProgram.CreateCompilationInfo();

            // Set overall signature
            ((IFailsafeDataInternal)this.FailsafeData).SetOverallSignature(cpu, fProgram.GlobDB.FProgSignature);

            // A null info core skips the settings, time and binary-flag steps, but the instance DB
            // compile at the end still runs.
            Automation.ObjectFrame.ICoreObject failsafeInfoCore = this.GetFailsafeInfoCore(cpu);
            if (failsafeInfoCore != null)
            {
                this.UpdateFailsafeProgramSettings(failsafeInfoCore, fProgram);
                // Both nested steps read cpu.FailsafeProgram, so they run only with a CPU present.
                if (cpu != null)
                {
                    // Set last generated time
                    if (cpu.FailsafeProgram.HasCompilationInfo)
                    {
                        // When the program has no compilation info, TimeLastGen is not touched and
                        // keeps its previous value.
                        this.SetCompilationInfoTimeLastGen(cpu, fProgram);
                    }

                    // Both conditions must hold: the program came from migration and the CPU model
                    // has a migration core.
                    if (cpu.FailsafeProgram.ComesFromMigration && cpu.CpuModel.FailsafeMigrationCore != null)
                    {
                        this.SetFailsafeInLoadableBinary(cpu, fProgram);
                    }
                }
            }

            // All S7-COM instance DBs must be compiled, because otherwise the f-peripherals are not accessible to symbolic access
            IEnumerable<IFDataBlock> allFDataBlocks = Resolve<IFailsafeBasicBlockLogic>().GetAllFDataBlocks(this.CoreContext);
            // The data blocks come from the whole core context, not only from the given cpu.
            CompileS7ComIdbsWhenOutOfDate(allFDataBlocks);
        }

        /// <summary>
        /// Stores GlobDB.LastGenTime as UTC ticks so the value does not depend on the local time
        /// zone; for example 10:00 local at UTC+2 is stored as the ticks of 08:00.
        /// </summary>
        private void SetCompilationInfoTimeLastGen(IFCpu cpu, Compiler.Classic.FProgram fProgram)
        {
            IFailsafeCompilation failsafeCompilation = cpu.FailsafeProgram.CompilationInfo;
            var utc = fProgram.GlobDB.LastGenTime.ToUniversalTime();
            failsafeCompilation.TimeLastGen = utc.Ticks;
        }

        /// <summary>
        /// Only blocks that have block info with FAttribut set are considered, and each is matched
        /// by HeaderName against the FProgram's block list.
        /// </summary>
        private void SetFailsafeInLoadableBinary(IFCpu cpu, Compiler.Classic.FProgram fProgram)
        {
            var offlineBlockList = fProgram.GetBlockList();
            IEnumerable<IFailsafeBlockInfo> fBlockInfos = cpu.GetAllBlocks().Where(t => t.HasBlockInfo && t.BlockInfo.FAttribut).Select(t => t.BlockInfo);
            foreach (var fBlockInfo in fBlockInfos)
            {
                IOfflineBlockBase offlineBlock;
                // Blocks missing from the list, or not originating from the system library, are
                // left unchanged.
                if (offlineBlockList.TryGetValue(fBlockInfo.HeaderName, out offlineBlock)
                    && offlineBlock.OriginateFromSystemLibrary)
                {
                    // A new block helper is created for each matching block.
                    Resolve<Compiler.Classic.IClassicCompileFactory>().CreateClassicBlockHelper()
                        .SetFailsafeInLoadableBinary(offlineBlock, true);
                }
            }
        }

        /// <summary>
        /// Private default c'tor.
        /// </summary>
        private FailsafeEngineHelper()
        {
            // nothing to do
        }

        /// <summary>
        /// Own registrations are done here.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Services are mapped to named Dlcs instances; the private properties below resolve
            // them again on every access.
            Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            Register<Automation.ObjectFrame.ICoreContext>(Dlcs.CoreContext);
            Register<Interface.IFailsafeData>(Dlcs.Failsafe);
            Register<IDefaultBlockRanges>(Dlcs.DefaultBlockRangesService);
            Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
            // Unlike the lines above, this maps the factory interface to a concrete type instead
            // of a named instance.
            Register<Compiler.Classic.IClassicCompileFactory, Compiler.Classic.ClassicCompileFactory>();
        }

        /// <summary>
        /// Delegates the range calculation to the registered service; it must run before the
        /// program is created from the folder.
        /// </summary>
        private void SetDefaultBlockRanges(IFCpu cpu)
        {
            IDefaultBlockRanges defaultBlockRanges = Resolve<IDefaultBlockRanges>();
            defaultBlockRanges.Calculate(cpu);
        }

        //------------------ Properties------------------------
        private IFailsafeBlockManager FailsafeBlockManager => Resolve<IFailsafeBlockManager>();

        private Automation.ObjectFrame.ICoreObject GetFailsafeInfoCore(IUnspecificCpu cpu)
        {
            return cpu.CpuModel.FailsafeInfoCore;
        }

        private Automation.ObjectFrame.ICoreContext CoreContext => Resolve<Automation.ObjectFrame.ICoreContext>();

        private IFailsafeData FailsafeData => this.Resolve<IFailsafeData>();

        /// <summary>
        /// Compiles an instance DB only when its function block passes the author and state check,
        /// then restores all four timestamps saved beforehand, so the compile does not show up as a
        /// code, interface, load-relevant or general modification.
        /// </summary>
        private void CompileS7ComIdbsWhenOutOfDate(IEnumerable<IFDataBlock> dataBlocks)
        {
            foreach (IFDataBlock dataBlock in dataBlocks)
            {
                // Data blocks that are not instance DBs, or whose function block cannot be found,
                // are skipped.
                if (dataBlock is IFInstanceDataBlock instanceDataBlock && instanceDataBlock.TryGetFunctionBlock(out var functionBlock))
                {
                    var oldCodeModification = instanceDataBlock.TimeStamps.CodeModificationTime;
                    var oldInterfaceModification = instanceDataBlock.TimeStamps.InterfaceModificationTime;
                    var oldLoadRelevantModification = instanceDataBlock.TimeStamps.LoadRelevantModified;
                    var oldModification = instanceDataBlock.TimeStamps.Modified;
                    var lastCompileStatus = dataBlock.CompileState;

                    if (IsAuthorSafetyAndCompileNeededForBinary(functionBlock.HeaderAuthor, lastCompileStatus))
                    {
                        instanceDataBlock.Compile();

                        // The state produced by the compile is captured here and written back
                        // last, after the timestamps have been restored.
                        lastCompileStatus = instanceDataBlock.CompileState;

                        instanceDataBlock.TimeStamps.CodeModificationTime = oldCodeModification;
                        instanceDataBlock.TimeStamps.InterfaceModificationTime = oldInterfaceModification;
                        instanceDataBlock.TimeStamps.LoadRelevantModified = oldLoadRelevantModification;
                        instanceDataBlock.TimeStamps.Modified = oldModification;
                        dataBlock.CompileState = lastCompileStatus;
                    }
                }
            }
        }

        /// <summary>
        /// True only for the exact, case-sensitive authors "Safety" or "SafeSys" together with
        /// state Binary; "safety", a null author or any other state gives false.
        /// </summary>
        private static bool IsAuthorSafetyAndCompileNeededForBinary(string headerAuthor,
            Lang.BlockHandling.DOLExternal.ChangeState lastCompileStatus)
        {
            return (headerAuthor == "Safety" || headerAuthor == "SafeSys") &&
                   lastCompileStatus == Lang.BlockHandling.DOLExternal.ChangeState.Binary;
        }

        /// <summary>
        /// Copies values from the FProgram's GlobDB into the settings attribute set linked from the
        /// failsafe info core.
        /// </summary>
        private void UpdateFailsafeProgramSettings(Automation.ObjectFrame.ICoreObject failsafeInfoCore, Compiler.Classic.FProgram fProgram)
        {
            Automation.ObjectFrame.ICoreObject failsafeProgramSettingsCore = failsafeInfoCore.GetLinkedObject(Safety.Model.FailsafeInfo.FailsafeInfoToFailsafeProgramSettings);
            Safety.Model.IFailsafeProgramSettings failsafeProgramSettings = failsafeProgramSettingsCore.GetAttributeSet<Safety.Model.IFailsafeProgramSettings>();

            // When the linked object has no such attribute set, no setting is changed.
            if (failsafeProgramSettings != null)
            {
                // If bit 0x2 of the mask is set, the safety mode cannot be disabled; for example a
                // mask of 0x3 gives false and 0x1 gives true.
                failsafeProgramSettings.SafetyModeCanBeDisabled = !((fProgram.GlobDB.FLibControlMask & 0x2) == 0x2);

                // The DB and FB number ranges are copied as read from the GlobDB, with no check
                // that From is not greater than To.
                failsafeProgramSettings.DatablockFrom = fProgram.GlobDB.Nummernbereich_DB_von;
                failsafeProgramSettings.DatablockTo = fProgram.GlobDB.Nummernbereich_DB_bis;
                failsafeProgramSettings.FunctionblockFrom = fProgram.GlobDB.Nummernbereich_FB_von;
                failsafeProgramSettings.FunctionblockTo = fProgram.GlobDB.Nummernbereich_FB_bis;
            }
        }
    }
}
