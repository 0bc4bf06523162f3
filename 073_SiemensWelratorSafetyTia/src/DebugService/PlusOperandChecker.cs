using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// Modify checks for fail-safe operands of a plus controller: a fail-safe operand may only be
    /// modified while the safety mode of the controller is disabled. A "safety mode active" result
    /// lets the debug service offer the deactivation of the safety mode.
    /// </summary>
    internal class PlusOperandChecker : IFailsafeOperandChecker
    {
        private readonly IDebugKnowHow m_DebugKnowHow;
        private readonly IFDebugUtilities m_FDebugUtilities;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IBlockService m_BlockService;
        private readonly ICoreObject m_Cpu;

        internal PlusOperandChecker(IDebugKnowHow debugKnowHow, IFDebugUtilities fDebugUtilities, IFOnlineDlc fOnlineDlc, IBlockService blockService, ICoreObject cpu)
        {
            if (debugKnowHow == null)
                throw new ArgumentNullException(nameof(debugKnowHow));
            if (fDebugUtilities == null)
                throw new ArgumentNullException(nameof(fDebugUtilities));
            if (fOnlineDlc == null)
                throw new ArgumentNullException(nameof(fOnlineDlc));
            if (blockService == null)
                throw new ArgumentNullException(nameof(blockService));
            if (cpu == null)
                throw new ArgumentNullException(nameof(cpu));

            m_DebugKnowHow = debugKnowHow;
            m_FDebugUtilities = fDebugUtilities;
            m_FOnlineDlc = fOnlineDlc;
            m_BlockService = blockService;
            m_Cpu = cpu;
        }

        /// <summary>
        /// Returns null when the operand may be modified, else the logged warning or error.
        /// </summary>
        public IMessageCell CheckFOperandForModify(IFailsafeEntry debugEntry, CurrentDebugStatus currentStatus)
        {
            if (debugEntry == null)
                throw new ArgumentNullException(nameof(debugEntry));
            if (currentStatus == null)
                throw new ArgumentNullException(nameof(currentStatus));

            ISimpleAccess asSimpleAccess = debugEntry.Address as ISimpleAccess;
            IGlobalAccess asGlobalAccess = debugEntry.Address as IGlobalAccess;

            if (asSimpleAccess == null && asGlobalAccess == null)
            {
                string[] args = { debugEntry.Address.ToString() };
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_MODIFYING_NOT_ALLOWED", args, true, "FeedbackFDebugService");
            }

            // Local operands are left out, as for classic controllers.
            if (asGlobalAccess == null && asSimpleAccess.Range == OperandRange.LOCAL)
            {
                return null;
            }

            if (m_DebugKnowHow.CheckIfJobTypeIsPossible(JobType.Modify) == CanJobResult.Forbidden)
            {
                string[] args = { debugEntry.Address.ToString() };
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_MODIFYING_NOT_ALLOWED", args, true, "FeedbackFDebugService");
            }

            // The checks need the offline controller of the online target.
            ICoreObject offlineCpu = m_Cpu.IsOnlineObject() ? m_FOnlineDlc.GetOfflineObject(m_Cpu) : m_Cpu;
            if (offlineCpu == null)
            {
                return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            if (asGlobalAccess != null)
            {
                // The data block of the operand must be on the controller.
                ICoreObject[] onlineBlocks = m_BlockService.FindBlockByAddress(currentStatus.OnlineCpu, BlockClass.DATABLOCK, asGlobalAccess.DBNumber);
                if (onlineBlocks == null || onlineBlocks.Length == 0 || onlineBlocks[0] == null)
                {
                    return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
                }
            }

            if (currentStatus.SafetyModeState == SafetyModeState.SafetyModeDisabled)
            {
                return null;
            }

            return m_FDebugUtilities.LogMessageCellFromMessageId("S7FDO_WARN_SAFETY_MODE_ACTIVE", null, false, "FeedbackFDebugService");
        }
    }
}
