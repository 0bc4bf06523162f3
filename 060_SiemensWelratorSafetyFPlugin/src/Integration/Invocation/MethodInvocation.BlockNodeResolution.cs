/*
 * Gathers data for an inconsistency check of a failsafe program: it asks whether the PLC is online
 * and stopped, walks the CPU's runtime groups through the tree builder service to collect FC and
 * DB blocks and main callers, and flattens a block interface into a list of IDB entries.
 * ResolveBlockNode recurses through multi-instances and appends each descendant's entry before the
 * block's own. ResolveBlockNode2 runs it on a DB and on its compiler code block "DB<n>_C", merges
 * the code entries into the matching originals, and splits FC code entries out. ResolveFCBlocks
 * then binds those FC entries to signatures and rewrites their paths to coded FC names. For DBs,
 * online access and LID path discovery run first, and an InvalidOperationException from either
 * switches resolution to offline.
 */
namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Helper;
    using InconcistencyFinder.Implementation;
    using InconcistencyFinder.Interfaces;
    using Siemens.Automation.Basics.Interfaces.FileSystemHelper;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Automation.OnlineAccess.OnlineInterface;
    using Siemens.Automation.ProjectManager.Interface.Basics.Projects;
    using Siemens.Automation.ReleaseManagement.Interfaces.Diagnostics;
    using Siemens.Automation.UI.Controls;
    using Siemens.Welrator.Safety.FPlugin.Common;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.JobManager;
    using Siemens.Welrator.Safety.Model;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Managed = Siemens.Automation.OMSPlus.Managed;

    internal partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest
    {
        /// <summary>
        /// Returns false for a null CPU or when the user cancels the dialog, and true otherwise.
        /// When the PLC is online and the CPU is stopped, no dialog appears and the out value stays
        /// Cancel while the method returns true. A true return with Cancel therefore marks the
        /// online, stopped case.
        /// </summary>
        private bool GetOnlineStatus(out MessageBoxDialogResult bOffLineMode, IFCpu fCpu)
        {
            bool bIsOnline = false;
            bool IsRun     = false;
            bOffLineMode   = MessageBoxDialogResult.Cancel;

            if (fCpu == null)
            {
                return false;
            }

            try
            {
                // An InvalidOperationException from resolving or querying the service leaves both
                // flags false, so the method continues as if the PLC were offline.
                IFailsafeOnlineService m_OnlineService = Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(fCpu);
                
                // Based on the online service, determine the online status
                bIsOnline = m_OnlineService.IsAssociatedPlcOnline;
                IsRun     = m_OnlineService.IsCpuInRun();
            }
            catch (InvalidOperationException ex)
            {
                // App can run in offline mode without error
            }
            
            // A dialog is needed when the PLC is offline, or online with the CPU not in stop.
            // Online-but-running offers only OK, because offline mode is the only choice. Offline
            // offers OK or Cancel.
            if (!bIsOnline || IsRun)
            {
                MessageBoxDialogResult messageBoxDialogResult = MessageBox.Show(
                   "PLC ist " + (bIsOnline ? "Online" + (IsRun ? ", aber CPU nicht im Stop" : "") : "Offline") + "!",
                   bIsOnline ? "Starte Inconsistency Checker im Offline-Mode? \r\n" : "Starte Inconsistency Checker im Offline-Mode\r\noder \r\nstarte im Offline-Mode und lade Analysedaten nach?\r\n",
                   "Offline Mode",
                   bIsOnline ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel,
                   MessageBoxIcon.Information).MessageBoxDialogResult;
                // The dialog result becomes the out value, so callers get OK rather than the
                // Cancel default.
                if (messageBoxDialogResult != MessageBoxDialogResult.Cancel)
                {   
                    bOffLineMode = messageBoxDialogResult;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the FC blocks from the plain tree of every runtime group that has a main safety
        /// block. Groups without one are skipped entirely.
        /// </summary>
        private IEnumerable<IFBlock> GetAllFCs(IFCpu fCpu)
        {
            List<IFBlock> blocksList = new List<IFBlock>();
            ITreeBuilder treeBuilderService = (ITreeBuilder)WorkingContext.DlcManager.Load(Dlcs.TreeBuilderService);
            foreach (var safetyRuntimeGroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                if (!safetyRuntimeGroup.MainBlocks.HasMainSafetyBlock)
                {
                    continue;
                }

                foreach (var block in treeBuilderService.GetPlainTree(safetyRuntimeGroup).GetAllPlainBlocks().Where(p => p.FBlock.BlockType == BlockClass.FC))
                {
                    IFBlock fBlock = block.FBlock;
                    blocksList.Add(fBlock);
                }
            }
            return blocksList;
        }

        /// <summary>
        /// Finds the name of the main safety FC whose coded IDB name equals the given name. Groups
        /// without a main safety block, or with a main safety IDB, are skipped. For example, a main
        /// block numbered 3 matches "FC3_IDB_C". Returns null when no group matches.
        /// </summary>
        private string GetSafetyMainFC(IFCpu fCpu, string sCodedMainIDB)
        {
            foreach (var safetyRuntimeGroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                // -- Only if blocks exist
                if (!safetyRuntimeGroup.MainBlocks.HasMainSafetyBlock || safetyRuntimeGroup.MainBlocks.HasMainSafetyIDB)
                {
                    continue;
                }
                if (sCodedMainIDB.Equals("FC" + safetyRuntimeGroup.MainBlocks.MainSafetyBlock.BlockNumber.ToString() + "_IDB_C"))
                {
                    return safetyRuntimeGroup.MainBlocks.MainSafetyBlock.BlockName;
                }
            }
            return null;
        }

        /// <summary>
        /// Lists DB blocks from the plain trees of groups that have a main safety block. Without an
        /// FC name, every DB is returned. With an FC name, an instance DB is kept only if its
        /// function block's flat-code referenced instance DBs include a user FC with exactly that
        /// name. Shared DBs and UDT DBs are dropped in that case.
        /// </summary>
        private List<IFBlock> FindDB(IFCpu fCpu, string sFCName = null)
        {
            List<IFBlock> targeted_IDBs = new List<IFBlock>();
            ITreeBuilder treeBuilderService = (ITreeBuilder)WorkingContext.DlcManager.Load(Dlcs.TreeBuilderService);

            // -- Looping through all Runtimegroups
            foreach (var safetyRuntimeGroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                if (!safetyRuntimeGroup.MainBlocks.HasMainSafetyBlock)
                {
                    continue;
                }

                // -- get all InstanceDBs in RuntimeGroup
                foreach (var block in treeBuilderService.GetPlainTree(safetyRuntimeGroup).GetAllPlainBlocks().Where(p => p.FBlock.BlockType == BlockClass.DB))
                {
                    // DBs that are not instance DBs give null here and take the shared DB or UDT
                    // branch below.
                    IFInstanceDataBlock iIDB = block.FBlock as IFInstanceDataBlock;

                    if (iIDB != null)
                    {
                        IFInstanceDataBlock instanceDataBlock = iIDB;

                        // -- if an FcName is provided, only DBs of the specific FC are of interest
                        if (sFCName != null && !((IFBlock)instanceDataBlock.FunctionBlock).UsedReferences(BlockReferenceType.FlatCodeReferencedInstanceDBs, false).AllUserFBlocks
                                                            .Where(fc => fc.BlockType == BlockClass.FC && fc.BlockName.Equals(sFCName))
                                                            .Any())
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // -- if IDB is shared IDB OR UDT
                        if (sFCName != null)
                        {
                            continue;
                        }
                    }
                    IFBlock listElement = block.FBlock;
                    targeted_IDBs.Add(listElement);
                }
            }
            return targeted_IDBs;
        }

        /// <summary>
        /// Locates the online counterpart of a DB through the PLC's client session. It throws
        /// InvalidOperationException when there is no online service or the PLC is offline, when
        /// the block is not a DB, or when the explore does not return exactly one object.
        /// ResolveBlockNode catches that exception and falls back to offline.
        /// </summary>
        private void GetOnlineAccess(IOfflineBlockBase block)
        {
            IFailsafeOnlineService m_OnlineService = Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(block.Cpu);
            if (m_OnlineService == null || !m_OnlineService.IsAssociatedPlcOnline)
            {
                throw new InvalidOperationException("You've no connection.");
            }

            // -- available online block lists
            Managed.Object[] exploreResult = null;
            Managed.Object[] exploreBlocks = null;

            Managed.Rid rid                = new Rid(0x00000219);
            Managed.Aid aid                = new Aid(0x00000000);     // null
            
            // -- open an OMS client session
            m_ClientSession = ((IOMSConnection)m_OnlineService.Connection).ClientSession; // returns Siemens.Automation.OMSPlus.Managed.ClientSession from the ONLINEACCESS/RUNTIME

            int dummy_session 			   = -1;
            // The first explore runs before the block type check, so it also happens for non-DB
            // blocks that are then rejected.
            HandleOmsResult(m_ClientSession.Explore(rid, aid, true, null, null, ref exploreBlocks, ref dummy_session));
            
            // -- take DB
            if (block.BlockType != BlockClass.DB)
            {
                throw new InvalidOperationException("You've selected a not valid BlockType. Only DBs are allowed.");
            }

            // The block number is OR-ed into the low bits of a fixed list id. For example, DB 7
            // gives 0x8A0E0007.
            uint dB_Lid      = 0x8A0E0000;
            uint blockListID = (uint)(dB_Lid | block.BlockNumber);

            Managed.Rid targetBlockRID     = new Rid(blockListID);

            HandleOmsResult(m_ClientSession.Explore(targetBlockRID, aid, true, null, null, ref exploreResult, ref dummy_session));

            if (exploreResult.Length != 1)
            {
                throw new InvalidOperationException("Too many blocks selected.");
            }
            // The found object and its name are kept in instance fields rather than returned, so
            // this call must succeed before anything that reads them.
            m_OmsBlock = exploreResult[0];
            m_BlockName = m_OmsBlock.Name;
        }

        
        /// <summary>
        /// Only online runs determine LID paths, first for initial values and then for actual
        /// values. Offline runs do nothing here.
        /// </summary>
        private void FillLidPathList(bool bOffLineMode)
        {
            if (!bOffLineMode)
            {
                DetermineAllLidPaths(ActValueType.ValueInitial);
                DetermineAllLidPaths(ActValueType.ValueActual);
            }
        }

        /// <summary>
        /// Returns the FC code entries split off during resolution, while iiDbList keeps the
        /// block's own entries with the code data merged in.
        /// </summary>
        private List<IIDB> ResolveBlockNode2(IOfflineBlockBase block, IEnumerable<BSignature> iCHK_Signatures, ref List<IIDB> iiDbList, bool offline)
        {
            List<IIDB> fcInstances = new List<IIDB>();
            string blockNodeInstName = ResolveBlockNode(block, iCHK_Signatures, ref iiDbList, String.Empty, block.BlockName, null, offline);

            // Because ResolveBlockNode appends the root block last, index absIDBcount - 1 holds
            // the block's own entry. Everything at index absIDBcount and above comes from the code
            // block.
            int absIDBcount = iiDbList.Count;

            // The lookup is a deferred query, so each Any and First call below enumerates the
            // compiler blocks folder again. For DB 5 it looks for "DB5_C".
            var CodeBlocks = block.Cpu.ProgamBlockFolder.SafetyCompilerBlocksFolder.FailsafeBlocks.Where(codeBlock => codeBlock.BlockName.Equals("DB" + block.BlockNumber.ToString() + "_C"));
            if (CodeBlocks.Any())
            {
                ResolveBlockNode(CodeBlocks.First(), iCHK_Signatures, ref iiDbList, String.Empty, CodeBlocks.First().BlockName, blockNodeInstName, offline);
            
                // -- add lower level FCs to arraylist
                for (int i = 0; i < absIDBcount; i++)
                {
                    // Depth of the original entry relative to the block name, plus one. For
                    // example, path "Inst.Sub" with block name "DB5" gives 2 - 1 + 1 = 2.
                    int pathLvl = iiDbList[i].Path.Split('.').Length - block.BlockName.Split('.').Length + 1;

                    for (int j = absIDBcount; j < iiDbList.Count; j++)
                    {
                        int pathLen = iiDbList[j].Path.Split('.').Length;

                        if (pathLen == pathLvl)
                        {
                            // An appended entry matches when its name is the original's name plus
                            // "_C", or when it sits at the top level (one path segment). Its
                            // variables and signatures move into the original, and it is removed.
                            // The break is needed because RemoveAt shifts the later indexes.
                            if (iiDbList[j].Name.Equals(iiDbList[i].Name + "_C") || pathLen == 1)
                            {
                                iiDbList[i].Variables.AddRange(iiDbList[j].Variables);
                                iiDbList[i].BelongingBSignatures.AddRange(iiDbList[j].BelongingBSignatures);
                                iiDbList.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }

                // -- remove codeblocks of DBs from array
                int targetIndex = absIDBcount;
                // Drains every appended entry, so iiDbList ends with only the original entries.
                // Only entries whose BelongingBsignature starts with "FC" and ends with "_C" are
                // kept, in fcInstances.
                while (targetIndex < iiDbList.Count)
                {
                    if (iiDbList[targetIndex].BelongingBsignature.StartsWith("FC") && iiDbList[targetIndex].BelongingBsignature.EndsWith("_C"))
                    {
                        fcInstances.Add(iiDbList[targetIndex]);
                    }
                    iiDbList.RemoveAt(targetIndex);
                }
            }
            // -- if block is Shared DB or UDT DB -> GlobalVars
            if (block is IFSharedDataBlock || block is IFUdtFDataBlock)
            {
                // For shared DBs and UDT DBs, HandleSharedDB works on a copy of the block's own
                // variables. The result then replaces the entry's variable list in place.
                List<Variable> sharedDbVariables = new List<Variable>(iiDbList[absIDBcount - 1].Variables);
                HandleSharedDB(block, ref sharedDbVariables, offline);

                iiDbList[absIDBcount - 1].Variables.Clear();
                iiDbList[absIDBcount - 1].Variables.AddRange(sharedDbVariables);
            }
            // -- if block is MainIDB -> try to get corresponding FC Code Block
            else if (!CodeBlocks.Any() && block.BlockType == BlockClass.DB)
            {
                // A DB with no "DB<n>_C" code block is treated as a coded main IDB. Its name is
                // passed to GetSafetyMainFC, which compares it against "FC<n>_IDB_C".
                string targetMainFC = GetSafetyMainFC((IFCpu)block.Cpu, block.BlockName);
                if (targetMainFC != null)
                {
                    // -- remove codeblocks of DBs from array
                    int targetIndex = 0;
                    // Starting at 0, this loop empties iiDbList completely and keeps only the FC
                    // code entries in fcInstances.
                    while (targetIndex < iiDbList.Count)
                    {
                        if (iiDbList[targetIndex].BelongingBsignature.StartsWith("FC") && iiDbList[targetIndex].BelongingBsignature.EndsWith("_C"))
                        {
                            fcInstances.Add(iiDbList[targetIndex]);
                        }
                        iiDbList.RemoveAt(targetIndex);
                    }
                }
            }
            return fcInstances;
        }

        /// <summary>
        /// fcInstances -> collection of FC Code Blocks, not instances.
        /// </summary>
        private void ResolveFCBlocks(ref List<IIDB> fcInstances, IEnumerable<BSignature> iCHK_Signatures, IEnumerable<IFBlock> fcBlocks)
        {
            // Maps each FC name to its number. The ContainsValue check adds a block number only
            // once.
            Dictionary<string, int> moveCodeInstanceVars = new Dictionary<string, int>();

            foreach (var fcBlock in fcBlocks)
            {
                // An entry belongs to an FC when its path contains "." followed by the FC name.
                // The entry receives signatures whose BlockName, or non-null InstanceName,
                // contains that name.
                foreach (var fcInstance in fcInstances.Where(pathEnty => pathEnty.Path.Contains("." + fcBlock.BlockName)))
                {
                    fcInstance.SetBelongingBSignatures(iCHK_Signatures.Where(x => x.BlockName.Contains(fcBlock.BlockName))
                                                                      .Concat(iCHK_Signatures.Where(x => (x.InstanceName != null) && x.InstanceName.Contains(fcBlock.BlockName)))
                                                                      .ToList());
                    fcInstance.BelongingBsignature = fcBlock.BlockName;
                    fcInstance.SetDSignatures();

                    // -- Create new List <string, int> which contains old FC names and new ones with the same numbering as in IDB 
                    if (!(moveCodeInstanceVars.ContainsValue(fcBlock.BlockNumber)))
                    {
                        moveCodeInstanceVars.Add(fcBlock.BlockName, fcBlock.BlockNumber);
                    }
                }
            }

            // Longer names are replaced first, so a short name that is a prefix of a longer one
            // cannot corrupt it. For example, replacing ".FC_A" before ".FC_AB" would turn the
            // latter into ".FC<n>_CB". With "Motor" numbered 12, ".Motor" becomes ".FC12_C".
            foreach (var fcBlockName in moveCodeInstanceVars.OrderByDescending(kv => kv.Key.Length))
            {
                foreach (var fcInstance in fcInstances)
                {
                    fcInstance.Path = fcInstance.Path.Replace("." + fcBlockName.Key, ".FC" + fcBlockName.Value.ToString() + "_C");
                }
            }
        }

        /// <summary>
        /// Builds one IDB entry for the block and recurses into each multi-instance member. Child
        /// entries are therefore added to iiDbList before the parent's. Returns the name used to
        /// match signatures: the function block name for instance DBs, and the block's own name
        /// otherwise.
        /// </summary>
        private string ResolveBlockNode(IOfflineBlockBase block, IEnumerable<BSignature> iCHK_Signatures, ref List<IIDB> iiDbList, string variablePath, string child, string iiDbName, bool offline)
        {
            List<Variable> vars = new List<Variable>();
            Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation.IDB localIIDB = new Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation.IDB();

            string idbName = block.BlockName;
            bool isIDB = false;

            if (block.BlockType == BlockClass.DB)
            {
                try
                {
                    // -- get Online Access, so we can get Values of Actual Variables
                    GetOnlineAccess(block);

                    // -- determine the LID paths of the variables
                    FillLidPathList(offline);
                }
                catch (InvalidOperationException ex)
                {
                    // Only this call and the recursion below see the offline switch. The caller's
                    // flag is unchanged.
                    offline = true;
                }
            }

            // Members in the undefined static section and in the Temp section are excluded from
            // both recursion and variable construction.
            var filteredChildren = block.BlockInterface.Children
                .Where(dM => dM.Section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.SectionStaticUndefined
                && !(dM.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp));

            foreach (var dataMember in filteredChildren)
            {
                if (dataMember.IsMultiInstance)
                {
                    // Multi-instance members get their own entry, with the member path extended
                    // and the member name as the child name.
                    ResolveBlockNode(dataMember.MultiInstanceBlock, iCHK_Signatures, ref iiDbList, GetVariablePath(dataMember, variablePath), dataMember.Name, iiDbName, offline);
                }
                else
                {
                    ConstructVariable(dataMember, ref vars, offline, dataMember, GetVariablePath(dataMember, variablePath));
                }
            }

            // -- if block is DB
            if (block.BlockType == BlockClass.DB)
            {
                // -- if block is InstanceDB
                if (!(block is IFSharedDataBlock) && !(block is IFUdtFDataBlock))
                {
                    IFFunctionBlock iFB = ((Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.FInstanceDataBlock)block).FunctionBlock;
                    idbName = iFB.BlockName;
                }
                else
                {
                    // The flag set here marks shared DBs and UDT DBs. Their signatures are then
                    // matched by InstanceName against the DB's own name, and an empty name is
                    // passed on.
                    isIDB = true;
                }
            }

            if (isIDB)
            {
                // Signatures with an empty InstanceName are skipped before the comparison.
                localIIDB.InitializeIDB(vars, iCHK_Signatures.Where(x =>
                 (!string.IsNullOrEmpty(x.InstanceName)) && x.InstanceName.Equals(idbName)).ToList(), variablePath, child, "");
            }
            else
            {
                localIIDB.InitializeIDB(vars, iCHK_Signatures.Where(x =>
                    (!string.IsNullOrEmpty(x.BlockName)) && x.BlockName.Equals(idbName)).ToList(), variablePath, child, idbName);
            }
            iiDbList.Add(localIIDB);

            return idbName;
        }

        /// <summary>
        /// Returns the main caller names of the runtime groups that have a main safety block. For a
        /// CPU, every such group is included. For a block, a group is included when the block is
        /// one of its shared DBs or plain blocks by name. A coded DB "DB&lt;n&gt;_C" is also
        /// included when the group has a plain block numbered n, or a code block or system plain
        /// named n.
        /// </summary>
        private string[] SafetyMainCaller(object block_or_cpu)
        {
            string blockNumber = null;
            IFCpu fCpu;
            IOfflineBlockBase iOBlock = block_or_cpu as IOfflineBlockBase;
            
            if (iOBlock != null)
            {
                fCpu = (IFCpu)iOBlock.Cpu;
                blockNumber = IsCodedDB(iOBlock);
            }
            else
            {
                fCpu = (IFCpu)block_or_cpu;
            }
            
            List<string> srMainCallersFiltered = new List<string>();
            ITreeBuilder treeBuilderService = (ITreeBuilder)WorkingContext.DlcManager.Load(Dlcs.TreeBuilderService);

            foreach (var safetyRuntimeGroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                if (!safetyRuntimeGroup.MainBlocks.HasMainSafetyBlock)
                {
                    continue;
                }
                if (!(block_or_cpu is IFCpu))
                {
                    // -- only not a shared DB
                    if (!treeBuilderService.GetPlainTree(safetyRuntimeGroup).GetAllSharedDbs().Any(s => s.BlockName.Equals(((IOfflineBlockBase)block_or_cpu).BlockName)))
                    {
                        if (!treeBuilderService.GetPlainTree(safetyRuntimeGroup).GetAllPlainBlocks().Any(u => u.FBlock.BlockName.Equals(((IOfflineBlockBase)block_or_cpu).BlockName)))
                        {
                            // -- different Runtime Group than the base block -> only Coded SharedDb
                            if (blockNumber == null || !treeBuilderService.GetPlainTree(safetyRuntimeGroup).GetAllPlainBlocks().Any(u => u.FBlock.BlockNumber.ToString().Equals(blockNumber)))
                            {
                                if (blockNumber == null)
                                {
                                    continue;
                                }

                                // -- coded CodeBlock always in first Runtime group
                                if (!treeBuilderService.GetPlainTree(safetyRuntimeGroup).GetAllCodeBlocksAndSystemPlains().Any(u => u.PlainName.Equals(blockNumber)))
                                {
                                    continue;
                                }
                            }
                        }
                    }
                }
                srMainCallersFiltered.Add(safetyRuntimeGroup.MainBlocks.SafetyMainCaller.BlockName);
            }

            return srMainCallersFiltered.ToArray();
        }

        private string IsCodedDB(IOfflineBlockBase block)
        {
            string sBlockName = block.BlockName;

            // Returns the text between "DB" and "_C". For example, "DB12_C" has length 6, so
            // Substring(2, 2) gives "12". The length check excludes "DB_C". Any other name gives
            // null.
            if (sBlockName.StartsWith("DB") && sBlockName.EndsWith("_C") && sBlockName.Length > 4)
            {
                return sBlockName.Substring(2, sBlockName.Length - 4);
            }
            return null;
        }
    }
}
