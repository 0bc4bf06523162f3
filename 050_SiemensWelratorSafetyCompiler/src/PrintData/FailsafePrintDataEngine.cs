/*
 * Collects the print data for one failsafe controller target. Init builds the block table, the
 * signature service and the program object. It then takes one of two paths: classic controllers
 * get runtime group print objects, and others get three structures built by walking every runtime
 * group's plain tree. Those structures are a matrix of Profibus communication calls, a map from
 * blocks to runtime group IDs and a matrix of non-failsafe read accesses. A Plus builder that
 * throws is replaced by an empty or default structure and sets m_IncompleteProgram, which
 * GeneralData copies when it is first created. Before a standard compile, version records are
 * written into the program's compilation info, and the VersionOfLastCompile members read them
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    /// <summary>
    /// Implements both the print data contract and the compile notification, so the version records
    /// written in NotifyBeforeCompile are the ones the VersionOfLastCompile properties later
    /// report.
    /// </summary>
    internal class FailsafePrintDataEngine : AbstractDlc, IFailsafePrintDataEngine, IStandardCompileNotification
    {
        #region private members
        /// <summary>
        /// First argument of every AddComData row built from a real communication call; the
        /// fallback rows in TryInitCpuCpuComList use "??" in this position instead.
        /// </summary>
        private const string ProfibusTypeKey = "Profibus";
        /// <summary>
        /// Readonly and set to false in the only constructor, so InitBlockRtgMap maps only main,
        /// user and driver blocks; the schema, control, frame-logic, communication and coded-block
        /// branches run only when it is true.
        /// </summary>
        private readonly bool m_IncludeAllBlocksInBlockRtgMap;
        private ICoreObject m_ControllerTarget;
        private IFailsafeBlockTable m_BlockTable;
        /// <summary>
        /// Maps a block extension to the distinct runtime group IDs it occurs in; stays null when
        /// the target is a classic PLC, because only the non-classic path builds it.
        /// </summary>
        private Dictionary<IFBlockExtension, List<int>> m_BlockRtgMap;
        private IFailsafeSignature m_SignatureService;
        private FProgram m_Program;
        private FailsafePrintDataGeneral m_GeneralData;
        private List<IFailsafePrintDataRuntimegroup> m_Runtimegroups;
        private CpuComMatrix m_CpuComMatrix;
        private IDataAccessMatrix m_StandardDataAccessMatrix;
        /// <summary>
        /// Set to true by any Plus initialization step that catches an exception and never reset
        /// afterwards; GeneralData reads it only once, when it creates m_GeneralData.
        /// </summary>
        private bool m_IncompleteProgram;
        #endregion

        private FailsafePrintDataEngine()
        {
            m_IncludeAllBlocksInBlockRtgMap = false;
            m_IncompleteProgram = false;
        }

        /// <summary>
        /// Registers the services that the lazy Resolve calls later look up; the classic compile
        /// factory is registered with a concrete implementation type, the others by their DLC
        /// identifiers.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            Register<ITreeBuilder>(Dlcs.TreeBuilderService);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IClassicCompileFactory, ClassicCompileFactory>();
            Register<IIecplInfoPublicFacade>(Dlcs.IecplUtilities);
            Register<ISafetyUmacAuthorization>(Dlcs.SafetyUmacServiceDlc);
        }

        private IFailsafeLibraryService FailsafeLibraryService => Resolve<IFailsafeLibraryService>();
        private IFailsafeReleaseManagementService FailsafeReleaseManagementService => Resolve<IFailsafeReleaseManagementService>();

        #region IFailsafePrintDataEngine Members

        /// <summary>
        /// The target is stored before anything else because every later initialization step reads
        /// m_ControllerTarget. The result reports only PlcInitialization; the PLC-specific data is
        /// built even when that step failed.
        /// </summary>
        public bool Init(ICoreObject controllerTarget)
        {
            m_ControllerTarget = controllerTarget;

            bool plcInitializationSucceeded = PlcInitialization(controllerTarget);

            TryInitPlcSpecificData();

            return plcInitializationSucceeded;
        }

        private void TryInitPlcSpecificData()
        {
            // Classic targets get only runtime groups, so BlockRtgMap, StandardDataAccessMatrix
            // and GetCpuComMatrix stay null for them; for other targets, Runtimegroups falls back
            // to an empty list in its getter.
            if (IecplUtilities.IsClassicPLC(m_ControllerTarget))
            {
                TryInitRuntimegroup();
            }
            else
            {
                TryInitPlusPlcData();
            }
        }

        private void TryInitPlusPlcData()
        {
            TryInitCpuCpuComList();
            TryInitBlockRtgMap();
            TryInitDataAccess();
        }

        /// <summary>
        /// Succeeds only when both the block table and the signature service exist, and m_Program
        /// is assigned only in that case. If the factory DLC cannot be loaded or is of another
        /// type, the as cast gives null, the ?. leaves m_BlockTable null and nothing else is
        /// created.
        /// </summary>
        private bool PlcInitialization(ICoreObject controllerTarget)
        {
            var isSuccessful = false;
            var blockTableFactory = WorkingContext.DlcManager.Load(Dlcs.FailsafeBlockTableFactory) as IFailsafeBlockTableFactory;
            m_BlockTable = blockTableFactory?.GetOrCreateBlockTable(controllerTarget, FailsafeBlockTableContext.Print);

            if (m_BlockTable != null)
            {
                var signatureFactory = Resolve<IClassicCompileFactory>().CreateFailsafeSignatureFactory();
                // The same CPU wrapper is passed to the signature factory and the program factory,
                // so both work on one object.
                var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
                if (signatureFactory != null)
                {
                    m_SignatureService = signatureFactory.GetOrCreateSignatureService(fCpu);
                }

                if (m_SignatureService != null)
                {
                    m_Program = Resolve<IClassicCompileFactory>().CreateFailsafeProgram(fCpu) as FProgram;
                    isSuccessful = true;
                }
            }

            return isSuccessful;
        }

        public CpuComMatrix GetCpuComMatrix()
        {
            return m_CpuComMatrix;
        }

        /// <summary>
        /// Any exception from the full scan discards whatever the partial matrix held and replaces
        /// it with the fallback rows below.
        /// </summary>
        private void TryInitCpuCpuComList()
        {
            try
            {
                InitCpuCpuComList();
            }
            catch
            {
                // The fallback keeps one row for each of the four parameter names used in
                // AddProfibusCommunicationData, with every other field set to "??", so the
                // printout still lists the parameters; the program is then marked incomplete.
                m_CpuComMatrix = new CpuComMatrix();
                m_CpuComMatrix.AddComData("??", "??", "??", "DP_DP_ID", "??");
                m_CpuComMatrix.AddComData("??", "??", "??", "DPDPID_DYNAMICALLYWIRED", "??");
                m_CpuComMatrix.AddComData("??", "??", "??", "LADDR", "??");
                m_CpuComMatrix.AddComData("??", "??", "??", "TIMEOUT", "??");
                m_IncompleteProgram = true;
            }
        }

        /// <summary>
        /// Starts from a fresh matrix, so an invalid or missing CPU leaves it empty instead of
        /// null; one scan follows per runtime group.
        /// </summary>
        private void InitCpuCpuComList()
        {
            m_CpuComMatrix = new CpuComMatrix();

            if (!FailsafeObjectFactory.TryCreate<IFCpu>(m_ControllerTarget, out var fCpu) || !fCpu.IsValid)
            {
                return;
            }

            var treeBuilder = Resolve<ITreeBuilder>();
            foreach (var rtg in fCpu.FailsafeProgram.Runtimegroups)
            {
                GetConnectionDataForRuntimegroup(treeBuilder, rtg);
            }
        }

        /// <summary>
        /// The plain tree is disposed as soon as this runtime group is scanned; library blocks are
        /// filtered out, so only user code blocks are searched for communication calls.
        /// </summary>
        private void GetConnectionDataForRuntimegroup(ITreeBuilder treeBuilder, IFRuntimegroup rtg)
        {
            using (var plainTree = treeBuilder.GetPlainTree(rtg))
            {
                foreach (var plainBlockContent in plainTree.GetAllCodeBlocks().NoneLibraryBlocks())
                {
                    GetPlainBlockConnectionData(plainBlockContent, rtg);
                }
            }
        }

        /// <summary>
        /// Network numbers count from 1 in the order of Nets and go up after every net, including
        /// nets with no nodes; for example, a call in the third net is reported as network 3.
        /// </summary>
        private void GetPlainBlockConnectionData(IPlainSourceBlockContent plainBlockContent, IFRuntimegroup rtg)
        {
            var networkNr = 1;
            foreach (var net in plainBlockContent.Nets)
            {
                foreach (var fNode in net.FNodes)
                {
                    GetNodeConnectionData(fNode, rtg, plainBlockContent, networkNr);
                }

                networkNr++;
            }
        }

        /// <summary>
        /// Only library calls whose called block is a Profibus communication block produce rows;
        /// every other node is ignored.
        /// </summary>
        private void GetNodeConnectionData(IFNode fNode, IFRuntimegroup rtg, IPlainSourceBlockContent plainBlockContent, int network)
        {
            if (!fNode.IsLibraryCall)
            {
                return;
            }

            var libraryBlock = ((IFLibraryCallNode)fNode).CalledLibBlock.FBlockExtension as IFLibraryBlock;
            if (libraryBlock == null || !FailsafeLibraryService.SystemBlocks.IsProfibusCommunicationBlock(libraryBlock.VersionGuid))
            {
                return;
            }

            GetConnectionData(fNode, rtg, plainBlockContent, network);
        }

        /// <summary>
        /// Calls that have no instance data block produce no row, because the instance name and
        /// input lookup both depend on it.
        /// </summary>
        private void GetConnectionData(IFNode fNode, IFRuntimegroup rtg, IPlainSourceBlockContent plainBlockContent, int network)
        {
            var idb = fNode.Connections.Callable.InstanceDataBlock;
            if (idb != null)
            {
                AddProfibusCommunicationData(fNode, idb, rtg, plainBlockContent, network);
            }
        }

        /// <summary>
        /// Writes four rows that share one primary key (call name plus instance) and one secondary
        /// key (runtime group, block and network). Only the DP_DP_ID lookup keeps its
        /// dynamic-wiring flag; the flags returned for LADDR and TIMEOUT are dropped.
        /// </summary>
        private void AddProfibusCommunicationData(IFNode fNode, IFInstanceDataBlock idb, IFRuntimegroup rtg, IPlainSourceBlockContent plainBlockContent, int network)
        {
            var dependencies = GetWiredData(plainBlockContent.FPlainSourceBlock.FBlock, fNode, idb, "DP_DP_ID");
            var dpdpidDynamicallyWired = dependencies.Item1;
            var isDynamicallyWired = dependencies.Item2;

            var ladr = GetWiredData(plainBlockContent.FPlainSourceBlock.FBlock, fNode, idb, "LADDR").Item1;

            // The "--" default applies only on the know-how-protected path when no matching
            // optional parameter exists; for an unprotected block, an unresolvable TIMEOUT yields
            // an empty string.
            var timeout = GetWiredData(plainBlockContent.FPlainSourceBlock.FBlock, fNode, idb, "TIMEOUT", "--").Item1;

            // Display names are built as name plus absolute name in brackets, for example "Inst"
            // and "DB5" give "Inst [DB5]"; the block name below uses the same pattern.
            var instanceName = idb.Name + " [" + idb.AbsoluteName + "]";
            var networkNr = GetUsedInNetwork(plainBlockContent.FPlainSourceBlock.FBlock, fNode, network);
            var blockName = fNode.Ident.BlockParent.BlockName + " [" + fNode.Ident.BlockParent.BlockAbsoluteName + "]";

            var primaryKey = CpuComMatrix.CreatePrimaryKey(fNode.Ident.Name, instanceName);
            var secondaryKey = CpuComMatrix.CreateSecondaryKey(rtg.Name, blockName, networkNr);

            m_CpuComMatrix.AddComData(ProfibusTypeKey, primaryKey, secondaryKey, "DP_DP_ID", dpdpidDynamicallyWired);
            m_CpuComMatrix.AddComData(ProfibusTypeKey, primaryKey, secondaryKey, "DPDPID_DYNAMICALLYWIRED", isDynamicallyWired.ToString());
            m_CpuComMatrix.AddComData(ProfibusTypeKey, primaryKey, secondaryKey, "LADDR", ladr);
            m_CpuComMatrix.AddComData(ProfibusTypeKey, primaryKey, secondaryKey, "TIMEOUT", timeout);
        }

        /// <summary>
        /// For a know-how-protected source block, the value is taken from the node's optional
        /// parameters instead of its input connections. The second item is true when the input is
        /// fed by a variable rather than a constant.
        /// </summary>
        private (string, bool) GetWiredData(IFBlock sourceBlock, IFNode fNode, IFInstanceDataBlock idb, string parameter, string defaultValue = "")
        {
            return sourceBlock.IsUserKnowHowProtected
            ? GetInputContactValueFromKhpStorage(fNode, parameter, defaultValue)
            : GetInputContactValue(fNode, idb, parameter);
        }

        /// <summary>
        /// For protected blocks, the network comes from the first optional parameter's recorded
        /// usage, or an empty string when there is none; otherwise it is the counted plain network
        /// number.
        /// </summary>
        private string GetUsedInNetwork(IFBlock sourceBlock, IFNode fNode, int plainNetworkNr)
        {
            if (sourceBlock.IsUserKnowHowProtected)
            {
                var dependencyParameter = fNode.OptionalParameters.FirstOrDefault();
                if (dependencyParameter != null)
                {
                    return dependencyParameter.NetworkIdOfUsage.ToString();
                }
            }
            else
            {
                return plainNetworkNr.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Matches a parameter whose type name text equals the input name; a non-constant parameter
        /// is reported as dynamically wired.
        /// </summary>
        private (string, bool) GetInputContactValueFromKhpStorage(IFNode fNode, string inputName, string defaultValue)
        {
            var khpStorageInput = fNode.OptionalParameters.FirstOrDefault(t => t.ParameterType.ToString() == inputName);
            if (khpStorageInput != null)
            {
                return (khpStorageInput.DisplayValueStatic, !khpStorageInput.IsConstant);
            }

            return (defaultValue, false);
        }

        /// <summary>
        /// Returns an empty string with false when the instance has no function block, the input is
        /// not declared, the computed position is beyond the node's inputs, or the connected input
        /// has no ident.
        /// </summary>
        private (string, bool) GetInputContactValue(IFNode fNode, IFInstanceDataBlock idb, string inputName)
        {
            var value = (string.Empty, false);
            if (!idb.HasFunctionBlock)
            {
                return value;
            }

            var fb = idb.FunctionBlock;
            if (!HasInputMember(fb, inputName))
            {
                return value;
            }

            // The position in the FB interface becomes a position in the node's input connections,
            // shifted when an enable input is present.
            var index = GetIndexOfInput(fNode, inputName, fb);
            if (fNode.Connections.Inputs.Count() <= index)
            {
                return value;
            }

            var inputNode = fNode.Connections.Inputs.ElementAt(index);

            return !inputNode.HasIdent
                ? value
                : TryGetConstantValue(inputNode);
        }

        /// <summary>
        /// Example: with LADDR as the third declared input (index 2) and an enable input present,
        /// the connection at index 3 is read.
        /// </summary>
        private int GetIndexOfInput(IFNode fNode, string inputName, IFFunctionBlock fb)
        {
            var result = GetInputMemberIndex(fb, inputName);
            if (fNode.Connections.HasEnableInput)
            {
                result++;
            }

            return result;
        }

        /// <summary>
        /// A constant yields its string value and false; any other ident yields its variable name
        /// and true, which the callers treat as dynamically wired.
        /// </summary>
        private static (string, bool) TryGetConstantValue(IFNode inputNode)
        {
            return inputNode.Ident.IsAnyKindContaining(IdentKind.IDENT_KIND_CONSTANT)
                ? (((IConstantWrapper)inputNode.Ident).StringValue, false)
                : (inputNode.Ident.VariableName, true);
        }

        /// <summary>
        /// Returns the zero-based position of the named input. When the name is absent, it returns
        /// the number of inputs, so callers check HasInputMember first; for example, inputs A, B, C
        /// give 1 for "B" and 3 for "X".
        /// </summary>
        private int GetInputMemberIndex(IFBlock fBlock, string memberName)
        {
            var index = 0;

            var blockInterface = fBlock.BlockInterface;
            if (blockInterface != null && blockInterface.HasInputs)
            {
                foreach (var inputMember in blockInterface.Inputs.Children)
                {
                    if (memberName == inputMember.Name)
                    {
                        return index;
                    }

                    index++;
                }
            }

            return index;
        }

        /// <summary>
        /// Also returns false when the block has no interface or no inputs, which ends the lookup
        /// in GetInputContactValue.
        /// </summary>
        private bool HasInputMember(IFBlock fBlock, string memberName)
        {
            var blockInterface = fBlock.BlockInterface;
            if (blockInterface != null && blockInterface.HasInputs)
            {
                foreach (var inputMember in blockInterface.Inputs.Children)
                {
                    if (memberName == inputMember.Name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// If the scan throws, any partially filled map is discarded for an empty one and the
        /// program is marked incomplete.
        /// </summary>
        private void TryInitBlockRtgMap()
        {
            try
            {
                InitBlockRtgMap();
            }
            catch
            {
                m_BlockRtgMap = new Dictionary<IFBlockExtension, List<int>>();
                m_IncompleteProgram = true;
            }
        }

        /// <summary>
        /// A fresh map is used so that an invalid CPU gives an empty map. Runtime groups are
        /// visited in program order, so each block's ID list follows that order, and every plain
        /// tree is disposed once its group is mapped.
        /// </summary>
        private void InitBlockRtgMap()
        {
            m_BlockRtgMap = new Dictionary<IFBlockExtension, List<int>>();

            if (!FailsafeObjectFactory.TryCreate<IFCpu>(m_ControllerTarget, out var fCpu) || !fCpu.IsValid)
            {
                return;
            }

            var treeBuilder = Resolve<ITreeBuilder>();
            foreach (var rtg in fCpu.FailsafeProgram.Runtimegroups)
            {
                using (var plainTree = treeBuilder.GetPlainTree(rtg))
                {
                    if (m_IncludeAllBlocksInBlockRtgMap)
                    {
                        MapSchemaBlocksToRtg(rtg);
                        MapControlBlocksToRtg(rtg);
                        MapFramelogicBlocksToRtg(rtg);
                        MapCommunicationBlocksToRtg(rtg);
                    }

                    MapMainBlocksToRtg(rtg);
                    MapUserBlocksToRtg(plainTree, rtg);
                    MapDriverIdbBlocksToRtg(rtg, plainTree);
                }
            }
        }

        /// <summary>
        /// Unlike the communication and data-access scans, no library filter is applied here, so
        /// every plain block in the tree is mapped to the group.
        /// </summary>
        private void MapUserBlocksToRtg(IPlainTree plainTree, IFRuntimegroup rtg)
        {
            foreach (var plainBlockContent in plainTree.GetAllPlainBlocks())
            {
                MapBlockToRtg(plainBlockContent.FBlock, rtg);
                if (m_IncludeAllBlocksInBlockRtgMap)
                {
                    MapCodedBlockToRtg(rtg, plainBlockContent);
                }
            }
        }

        private void MapCodedBlockToRtg(IFRuntimegroup rtg, IFPlainBlock plainBlockContent)
        {
            if (plainBlockContent.HasCodedBlock)
            {
                MapBlockToRtg(plainBlockContent.CodedBlock.FBlock, rtg);
            }
        }

        /// <summary>
        /// Only a runtime group with a valid FOB contributes its main caller, and only when that
        /// caller is a valid organisation block.
        /// </summary>
        private void MapMainBlocksToRtg(IFRuntimegroup rtg)
        {
            if (!rtg.HasValidFob)
            {
                return;
            }

            var safetyMainCaller = rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock;
            if (safetyMainCaller != null && safetyMainCaller.IsValid)
            {
                MapBlockToRtg((IFBlock)rtg.MainBlocks.SafetyMainCaller, rtg);
            }
        }

        /// <summary>
        /// Skips groups without used F-modules, modules with no FModule and modules without module
        /// information; a cover module contributes its user-relevant instance block when it has
        /// one.
        /// </summary>
        private void MapDriverIdbBlocksToRtg(IFRuntimegroup rtg, IPlainTree plainTree)
        {
            if (plainTree.UsedFModules == null || !plainTree.UsedFModules.Any())
            {
                return;
            }

            foreach (var fModule in plainTree.UsedFModules.Where(module => module?.FModule != null).Select(fModule => fModule.FModule))
            {
                if ((fModule.ModuleInformationExtension == null))
                {
                    continue;
                }

                var coverModule = fModule.GetDriverConceptModule<ICoverModule>();
                if (coverModule.HasUserRelevantInstance)
                {
                    MapBlockToRtg(coverModule.UserRelevantInstance.Block, rtg);
                }
            }
        }

        /// <summary>
        /// These schema blocks belong to the CPU-wide program rather than the group, so each one
        /// ends up listed under every runtime group ID.
        /// </summary>
        private void MapSchemaBlocksToRtg(IFRuntimegroup rtg)
        {
            if (rtg.FCpu.FailsafeProgram.ControlBlocks.HasControl1Schema)
            {
                MapBlockToRtg(rtg.FCpu.FailsafeProgram.ControlBlocks.Control1Schema, rtg);
            }

            if (rtg.FCpu.FailsafeProgram.ControlBlocks.HasControl2Schema)
            {
                MapBlockToRtg(rtg.FCpu.FailsafeProgram.ControlBlocks.Control2Schema, rtg);
            }

            if (rtg.FCpu.FailsafeProgram.ControlBlocks.HasControlDSchema)
            {
                MapBlockToRtg(rtg.FCpu.FailsafeProgram.ControlBlocks.ControlDSchema, rtg);
            }

            if (rtg.FCpu.FailsafeProgram.FrameLogicBlocks.HasFEtLISchema)
            {
                MapBlockToRtg(rtg.FCpu.FailsafeProgram.FrameLogicBlocks.FEtLISchema, rtg);
            }
        }

        /// <summary>
        /// The system info DB is CPU-wide and is therefore mapped to every group, while the control
        /// instances come from the group itself.
        /// </summary>
        private void MapControlBlocksToRtg(IFRuntimegroup rtg)
        {
            if (rtg.FCpu.FailsafeProgram.ControlBlocks.HasSystemInfoDb)
            {
                MapBlockToRtg(rtg.FCpu.FailsafeProgram.ControlBlocks.FSystemInfoDb.DataBlock, rtg);
            }

            if (rtg.ControlBlocks.HasControl1Instance)
            {
                MapBlockToRtg(rtg.ControlBlocks.Control1Instance, rtg);
            }

            if (rtg.ControlBlocks.HasControl2Instance)
            {
                MapBlockToRtg(rtg.ControlBlocks.Control2Instance, rtg);
            }

            if (rtg.ControlBlocks.HasControlDInstance)
            {
                MapBlockToRtg(rtg.ControlBlocks.ControlDInstance, rtg);
            }
        }

        private void MapFramelogicBlocksToRtg(IFRuntimegroup rtg)
        {
            if (rtg.FrameLogicBlocks.HasFEtLIInstance)
            {
                MapBlockToRtg(rtg.FrameLogicBlocks.FEtLIInstance, rtg);
            }

            if (rtg.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                MapBlockToRtg(rtg.FrameLogicBlocks.SystemAckOpInstance, rtg);
            }
        }

        /// <summary>
        /// Both the group's communication and its communication block must exist before either the
        /// data block or the coded block is mapped.
        /// </summary>
        private void MapCommunicationBlocksToRtg(IFRuntimegroup rtg)
        {
            if (rtg.HasCommunication)
            {
                if (rtg.Communication.HasCommunicationBlock)
                {
                    MapBlockToRtg(rtg.Communication.CommunicationBlock.DataBlock, rtg);
                    MapCommunicationCodedBlockToRtg(rtg);
                }
            }
        }

        private void MapCommunicationCodedBlockToRtg(IFRuntimegroup rtg)
        {
            if (rtg.Communication.CommunicationBlock.HasCodedBlock)
            {
                // When the CodedBlock of the RTG communication block is a DB then only set the BlockRtgMap for the DataBlock and not the surrounding FB
                MapBlockToRtg(rtg.Communication.CommunicationBlock.CodedBlock.DataBlock, rtg);
            }
        }

        /// <summary>
        /// Entries are keyed by block extension, so different block wrappers of the same block
        /// share one list. Repeated IDs are skipped; for example, one block seen twice in group 1
        /// and once in group 2 gets [1, 2].
        /// </summary>
        private void MapBlockToRtg(IFBlock fBlock, IFRuntimegroup rtg)
        {
            if (fBlock == null)
            {
                // The current block does not exist in the current tree.
                return;
            }

            var fBlockExtension = fBlock.FBlockExtension;
            if (!m_BlockRtgMap.Keys.Contains(fBlockExtension))
            {
                m_BlockRtgMap.Add(fBlockExtension, new List<int>());
            }

            if (!m_BlockRtgMap[fBlockExtension].Contains(rtg.RuntimegroupID))
            {
                m_BlockRtgMap[fBlockExtension].Add(rtg.RuntimegroupID);
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by a caller affect later reads.
        /// </summary>
        public Dictionary<IFBlockExtension, List<int>> BlockRtgMap => m_BlockRtgMap;

        private void TryInitDataAccess()
        {
            try
            {
                InitDataAccess();
            }
            catch
            {
                m_StandardDataAccessMatrix = new DataAccessMatrix();
                m_IncompleteProgram = true;
            }
        }

        /// <summary>
        /// Starts from an empty matrix, so an invalid CPU still yields a matrix. Each qualifying
        /// read in a non-library code block adds one dataset, with network numbers counted from 1
        /// in the same way as the communication scan.
        /// </summary>
        private void InitDataAccess()
        {
            m_StandardDataAccessMatrix = new DataAccessMatrix();
            FailsafeObjectFactory.TryCreate<IFCpu>(m_ControllerTarget, out var fCpu);
            if (fCpu == null || !fCpu.IsValid)
            {
                return;
            }

            var treeBuilder = Resolve<ITreeBuilder>();
            foreach (var rtg in fCpu.FailsafeProgram.Runtimegroups)
            {
                using (var plainTree = treeBuilder.GetPlainTree(rtg))
                {
                    foreach (var plainBlockContent in plainTree.GetAllCodeBlocks().NoneLibraryBlocks())
                    {
                        var networkNr = 1;
                        foreach (var net in plainBlockContent.Nets)
                        {
                            foreach (var fnode in net.FNodes)
                            {
                                if (TryGetCriticalAccess(fnode, out var ident))
                                {
                                    var dataset = CreateDataAccessDataset(plainBlockContent, rtg, networkNr, ident);
                                    m_StandardDataAccessMatrix.AddDataAccess(dataset);
                                }
                            }

                            networkNr++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The dataset receives a null block when the plain content has no source block.
        /// </summary>
        private static IDataAccessDataset CreateDataAccessDataset(IPlainSourceBlockContent plainBlockContent, IFRuntimegroup rtg, int network, IIdent criticalAccess)
        {
            IFBlock block = null;
            if (plainBlockContent.FPlainSourceBlock != null)
            {
                block = plainBlockContent.FPlainSourceBlock.FBlock;
            }

            return new DataAccessDataset(rtg, network, criticalAccess, block);
        }

        /// <summary>
        /// A node counts as critical only if it has an ident, a cross-reference location with Read
        /// access, and an ident that is neither failsafe nor constant and that carries an IECPL
        /// ident.
        /// </summary>
        private bool TryGetCriticalAccess(IFNode fNode, out IIdent ident)
        {
            ident = null;

            if (HasFNodeNoIdent(fNode) || HasXRefNoReadLocation(fNode))
            {
                return false;
            }

            var identWrapper = fNode.Ident;
            if (identWrapper != null && !identWrapper.IsFailSafe && !identWrapper.IsAnyKindContaining(IdentKind.IDENT_KIND_CONSTANT) && identWrapper.IecplIdent != null)
            {
                ident = identWrapper.IecplIdent;
                return true;
            }

            return false;
        }

        private static bool HasFNodeNoIdent(IFNode fNode)
        {
            return fNode == null || !fNode.HasIdent;
        }

        /// <summary>
        /// Returns true, meaning skip, both when the node has no cross-reference location and when
        /// its access kind is not Read.
        /// </summary>
        private static bool HasXRefNoReadLocation(IFNode fNode)
        {
            if (fNode.HasXRefLocation)
            {
                return fNode.XRefLocation.AccessKind != CrossRefAccessKind.Read;
            }

            return true;
        }

        /// <summary>
        /// Null for classic targets, because only the non-classic path builds the matrix.
        /// </summary>
        public IDataAccessMatrix StandardDataAccessMatrix => m_StandardDataAccessMatrix;

        /// <summary>
        /// A null or invalid CPU is ignored. Otherwise, compilation info is created first when
        /// missing, and then three version records with IDs 1, 2 and 4 are written, all with the
        /// current release version as their type; only the descriptions differ.
        /// </summary>
        void IStandardCompileNotification.NotifyBeforeCompile(IFCpu fCpu)
        {
            if ((fCpu != null) && fCpu.IsValid)
            {
                if (!fCpu.FailsafeProgram.HasCompilationInfo)
                {
                    CreateFailsafeCompilationInfoCore(BusinessLogicHelper.GetFailsafeInfoCore(fCpu));
                }

                IFailsafeCompilation failsafeCompilation = fCpu.FailsafeProgram.CompilationInfo;

                UpdateFailsafeVersion(
                    failsafeCompilation,
                    "Step7",
                    1,
                    FailsafeReleaseManagementService.GetCurrentVersionAsShort(),
                    GetCurrentStep7Version());

                UpdateFailsafeVersion(
                    failsafeCompilation,
                    "Safety",
                    2,
                    FailsafeReleaseManagementService.GetCurrentVersionAsShort(),
                    GetCurrentSafetyVersion(fCpu));

                UpdateFailsafeVersion(
                    failsafeCompilation,
                    "SafetySystem",
                    4,
                    FailsafeReleaseManagementService.GetCurrentVersionAsShort(),
                    GetCurrentSafetySystemVersion(fCpu));
            }
        }

        void IStandardCompileNotification.NotifyAfterCompile(IFCpu fCpu)
        {
            //// Nothing has to be done here
        }

        /// <summary>
        /// Empty when no valid CPU can be created, when the program has no compilation info, or
        /// when no record matches any of the names.
        /// </summary>
        public string Step7VersionOfLastCompile => GetVersionDescriptionFromPersistence(Step7VersionNames);

        /// <summary>
        /// Both spellings are passed to the lookup, so a record named "STEP7" or "Step7" can be
        /// reported.
        /// </summary>
        private IEnumerable<string> Step7VersionNames
        {
            get
            {
                yield return "STEP7";
                yield return "Step7"; //not PL Character exact (see CR_511926)
            }
        }

        public string SafetyVersionOfLastCompile => GetVersionDescriptionFromPersistence(SafetyVersionNames);

        private IEnumerable<string> SafetyVersionNames
        {
            get
            {
                yield return "Safety";
            }
        }

        public string SafetySystemVersionOfLastCompile => GetVersionDescriptionFromPersistence(SafetySystemVersionNames);

        private IEnumerable<string> SafetySystemVersionNames
        {
            get
            {
                return new[] { "SafetySystem" };
            }
        }

        /// <summary>
        /// Reports the stored type of the "Safety" record, and falls back to the current release
        /// version when no record exists, so a missing record cannot be told apart from a current
        /// one.
        /// </summary>
        public short GetSafetyVersionTypeOfLastCompile()
        {
            return GetVersionTypeFromPersistence("Safety");
        }

        private string GetVersionDescriptionFromPersistence(IEnumerable<string> versionNames)
        {
            if (FailsafeObjectFactory.TryCreate<IFCpu>(m_ControllerTarget, out var fCpu))
            {
                if (fCpu.IsValid)
                {
                    if (fCpu.FailsafeProgram.HasCompilationInfo)
                    {
                        return GetFailsafeVersionDescription(
                            fCpu.FailsafeProgram.CompilationInfo,
                            versionNames);
                    }
                }
            }

            return string.Empty;
        }

        private string GetFailsafeVersionDescription(IFailsafeCompilation failsafeCompilationInfoCore, IEnumerable<string> failsafeVersionNames)
        {
            FailsafeVersionElement failsafeVersion;

            if (failsafeCompilationInfoCore.TryGetFailsafeVersion(failsafeVersionNames, out failsafeVersion))
            {
                return failsafeVersion.Description;
            }

            return string.Empty;
        }

        /// <summary>
        /// Every failure branch returns the current release version rather than a marker value.
        /// </summary>
        private short GetVersionTypeFromPersistence(string versionName)
        {
            if (FailsafeObjectFactory.TryCreate<IFCpu>(m_ControllerTarget, out var fCpu))
            {
                if (fCpu.IsValid)
                {
                    if (fCpu.FailsafeProgram.HasCompilationInfo)
                    {
                        return GetFailsafeVersionType(fCpu.FailsafeProgram.CompilationInfo, versionName);
                    }
                }
            }

            return FailsafeReleaseManagementService.GetCurrentVersionAsShort();
        }

        private short GetFailsafeVersionType(IFailsafeCompilation failsafeCompilation, string failsafeVersionName)
        {
            FailsafeVersionElement failsafeVersion;

            if (failsafeCompilation.TryGetFailsafeVersion(new List<string>() { failsafeVersionName }, out failsafeVersion))
            {
                return failsafeVersion.Type;
            }

            return FailsafeReleaseManagementService.GetCurrentVersionAsShort();
        }

        /// <summary>
        /// Does nothing when the info core is null.
        /// </summary>
        private void CreateFailsafeCompilationInfoCore(ICoreObject failsafeInfoCore)
        {
            if (failsafeInfoCore != null)
            {
                FailsafeCompilationInfo.CreateInstance(failsafeInfoCore.Context, failsafeInfoCore);
            }
        }


        private void UpdateFailsafeVersion(IFailsafeCompilation failsafeCompilation, string failsafeVersionName, int failsafeVersionId, short failsafeVersionType, string description)
        {
            failsafeCompilation.UpdateFailsafeVersion(failsafeVersionName, failsafeVersionId, failsafeVersionType, description);
        }

        private string GetCurrentStep7Version()
        {
            return FailsafeReleaseManagementService.GetCurrentStep7Version();
        }

        private string GetCurrentSafetyVersion(IFCpu fCpu)
        {
            return FailsafeReleaseManagementService.GetSafetyProgramVersionFormatted(fCpu);
        }

        /// <summary>
        /// Empty for a null or invalid CPU.
        /// </summary>
        private string GetCurrentSafetySystemVersion(IFCpu fCpu)
        {
            return fCpu != null && fCpu.IsValid ? fCpu.FProgramSettings.SafetySystemVersion : string.Empty;
        }

        /// <summary>
        /// Only these three exception types are caught; any other propagates out of Init. Unlike
        /// the Plus builders, this fallback does not mark the program incomplete.
        /// </summary>
        private void TryInitRuntimegroup()
        {
            try
            {
                InitRuntimegroup();
            }
            catch (Exception ex) when (ex is ArgumentNullException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                m_Runtimegroups = new List<IFailsafePrintDataRuntimegroup>();
            }
        }

        /// <summary>
        /// One print runtime group is created per runtime group info, and each one shares the block
        /// table and the compile factory.
        /// </summary>
        private void InitRuntimegroup()
        {
            m_Runtimegroups = new List<IFailsafePrintDataRuntimegroup>();

            var rtg = (IFailsafeData)WorkingContext.DlcManager.Load(Dlcs.Failsafe);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(m_ControllerTarget);
            foreach (var info in rtg.GetRuntimegroupInfos(fCpu))
            {
                IFailsafePrintDataRuntimegroup printRtg = new FailsafePrintDataRuntimegroup(WorkingContext, info, m_BlockTable, Resolve<IClassicCompileFactory>());
                m_Runtimegroups.Add(printRtg);
            }
        }

        /// <summary>
        /// Never returns null: before initialization, or for non-classic targets, it creates and
        /// keeps an empty list.
        /// </summary>
        public List<IFailsafePrintDataRuntimegroup> Runtimegroups
        {
            get
            {
                if (m_Runtimegroups == null)
                {
                    m_Runtimegroups = new List<IFailsafePrintDataRuntimegroup>();
                }

                return m_Runtimegroups;
            }
        }

        /// <summary>
        /// Created on the first read with the incomplete flag as it stands at that moment, so
        /// reading it before Init captures false even if a later scan fails.
        /// </summary>
        public IFailsafePrintDataGeneral GeneralData
        {
            get
            {
                if (m_GeneralData == null)
                {
                    m_GeneralData = new FailsafePrintDataGeneral(
                        m_ControllerTarget,
                        WorkingContext,
                        FailsafeObjectFactory,
                        Resolve<IClassicCompileFactory>(),
                        Resolve<IIecplInfoPublicFacade>(),
                        Resolve<ISafetyUmacAuthorization>(),
                        m_IncompleteProgram);
                }

                return m_GeneralData;
            }
        }

        /// <summary>
        /// Builds a new list on every read and fills it from m_Program, which is assigned only when
        /// PlcInitialization succeeded.
        /// </summary>
        public List<IFailsafePrintDataParameter> PrintParameter
        {
            get
            {
                List<IFailsafePrintDataParameter> parameters = new List<IFailsafePrintDataParameter>();
                m_Program.GetPrintParameter(parameters);
                return parameters;
            }
        }

        /// <summary>
        /// Wraps a fresh object around the block table entry named "F_GLOBDB" on every read; it
        /// depends on m_BlockTable having been created by Init.
        /// </summary>
        public IFailsafePrintParamGlobDB GlobDB
        {
            get
            {
                return new FailsafePrintParamGlobDB(m_BlockTable.GetBlock("F_GLOBDB"), Resolve<IClassicCompileFactory>());
            }
        }

        public IFailsafeBlockTable BlockTable
        {
            get
            {
                return m_BlockTable;
            }
        }

        #endregion
    }
}
