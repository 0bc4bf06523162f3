/*
 * Gives the safety compiler one object for reaching a CPU's failsafe model: program settings,
 * block-number ranges, runtime groups, module infos and the overall signature. OnPostAttach
 * registers and resolves the services that the other members depend on, so it has to run before
 * any method that uses the block service. Removing a runtime group captures its blocks, deletes
 * its helper call blocks and the group, removes the safety main call from its OBs and then resets
 * the overall signature. For online targets, module infos are read inside a command that this
 * class both creates and executes as its own command target, and the results land in a shared
 * online list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.PLInternal.Adapter;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.Consistency;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Model.HardwareCommunication;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Class to avoid direct access to a link between compiler and model.
    /// </summary>
    internal class FailsafeData : AbstractDlc, IFailsafeData, IFailsafeDataInternal, ICommandTarget
    {
        /// <summary>
        /// Set only in OnPostAttach. Several methods check it and do nothing, or report failure,
        /// when it is null.
        /// </summary>
        private IBlockService m_BlockService;
        /// <summary>
        /// Online module list shared across calls. It is created on first use by
        /// AddOnlineModuleInfo or CheckOnlineModuleInfos, and entries are only ever appended to it.
        /// </summary>
        private List<IFModule> m_ModuleInfosOnline;

        /// <summary>
        /// Resolved again on every access rather than cached, so it reflects whatever is registered
        /// at the time of the call.
        /// </summary>
        private IFailsafeObjectFactory ObjectFactory
        {
            get { return Resolve<IFailsafeObjectFactory>(); }
        }
        /// <summary>
        /// ClassicCompileFactory is registered as the implementation in OnPostAttach, so this
        /// property is only usable after attach.
        /// </summary>
        private IClassicCompileFactory CompileFactory
        {
            get { return this.Resolve<IClassicCompileFactory>(); }
        }

        private IFailsafeBlockManager FailsafeBlockManager
        {
            get { return Resolve<IFailsafeBlockManager>(); }
        }

        private IFailsafeCompileInformation FailsafeCompileInformation
        {
            get { return Resolve<IFailsafeCompileInformation>(); }
        }

        /// <summary>
        /// Taken from the compile factory on each access. It is used for every name or address
        /// lookup of blocks in this class.
        /// </summary>
        private IBlockFinder BlockFinder
        {
            get { return CompileFactory.BlockFinder; }
        }

        /// <summary>
        /// Initializes all depedndencies
        /// </summary>
        /// <returns></returns>
        protected override void OnPostAttach()
        {
            // The base attach runs first so that the registrations below are added to an already
            // attached container.
            base.OnPostAttach();
            // The block service is registered under a string key here and resolved at the end of
            // this method. Moving that resolve above this line would leave m_BlockService without
            // a registration to resolve.
            this.Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");

            // Unlike the other registrations, this one names a concrete type instead of a key.
            Register<IClassicCompileFactory, ClassicCompileFactory>();

            this.Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            this.Register<IFailsafeCompileInformation>(Dlcs.FailsafePostCompileSelector);
            this.Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);
            /* For handling the special case of finding methods of extended failsafe data types
            * e.g. find method ff_reset_safe_command of f_control_safe_command; Although the method call is located in TOR block call
            * effectively this.m_BlockService will be called.
            * 1. GetMemberView (as part of ResolveForCalledMethod) calls into member.DataType for database access with new database and that ought to happen on the compiling object execution
            * 2. Access to ProfisafeDataTypes.Types[] which also ought to happen on the compiling object execution */
            this.Register<ICommandProcessor>(Dlcs.CommandProcessor);

            // Resolved once and cached. GetCallingOBs, RemoveFCallBlocks,
            // GetNextFailsafeBlockNumber and ResetSignatureInGlobdb depend on this field being
            // non-null.
            m_BlockService = this.Resolve<IBlockService>(); 
        }

        /// <summary>
        /// Private constructor. Singleton pattern.
        /// </summary>
        private FailsafeData()
        {
        }

        #region IFailsafeData Members

        public IFailsafeInfo GetFailsafeInfo(IFCpu controllerTarget)
        {
            IFailsafeInfo model = null;

            // The failsafe info core is read from the CPU model of the target, so a null
            // controllerTarget fails inside that helper instead of returning null.
            ICoreObject program = GetFailsafeInfoCore(controllerTarget);

            if (program != null)
            {
                // Returns null when the core object carries no IFailsafeInfo attribute set or when
                // the CPU has no failsafe info core.
                model = program.GetAttributeSet<IFailsafeInfo>();
            }

            return model;
        }

        public bool GetAutomaticBlockNumbers(IFailsafeInfo failsafeInfo)
        {
            // Automatic numbering is the default. A null failsafe info, or a target without
            // program settings, also yields true.
            bool automaticBlockNumbers =
                true;


            if (failsafeInfo != null)
            {
                IFProgramSettings programSettings = GetProgramSetting(failsafeInfo);
                if (programSettings != null)
                {
                    // Only the FixRangeByUser mode switches automatic numbering off. Any other
                    // assignment mode keeps the result true.
                    if (programSettings.BlockNumberAssignmentMode == BlockNumberAssignment.FixRangeByUser)
                    {
                        automaticBlockNumbers =
                            false;
                    }
                }
            }
            return automaticBlockNumbers;
        }
        public void SetLocaldataLength(IFailsafeInfo failsafeInfo, int value)
        {
            // When there is no failsafe info, or its target CPU has no program settings, the value
            // is silently dropped.
            if (failsafeInfo != null)
            {
                IFProgramSettings programSettings = GetProgramSetting(failsafeInfo);
                if (programSettings != null)
                {
                    programSettings.LocaldataLength = value;
                }
            }
        }

        public int GetLocaldataLength(IFailsafeInfo failsafeInfo)
        {
            if (failsafeInfo != null)
            {
                IFProgramSettings programSettings = GetProgramSetting(failsafeInfo);
                if (programSettings != null)
                {
                    return programSettings.LocaldataLength;
                }
            }
            // -1 marks that no program settings could be reached, which keeps it apart from any
            // stored length.
            return -1;
        }

        public IEnumerable<IFRuntimegroup> GetRuntimegroupInfos(IFCpu controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // The runtime groups are returned as the program exposes them. This method neither
            // copies nor filters them.
            return controllerTarget.FailsafeProgram.Runtimegroups;
        }

        public List<Tuple<BlockClass, int>> GetRuntimegroupCallers(IFRuntimegroup runtimegroupInfo)
        {
            if (runtimegroupInfo == null)
            {
                throw new ArgumentNullException("runtimegroupInfo");
            }

            List<Tuple<BlockClass, int>> callers =
                new List<Tuple<BlockClass, int>>();

            // A runtime group has at most one safety main caller, so the list has either zero or
            // one entry, pairing the caller's block type with its number.
            if (runtimegroupInfo.MainBlocks.HasSafetyMainCaller)
            {
                IOfflineBlockBase safetyMainCallerBlock = runtimegroupInfo.MainBlocks.SafetyMainCaller;
                int blockNumber = safetyMainCallerBlock.BlockNumber;
                BlockClass blockType = safetyMainCallerBlock.BlockType;
                Tuple<BlockClass, int> caller = new Tuple<BlockClass, int>(blockType, blockNumber);
                callers.Add(caller);
            }

            return callers;
        }

        private IFolder GetMainFolderFromBlock(IOfflineBlockBase block)
        {
            // The folder of the block itself is used as the main folder for the call search.
            return block.Folder;
        }

        // checks if the given callee is called by the given caller
        private bool CheckIfBlockIsCalled(IFolder mainFolder, IOfflineBlockBase caller, IOfflineBlockBase callee, Dictionary<string, IOfflineBlockBase> alreadyProcessed)
        {

            // A null caller or callee means that no call can be proven, so the search ends with
            // false instead of throwing.
            if (caller == null)
            {
                return false;
            }

            if (callee == null)
            {
                return false;
            }


            BlockClass calleeBlockClass = callee.BlockType;

            string calleeName = callee.Name;

            // The ident manager is disposed at the end of the using block, so every ident read
            // from it is used only inside this scope.
            using (IFailsafeIdentManager cim = caller.RegisterIdentManager(false))
            {
                // Only FB and FC idents are gathered, instance references and function references
                // together. Calls to other kinds of blocks are not followed.
                IEnumerable<Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper> idbs = cim.GetIdentsByType(typeof(IFBBlock), false, IdentManagerConstants.DefaultIdentSearchMode);
                IEnumerable<Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper> fcs = cim.GetIdentsByType(typeof(IFCBlock), false, IdentManagerConstants.DefaultIdentSearchMode);
                List<Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper> allWrappersToBeChecked = idbs.ToList();
                allWrappersToBeChecked.AddRange(fcs);

                foreach (Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper identWrapper in allWrappersToBeChecked)
                {
                    string blockname = F_Param.GetIdentName(identWrapper.IecplIdent);

                    // The check is an outer guard, because GetIdentsByType may also return
                    // wrappers whose ident is of another type.
                    if (identWrapper.IecplIdent is IFBBlock || identWrapper.IecplIdent is IFCBlock)
                    {
                        // A name match counts only if the kinds agree. For example, an FC named
                        // like an FB callee does not match, because the callee's block class must
                        // equal the ident's type.
                        if (calleeBlockClass == BlockClass.FunctionBlock && identWrapper.IecplIdent is IFBBlock || calleeBlockClass == BlockClass.Function && identWrapper.IecplIdent is IFCBlock)
                        {
                            if (blockname == calleeName)
                            {
                                // A matching name alone is not enough. The ident has to be a call
                                // ident, so a plain reference to the callee that is not a call is
                                // ignored here and the search goes on.
                                if (Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities.IsCallIdent(identWrapper.IecplIdent))
                                {
                                    return true;
                                }
                            }
                        }

                        // The dictionary is shared by the whole search, including across OBs in
                        // GetCallingOBs, so each block name is expanded at most once. This also
                        // stops endless recursion when blocks call each other in a cycle.
                        if (!alreadyProcessed.ContainsKey(blockname))
                        {
                            // The block class used for the lookup follows the ident type: FB
                            // idents are looked up as function blocks and FC idents as functions.
                            BlockClass callBlockClass = BlockClass.FunctionBlock;
                            if (identWrapper.IecplIdent is IFCBlock)
                            {
                                callBlockClass = BlockClass.Function;
                            }

                            // Blocks that cannot be found by name in the main folder are skipped
                            // and not marked as processed, so a later ident with the same name
                            // will try the lookup again.
                            IOfflineBlockBase tempCaller = BlockFinder.FindBlockByName(mainFolder, callBlockClass, blockname);
                            if (tempCaller != null)
                            {
                                alreadyProcessed.Add(blockname, tempCaller);
                                // Depth-first search. The first nested path that reaches the
                                // callee ends the whole search with true.
                                if (CheckIfBlockIsCalled(mainFolder, tempCaller, callee, alreadyProcessed))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;

        }

        public List<IOfflineBlockBase> GetCallingOBs(ICoreObject block)
        {
            // Wraps the core object as an offline block and delegates to the typed overload.
            return GetCallingOBs(FailsafeObjectFactory.Create<IOfflineBlockBase>(block));
        }

        public List<IOfflineBlockBase> GetCallingOBs(IOfflineBlockBase block)
        {
            IFolder mainFolder = GetMainFolderFromBlock(block);
            // The result of the private search is copied into a new list, so callers get their own
            // list instance.
            List<IOfflineBlockBase> origCalledOBs = GetCallingOBs(block, mainFolder);

            List<IOfflineBlockBase> calledOBs = new List<IOfflineBlockBase>();

            foreach (IOfflineBlockBase origCalledOB in origCalledOBs)
            {
                calledOBs.Add(origCalledOB);
            }

            return calledOBs;
        }

        /// <summary>
        /// Does the same as GetCallingOBs(IOfflineBlockBase block) but has the main folder be provided as parameter
        /// </summary>
        /// <param name="block"></param>
        /// <param name="mainFolder"></param>
        /// <returns></returns>
        private List<IOfflineBlockBase> GetCallingOBs(IOfflineBlockBase block, IFolder mainFolder)
        {

            // Returns an empty list when there is no main folder or no block service, instead of
            // null.
            List<IOfflineBlockBase> calledOBs = new List<IOfflineBlockBase>();

            if (mainFolder != null && m_BlockService != null)
            {
                // One dictionary serves all OBs of this CPU, so blocks already expanded under an
                // earlier OB are not expanded again under later ones.
                Dictionary<string, IOfflineBlockBase> alreadyProcessedBlocks = new Dictionary<string, IOfflineBlockBase>();
                // Every organization block of the block's CPU is a candidate, and each one is
                // tested with a recursive call search.
                IEnumerable<IOfflineBlockBase> obBlocks = BlockFinder.FindBlockByAdress(block.Cpu, BlockClass.Organization);
                foreach (IOfflineBlockBase obBlock in obBlocks)
                {
                    // The program block folder of the block's CPU is passed as the search folder
                    // for name lookups.
                    bool isCalled = CheckIfBlockIsCalled(block.Cpu.ProgamBlockFolder, obBlock, block, alreadyProcessedBlocks);

                    if (isCalled)
                    {
                        if (obBlock != null)
                        {
                            calledOBs.Add(obBlock);
                        }
                    }
                }
            }

            return calledOBs;
        }

        /// <summary>
        /// Reads block informations out of given algInfo.
        /// </summary>
        /// <param name="groupInfo"></param>
        /// <param name="safetyMain"></param>
        /// <param name="safetyMainIdb"></param>
        /// <param name="safetyCaller"></param>
        /// <returns></returns>
        public bool GetRuntimegroupBlocks(IFRuntimegroup groupInfo,
            out IFCodeBlock safetyMain,
            out IFInstanceDataBlock safetyMainIdb,
            out List<IOfflineBlockBase> safetyCaller)
        {
            // Only a null group throws. A group without main blocks still returns true with null
            // outputs and an empty caller list.
            if (groupInfo == null)
            {
                throw new ArgumentNullException("groupInfo");
            }

            safetyMain = null;
            safetyMainIdb = null;
            safetyCaller = new List<IOfflineBlockBase>();

            if (groupInfo.MainBlocks.HasMainSafetyBlock)
            {
                // The main safety block is cast directly, so a main block that is not an
                // IFCodeBlock throws InvalidCastException.
                safetyMain = (IFCodeBlock)groupInfo.MainBlocks.MainSafetyBlock;
            }

            if (groupInfo.MainBlocks.HasMainSafetyIDB)
            {
                safetyMainIdb = groupInfo.MainBlocks.MainSafetyIDB;
            }

            if (groupInfo.MainBlocks.HasSafetyMainCaller &&
                safetyCaller != null)
            {
                safetyCaller.Add(groupInfo.MainBlocks.SafetyMainCaller);
            }
            // The result is always true once the null check has passed. Callers have to check the
            // outputs themselves.
            return true;
        }

        public void RemoveRuntimegroupInfo(IFRuntimegroup algInfo)
        {
            // Groups that are null or no longer valid are ignored, as are groups without a CPU.
            if (algInfo != null && algInfo.IsValid)
            {
                IFCpu target = algInfo.FCpu;
                if (target != null)
                {
                    List<IOfflineBlockBase> safetyCaller;
                    IFCodeBlock safetyMain;
                    IFInstanceDataBlock safetyMainIdb;

                    // The group's main block, its instance DB and its caller are read before the
                    // group is deleted, so they are still available for removing the OB call
                    // afterwards.
                    GetRuntimegroupBlocks(algInfo,
                       out safetyMain,
                       out safetyMainIdb,
                       out safetyCaller);

                    // The helper call blocks are deleted while the group still exists, because
                    // their names are built from the group's main-block type and number.
                    RemoveFCallBlocks(target, algInfo);

                    // The group is deleted before its main call is removed from the OBs. The
                    // removal works only on the blocks captured above.
                    algInfo.Delete();

                    if(safetyCaller != null)
                    {
                        foreach (IOfflineBlockBase caller in safetyCaller)
                        {
                            //Remove the safety main call from the OB.
                            this.FailsafeBlockManager.RemoveSafetyMainCallFromOB(caller, safetyMain, safetyMainIdb);
                        }
                    }

                    // Deleting a group changes the failsafe program, so the overall signature is
                    // reset last. That reset has no effect while a compile is active.
                    ResetOverallSignature(target);
                }
            }
        }

        private void RemoveFCallBlocks(IFCpu target, IFRuntimegroup rtgInfo)
        {
            if (target != null)
            {
                IFolder folder = target.ProgamBlockFolder;
                if (folder != null && m_BlockService != null)
                {
                    string fcCallName = "F_";
                    // The prefix depends on the program block type. For example, a function block
                    // with number 5 gives the names FB5_Call1 and FB5_Call2, and any other type
                    // with number 5 gives FC5_Call1 and FC5_Call2.
                    if (rtgInfo.MainBlocks.ProgramblockType == (int)BlockClass.FunctionBlock)
                    {
                        fcCallName = "FB";
                    }
                    else
                    {
                        fcCallName = "FC";
                    }
                    fcCallName += rtgInfo.MainBlocks.ProgramBlockNumber.ToString();
                    fcCallName += "_Call";
                    string fcName = fcCallName + "1";
                    string tempName = fcCallName + "2";

                    // Both names are looked up as functions, whatever the program block type is,
                    // and each block that is found is deleted on its own.
                    IOfflineBlockBase fcBlock1 = BlockFinder.FindBlockByName(folder, BlockClass.Function, fcName);
                    if (fcBlock1 != null)
                    {
                        fcBlock1.Delete();
                    }
                    IOfflineBlockBase fcBlock2 = BlockFinder.FindBlockByName(folder, BlockClass.Function, tempName);
                    if (fcBlock2 != null)
                    {
                        fcBlock2.Delete();
                    }
                }


            }
        }

        public string BlockUsedInRuntimegroups(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // Blocks without block info, and blocks whose runtime-group text is null, both give an
            // empty string, so callers never receive null.
            if (block.HasBlockInfo)
            {
                return block.BlockInfo.UsedInRuntimegroup ?? string.Empty;
            }
            return string.Empty;
        }

        public void AddBlockUsedInRuntimegroups(IFailsafeBlockInfo blockInfo, string rtgId)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException("blockInfo");
            }

            string usedRtgs = blockInfo.UsedInRuntimegroup;
            // The check compares rtgId with the whole stored text, not with its single
            // comma-separated entries.
            if (!string.Equals(usedRtgs, rtgId))
            {
                // Builds a comma-separated list. For example, empty plus "A" gives "A", and "A"
                // plus "B" gives "A,B".
                blockInfo.UsedInRuntimegroup = string.IsNullOrEmpty(usedRtgs) ? rtgId : (usedRtgs + ',' + rtgId);
            }
        }

        public IFRuntimegroupCommunication GetRuntimegroupCommunication(IFRuntimegroup algInfo)
        {
            IFRuntimegroupCommunication rtgCommInfo = null;

            // Returns null for a null group or for a group without communication, instead of
            // throwing.
            if ((algInfo != null) && (algInfo.HasCommunication))
            {
                rtgCommInfo = algInfo.Communication;
            }

            return rtgCommInfo;
        }

        public IDataBlock GetRuntimegroupCommunicationBlock(IFRuntimegroupCommunication rtgCommInfo)
        {
            if (rtgCommInfo != null && rtgCommInfo.HasCommunicationBlock)
            {
                // The communication block is unwrapped to its core object and converted to a
                // business-logic block. If the result is not an IDataBlock, the as cast gives
                // null.
                return IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(rtgCommInfo.CommunicationBlock.FBlock.ExtractEncapsulatedCoreObject()) as IDataBlock;
            }
            return null;
        }

        public IEnumerable<IFRuntimegroup> GetRuntimegroupCommunicationDestination(IFRuntimegroupCommunication rtgComm)
        {
            if (rtgComm == null)
            {
                throw new ArgumentNullException("rtgComm");
            }
            // Any runtime group of the same CPU other than the parent can be a destination. The
            // Where clause is evaluated lazily, each time the result is enumerated.
            IFRuntimegroup parentGroup = rtgComm.Runtimegroup;
            return parentGroup.FCpu.FailsafeProgram.Runtimegroups.Where(t => !t.Equals(parentGroup));
        }

        private void Do(ICommandProcessor commandProcessor, FailsafeModelComand commandFunction)
        {
            // The callback is stored under the key that Execute reads back, so the two strings
            // must stay the same.
            NameObjectCollection commandArguments = new NameObjectCollection() { { "ModelModificationCallback", commandFunction } };

            // This object is passed as the command target, so the command processor calls back
            // into this class's Execute, which invokes the callback.
            ICommand deleteModuleCommand = commandProcessor.CreateCommand("ObjectFrameTestHelper.ModelModification", null, commandArguments, this);
            commandProcessor.Execute(deleteModuleCommand);
        }

        /// <summary>
        /// Reads module informations out of given cpu ICoreObject.
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        public IEnumerable<IFModule> GetModuleInfos(ICoreObject controllerTarget)
        {
            // The core object is wrapped as an unspecific CPU and then goes through the online or
            // offline branch of the overload.
            return GetModuleInfos(ObjectFactory.Create<IUnspecificCpu>(controllerTarget));
        }

        /// <summary>
        /// Reads module informations out of given IFCpu.
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        public IEnumerable<IFModule> GetModuleInfos(IProgrammableDevice controllerTarget)
        {
            if (IsOnlineTarget(controllerTarget))
            {
                ICommandProcessor cp = Resolve<ICommandProcessor>();
                // The online read runs as the callback of a model-modification command and not
                // directly. The existing comment in OnPostAttach gives the reason for routing it
                // through the command processor.
                Do(cp,
                       delegate
                       {
                           this.CheckOnlineModuleInfos(controllerTarget);
                       });
                // Returns the shared online list. Entries from earlier calls stay in it, because
                // nothing in this class clears it.
                return m_ModuleInfosOnline;
            }
            else
            {
                // Offline devices that are not IFCpu get an empty list rather than null.
                IFCpu cpu = controllerTarget as IFCpu;
                if(cpu != null)
                    return cpu.FModules;
                else
                    return new List<IFModule>();
            }
        }

        public Dictionary<int, IFModule> GetModuleInfoDictionary(IFCpu controllerTarget)
        {
            Dictionary<int, IFModule> moduleInfos = new Dictionary<int, IFModule>();

            // Online targets skip the lookup and get an empty dictionary.
            if (!IsOnlineTarget(controllerTarget))
            {
                ICoreObject failsafeInfoCore = GetFailsafeInfoCore(controllerTarget);

                if (failsafeInfoCore != null)
                {
                    // Module infos are the objects linked to the failsafe info core. The query is
                    // materialized into a list before it is iterated.
                    IEnumerable<ICoreObject> moduleInfoCoreList = failsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToFModuleInfos).ToListAndDispose();

                    if (moduleInfoCoreList != null)
                    {
                        foreach (ICoreObject moduleInfoCore in moduleInfoCoreList)
                        {
                            IFModuleInfo moduleInfo = moduleInfoCore.GetAttributeSet<IFModuleInfo>();

                            if (moduleInfo != null)
                            {
                                // The logical address has to be unique. A second module info with
                                // the same address makes the whole result null, not a partial
                                // dictionary.
                                if (!moduleInfos.ContainsKey(moduleInfo.LogicalAdr))
                                {
                                    ICoreObject moduleCore = moduleInfoCore.GetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData);

                                    // A module info without a linked device item is skipped
                                    // without failing the whole result.
                                    if (moduleCore != null)
                                    {
                                        moduleInfos.Add(moduleInfo.LogicalAdr, FailsafeObjectFactory.Create<IFModule>(moduleCore));
                                    }
                                }
                                else
                                {
                                    // Returning null here lets callers tell a conflicting
                                    // configuration apart from an empty one.
                                    moduleInfos = null;
                                    break;
                                }
                            }
                            else
                            {
                                // A core object without an IFModuleInfo attribute set also makes
                                // the result null.
                                moduleInfos = null;
                                break;
                            }
                        }
                    }
                }
            }

            return moduleInfos;
        }

        #region ICommandTarget
        public bool IsResponsible(Automation.CommonServices.ICommand command)
        {
            // HACK: Temporary workaround to avoid UI hangs, as erroneous arguments passing does not lead to identification of an target
            return true;
        }

        public bool UpdateCommandUI(Automation.CommonServices.ICommand command, Automation.CommonServices.ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // The command is always shown as enabled, whatever command is passed in.
            updateUI.Enabled = true;
            return true;
        }

        public CommandResult Execute(Automation.CommonServices.ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The callback is taken from the argument key that Do sets. A command without that
            // argument, or with a value of another type, fails here.
            FailsafeModelComand commandFunction = (FailsafeModelComand)command.Arguments["ModelModificationCallback"];
            commandFunction();
            // Success is reported whenever the callback returns without throwing, and exceptions
            // are not caught.
            return new CommandResult(CommandReturnCodes.Success);

        }

        public TargetUndoBehavior GetUndoBehavior(Automation.CommonServices.ICommand command)
        {
            // The undo behavior is the same for every command.
            return TargetUndoBehavior.UndoCommand;
        }

        public string CreateMacro(Automation.CommonServices.ICommand command)
        {
            throw new NotSupportedException();
        }

        public void GetDescription(Automation.CommonServices.ICommand command, out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
        {
            // One fixed text serves as simple description, detailed description and tooltip.
            MultiLanguageString description = new MultiLanguageString("ModelModificationWrapper Command");
            simpleDescription = description;
            detailedDescription = description;
            tooltipText = description;
        }
        #endregion ICommandTarget   

        public void RemoveModuleInfo(IFModule bgInfo)
        {
            if (bgInfo != null)
            {
                // A null module is ignored. Otherwise the module deletes its own info.
                bgInfo.DeleteModuleInfo();
            }
        }

        public void AddOnlineModuleInfo(IFModule moduleInfo)
        {
            // The list is created on first use, so appending works even before any online read.
            if (m_ModuleInfosOnline == null)
            {
                m_ModuleInfosOnline = new List<IFModule>();
            }
            if (m_ModuleInfosOnline != null)
            {
                m_ModuleInfosOnline.Add(moduleInfo);
            }
        }

        public bool GetOverallSignature(IFCpu controllerTarget, out long signature)
        {
            // The signature is 0 whenever false is returned, so callers should check the result
            // before using the value.
            signature = 0;

            if (controllerTarget != null &&
                controllerTarget.FailsafeProgram.HasCompilationInfo)
            {
                signature = controllerTarget.FailsafeProgram.OverallSignature;

                return true;
            }

            return false;
        }

        public bool ResetOverallSignature(IFCpu controllerTarget)
        {
            // reset makes only sense after last cycle...
            if (!FailsafeCompileInformation.IsActiveCompile)
            {
                // The global DB value is cleared before the stored overall signature is set to
                // zero.
                ResetSignatureInGlobdb(controllerTarget);

                return SetOverallSignature(controllerTarget, 0);
            }
            // During an active compile nothing is reset, but true is still returned.
            return true;
        }

        public bool SetOverallSignature(IFCpu controllerTarget, int value)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            bool successful = false;

            ICoreObject failsafeInfoCore = GetFailsafeInfoCore(controllerTarget);

            // Nothing is written when the CPU has no failsafe info core or no compilation info,
            // and the result then stays false.
            if (failsafeInfoCore != null && controllerTarget.FailsafeProgram.HasCompilationInfo)
            {
                IFailsafeCompilation compilationInfo = controllerTarget.FailsafeProgram.CompilationInfo;
                if (compilationInfo != null)
                {
                    compilationInfo.OverallSignature = value;
                    
                    // Success depends only on the compilation info being updated. The signature
                    // object below is written even when compilation info is null.
                    successful = true;
                }

                // The signature object is found or created by name under the failsafe info core.
                // Its name is then set, so that a newly created object can be found again by later
                // calls.
                IFModuleSignature signature = GetOrCreateSignature(failsafeInfoCore, "FailsafeOverallSignature");
                signature.Name = "FailsafeOverallSignature";
                signature.SignatureValue = value;
            }

            return successful;
        }

        public bool GetFailsafeNumberArea(IFCpu controllerTarget,
            out int dbFrom, out int dbTo,
            out int fbFrom, out int fbTo,
            out int fcFrom, out int fcTo)
        {
            bool successful = false;

            // All six bounds start at zero, so a CPU without program settings reports the range
            // 0..0 together with false.
            dbFrom = dbTo = fbFrom = fbTo = fcFrom = fcTo = 0;
            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                dbFrom = controllerTarget.FProgramSettings.BlockRanges.DataBlocks.LowerBound;
                dbTo = controllerTarget.FProgramSettings.BlockRanges.DataBlocks.UpperBound;
                fbFrom = controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks.LowerBound;
                fbTo = controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks.UpperBound;
                fcFrom = controllerTarget.FProgramSettings.BlockRanges.Functions.LowerBound;
                fcTo = controllerTarget.FProgramSettings.BlockRanges.Functions.UpperBound;
                successful = true;
            }

            return successful;
        }

        public bool SetFailsafeNumberAreaFbFrom(IFCpu controllerTarget, int fbFrom)
        {
            bool successful = false;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // BlockRange is replaced as a whole, and the other bound is copied from the
                // current range. For example, FB range 1..100 with fbFrom 10 becomes 10..100.
                controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks =
                    new BlockRange(fbFrom, controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks.UpperBound);
                successful = true;
            }

            return successful;
        }

        public bool SetFailsafeNumberAreaFbTo(IFCpu controllerTarget, int fbTo)
        {
            bool successful = false;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // Keeps the current lower bound. For example, FB range 10..100 with fbTo 200
                // becomes 10..200.
                controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks =
                    new BlockRange(controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks.LowerBound, fbTo);
                successful = true;
            }

            return successful;
        }

        public bool SetFailsafeNumberAreaDbFrom(IFCpu controllerTarget, int dbFrom)
        {
            bool successful = false;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // The same pattern applies to data blocks: only the lower bound changes and the
                // upper bound is kept.
                controllerTarget.FProgramSettings.BlockRanges.DataBlocks =
                    new BlockRange(dbFrom, controllerTarget.FProgramSettings.BlockRanges.DataBlocks.UpperBound);
                successful = true;
            }

            return successful;
        }

        public bool SetFailsafeNumberAreaDbTo(IFCpu controllerTarget, int dbTo)
        {
            bool successful = false;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // Only the upper bound of the data-block range changes, and the lower bound is
                // kept.
                controllerTarget.FProgramSettings.BlockRanges.DataBlocks =
                    new BlockRange(controllerTarget.FProgramSettings.BlockRanges.DataBlocks.LowerBound, dbTo);
                successful = true;
            }

            return successful;
        }

        public bool SetFailsafeNumberAreaFcFrom(IFCpu controllerTarget, int fcFrom)
        {
            bool successful = false;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // Only the lower bound of the function range changes, and the upper bound is kept.
                controllerTarget.FProgramSettings.BlockRanges.Functions =
                    new BlockRange(fcFrom, controllerTarget.FProgramSettings.BlockRanges.Functions.UpperBound);
                successful = true;
            }

            return successful;
        }

        public bool SetFailsafeNumberAreaFcTo(IFCpu controllerTarget, int fcTo)
        {
            bool successful = false;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // Only the upper bound of the function range changes, and the lower bound is kept.
                controllerTarget.FProgramSettings.BlockRanges.Functions =
                    new BlockRange(controllerTarget.FProgramSettings.BlockRanges.Functions.LowerBound, fcTo);
                successful = true;
            }

            return successful;
        }

        public bool GetFailsafeNumberAreaFbFrom(IFCpu controllerTarget, out int fbFrom)
        {
            bool successful = false;

            fbFrom = 0;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                // Each single-bound getter reads one value of the same ranges that
                // GetFailsafeNumberArea reads. The output is 0 and the result false when there are
                // no settings.
                fbFrom = controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks.LowerBound;
                successful = true;
            }

            return successful;
        }

        public bool GetFailsafeNumberAreaFbTo(IFCpu controllerTarget, out int fbTo)
        {
            bool successful = false;

            fbTo = 0;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                fbTo = controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks.UpperBound;
                successful = true;
            }

            return successful;
        }

        public bool GetFailsafeNumberAreaDbFrom(IFCpu controllerTarget, out int dbFrom)
        {
            bool successful = false;

            dbFrom = 0;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                dbFrom = controllerTarget.FProgramSettings.BlockRanges.DataBlocks.LowerBound;
                successful = true;
            }

            return successful;
        }

        public bool GetFailsafeNumberAreaDbTo(IFCpu controllerTarget, out int dbTo)
        {
            bool successful = false;

            dbTo = 0;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                dbTo = controllerTarget.FProgramSettings.BlockRanges.DataBlocks.UpperBound;
                successful = true;
            }

            return successful;
        }

        public bool GetFailsafeNumberAreaFcFrom(IFCpu controllerTarget, out int fcFrom)
        {
            bool successful = false;

            fcFrom = 0;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                fcFrom = controllerTarget.FProgramSettings.BlockRanges.Functions.LowerBound;
                successful = true;
            }

            return successful;
        }

        public bool GetFailsafeNumberAreaFcTo(IFCpu controllerTarget, out int fcTo)
        {
            bool successful = false;

            fcTo = 0;

            if (controllerTarget != null &&
                controllerTarget.HasFProgramSettings)
            {
                fcTo = controllerTarget.FProgramSettings.BlockRanges.Functions.UpperBound;
                successful = true;
            }

            return successful;
        }

        public bool GetNextFailsafeBlockNumber(IFCpu controllerTarget, BlockClass blockType, out int nextblockNr)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            bool successful = false;
            nextblockNr = 0;
            // Without a block service, no number is searched and the result is false with
            // nextblockNr 0.
            if (m_BlockService != null)
            {
                int blockNumberRangeLower = 0, blockNumberRangeUpper = 0;

                if (blockType == BlockClass.Organization)
                {
                    // Organization blocks always get the fixed number 35, without any range or
                    // free-number check.
                    nextblockNr = 35;
                    successful = true;
                }
                else
                {
                    int dbRangeLower, dbRangeUpper,
                        fbRangeLower, fbRangeUpper,
                        fcRangeLower, fcRangeUpper;

                    // Only DB, FB and FC pick up their range here. Any other block class keeps the
                    // bounds at zero, so the check on the upper bound below gives false.
                    if (GetFailsafeNumberArea(controllerTarget, out dbRangeLower, out dbRangeUpper, out fbRangeLower, out fbRangeUpper, out fcRangeLower, out fcRangeUpper))
                    {
                        if (blockType == BlockClass.DataBlock)
                        {
                            blockNumberRangeLower = dbRangeLower;
                            blockNumberRangeUpper = dbRangeUpper;
                        }
                        else if (blockType == BlockClass.FunctionBlock)
                        {
                            blockNumberRangeLower = fbRangeLower;
                            blockNumberRangeUpper = fbRangeUpper;
                        }
                        else if (blockType == BlockClass.Function)
                        {
                            blockNumberRangeLower = fcRangeLower;
                            blockNumberRangeUpper = fcRangeUpper;
                        }
                    }
                    else
                    {
                        // Without program settings, the search covers 1..65535 for every block
                        // class.
                        blockNumberRangeLower = 1;
                        blockNumberRangeUpper = 65535;
                    }

                    if (blockNumberRangeUpper != 0)
                    {
                        // The search starts at the lower bound of the range and asks for the next
                        // free number of this block class.
                        int foundblockNr =
                           controllerTarget.FailsafeProgram.GetBlockNumbersFinder(m_BlockService).GetNextFreeBlockNumber(blockType, blockNumberRangeLower);

                        // A free number inside the range is the plain case. For example, with FB
                        // range 1..100 and FB1 to FB9 used, the result is 10.
                        if (foundblockNr >= blockNumberRangeLower &&
                           foundblockNr <= blockNumberRangeUpper)
                        {
                            nextblockNr = foundblockNr;
                            successful = true;
                        }
                        else if (GetBlockRangeManagingStrategie(controllerTarget) == BlockNumberManagingStrategy.AutomaticBySystem &&
                            foundblockNr < 65535)
                        {
                            int absoluteMexValue = 0;
                            // The adjustment limit is the CPU's own upper bound for this block
                            // class.
                            if (blockType == BlockClass.DataBlock)
                            {
                                absoluteMexValue = controllerTarget.CpuInformation.DataBlockRange.UpperBound;
                            }
                            else if (blockType == BlockClass.FunctionBlock)
                            {
                                absoluteMexValue = controllerTarget.CpuInformation.FunctionBlockRange.UpperBound;
                            }
                            else if (blockType == BlockClass.Function)
                            {
                                absoluteMexValue = controllerTarget.CpuInformation.FunctionsRange.UpperBound;
                            }

                            // If the number found is above the CPU limit, the previous free number
                            // from the lower bound is used instead, and that number becomes the
                            // new lower bound of this class's range.
                            if (foundblockNr > absoluteMexValue)
                            {
                                foundblockNr = controllerTarget.FailsafeProgram.GetBlockNumbersFinder(m_BlockService).GetPreviousFreeBlockNumber(blockType, blockNumberRangeLower);
                                if (blockType == BlockClass.DataBlock)
                                {
                                    dbRangeLower = foundblockNr;
                                }
                                else if (blockType == BlockClass.FunctionBlock)
                                {
                                    fbRangeLower = foundblockNr;
                                }
                                else if (blockType == BlockClass.Function)
                                {
                                    fcRangeLower = foundblockNr;
                                }
                            }
                            else if (blockType == BlockClass.DataBlock)
                            {
                                // Otherwise the range grows upward to include the number found.
                                // For example, FB range 1..100 with a next free number of 101 and
                                // a CPU FB limit of 2000 gives the range 1..101 and the result
                                // 101.
                                dbRangeUpper = foundblockNr;
                            }
                            else if (blockType == BlockClass.FunctionBlock)
                            {
                                fbRangeUpper = foundblockNr;
                            }
                            else if (blockType == BlockClass.Function)
                            {
                                fcRangeUpper = foundblockNr;
                            }

                            // All three ranges are written back together. The two classes that
                            // were not adjusted keep the values read at the start.
                            SetFailsafeNumberArea(controllerTarget, dbRangeLower, dbRangeUpper, fbRangeLower, fbRangeUpper, fcRangeLower, fcRangeUpper);

                            nextblockNr = foundblockNr;
                            successful = true;
                        }
                    }
                }
            }

            return successful;
        }

        public bool GetVersionOfFailsafeSystemBlocks(IFCpu controller, out string versionString)
        {
            bool successful = false;
            versionString = string.Empty;

            if (controller != null)
            {
                // True is returned for any non-null controller. The version is read from the
                // program settings without checking HasFProgramSettings.
                versionString = controller.FProgramSettings.SafetySystemVersion;
                successful = true;
            }

            return successful;
        }

        private IFolder GetProgramFolder(IFCpu controllerTarget)
        {
            return controllerTarget.ProgamBlockFolder;
        }

        /// <summary>
        /// Get the FailsafeInfoCore object of the Cpu.
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        private ICoreObject GetFailsafeInfoCore(IFCpu controllerTarget)
        {
            // The failsafe info core is reached through the CPU model of the target, so a null
            // target throws here.
            return controllerTarget.CpuModel.FailsafeInfoCore;
        }

        /// <summary>
        /// Get the signature object to store the signature of a module. When the signature does not exists
        /// a new signature object will be created.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="signatureName"></param>
        /// <returns></returns>
        private IFModuleSignature GetOrCreateSignature(ICoreObject parent, string signatureName)
        {
            IFModuleSignature failsafeModuleSignature = null;

            // Existing signatures are matched by the name in their core attributes, and the first
            // match wins.
            IEnumerable<ICoreObject> failsafeSignatures = parent.GetLinkedObjects(FailsafeInfo.FailsafeInfoToFSignatures).ToListAndDispose();

            if (failsafeSignatures != null)
            {
                foreach (ICoreObject failsafeSignature in failsafeSignatures)
                {
                    ICoreAttributes attributes = failsafeSignature.GetCoreAttributes(true);

                    if (attributes != null && attributes.Name == signatureName)
                    {
                        failsafeModuleSignature = ObjectFactory.Create<IFModuleSignature>(failsafeSignature);
                        break;
                    }
                }
            }

            if (failsafeModuleSignature == null)
            {
                // A new FSignature instance is created in the parent's context under the parent.
                // Its name is left to the caller, as SetOverallSignature does.
                return FailsafeObjectFactory.Create<IFModuleSignature>(FSignature.CreateInstance(parent.Context, parent));
            }

            return failsafeModuleSignature;
        }

        private IFProgramSettings GetProgramSetting(IFailsafeInfo failsafeInfo)
        {
            // The CPU is reached through the target in the failsafe info's core attributes, not
            // through a separate link.
            ICoreAttributes coreAttributes = failsafeInfo.CoreObject.GetCoreAttributes(true);

            IFCpu failsafeInfoTarget;
            // Null is returned when the target cannot be wrapped as IFCpu or has no program
            // settings.
            if (FailsafeObjectFactory.TryCreate(coreAttributes.Target, out failsafeInfoTarget))
            {
                if (failsafeInfoTarget.HasFProgramSettings)
                {
                    return failsafeInfoTarget.FProgramSettings;
                }
            }

            return null;
        }

        private bool IsOnlineTarget(IProgrammableDevice controllerTarget)
        {
            // The online service is resolved on each call, through the service provider interface
            // of the registered safety online provider.
            IHFCapableOnlineService safetyOnlineServices = (IHFCapableOnlineService)((IServiceProvider)Resolve<ISafetyOnlineServiceProvider>()).GetService(typeof(IHFCapableOnlineService));
            return safetyOnlineServices.IsOnlineTarget(controllerTarget);
        }

        private void CheckOnlineModuleInfos(IProgrammableDevice controllerTarget)
        {
            // The shared list is created before the program is read, so GetModuleInfos never
            // returns null after this callback has run.
            if (m_ModuleInfosOnline == null)
            {
                m_ModuleInfosOnline = new List<IFModule>();
            }

            // The program is created for the device and cast to FProgram, which is needed for the
            // calls below.
            FProgram failsafeProgram = CompileFactory.CreateFailsafeProgram(controllerTarget) as FProgram;

            /* TIA-22929
             * Handle as online flag in FProgram.forceLoad() which invokes DataTypeAccess.ParserDataBufferExtent.ParseDataBuffer(bool asOnline)
             * which within goes to DataTypeAccess.FindMasterTypeByTypeHandle that does Type system access for TOR communication stuff because of calls to CommunicationTable.OnDataTypenChanges !!!!!!!! */
            if (controllerTarget as IFCpu != null)
                failsafeProgram.SetControllerTarget((IFCpu)controllerTarget);
            // Reads the program's global DB. Its boolean arguments are passed as true, true,
            // unchanged.
            failsafeProgram.ReadGlobDB(true, true);
        }

        private void SetFailsafeNumberArea(IFCpu controllerTarget,
            int dbFrom, int dbTo,
            int fbFrom, int fbTo,
            int fcFrom, int fcTo)
        {
            // Without program settings, nothing is written and no error is reported.
            if (controllerTarget.HasFProgramSettings)
            {
                controllerTarget.FProgramSettings.BlockRanges.DataBlocks =
                    new BlockRange(dbFrom, dbTo);
                controllerTarget.FProgramSettings.BlockRanges.FunctionBlocks =
                    new BlockRange(fbFrom, fbTo);
                controllerTarget.FProgramSettings.BlockRanges.Functions =
                    new BlockRange(fcFrom, fcTo);
            }
        }

        private void ResetSignatureInGlobdb(IFCpu controllerTarget)
        {
            if (m_BlockService != null)
            {
                // The signature is reset in the static section of the F_GLOBDB data block of the
                // CPU's program folder.
                IMember staticSectionGlobDB = GetSectionInGlobDb(controllerTarget, Section.Static);

                if (staticSectionGlobDB != null && staticSectionGlobDB.Children != null)
                {
                    foreach (IMember member in staticSectionGlobDB.Children)
                    {
                        // Only a member named F_PROG_SIG whose actual value is not zero is set to
                        // "0", so a value that is already zero is left unchanged.
                        if (member.Name == "F_PROG_SIG" &&
                          IsActValNot0(member.GetValue(ValueSource.Actual)))
                        {
                            member.SetValue("0", true);
                        }
                        break;
                    }
                }
            }
        }

        private static bool IsActValNot0(string actVal)
        {
            // Both "0" and "DW#16#00000000" count as zero. A null value counts as not zero, so a
            // missing actual value is also reset.
            return actVal == null || actVal != "0" && actVal != "DW#16#00000000";
        }

        private IMember GetSectionInGlobDb(IFCpu controllerTarget, Section sectionType)
        {
            IFolder folder = GetProgramFolder(controllerTarget);

            if (folder != null)
            {
                // The global DB is found by its fixed name among data blocks. Null is returned
                // when the folder, the block or its member view is missing.
                IOfflineBlockBase f_globdb = BlockFinder.FindBlockByName(folder, BlockClass.DataBlock, "F_GLOBDB");
                if (f_globdb != null)
                {
                    IMemberView memberView = CompileFactory.CreateClassicBlockHelper().GetMemberView(f_globdb);
                    if (memberView != null)
                    {
                        // The section container is cast directly to IMember, so a container of
                        // another type throws here.
                        return (IMember)CompileFactory.CreateClassicBlockHelper().GetSectionContainer(memberView, sectionType);
                    }
                }
            }
            return null;
        }

        private enum BlockNumberManagingStrategy
        {
            /// <summary>
            /// The Compiler will manage the block number-range by its own.
            /// The block number range is growing and shrinking in order to get all
            /// user failsafe programs.
            /// </summary>
            AutomaticBySystem,
            /// <summary>
            /// Compiler only uses the block number-range of given by the programmer.
            /// </summary>
            FixRangeByUser,
        }

        private BlockNumberManagingStrategy GetBlockRangeManagingStrategie(IFCpu controllerTarget)
        {
            if (controllerTarget.HasFProgramSettings)
            {
                // Any assignment mode other than FixRangeByUser counts as automatic.
                if (controllerTarget.FProgramSettings.BlockNumberAssignmentMode ==
                    BlockNumberAssignment.FixRangeByUser)
                    return BlockNumberManagingStrategy.FixRangeByUser;
                else
                    return BlockNumberManagingStrategy.AutomaticBySystem;
            }

            // A CPU without program settings is treated as automatic, which lets
            // GetNextFailsafeBlockNumber try to adjust the range even though SetFailsafeNumberArea
            // then writes nothing.
            return BlockNumberManagingStrategy.AutomaticBySystem;
        }


        /// <summary>
        /// The callback type that Do stores in the command arguments and that Execute casts back
        /// and invokes.
        /// </summary>
        private delegate void FailsafeModelComand();

        #endregion
    }
}
