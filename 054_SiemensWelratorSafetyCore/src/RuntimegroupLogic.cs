using IFProgramCycleOrganisationBlock = global::Siemens.Welrator.Safety.Tia.Common.Euro4Diac.IFProgramCycleOrganisationBlock;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;
namespace Siemens.Welrator.Safety.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Text;

    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Interface.Compiler;
    using Siemens.Welrator.Safety.Interface.ValueValidator;

    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    class RuntimegroupLogic : AbstractDlc, 
                              IRuntimegroupLogic, 
                              IClassifierRuntimegroupLogic,
                              IStandardCompileNotification
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public IBlocksFinder BlocksFinder => Resolve<IBlocksFinder>();

        /// <summary>
        /// Gets the Factory for creating Runtimegroup Business Logics
        /// </summary>
        private IRuntimegroupBlFactory RuntimegroupBlFactory => Resolve<IRuntimegroupBlFactory>();

        /// <summary>
        /// gets ClassifierRuntimegroupLogic
        /// </summary>
        private IClassifierRuntimegroupLogic ClassifierRuntimegroupLogic => Resolve<IClassifierRuntimegroupLogic>();

        /// <summary>
        /// get HwcnInfo
        /// </summary>
        private IHwcnInfo HwcnInfo => Resolve<IHwcnInfo>();

        /// <summary>
        /// always use the DlcReccord and never the ctor
        /// </summary>
        private RuntimegroupLogic()
        {
        }

        /// <summary>
        /// This DLC needs the new AbstractOM Interface to work.
        /// </summary>
        protected override void OnPostAttach()
        {
            this.Register<IClassifierRuntimegroupLogic>(Dlcs.ClassifierRuntimegroupLogic);
            this.Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");

            this.Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);

            this.Register<IRuntimegroupBlFactory, RuntimegroupBlFactory>();

            // Engineering facade
            this.Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);

            this.Register<IDefaultBlocknameService>(Dlcs.DefaultBlocknameService);

            this.Register<IBlocksFinder>("Siemens.Welrator.Safety.Core.BlocksFinder");
        }

        /// <summary>
        /// Returns the lowest free block number that is greater than <paramref name="fromNumber"/>.
        /// </summary>
        /// <param name="cpuCore">The cpu object the search should be performed on.</param>
        /// <param name="blockType">The type of the block. For example OB for detecting the next free OB number.</param>
        /// <param name="fromNumber">Lower bound of the search.</param>
        /// <returns>
        /// The next free block number that is an element of the range provided by the
        /// specified block type.
        /// </returns>
        int IRuntimegroupLogic.GetNextFreeBlockNumber(ICoreObject cpuCore, 
                                                      BlockClass blockType,
                                                      int fromNumber)
        {
            var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(cpuCore);

            return fCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService)
                        .GetNextFreeBlockNumber(blockType, fromNumber);
        }

        /// <summary>
        /// Returns the highest free block number that is lower than <paramref name="fromNumber"/>.
        /// </summary>
        /// <param name="cpuCore">The cpu object the search should be performed on.</param>
        /// <param name="blockType">The type of the block. For example OB for detecting the next free OB number.</param>
        /// <param name="fromNumber">Uppper bound of the search.</param>
        /// <returns>
        /// The next free block number that is an element of the range provided by the
        /// specified block type.
        /// </returns>
        int IRuntimegroupLogic.GetPreviousFreeBlockNumber(ICoreObject cpuCore, 
                                                          BlockClass blockType,
                                                          int fromNumber)
        {
            var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(cpuCore);

            return fCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService)
                       .GetPreviousFreeBlockNumber(blockType, fromNumber);

        } // end method GetPreviousFreeBlockNumber





        /// <summary>
        /// Calculates a free block number of the desired type for the cpu.
        /// </summary>
        /// <param name="fCpu">The cpu.</param>
        /// <param name="blockType">Desired block type.</param>
        /// <param name="blockRanges">The allowed block ranges.</param>
        /// <returns>Free block number of the desired type.</returns>
        int IRuntimegroupLogic.CalculateFreeBlockNumberPlus(IFCpu fCpu, 
                                                            BlockClass blockType,
                                                            IEnumerable<BlockRange> blockRanges)
        {
            return CalculateFreeBlockNumber(fCpu, blockType, blockRanges, null, null);
        } // end method CalculateFreeBlockNumberPlus





        /// <summary>
        /// Calculates a free block number of the desired type for the cpu.
        /// </summary>
        /// <param name="fCpu">The cpu.</param>
        /// <param name="blockType">Desired block type.</param>
        /// <param name="blockRanges">The allowed block ranges.</param>
        /// <param name="callerType">Type of the calling block in the runtime group.</param>
        /// <param name="callerNumber">Number of the calling block in the runtime group.</param>
        /// <returns>Free block number of the desired type.</returns>
        int IRuntimegroupLogic.CalculateFreeBlockNumberClassic(IFCpu fCpu,
                                                               BlockClass blockType,
                                                               IEnumerable<BlockRange> blockRanges,
                                                               BlockClass callerType,
                                                               int callerNumber)
        {
            return CalculateFreeBlockNumber(fCpu, blockType, blockRanges, callerType, callerNumber);
        } // end method CalculateFreeBlockNumberClassic





        /// <summary>
        /// Finds failsafe blocks filtered by the given block type in the given controller.
        /// Ignore blocks from runtimegroup
        /// </summary>
        /// <param name="controllerTarget">the cpu object udnerwhich the blocks should be looked for</param>
        /// <param name="blockType">The block type.</param>
        /// <param name="activeRuntimegroupInfo">the active runtimegroup</param>
        /// <returns>The filtered blocks.</returns>
        Dictionary<string, IBlock> IRuntimegroupLogic.FindFailsafeBlocksByType(ICoreObject controllerTarget, 
                                                                               BlockClass blockType,
                                                                               IFRuntimegroup activeRuntimegroupInfo)
        {
            IFCpu fCpu;
            FailsafeObjectFactory.TryCreate(controllerTarget, out fCpu);
            
            if ((null != fCpu) && fCpu.IsValid)
            {
                var dictBlocks =
                        this.BlocksFinder.FindFailsafeBlocksByType(fCpu, blockType, activeRuntimegroupInfo);
                return this.ConvertToNative(dictBlocks);
            }
            else
            {
                return new Dictionary<string, IBlock>();
            }
        }





        /// <summary>
        /// Finds standard blocks filtered by the given block type in the given controller.
        /// </summary>
        /// <param name="cpuCore">the cpu object udnerwhich the blocks should be looked for</param>
        /// <param name="blockType">The block type.</param>
        /// <returns>The filtered blocks.</returns>
        Dictionary<string, IBlock> IRuntimegroupLogic.FindStandardBlocksByType(ICoreObject cpuCore, BlockClass blockType)
        {
            IFCpu fCpu;
            FailsafeObjectFactory.TryCreate(cpuCore, out fCpu);
            
            if ((null != fCpu) && fCpu.IsValid)
            {
                var dictBlocks = this.BlocksFinder.FindStandardBlocksByType(fCpu, blockType);
                return this.ConvertToNative(dictBlocks);
            }
            else
            {
                return new Dictionary<string, IBlock>();
            }
        }





        /// <summary>
        /// Finds all valid standard blocks that are either not used in any runtime group
        /// or which are used as standard caller blocks and max one block per runtimegroup.
        /// </summary>
        /// <param name="cpuCore">the cpu object underwhich the blocks should be looked for</param>
        /// <param name="runtimegroupInfo">The optional runtime group.</param>
        /// <returns>The blocks.</returns>
        Dictionary<string, IBlock> IRuntimegroupLogic.FindAllValidStandardBlocks(ICoreObject cpuCore,
                                                                                 IFRuntimegroup runtimegroupInfo)
        {
            IFCpu fCpu;
            FailsafeObjectFactory.TryCreate(cpuCore, out fCpu);
           
            if ((null != fCpu) && fCpu.IsValid
                && ((null == runtimegroupInfo) || runtimegroupInfo.IsValid))
            {
                var dictBlocks = this.BlocksFinder.FindAllValidStandardBlocks(fCpu);

                return this.ConvertToNative(dictBlocks);
            }
            else
            {
                return new Dictionary<string, IBlock>();
            }
        }





        /// <summary>
        /// Finds all valid not used main safety blocks. Excluding all safety standard caller blocks
        /// </summary>
        /// <param name="controllerTarget">the cpu object underwhich the blocks should be looked for</param>
        /// <param name="activeRuntimegroup">The optional runtime group.</param>
        /// <returns>The blocks.</returns>
        Dictionary<string, IBlock> IRuntimegroupLogic.FindAllValidMainSafetyBlocks(ICoreObject controllerTarget,
                                                                                   IFRuntimegroup activeRuntimegroup)
        {
            IFCpu fCpu;
            FailsafeObjectFactory.TryCreate(controllerTarget, out fCpu);
           
            if ((null != fCpu) && fCpu.IsValid && 
                (null != activeRuntimegroup) && activeRuntimegroup.IsValid)
            {
                var dictMainSafetyBlocks = 
                        this.BlocksFinder.FindAllValidMainSafetyBlocks(fCpu, activeRuntimegroup);
                return this.ConvertToNative(dictMainSafetyBlocks);
                }
            else
                {
                return new Dictionary<string, IBlock>();
            }
        } // end method FindAllValidMainSafetyBlocks




        /// <summary>
        /// Finds all instance data blocks for the given function block.
        /// Excludes blocks in the given runtimegroup.
        /// </summary>
        /// <param name="cpuCore">the cpu object underwhich the blocks should be looked for</param>
		/// <param name="functionBlock">The function block.</param>
        /// <param name="excludeRuntimegroupInfo">The optional runtime group.</param>
        /// <returns>The blocks.</returns>
        Dictionary<string, IBlock> IRuntimegroupLogic.FindValidIDBBlocks(ICoreObject cpuCore,
                    IBlock functionBlock,
                    IFRuntimegroup excludeRuntimegroupInfo)
        {
            if (null != functionBlock)
            {
                IFCpu fCpu;
                FailsafeObjectFactory.TryCreate(cpuCore, out fCpu);

                if ( (null != fCpu) && fCpu.IsValid)
                {
                    IFFunctionBlock fFb;
                    FailsafeObjectFactory.TryCreate(functionBlock.CoreObject, out fFb);

                    if ( (null != fFb) && fFb.IsValid)
                    {
                        var dictMainSafetyBlocks =
                                this.BlocksFinder.FindValidIDBBlocks(fFb, excludeRuntimegroupInfo);
                        return this.ConvertToNative(dictMainSafetyBlocks);
                    }
                }
            }

            return new Dictionary<string, IBlock>();
        }





        /// <summary>
        /// Returns the full runtimegroup name, <paramref name="runtimegroupInfo"/> can be null.
        /// </summary>
        /// <param name="runtimegroupInfo">black box info to the runtimegroup</param>
        /// <returns>Extentend complete runtimegroup name.</returns>
        string IRuntimegroupLogic.GetRuntimegroupNameExtended(IFRuntimegroup runtimegroupInfo)
        {
            if (null != runtimegroupInfo)
            {
                if ( (null == runtimegroupInfo) || !runtimegroupInfo.IsValid)
                {
                    return string.Empty;
                }

                return runtimegroupInfo.RuntimegroupExtendedName;
            }
            else
            {
                return string.Empty;
            }
        }





        /// <summary>
        /// Returns the main safety callerblock which is either a ob or a fob
        /// </summary>
        /// <param name="cpuCore">The cpu cores.</param>
        /// <param name="runtimegroupInfo">the helper to the runtimegroup</param>
        /// <returns>The main safety caller core object.</returns>
        public ICoreObject GetMainSafety(ICoreObject cpuCore,
                                         IFRuntimegroup runtimegroupInfo)
        {
            return this.ClassifierRuntimegroupLogic.GetMainSafety(cpuCore, runtimegroupInfo);
        }





        /// <summary>
        /// Creates the default runtimegroup.
        /// </summary>
        /// <param name="cpuCore">the cpu core underwhich the runtimegroup should be created</param>
        void IRuntimegroupLogic.CreateDefaultRuntimegroup(ICoreObject cpuCore)
        {
            // This DLC can only be used with the new AbstractOM (IFailsafeObject).
            // This allows the independency from the concrete technological function module controller compared to the standard controller.
            var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(cpuCore);

            var rtgMgr = this.RuntimegroupBlFactory.CreateRuntimegroupManager(fCpu);
            rtgMgr.CreateDefaultRuntimegroup(fCpu);
        }





        /// <summary>
        /// Gets the list with the communication blocks inside the runtimegroup.
        /// </summary>
        /// <param name="cpuCore">the cpu core underwhich the runtimegroup should be looked for</param>
        /// <param name="runtimegroupInfo">Runtime group to query.</param>
        /// <returns>List of communication blocks.</returns>
        System.Collections.IList IRuntimegroupLogic.GetAllCommunicationBlocks(ICoreObject cpuCore,  
                                                                              IFRuntimegroup runtimegroupInfo)
        {
            if (null == runtimegroupInfo)
            {
                throw new ArgumentNullException("runtimegroupInfo");
            }

            // This DLC can only be used with the new AbstractOM (IFailsafeObject).
            // This allows the independency from the concrete technological function module controller compared to the standard controller.
            var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(cpuCore);

            var fSharedDataBlocks = this.BlocksFinder.FindAllValidCommunicationBlocks(fCpu, runtimegroupInfo);

            // Wrap the results to CoreObject.
            var listWrappedResult = new List<ICoreObject>();

            foreach (var fSharedDataBlock in fSharedDataBlocks)
            {
                listWrappedResult.Add(fSharedDataBlock.ExtractEncapsulatedCoreObject());
            }

            return listWrappedResult;
        }





        /// <summary>
        /// returns the runtimegroup communication
        /// </summary>
        /// <param name="runtimegroupInfo">the runtimegroup</param>
        /// <returns>the communication block (optain communication core object as cast to asosintanceDb)</returns>
        ICoreObject IRuntimegroupLogic.GetRuntimegroupCommunication(IFRuntimegroup runtimegroupInfo)
        {
            if (null != runtimegroupInfo)
            {
                if (runtimegroupInfo.HasCommunication)
                {
                    return runtimegroupInfo.Communication.ExtractEncapsulatedCoreObject();
                }

                return null;
            }
            else
            {
                throw new ArgumentNullException("runtimegroupInfo");
            }
        }






        /// <summary>
        /// returns the communication block of runtimegroup communcation
        /// </summary>
        /// <param name="communicationInfo">Runtime group communication to query.</param>
        ICoreObject IRuntimegroupLogic.GetRuntimegroupCommunicationBlock(IFRuntimegroupCommunication communicationInfo)
        {
            if (null != communicationInfo)
            {
                if (communicationInfo.HasCommunicationBlock)
                {
                    return communicationInfo.CommunicationBlock.ExtractEncapsulatedCoreObject();
                }

                return null;
            }
            else
            {
                throw new ArgumentNullException("communicationInfo");
            }
        }





        /// <summary>
        /// Gets the block number.
        /// </summary>
        /// <param name="block">Block to check.</param>
        /// <returns>Block number.</returns>
        int IRuntimegroupLogic.GetBlockNumber(IBlock block)
        {
            if (null != block)
            {
                // This DLC can only be used with the new AbstractOM (IFailsafeObject).
                // This allows the independency from the concrete technological function module controller compared to the standard controller.
                var fBlock = this.FailsafeObjectFactory.Create<IOfflineBlockBase>(block.CoreObject);

                return fBlock.BlockNumber;
            }
            else
            {
                throw new ArgumentNullException("block");
            }
        }





        /// <summary>
        /// Checks whether a runtimegroup that uses this name already exists
        /// in the current controller.
        /// </summary>
        /// <param name="controllerTarget">the controller to be examined.</param>
        /// <param name="name">
        /// The name which should be checked.<p>
        /// The name is compared case insensitive.</p>
        /// </param>
        /// <returns>True if the name is unique.</returns>
        bool IRuntimegroupLogic.IsUniqueRuntimegroupName(ICoreObject controllerTarget, string name)
        {
            if (null == name)
            {
                throw new ArgumentNullException("name");
            }

            // This DLC can only be used with the new AbstractOM (IFailsafeObject).
            // This allows the independency from the concrete technological function module controller compared to the standard controller.
            var fCpu = this.FailsafeObjectFactory.Create<IFCpu>(controllerTarget);

            foreach (var fRtg in fCpu.FailsafeProgram.Runtimegroups)
            {
               if (name.Equals(fRtg.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;

        } // end method IsUniqueRuntimegroupName





        /// <summary>
        /// Gets the instance data block list for the given runtimegroup. The list contains only
        /// SafetyMain_IDB.
        /// </summary>
        /// <param name="controllerTarget">the cpu to be examined.</param>
        /// <param name="runtimegroupInfo">runtimegroup to evaluate</param>
        /// <returns>A list with 0 or 1 elements.</returns>
        System.Collections.IList IRuntimegroupLogic.GetInstanceDataBlock(ICoreObject controllerTarget, IFRuntimegroup runtimegroupInfo)
        {
            if (null == runtimegroupInfo)
            {
                throw new ArgumentNullException("runtimegroupInfo");
            }

            var instanceDataBlocks = new List<ICoreObject>(1);

            IFCpu fCpu;
            FailsafeObjectFactory.TryCreate(controllerTarget, out fCpu);

            if ((null != fCpu) && fCpu.IsValid &&
                (null != runtimegroupInfo) && runtimegroupInfo.IsValid)
            {
                IFInstanceDataBlock fInstanceData;

                if (runtimegroupInfo.MainBlocks.TryGetMainSafetyIDBBlock(out fInstanceData))
                {
                    ICoreObject safetyIdb = fInstanceData.ExtractEncapsulatedCoreObject();

                    instanceDataBlocks.Add(safetyIdb);

                    return instanceDataBlocks;
                }
            }

            return instanceDataBlocks;

        } //end method GetInstanceDataBlock





        /// <summary>
        /// Get all Runtimegroups of the specified Controller in IFRuntimegroup.
        /// </summary>
        /// <param name="controllerTarget">the controller object fro which the runtimegroups should be found</param>
        /// <returns>All Runtimegroups.</returns>
        public List<IFRuntimegroup> GetRuntimegroups(ICoreObject controllerTarget)
        {
            return this.ClassifierRuntimegroupLogic.GetRuntimegroups(controllerTarget);
        }





        /// <summary>
        /// Get either the safety main call ob or null of runtimegroup
        /// </summary>
        /// <param name="runtimegroup">the runtimegroup to be examined.</param>
        /// <returns>Cyclic interrupt.</returns>
        System.Collections.IList IRuntimegroupLogic.GetCyclicInterrupt(IFRuntimegroup runtimegroup)
        {
            if (null == runtimegroup)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            // List may have one element, else the list is empty.
            List<ICoreObject> resultList = new List<ICoreObject>(1);

            if ((null != runtimegroup) && runtimegroup.IsValid)
            {
                IFRuntimegroupMainBlocks mainBlocks = runtimegroup.MainBlocks;

                if ( mainBlocks.HasSafetyMainCaller)
                {
                    var safetyMainCaller = mainBlocks.SafetyMainCaller.ExtractEncapsulatedCoreObject();
                    resultList.Add(safetyMainCaller);
                }
            }

            return resultList;

        } // end method GetCyclicInterrupt 





        /// <summary>
        /// Get the minimal runtimegroup cycletime [ms].
        /// </summary>
        /// <param name="targetFamily">Target family. Can be null.</param>
        /// <returns>Minimum cycletime.</returns>
        int IRuntimegroupLogic.GetMinimumRuntimegroupCycletime(string targetFamily)
        {
            return RuntimegroupAttributesAccess.GetMinCycleTime(targetFamily);
        }





        /// <summary>
        /// Get the maximal rutnimegroup cycletime [ms].
        /// </summary>
        /// <param name="targetFamily">Target family. Can be null.</param>
        /// <returns>Maximum cycletime.</returns>
        int IRuntimegroupLogic.GetMaximumRuntimegroupCycletime(string targetFamily)
        {
            return RuntimegroupAttributesAccess.GetMaxCycleTime(targetFamily);
        }





        /// <summary>
        /// Checks if runtimegroup name is unique.
        /// </summary>
        /// <param name="cpu">The controller that contains the runtimegroup</param>
        /// <param name="runtimegroupName">Runtimegroup's name to check</param>
        /// <returns>value if runtimegroup name is unique</returns>
        public bool IsRuntimegroupNameUnique(IFCpu cpu, string runtimegroupName)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            if (runtimegroupName == null)
            {
                throw new ArgumentNullException("runtimegroupName");
            }

            return cpu.FailsafeProgram.Runtimegroups.All( t=>
                    !runtimegroupName.Equals(t.Name, StringComparison.OrdinalIgnoreCase));
        }






        /// <summary>
        /// Determines if synchronous cycle OB is allowed for the cpu.
        /// </summary>
        /// <param name="fCpu">Cpu object.</param>
        /// <returns>True if the synchronous cycle OB is allowed..</returns>
        public bool IsSynchronousCycleAllowed(IFCpu fCpu)
        {
            var fFs = this.Resolve<IFailsafeReleaseManagementService>();

            if (fFs.SafetyCompatibilityVersion.CompareTo(new Version(15, 0, 0, 0)) < 0)
            {
                return false;
            }

            if (fCpu == null)
            {
                return false;
            }

            switch (fCpu.TypeInformation.PlcType)
            {
                case PlcScope.SafetyControllerAny:
                    return (PlcVersionGreaterOrEqual_2_0(fCpu) && SynchronousCycleObInMddSupported(fCpu));
                case PlcScope.SafetyTechFunctionModule:
                    return SynchronousCycleObInMddSupported(fCpu);
                default:
                    return false;
            }
        }





        /// <summary>
        /// Determines if the plc firmware version is greater or equal than 2.0.
        /// </summary>
        /// <param name="fCpu">The cpu object.</param>
        /// <returns>True if plc is compatible with version 2.0 </returns>
        private bool PlcVersionGreaterOrEqual_2_0(IFCpu fCpu)
        {
            var hwStatus = SuccessCode.Ok;
            var hwCn = HwcnInfo.GetCpuStringAttribute("FwVersion",
                                                      fCpu.ExtractEncapsulatedCoreObject(),
                                                      ref hwStatus, string.Empty);
            var version = hwCn.ToVersion();

            return version >= new Version(2, 0);
        }





        /// <summary>
        /// Check that mdd contains a sync cycle block.
        /// </summary>
        /// <param name="fCpu">The cpu object.</param>
        /// <returns>True if sync cycle block is present in mdd.</returns>
        private bool SynchronousCycleObInMddSupported(IFCpu fCpu)
        {
            return !string.IsNullOrEmpty(this.BlocksFinder.GetInstanceName(fCpu, "OB.SynchronousCycle"));
        }





        /// <summary>
        /// Is the fob priority in the rangegiven by the cycletype and CpuType.
        /// The system blocks will always be valid.
        /// </summary>
        /// <param name="fRuntimegroup">The runtimegroup that contains the fob</param>
        /// <param name="priority">Priority to be validated</param>
        /// <returns>True if priority is valid; otherwise, false.</returns>
        public bool IsFobPriorityValid(IFRuntimegroup fRuntimegroup, int priority)
        {
            if (fRuntimegroup == null)
            {
                throw new ArgumentNullException("fRuntimegroup");
            }

            if (!fRuntimegroup.HasValidFob ||
                fRuntimegroup.MainBlocks.SafetyMainCaller is IFProgramCycleOrganisationBlock)
            {
                return false;
            }

            var maxMinValues =
                    this.GetPriorityMixMaxValues((IFOrganisationBlock)fRuntimegroup.MainBlocks.SafetyMainCaller,
                                                 RuntimegroupBlFactory.CreateRuntimegroupValues(fRuntimegroup.FCpu));
            return (priority >= maxMinValues.Item1) && !(priority > maxMinValues.Item2); 
        }





        /// <summary>
        /// Gets the maximum and minimum of the priority.
        /// </summary>
        /// <param name="fOrganisationBlock">A fob - it can't be a system block</param>
        /// <param name="runtimegroupValues">the cpu specific values</param>
        /// <returns>Uses System.Tuple as the return contains negative values</returns>
        private Tuple<int, int> GetPriorityMixMaxValues(IFOrganisationBlock fOrganisationBlock,
                                                        IRuntimegroupValues runtimegroupValues)
        {
            if (fOrganisationBlock is IFSynchronousInterruptOrganisationBlock)
            { 
                return new Tuple<int, int>(runtimegroupValues.FobPrioritySynchronousMinimum,
                                           runtimegroupValues.FobPrioritySynchronousMaximum);
            }
            else if (fOrganisationBlock is IFCyclicInterruptOrganisationBlock)
            {
                return new Tuple<int, int>(runtimegroupValues.FobPriorityMinimum,
                                           runtimegroupValues.FobPriorityMaximum);
            }
            else
            {
                throw new System.InvalidOperationException("Fob type " + fOrganisationBlock.GetType().FullName +
                                                           " is not supported for priority.");
            }
        }





        /// <summary>
        /// Gets the maximal cycletime limit for the given runtimegroup. This depends on the block type
        /// and the cpu type of the controller.
        /// </summary>
        /// <param name="fRuntimegroup">Runtimegroup</param>
        /// <returns>Limit for cyle time of block.</returns>
        public int GetRtgMaxCycleTimeLimit(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup == null)
            {
                throw new ArgumentNullException("fRuntimegroup");
            }

            IRuntimegroupValues values = RuntimegroupBlFactory.CreateRuntimegroupValues(fRuntimegroup.FCpu);

            if (fRuntimegroup.MainBlocks.SafetyMainCaller is IFOrganisationBlock)
            {
                if (!(fRuntimegroup.HasValidFob &&
                      fRuntimegroup.MainBlocks.SafetyMainCaller is IFSynchronousInterruptOrganisationBlock))
                {
                    return values.RtgCycletimeMax;
                }
                else
                {
                    return values.RtgSynchronousCycletimeMax;
                }
            }
            else
            {
                return values.RtgCycletimeMax;
            }
        }





        /// <summary>
        /// Get the timefactor.  The cycletimes can be calculated in sec, ms or mus.
        /// If null is provided MUS is used.
        /// </summary>
        /// <param name="fCpu">The cpu.</param>
        /// <returns>The time unit factor.</returns>
        public int GetTimeFactor(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).TimeFactor;
        }





        /// <summary>
        /// Get the TimeUnit.
        /// </summary>
        /// <param name="fCpu">The cpu.</param>
        /// <returns>Time unit.</returns>
        public TimeUnit GetTimeUnit(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).TimeUnit;
        }






        /// <summary>
        /// Get the RTG Cycletime Min depending of the CpuType
        /// </summary>
        /// <param name="fCpu">controller</param>
        /// <returns>value in microseconds</returns>
        public int GetMinimumCycleTime(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).RtgCycletimeMin;
        }






        /// <summary>
        /// Get the RTG Cycletime Max depending of the CpuType
        /// </summary>
        /// <param name="fCpu">controller</param>
        /// <returns>value in microseconds</returns>
        public int GetMaximumCycleTime(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).RtgCycletimeMax;
        }





        /// <summary>
        /// Get the FOB Cycletime Min depending of the CpuType
        /// </summary>
        /// <param name="fCpu">controller</param>
        /// <returns>value in microseconds</returns>
        public int GetMinimumFobCycleTime(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobCycletimeMin;
        }






        /// <summary>
        /// Get the FOB Cycletime Max depending of the CpuType
        /// </summary>
        /// <param name="fCpu">controller</param>
        /// <returns>value in microseconds</returns>
        public int GetMaximumFobCycleTime(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobCycletimeMax;
        }






        /// <summary>
        /// Gets the minimum runtimegroup phase shift [micros].
        /// </summary>
        /// <param name="fCpu">the cpu object</param>
        /// <returns>FOB phase shift Min [microS].</returns>
        public int GetMinimumFobPhaseShift(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobPhaseShiftMin;
        }






        /// <summary>
        /// Gets the maximum runtimegroup phase shift [micros].
        /// </summary>
        /// <param name="fCpu">the cpu object</param>
        /// <returns>FOB phase shift Max [microS].</returns>
        public int GetMaximumFobPhaseShift(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobPhaseShiftMax;
        }






        /// <summary>
        /// Gets the TRG syncronuous priority minimum.
        /// </summary>
        /// <param name="fCpu">the cpu object</param>
        /// <returns>FOBPrioritySynchronous Min.</returns>
        public int GetFobPrioritySynchronousMinimum(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobPrioritySynchronousMinimum;
        }





        /// <summary>
        /// Gets the TRG syncronuous priority maximum.
        /// </summary>
        /// <param name="fCpu">the cpu object</param>
        /// <returns>FOBPrioritySynchronous Max.</returns>
        public int GetFobPrioritySynchronousMaximum(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobPrioritySynchronousMaximum;
        }




        
        /// <summary>
        /// Gets the cyclic interrupt priority minimum.
        /// </summary>
        /// <param name="fCpu">the cpu object</param>
        /// <returns>FOB Priority Min.</returns>
        public int GetFobPriorityMinimum(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobPriorityMinimum;
        }





        /// <summary>
        /// Gets the cyclic interrupt priority maximum.
        /// </summary>
        /// <param name="fCpu">the cpu object</param>
        /// <returns>FOB Priority Max.</returns>
        public int GetFobPriorityMaximum(IFCpu fCpu)
        {
            return this.RuntimegroupBlFactory.CreateRuntimegroupValues(fCpu).FobPriorityMaximum;
        }





        /// <summary>
        /// Gets the initial caller block name for plus controller. 
        /// This is either a cyclical interrupt name 
        /// or a name of a function block program runs under test with a instance data block.
        /// </summary>
        /// <param name="fCpu">the cpu</param>
        /// <returns>
        /// The default name of a free cyclical interrupt plus a profisafe 
        /// runtimegroup name block(E.g. S7_Main_Safety__RTG_1).
        /// </returns>
        public string GetInitialCallerNamePlus(IFCpu fCpu)
        {
            if (null == fCpu)
            {
                throw new ArgumentNullException("fCpu");
            }

            return DefaultBlocknameService
                       .GetDefaultFOBName(fCpu.ExtractEncapsulatedCoreObject()).ToString();
        }





        /// <summary>
        /// Gets the initial caller block name for classic controller.
        /// </summary>
        /// <param name="fCpu">the cpu</param>
        /// <param name="numberInterrupt">the numberInterrupt (the default is the shortest free block number of type OB)</param>
        /// <param name="freeCallerNumber">the free block number of the caller block type</param>
        /// <param name="isFirstValidRtgToAdd">Indicates whether the first runtimegroup name should be added.</param>
        /// <param name="defType">The default type of caller block.</param>
        /// <param name="curType">the type of the caller block and it should not be 0 otherwise defType will be used.</param>
        /// <returns>
        /// The default name of a free cyclical interrupt classic 
        /// call block of type Ft FB OB e.g. SZL-Diagnostic (Pad Error OB) 
        /// or a name of a function block program runs under test  e.g. SZL-Diagnostic.
        /// </returns>
        public string GetInitialCallerNameClassic(IFCpu fCpu, 
                                                  int numberInterrupt,
                                                  int freeCallerNumber,
                                                  bool isFirstValidRtgToAdd,
                                                  BlockClass defType,
                                                  BlockClass curType)
        {
            if (null == fCpu)
            {
                throw new ArgumentNullException("fCpu");
            }

            BlockClass type = (curType != BlockClass.InvalidBlock) ? curType : defType;

            if (  (type == BlockClass.CyclicInterruptFunction)
                  || (type == BlockClass.FunctionBlock))
            {
                return DefaultBlocknameService
                           .GetDefaultBlockname(fCpu.ExtractEncapsulatedCoreObject(), type).ToString();
            }
            else if (type == BlockClass.CyclicInterruptOrganizationBlock)
            {
                int interruptNumber = (curType != BlockClass.InvalidBlock) ? freeCallerNumber : numberInterrupt;

                MultiLanguageString multiLanguageString =
                                    DefaultBlocknameService
                                                      .GetDefaultCyclicInterruptName(
                                                                             fCpu.ExtractEncapsulatedCoreObject(),
                                                                             interruptNumber, type);

                if ( (string.IsNullOrEmpty(multiLanguageString.ToString())) && isFirstValidRtgToAdd)
                {
                    interruptNumber = 35;

                    multiLanguageString =
                            DefaultBlocknameService
                                              .GetDefaultCyclicInterruptName(
                                                                fCpu.ExtractEncapsulatedCoreObject(),
                                                                interruptNumber, type);
                }

                return multiLanguageString.ToString();
            }

            return string.Empty;
        }





        /// <summary>
        /// Gets the OB block ranges.
        /// </summary>
        /// <param name="controllerTarget">the controller core object</param>
        /// <returns>OB block ranges</returns>
        public List<BlockRange> GetObBlockRanges(ICoreObject controllerTarget)
        {
            var hwStatus = SuccessCode.Ok;
            var values = (List<int>)this.HwcnInfo.GetCpuAttribute("IecplOBNumbers", 
						                                           controllerTarget, 
						                                           ref hwStatus, 
						                                           string.Empty);

            var blockRanges = new List<BlockRange>();
            foreach (int blockNumber in values)
            {
                blockRanges.Add(new BlockRange(blockNumber, blockNumber));
            }

            return blockRanges;
        } //end method GetObBlockRanges





        /// <summary>
        /// Returns the value validator
        /// </summary>
        /// <returns>Value validator for runtime group values</returns>
        public IRuntimeGroupValueValidator Validator()
        {
            return new Siemens.Welrator.Safety.Core.ValueValidator.RuntimeGroupValueValidator(this,
                                                                                             this.BlockService);
        }





        #region IStandardCompileNotification Members

        /// <summary>
        /// Checks the runtimegroup names uniques of plus controllers and gives them, if necessary, unique names
        /// </summary>
        /// <param name="fCpu">the cpu object underwhich the blocks should be looked for</param>
        void IStandardCompileNotification.NotifyBeforeCompile(IFCpu fCpu)
        {
            if (null == fCpu)
            {
                throw new ArgumentNullException("fCpu");
            }

            if (fCpu.TypeInformation.IsPlus)
            {
                var rtgMgr = this.RuntimegroupBlFactory.CreateRuntimegroupManager(fCpu);
                ((IPlusRuntimegroupManager)rtgMgr).UpdateControlBlocks(fCpu.FailsafeProgram);
            }
        } //end method NotifyBeforeCompile





        /// <summary>
        /// nothing happens here
        /// </summary>
        /// <param name="fCpu">the cpu object underwhich the blocks should be looked for</param>
        public void NotifyAfterCompile(IFCpu fCpu)
        {
        }

        #endregion

        /// <summary>
        /// Gets the block service.
        /// </summary>
        private IBlockService BlockService => Resolve<IBlockService>();

        /// <summary>
        /// get the default block name service
        /// </summary>
        private IDefaultBlocknameService DefaultBlocknameService => Resolve<IDefaultBlocknameService>();

        /// <summary>
        /// Convert the dictionary of abstract om blocks to the native blocks
        /// </summary>
        /// <typeparam name="T">The generic type used</typeparam>
        /// <param name="dictBlocks">The dictionary with abstract om blocks</param>
        /// <returns>A dictionary of native blocks</returns>
        private Dictionary<string, IBlock> ConvertToNative<T>(Dictionary<string, T> dictBlocks)
            where T : Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase
        {
            return
                dictBlocks.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ExtractEncapsulatedBlock<IBlock>());
        }





        /// <summary>
        /// Calculates a free block number of the desired type for the cpu.
        /// </summary>
        /// <param name="fCpu">the cpu</param>
        /// <param name="blockType">Desired block type.</param>
        /// <param name="blockRanges">The allowed block ranges.</param>
        /// <param name="callerType">Type of the calling block in the runtime group.</param>
        /// <param name="callerNumber">Number of the calling block in the runtime group.</param>
        /// <returns>Free block number of the desired type.</returns>
        private int CalculateFreeBlockNumber(IFCpu fCpu,
                                             BlockClass blockType, 
                                             IEnumerable<BlockRange> blockRanges,
                                             BlockClass? callerType,
                                             int? callerNumber)
        {
            // Set the lower bound. 
            // Only used for the initialization.
            int lowerBound = blockRanges.First().LowerBound;

            if (lowerBound < fCpu.FProgramSettings.BlockRanges.FobNumberStartValue)
            {
                lowerBound = fCpu.FProgramSettings.BlockRanges.FobNumberStartValue;
            }

            var firstFreeBlockNumber = 
                    fCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).FindFree(blockType, lowerBound, blockRanges);
            
            if (fCpu.TypeInformation.IsPlus)
            {
                return firstFreeBlockNumber;
            }

            if (firstFreeBlockNumber < 0)
            {
                return 0;
            }

            if ((callerType.Value == blockType) && (callerNumber == firstFreeBlockNumber))
            {
                int tempCheckNumber = callerNumber.Value;
                int upperBound = blockRanges.Last().UpperBound;
                bool isSuccess = false;
                while (!isSuccess && (tempCheckNumber < upperBound))
                {
                    tempCheckNumber++;
                    isSuccess = IsNumberContainedInBlockRanges(tempCheckNumber, blockRanges);
                }

                if (!isSuccess)
                {
                    tempCheckNumber = callerNumber.Value;
                    int lowestBlockNumber = blockRanges.First().LowerBound;
                    while (!isSuccess && (tempCheckNumber > lowestBlockNumber))
                    {
                        tempCheckNumber--;
                        isSuccess = IsNumberContainedInBlockRanges(tempCheckNumber, blockRanges);
                    }
                }

                firstFreeBlockNumber = fCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService)
                                           .FindFree(blockType, tempCheckNumber, blockRanges);
            }

            return firstFreeBlockNumber;

        } // end method CalculateFreeBlockNumber





        /// <summary>
        /// Is the number contained in the block ranges.
        /// </summary>
        /// <param name="blockNumber">The number of the block.</param>
        /// <param name="ranges">The block ranges.</param>
        /// <returns>True, if the block number is used within a block</returns>
        private bool IsNumberContainedInBlockRanges(int blockNumber,
                                                    IEnumerable<BlockRange> ranges)
        {
            return ranges.Any(range => range.Contains(blockNumber));
        } // end method IsNumberContainedInBlockRanges





        /// <summary>
        /// Gets the cached resource manager of this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Siemens.Welrator.Safety.Core.RuntimegroupLogic",
                                                      typeof(RuntimegroupLogic).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string MsgAddCommunicationBlock => ResourceManager.GetString("MsgAddCommunicationBlock", resourceCulture);

        internal static string MsgChangeCallingBlock => ResourceManager.GetString("MsgChangeCallingBlock", resourceCulture);

        internal static string MsgChangeCommunicationBlock => ResourceManager.GetString("MsgChangeCommunicationBlock", resourceCulture);

        internal static string MsgChangeFobCycletime => ResourceManager.GetString("MsgChangeFobCycletime", resourceCulture);

        internal static string MsgChangeFobCycletimeWithValidation => ResourceManager.GetString("MsgChangeFobCycletimeWithValidation", resourceCulture);

        internal static string MsgChangeFobName => ResourceManager.GetString("MsgChangeFobName", resourceCulture);

        internal static string MsgChangeFobNumber => ResourceManager.GetString("MsgChangeFobNumber", resourceCulture);

        internal static string MsgChangeFobNumberWithValidation => ResourceManager.GetString("MsgChangeFobNumberWithValidation", resourceCulture);

        internal static string MsgChangeFobPhaseshift => ResourceManager.GetString("MsgChangeFobPhaseshift", resourceCulture);

        internal static string MsgChangeFobPhaseshiftWithValidation => ResourceManager.GetString("MsgChangeFobPhaseshiftWithValidation", resourceCulture);

        internal static string MsgChangeFobPriority => ResourceManager.GetString("MsgChangeFobPriority", resourceCulture);

        internal static string MsgChangeFobPriorityWithValidation => ResourceManager.GetString("MsgChangeFobPriorityWithValidation", resourceCulture);

        internal static string MsgChangeFobSubType => ResourceManager.GetString("MsgChangeFobSubType", resourceCulture);

        internal static string MsgChangeInstanceDataBlock => ResourceManager.GetString("MsgChangeInstanceDataBlock", resourceCulture);

        internal static string MsgChangeMainSafetyBlock => ResourceManager.GetString("MsgChangeMainSafetyBlock", resourceCulture);

        internal static string MsgChangeMaxCycletimeWithValidation => ResourceManager.GetString("MsgChangeMaxCycletimeWithValidation", resourceCulture);

        internal static string MsgChangePostProcessingBlock => ResourceManager.GetString("MsgChangePostProcessingBlock", resourceCulture);

        internal static string MsgChangePostProcessingBlockWithValidation => ResourceManager.GetString("MsgChangePostProcessingBlockWithValidation", resourceCulture);

        internal static string MsgChangePreProcessingBlock => ResourceManager.GetString("MsgChangePreProcessingBlock", resourceCulture);

        internal static string MsgChangePreProcessingBlockWithValidation => ResourceManager.GetString("MsgChangePreProcessingBlockWithValidation", resourceCulture);

        internal static string MsgChangeRtgSysinfoName => ResourceManager.GetString("MsgChangeRtgSysinfoName", resourceCulture);

        internal static string MsgChangeRtgSysinfoNameWithValidation => ResourceManager.GetString("MsgChangeRtgSysinfoNameWithValidation", resourceCulture);

        internal static string MsgChangeRuntimegroupName => ResourceManager.GetString("MsgChangeRuntimegroupName", resourceCulture);

        internal static string MsgChangeWarnCycletimeWithValidation => ResourceManager.GetString("MsgChangeWarnCycletimeWithValidation", resourceCulture);

        internal static string MsgGenerateGlobalFIOStatusBlock => ResourceManager.GetString("MsgGenerateGlobalFIOStatusBlock", resourceCulture);

        internal static string MsgMaxCycletimeChanged => ResourceManager.GetString("MsgMaxCycletimeChanged", resourceCulture);

        internal static string MsgRemoveCommunicationBlock => ResourceManager.GetString("MsgRemoveCommunicationBlock", resourceCulture);

        internal static string MsgRuntimegroupCreated => ResourceManager.GetString("MsgRuntimegroupCreated", resourceCulture);

        internal static string MsgRuntimegroupDeleted => ResourceManager.GetString("MsgRuntimegroupDeleted", resourceCulture);

        internal static string MsgRuntimegroupExtension => ResourceManager.GetString("MsgRuntimegroupExtension", resourceCulture);

        internal static string MsgWarnCycletimeChanged => ResourceManager.GetString("MsgWarnCycletimeChanged", resourceCulture);

    } // end class RuntimegroupLogic





} // end namespace Siemens.Welrator.Safety.Core
