/*
 * Finishes an import for failsafe content, but only when the engineering state has failsafe mode
 * active. It first refreshes F-block attributes across the project context, handles instance DBs
 * whose header family starts with "FUSI", and applies protection to know-how protected code blocks
 * that have compile units. Then, for each failsafe-capable F-CPU, it initializes the F-program,
 * numbers and links the runtime groups, records the migration status, links the F_System_DB and
 * sorts the F-blocks into folders. Services are registered in OnPostAttach and resolved lazily
 * through properties. The in-processing context must be initialized with the primary project
 * manager before its ProjectContext is read, and the failsafe object caches are cleared before and
 * after the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal.EncapsulationFactory;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Lang.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Common;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.DataExchange.Import;

namespace Siemens.Welrator.Safety.Core.Migration
{
    /// <summary>
    /// As an IImportFinalize, it is driven by the import through Priority and Process; the
    /// remaining members are private helpers called from Process.
    /// </summary>
    internal class MigrationFinalizer : AbstractDlc, IImportFinalize
    {
        /// <summary>
        /// Passed unchanged to SetFailsafeMigrationStatus for each F-CPU whose F-program got
        /// through the signature check in InitializeFPrograms.
        /// </summary>
        private const uint MigrationEndedSuccessfully = 0x4000000;
        /// <summary>
        /// Compared against a runtime group's ProgramblockType in IsMainSafetyOrFCall: the FB code
        /// only matches FB blocks and the FC code only matches FC blocks.
        /// </summary>
        private const uint S7OBlockFBCT = 0x116101;
        private const uint S7OBlockFCCT = 0x116102;
        /// <summary>
        /// Handed to ImportShouldAbortMigrationException; the resource base name passed there is
        /// this assembly name, a dot and MigrationMessagesResourceName.
        /// </summary>
        private const string MigrationResourcesDllName = "Siemens.Welrator.Safety.Migration.Resources";
        private const string MigrationMessagesResourceName = "MigrationMessages";
        private IFailsafeData m_FailsafeData;
        private IFailsafeData FailsafeData
        {
            get
            {
                // Loaded on first use only; if no project context is available the field stays
                // null, so the property returns null and tries again on the next read.
                if (m_FailsafeData == null)
                {
                    IWorkingContext context = GetCurrentContext();
                    if (context != null)
                    {
                        m_FailsafeData = (IFailsafeData)context.DlcManager.Load(Dlcs.Failsafe, false);
                    }
                }

                return m_FailsafeData;
            }
        }

        private IFailsafeKnowHowProtection FailsafeKnowHowProtection
        {
            get { return Resolve<IFailsafeKnowHowProtection>(); }
        }

        private IFailsafeBasicBlockLogic BasicFBlockHandler
        {
            get { return Resolve<IFailsafeBasicBlockLogic>(); }
        }

        private IMigrationFinalizerInProcessingContext m_InProcessingContext;
        private IMigrationFinalizerInProcessingContext InProcessingContext
        {
            get
            {
                if (m_InProcessingContext == null)
                {
                    // Created once per finalizer instance and then reused, so the state set by
                    // Initialize in Process is seen by every later read, including those in
                    // InitializeFPrograms and GetAllFCpus.
                    m_InProcessingContext = Resolve<IMigrationFinalizerBlFactory>().CreateInProcessingContext();
                }

                return m_InProcessingContext;
            }
        }

        private IBlockService BlockService
        {
            get { return Resolve<IBlockService>(); }
        }

        /// <summary>
        /// Private standard constructor to be used with DlcManager.Load(...) (hidden to avoid that the type is used for creation)
        /// </summary>
        private MigrationFinalizer(){}

        #region IImportFinalize Members

        /// <summary>
        /// Gets the Import priority of this finalizer
        /// </summary>
        int IImportFinalize.Priority
        {
            // A fixed value reported to the import framework through the interface; nothing in
            // this class reads it.
            get { return 600000; }
        }

        /// <summary>
        /// Do some needed finalizing for failsafe objects
        /// </summary>
        void IImportFinalize.Process()
        {
            // A new engineering state is created on every call, so the mode check below reflects
            // the current working context.
            var openState = OpennessStateFactoryWrapper
                .GetInstance()
                .CreateEngineeringStateInstance(WorkingContext, true);
            // Bitwise test: when the Failsafe bit is not set, the method returns before any cache
            // is cleared or any block is touched.
            if ((openState.ActiveMode & EngineeringMode.Failsafe) != EngineeringMode.Failsafe)
                return;

            // Clearing the factory's caches here means the failsafe objects created below are not
            // taken from entries made before this pass.
            Cleanup();

            IPrimaryProjectManager mgr = WorkingContext.DlcResolver.Get<IPrimaryProjectManager>();
            // Without a primary project manager nothing beyond the first cleanup runs.
            if (mgr != null)
            {
                // Must run before ProjectContext is read on the next line and before
                // InitializeFPrograms checks IsProjectContext.
                InProcessingContext.Initialize(mgr);
                ICoreContext programCtx = InProcessingContext.ProjectContext;

                // Block attributes and subtypes are refreshed before the data and code blocks are
                // enumerated, so the steps below see the updated values.
                BasicFBlockHandler.UpdateFBlockAttributesAndSubtypsForAllFBlocksWithFLanguageInContext(programCtx);

                // find ClassicS7Communication Idbs and mark them as migrated
                IEnumerable<IFDataBlock> dataBlocks = BasicFBlockHandler.GetAllFDataBlocks(programCtx);
                FindAndMarkClassicS7CommunicationIdBs(dataBlocks);

                // activate encryption for migrated compile units
                IEnumerable<IFCodeBlock> fCodeBlocks = BasicFBlockHandler.GetAllFCodeBlocks(programCtx);
                EnableEncryptionOnMigratedCompileUnits(fCodeBlocks);

                // Runs after the block-level steps above and throws
                // ImportShouldAbortMigrationException when an F-program fails its signature check;
                // in that case the final Cleanup is not reached.
                InitializeFPrograms();
                Cleanup();
            }
        }
        #endregion

        /// <summary>
        /// These registrations back the Resolve calls in the properties; the BL factory is
        /// registered by its implementing type instead of a Dlcs identifier.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<IMigrationFinalizerBlFactory, MigrationFinalizerBlFactory>();
            Register<IBlockService>(Dlcs.BlockService);
        }

        private void Cleanup()
        {
            // Clear caches
            GetClientsWhichHoldObjectCache()
               .ForEach(t => t.Clear());
        }

        private IEnumerable<ICoreObjectCache> m_ClientsWhichHoldObjectCache;
        /// <summary>
        /// The list is cached after the first successful load; if the loaded object is not an
        /// ICoreObjectCache the field stays null and the load is tried again on the next call.
        /// </summary>
        private IEnumerable<ICoreObjectCache> GetClientsWhichHoldObjectCache()
        {
            if (m_ClientsWhichHoldObjectCache == null)
            {
                ICoreObjectCache failsafeCoreObjectFactory = GetCurrentContext()
                   .DlcManager
                   .Load(Dlcs.FailsafeCoreObjectFactory, true) as ICoreObjectCache;
                if (failsafeCoreObjectFactory != null)
                {
                    m_ClientsWhichHoldObjectCache = new List<ICoreObjectCache>{failsafeCoreObjectFactory};
                }
            }
            return m_ClientsWhichHoldObjectCache;
        }

        private IWorkingContext GetCurrentContext()
        {
            // Looks the primary project manager up again on every call, so the context always
            // follows the manager the resolver currently returns.
            return ModelUtilities.GetProjectContext(WorkingContext.DlcResolver.Get<IPrimaryProjectManager>());
        }

        /// <summary>
        /// Initialize the fsafety program object
        /// </summary>
        private void InitializeFPrograms()
        {
            // F-programs are only initialized when the context is a project context and a failsafe
            // engine helper exists; otherwise the method does nothing.
            if (InProcessingContext.IsProjectContext)
            {       
                if (InProcessingContext.HasFailsafeEngineHelper )
                {
                    foreach (var fCpu in GetAllFCpus())
                    {
                        // CheckForFActivation deletes the failsafe data of CPUs that are not
                        // failsafe capable, so those CPUs are skipped and left without it.
                        if (CheckForFActivation(fCpu))
                        {
                            InProcessingContext.FailsafeEngineHelper.InitializeFProgram(fCpu);

                            // Example: a signature of 0 with at least one F-block aborts the
                            // import; a signature of 0 with no F-blocks passes and processing
                            // continues.
                            if (fCpu.FailsafeProgram.CompilationInfo.OverallSignature == 0
                                && fCpu.FailsafeProgram.GetAllFBlocks().Any())
                            {
                                throw new ImportShouldAbortMigrationException(MigrationResourcesDllName, MigrationResourcesDllName + "." + MigrationMessagesResourceName, "MsgMigratedProgramNotConsistent", null, "Error during Migration of the safety program.", null);
                            }

                            UpdateRuntimegroups(fCpu);

                            UpdateMigrationInfo(fCpu);

                            UpdateControlBlocks(fCpu);

                            MoveFSystemBlocksToSystemFolders(fCpu);
                        }
                    }
                }
            }
        }

        private void UpdateControlBlocks(IFCpu plc)
        {
            // Only the first block with an extension named F_System_DB is linked; if none exists,
            // FSystemInfoDb is left as it was.
            foreach (var block in plc.ProgamBlockFolder.FailsafeBlocks)
            {
                if (block.HasBlockExtension && block.FBlockExtension.BlockName == BlockName.F_System_DB)
                {
                    plc.FailsafeProgram.ControlBlocks.FSystemInfoDb = block.GetFBlockExtension<IFSystemInfoDb>();
                    break;
                }
            }
        }

        private IEnumerable<IFCpu> GetAllFCpus()
        {
            IList<IFCpu> fcpus = new List<IFCpu>();
            // The collection is disposed when the using block ends, but fcpus is filled before
            // that, so the returned list stays usable; core objects that TryCreate rejects are
            // dropped.
            using (var coll = Interface.Utilities.CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, InProcessingContext.ProjectContext))
            {
                foreach (ICoreObject coreObject in coll)
                {
                    IFCpu fcpu;
                    if(FailsafeObjectFactory.TryCreate(coreObject, out fcpu))
                    {
                        fcpus.Add(fcpu);
                    }
                }
            }
            return fcpus;
        }

        private void MoveFSystemBlocksToSystemFolders(IFCpu fcpu)
        {
            IList<IFBlock> safetyResourceBlocks = new List<IFBlock>();
            IList<IFBlock> fsystemBlocks = new List<IFBlock>();
            IList<IFBlock> compilerBlocks = new List<IFBlock>();

            // Each block goes into at most one list, tested in this order. Example: a block with
            // role FRessource, origin V5ImageFile and group FSystem that is a DB satisfies the
            // last test in IsCompilerBlock, so it lands in compilerBlocks and never reaches the
            // F-system DB branch.
            foreach (IFBlock block in fcpu.ProgamBlockFolder.FailsafeBlocks)
            {
                if (IsCompilerBlock(block))
                {
                    compilerBlocks.Add(block);
                }
                else if(block.FBlockExtension.Group == BlockGroup.FSystem &&
                        block.BlockType == BlockClass.DB)
                {
                    fsystemBlocks.Add(block);
                }
                else if (IsSafetyResourceBlock(block))
                {
                    // Safety resource blocks
                    safetyResourceBlocks.Add(block);
                }
                else
                {
                    // check the type of the block
                    var instanceDataBlock = block as IFInstanceDataBlock;
                    // An instance DB that is not a resource block itself still goes to the
                    // resource folder when its function block is a safety resource block.
                    if (instanceDataBlock != null && IsSafetyResourceBlock(instanceDataBlock.FunctionBlock))
                    {
                        // Safety resource blocks
                        safetyResourceBlocks.Add(block);
                    }
                }
            }

            // move the blocks into the corresponding folders
            fcpu.ProgamBlockFolder.MoveBlocksToFolder(safetyResourceBlocks, FailsafeProgramFolderType.FailsafeResourceBlocks);
            // F-system DBs are the DBs in group FSystem that IsCompilerBlock did not claim; the
            // same list is passed on to MarkDriverIdbsAsMigrated below.
            fcpu.ProgamBlockFolder.MoveBlocksToFolder(fsystemBlocks, FailsafeProgramFolderType.F_SystemBlocks);
            fcpu.ProgamBlockFolder.MoveBlocksToFolder(compilerBlocks, FailsafeProgramFolderType.F_DyanmicCšmp);
            // Set after all three moves, and for every F-CPU that reaches this point, whether or
            // not any list was empty.
            fcpu.FailsafeProgram.ComesFromMigration = true;

            // Mark driver-IDBs as migrated
            MarkDriverIdbsAsMigrated(fsystemBlocks);
        }

        /// <summary>
        /// Only blocks that have an extension implementing IDriverInstance are flagged; every other
        /// block in the list is left untouched.
        /// </summary>
        private void MarkDriverIdbsAsMigrated(IList<IFBlock> safetyIoDataBlocks)
        {
            foreach (IFBlock fblock in safetyIoDataBlocks)
            {
                if (fblock.HasBlockExtension && fblock.FBlockExtension is IDriverInstance)
                {
                    ((IDriverInstance)fblock.FBlockExtension).IsMigrated = true;
                }
            }
        }

        /// <summary>
        /// True for FRessource blocks that came from a V5 image file, and for any block of origin
        /// MigratedSoftware regardless of its role.
        /// </summary>
        private bool IsSafetyResourceBlock(IFBlock block)
        {
            // Failsafe block which has not been compiled by the Safety compiler also results in F-Ressource folder
            if (block.FBlockExtension.Role == BlockMainRole.FRessource &&
                block.FBlockExtension.Origin == BlockOrigin.V5ImageFile)
            {
                return true;
            }

            if (block.FBlockExtension.Origin == BlockOrigin.MigratedSoftware)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the role is FRessource with group FSystem and the block is an FC.
        /// </summary>
        private bool IsCompilerBlock(IFBlock block)
        {
            if (block.FBlockExtension.Role == BlockMainRole.FRessource &&
                    block.FBlockExtension.Group == BlockGroup.FSystem &&
                    block.BlockType == BlockClass.FC)
            {
                return true;
            }

            // Because && binds tighter than ||, this reads as (FRessource and MigratedSoftware) or
            // FFixedDistr in any origin or (FFailsafe and MigratedSoftware).
            if (block.FBlockExtension.Role == BlockMainRole.FRessource &&
                    block.FBlockExtension.Origin == BlockOrigin.MigratedSoftware ||
                    block.FBlockExtension.Role == BlockMainRole.FFixedDistr ||
                    (block.FBlockExtension.Role == BlockMainRole.FFailsafe &&
                    block.FBlockExtension.Origin == BlockOrigin.MigratedSoftware) // migrated failsafe blocks should not be moved under the fsafety program system blocks folder
                )
            {
                return true;
            }

            // FRessource blocks from a V5 image file count as compiler blocks when their name is
            // _F_CheckProtMem or F_CheckSum, whatever their group.
            if (block.FBlockExtension.Role == BlockMainRole.FRessource &&
                block.FBlockExtension.Origin == BlockOrigin.V5ImageFile) // Failsafe block which has not been compiled by the Safety compiler also results in F-Ressource folder
            {
                if (block.FBlockExtension.BlockName == BlockName._F_CheckProtMem ||// F_CheckProtMem
                    block.FBlockExtension.BlockName == BlockName.F_CheckSum)     // F_CheckSum
                {
                    return true;
                }
            }

            // Any FRessource block from a V5 image file in group FSystem also counts, whatever its
            // block type.
            if (block.FBlockExtension.Role == BlockMainRole.FRessource &&
               block.FBlockExtension.Origin == BlockOrigin.V5ImageFile &&
               block.FBlockExtension.Group == BlockGroup.FSystem)
            {
                return true;
            }

            return false;
        }

        private void UpdateMigrationInfo(IFCpu fCpu)
        {
            fCpu.CpuModel.SetFailsafeMigrationStatus(MigrationEndedSuccessfully);
        }

        /// <summary>
        /// Update the runtimeGroup object on given fCpu
        /// </summary>
        /// <param name="plc">the fCpu</param>
        private void UpdateRuntimegroups(IFCpu plc)
        {
            // IDs are assigned from 1 in array order. Example: three runtime groups get IDs 1, 2
            // and 3, replacing any earlier IDs.
            int runtimeGroupCounter = 1;
            IFRuntimegroup[] runtimeGroups = plc.FailsafeProgram.Runtimegroups.ToArray();
            // The group count is taken once before the loop and decides whether communication IDBs
            // are linked for every group.
            int fProgramRtgCount = runtimeGroups.Count();

            foreach (var runtimeGroup in runtimeGroups)
            {
                SetRuntimeGroupName(plc, runtimeGroup);
                runtimeGroup.RuntimegroupID = runtimeGroupCounter;
                runtimeGroupCounter++;

                // The block list is queried again for each runtime group rather than once for all
                // of them.
                var fProgramBlocks = plc.FailsafeProgram.GetAllFBlocks().OfType<IFCodeBlock>();

                SetLinksForMainSafetyOrFCall(fProgramBlocks, runtimeGroup);

                // The explicit cast passes a null MainSafetyBlock through; if no block matched
                // above, the group's previous MainSafetyBlock is used here.
                AddLinksForSafetyMainCaller((IFCodeBlock)runtimeGroup.MainBlocks.MainSafetyBlock, runtimeGroup);

                // The communication DB link is only made when the F-program has two or more
                // runtime groups.
                if (fProgramRtgCount >= 2)
                {
                    AddLinkForRtgCommIdb(runtimeGroup);
                }
            }
        }

        private void SetLinksForMainSafetyOrFCall(IEnumerable<IFCodeBlock> fProgramBlocks, IFRuntimegroup runtimeGroup )
        {
            // Only the first code block that matches the group's program block number and type is
            // linked; if none matches, null is passed and the group is left unchanged.
            SetLinksForMainSafety(fProgramBlocks.FirstOrDefault( x => IsMainSafetyOrFCall(runtimeGroup, x) ), runtimeGroup);
        }

        /// <summary>
        /// Determines whether [has failsafe CPU type] [the specified f cpu].
        /// </summary>
        /// <param name="fCpu">The f cpu.</param>
        /// <returns>
        ///   <c>true</c> if [has failsafe CPU type] [the specified f cpu]; otherwise, <c>false</c>.
        /// </returns>
        private bool CheckForFActivation(IFCpu fCpu)
        {
            // Besides returning false, this deletes the failsafe info of a non-capable CPU and its
            // migration data when present, so the check changes the model.
            if (!fCpu.CpuInformation.IsFailsafeCapable)
            {
                fCpu.CpuModel.FailsafeInfoCore.Delete();
                if (fCpu.CpuModel.HasFailsafeMigrationCore)
                {
                    fCpu.CpuModel.FailsafeMigrationCore.Delete();
                }
                return false;
            }

            return true;
        }

        private void SetRuntimeGroupName(IFCpu plc, IFRuntimegroup runtimeGroup)
        {
            // Without a working context the runtime group keeps its existing name.
            if (InProcessingContext.HasWorkingContext)
            {
                runtimeGroup.Name = InProcessingContext.DefaultBlocknameService.GetDefaultRuntimegroupName(plc).ToString();
            }
        }

        private void SetLinksForMainSafety(IFCodeBlock codeBlock, IFRuntimegroup runtimeGroup)
        {
            if (codeBlock != null)
            {
                runtimeGroup.MainBlocks.MainSafetyBlock = codeBlock;
                IFFunctionBlock failsafeFunctionBlock = codeBlock as IFFunctionBlock;
                // An FC, or an FB without instance DBs, sets only MainSafetyBlock; otherwise the
                // first instance DB becomes MainSafetyIDB.
                if (failsafeFunctionBlock != null && failsafeFunctionBlock.InstanceDataBlocks.Any())
                {
                    runtimeGroup.MainBlocks.MainSafetyIDB = failsafeFunctionBlock.InstanceDataBlocks.ElementAt(0);
                }
            }
        }

        private bool IsMainSafetyOrFCall(IFRuntimegroup runtimeGroup, IFCodeBlock codeBlock)
        {
            int currentBlockNumber = codeBlock.BlockNumber;
            BlockClass currentBlockType = codeBlock.BlockType;

            // Example: a group whose ProgramBlockNumber is 1 and whose ProgramblockType equals
            // S7OBlockFBCT matches FB1 but not FC1 or FB2.
            return currentBlockNumber == runtimeGroup.MainBlocks.ProgramBlockNumber &&
                   ((currentBlockType == BlockClass.FC && runtimeGroup.MainBlocks.ProgramblockType == S7OBlockFCCT) ||
                    (currentBlockType == BlockClass.FB && runtimeGroup.MainBlocks.ProgramblockType == S7OBlockFBCT));
        }

        private void AddLinkForRtgCommIdb(IFRuntimegroup rtgInfo)
        {
            IFRuntimegroupCommunication rtgComm = FailsafeData.GetRuntimegroupCommunication(rtgInfo);
            // Only a communication object that exists and reports IsValid gets a communication
            // block, and only when that DB is found.
            if (rtgComm != null && rtgComm.IsValid)
            {
                IFSharedDataBlock commBlock = GetRuntimegroupCommunicationBlock(rtgComm);
                if (commBlock != null)
                {
                    rtgComm.SetCommunicationBlock(commBlock);
                }
            }
        }

        private IFSharedDataBlock GetRuntimegroupCommunicationBlock(IFRuntimegroupCommunication rtgCommInfo)
        {
            // A communication DB number of 0 is not looked up and yields null.
            if (rtgCommInfo.CommunicationDbNumber != 0)
            {
                ICoreObject[] blocks = BlockService.FindBlockByAddress(
                    rtgCommInfo.FCpu.ExtractEncapsulatedCoreObject(),
                    BlockClass.DB,
                    rtgCommInfo.CommunicationDbNumber);
                if (blocks.Any())
                {
                    // When several DBs match the address, the first one returned by the block
                    // service is used.
                    return FailsafeObjectFactory.Create<IFSharedDataBlock>(blocks.First());
                }
            }
            return null;
        }

        private void AddLinksForSafetyMainCaller(IFCodeBlock codeBlock, IFRuntimegroup runtimeGroup)
        {
            if (codeBlock != null)
            {
                IEnumerable<IOfflineBlockBase> blocks = FailsafeData.GetCallingOBs(codeBlock);
                if (blocks.Any())
                {
                    // Every OB that calls the main safety block is flagged with failsafe intent,
                    // not just the one chosen as caller.
                    blocks.ForEach(t => t.HasFailsafeIntent = true);

                    // An existing safety main caller is kept; the first calling OB is only set
                    // when none is present yet.
                    if (!runtimeGroup.MainBlocks.HasSafetyMainCaller)
                    {
                        runtimeGroup.MainBlocks.SafetyMainCaller = blocks.ElementAt(0);
                    }
                }
            }
        }

        private void FindAndMarkClassicS7CommunicationIdBs(IEnumerable<IFDataBlock> dataBlocks)
        {
            // Null input throws; an empty sequence simply leaves every block untouched.
            if (dataBlocks == null) throw new ArgumentNullException("dataBlocks");

            foreach (IFDataBlock dataBlock in dataBlocks)
            {
                var instanceDataBlock = dataBlock as IFInstanceDataBlock;

                // The type test comes first and && short-circuits, so HasFunctionBlock is only
                // read when the cast to IFInstanceDataBlock succeeded.
                if (dataBlock is IFInstanceDataBlock &&
                    dataBlock.HeaderFamily.StartsWith("FUSI") &&
                    instanceDataBlock.HasFunctionBlock)
                {
                    // see bug #261873: IDB of Classic S7Communication has a wrong interface modification time.
                    // so no modification is done to the IDB of Classic S7Communication function block from V5.X project.
                    DateTime savedCodeModificationTime = dataBlock.TimeStamps.CodeModificationTime;
                    DateTime savedInterfaceModificationTime = dataBlock.TimeStamps.InterfaceModificationTime;
                    DateTime savedLoadRelevantModified = dataBlock.TimeStamps.LoadRelevantModified;
                    DateTime savedModified = dataBlock.TimeStamps.Modified;

                    // The four time stamps are written back with the values read just above; this
                    // method makes no other change to the block.
                    dataBlock.TimeStamps.CodeModificationTime = savedCodeModificationTime;
                    dataBlock.TimeStamps.InterfaceModificationTime = savedInterfaceModificationTime;
                    dataBlock.TimeStamps.LoadRelevantModified = savedLoadRelevantModified;
                    dataBlock.TimeStamps.Modified = savedModified;
                }
            }
        }

        private void EnableEncryptionOnMigratedCompileUnits(IEnumerable<IFCodeBlock> codeBlocks)
        {
            // Null input throws; an empty sequence does nothing.
            if (codeBlocks == null) throw new ArgumentNullException("codeBlocks");

            foreach (IFCodeBlock codeBlock in codeBlocks)
            {
                // Only know-how protected code blocks with at least one compile unit are handed to
                // the protection service; all others are skipped.
                if (codeBlock.ProtectionMode == ProtectionMode.KnowHow && codeBlock.GetCompileUnits().Any())
                {
                    FailsafeKnowHowProtection.SetProtectionDuringDistributedSafetyMigration(codeBlock);
                }
            }
        }
    }
}
