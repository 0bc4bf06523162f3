/*
 * Copies per-group frame settings from the online runtime group data onto the offline runtime
 * groups. Regenerate pairs each online group with the offline group whose safety main caller block
 * name equals the online FobName. It then sets the warning and maximum cycle times, assigns the
 * frame instance data blocks, the acknowledgement or safety-mode instance and the pre- and
 * post-processor blocks. Blocks are found by RID through the block dictionary, by block number
 * among all F-blocks, or by name among the CPU's code blocks. Missing or mismatched blocks surface
 * as exceptions, never as a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Tia.KnowHow;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Provides functionality to assign the Frame to blocks, fob split links, etc. after the RTGs are regenerated.
    /// </summary>
    internal class RuntimegroupFrameRegenerator : IDataRegenerator
    {
        private readonly IFProgram m_OfflineFailsafeProgram;
        private readonly IFailsafeProgramInfo m_OnlineFProgramInfo;
        private readonly IEnumerable<IFBlock> m_AllFBlocks;
        private readonly IDictionary<uint, IFBlock> m_BlockRidDictionary;
        private readonly IEnumerable<IFailsafeRuntimeGroup> m_RuntimeGroups;
        /// <summary>
        /// True only when the CPU supports a base ID and the online program's safety system version
        /// supports the base-ID feature; it decides whether the base-ID control instance is
        /// assigned.
        /// </summary>
        private readonly bool m_IsFBaseIdSupported;
        /// <summary>
        /// Built on first use from the CPU's code blocks, keyed by name; ToDictionary throws if two
        /// code blocks share a name. Only the processor lookups read it, so it is never built when
        /// no group names a pre- or post-processor.
        /// </summary>
        private readonly Lazy<IDictionary<string, ICodeBlockBase>> m_AllCodeBlocksByName;

        public RuntimegroupFrameRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            m_OfflineFailsafeProgram = onlineRegenerationData.FCpu.FailsafeProgram;
            m_OnlineFProgramInfo = onlineRegenerationData.OnlineFProgramInfo;
            m_AllFBlocks = onlineRegenerationData.AllFBlocks;
            m_BlockRidDictionary = onlineRegenerationData.BlockRidDictionary;
            m_RuntimeGroups = onlineRegenerationData.OnlineRuntimegroups;
            m_IsFBaseIdSupported = onlineRegenerationData.FCpu.IsBaseIdSupported
                && SafetySystemAttributesAccess.DoesSafetySystemVersionSupportsFeature(onlineRegenerationData.OnlineFProgramInfo.SafetySystemVersion, FCpuFeatureSetIds.FeatureBaseIdSupport);
            
            m_AllCodeBlocksByName = new Lazy<IDictionary<string, ICodeBlockBase>>(
                () => onlineRegenerationData.FCpu.GetAllBlocks().OfType<ICodeBlockBase>().ToDictionary(t => t.Name, t => t));
        }

        public bool Regenerate()
        {
            // ToDictionary throws if two offline groups share a main caller block name; the online
            // FobName must equal that name for a group to be paired.
            var offlineRuntimegroupsByMainName = m_OfflineFailsafeProgram.Runtimegroups.ToDictionary(t => t.MainBlocks.SafetyMainCaller.BlockName, k => k);
            foreach (var onlineRuntimegroup in m_RuntimeGroups)
            {
                var onlineRuntimegroupData = onlineRuntimegroup.RuntimegroupData;

                // An online group without an offline counterpart aborts the whole pass with an
                // exception, and groups handled before it keep their changes.
                if (!offlineRuntimegroupsByMainName.TryGetValue(onlineRuntimegroupData.FobName, out var offlineRuntimegroup))
                {
                    throw new InvalidOperationException("Could not get a corresponding offline rtg for the online rtg " + onlineRuntimegroup.Name);
                }
                offlineRuntimegroup.WarningCycletime = (int)onlineRuntimegroupData.WarnCycleTime;
                offlineRuntimegroup.MainBlocks.MaxCycleTime = (int)onlineRuntimegroupData.MaxCycleTime;

                // Control and frame-logic instances are resolved by RID from the online group's
                // frame DB map.
                AssignFrameInstanceDataBlocks(onlineRuntimegroupData, offlineRuntimegroup.ControlBlocks, offlineRuntimegroup.FrameLogicBlocks);

                RegenerateSystemAckOp(offlineRuntimegroup, onlineRuntimegroupData);

                RegenerateProcessorBlocks(offlineRuntimegroup, onlineRuntimegroupData);
            }
            return true;
        }

        private void RegenerateProcessorBlocks(IFRuntimegroup offlineRuntimegroup, IFailsafeRtgData onlineRuntimegroupData)
        {
            // Processor blocks are optional. A null or empty name leaves the offline property as
            // it was, while a non-empty name missing from the code block map makes the indexer
            // throw KeyNotFoundException.
            var preProcName = onlineRuntimegroupData.BlockNameOfPreProcessor;
            if (!string.IsNullOrEmpty(preProcName))
            {
                offlineRuntimegroup.MainBlocks.PreProcessor = m_AllCodeBlocksByName.Value[preProcName];
            }
            
            var postProcName = onlineRuntimegroupData.BlockNameOfPostProcessor;
            if (!string.IsNullOrEmpty(postProcName))
            {
                offlineRuntimegroup.MainBlocks.PostProcessor = m_AllCodeBlocksByName.Value[postProcName];
            }
        }

        private void RegenerateSystemAckOp(IFRuntimegroup offlineRuntimeGroup, IFailsafeRtgData onlineRuntimegroupData)
        {
            ISafetyModeBlockInfo systemSafetyModeBlockInfo = onlineRuntimegroupData.SystemAckOpInfo;
            // The acknowledgement ID is copied in every case; the instance block is looked up only
            // when the online program says safety mode can be disabled.
            offlineRuntimeGroup.SysAckOpAckId = (int)systemSafetyModeBlockInfo.AckId;

            if (m_OnlineFProgramInfo.SafetyModeCanBeDisabled)
            {
                // Single throws unless exactly one data block carries the online IDB number, and
                // the cast throws if that block is not an instance data block.
                var offlineDataBlock = (IFInstanceDataBlock)m_AllFBlocks.Single(t => t.BlockType == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlock &&
                                                                                     t.BlockNumber == systemSafetyModeBlockInfo.IDbNumber);
                // The F_Ctrl_Sm extension check comes first, so such an instance becomes the
                // CtrlSm instance. An FB named F_ACK_OP without that extension becomes the system
                // ack-op instance.
                if (offlineDataBlock.HasFunctionBlock && offlineDataBlock.FunctionBlock.HasBlockExtension
                    && offlineDataBlock.FunctionBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.F_Ctrl_Sm)
                {
                    offlineRuntimeGroup.FrameLogicBlocks.CtrlSmInstance = offlineDataBlock;
                }
                else if (offlineDataBlock.HasFunctionBlock && offlineDataBlock.FunctionBlock.BlockName == "F_ACK_OP")
                {
                    offlineRuntimeGroup.FrameLogicBlocks.SystemAckOpInstance = offlineDataBlock;
                }
                else
                {
                    // Any other data block, including one with no function block, aborts the pass.
                    throw new InvalidOperationException("Data Block " + offlineDataBlock.BlockName + " is not an SafetyModeBlock or isn't a instance of a function block");
                }
            }
        }

        private void AssignFrameInstanceDataBlocks(IFailsafeRtgData onlineRuntimegroupData, IFRuntimegroupControlBlocks fRuntimegroupControlBlocks, IFRuntimegroupFrameLogicBlocks frameLogicBlocks)
        {
            fRuntimegroupControlBlocks.Control1Instance = GetFrameInstanceFor(onlineRuntimegroupData, FailsafeBlockType.ControlBlock1);
            fRuntimegroupControlBlocks.Control2Instance = GetFrameInstanceFor(onlineRuntimegroupData, FailsafeBlockType.ControlBlock2);
            fRuntimegroupControlBlocks.ControlDInstance = GetFrameInstanceFor(onlineRuntimegroupData, FailsafeBlockType.ControlBlockDCycleSwitch);
            fRuntimegroupControlBlocks.ControlRtInstance = GetFrameInstanceFor(onlineRuntimegroupData, FailsafeBlockType.ControlBlockReIntegrationTime);
            frameLogicBlocks.FEtLIInstance = GetFrameInstanceFor(onlineRuntimegroupData, FailsafeBlockType.FetlIBlock);

            // Reads the name of the Control1 instance assigned above, so it must stay after that
            // assignment.
            fRuntimegroupControlBlocks.Control1IDBSymbol = fRuntimegroupControlBlocks.Control1Instance.Name;

            if (m_IsFBaseIdSupported)
            {
                // When base IDs are not supported, the CtrlBaseId instance is not looked up and
                // keeps its current value.
                frameLogicBlocks.CtrlBaseIdInstance = GetFrameInstanceFor(onlineRuntimegroupData, FailsafeBlockType.ControlBlockBaseID);
            }
        }

        /// <summary>
        /// Looks up the RID stored for the frame block type and resolves it through the RID
        /// dictionary. An unknown RID throws InvalidOperationException naming the type, RID and
        /// FOB. A resolved block that is not an instance data block fails the cast.
        /// </summary>
        private IFInstanceDataBlock GetFrameInstanceFor(IFailsafeRtgData onlineRuntimegroupData, FailsafeBlockType failsafeBlockType)
        {
            if (m_BlockRidDictionary.TryGetValue(onlineRuntimegroupData.RuntimeGroupFrameDbGuids[failsafeBlockType], out var fBlock))
            {
                return (IFInstanceDataBlock)fBlock;
            }
            throw new InvalidOperationException(string.Format("No {0} Block found for RID: {1} to be linked with {2}",
                failsafeBlockType, onlineRuntimegroupData.RuntimeGroupFrameDbGuids[failsafeBlockType], onlineRuntimegroupData.FobName));
        }
    }
}
