/*
 * When the controller needs F-mode, recalculates the F data block, F function block and F function
 * ranges in the CPU's F program settings, then runs the injected main safety range action. Each
 * range is first requested from the safety client service, with the matching CPU information range
 * used if that request throws SafetyClientException. The current user setting is kept only when
 * block numbers are not assigned by the system and the user range lies inside the obtained range.
 * Do sets m_ControllerTarget before TryGetBlockRange reads it, so TryGetBlockRange is meaningful
 * only inside Do.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.UserActions
{
    internal sealed class CalculateBlockRangesUserAction : IUserAction
    {
        private readonly ISafetyClientService m_SafetyClientService;
        private readonly IUserAction m_CalculateMainSafetyBlockRangesUserAction;
        private readonly IFCpu m_FCpu;
        /// <summary>
        /// Holds the controller object from the latest Do call; it is the target of every range
        /// query made afterwards.
        /// </summary>
        private ICoreObject m_ControllerTarget;

        /// <summary>
        /// All three dependencies are required; a null argument throws ArgumentNullException before
        /// any field is assigned.
        /// </summary>
        public CalculateBlockRangesUserAction(IFCpu fCpu, ISafetyClientService safetyClientService, IUserAction calculateMainSafetyBlockRangesUserAction)
        {
            if (fCpu == null) throw new ArgumentNullException("fCpu");
            if (safetyClientService == null) throw new ArgumentNullException("safetyClientService");
            if (calculateMainSafetyBlockRangesUserAction == null) throw new ArgumentNullException("calculateMainSafetyBlockRangesUserAction");

            m_FCpu = fCpu;
            m_SafetyClientService = safetyClientService;
            m_CalculateMainSafetyBlockRangesUserAction = calculateMainSafetyBlockRangesUserAction;
        }

        /// <summary>
        /// Processes this instance.
        /// </summary>
        public void Do()
        {
            // Taken again on each call, so the queries always use the CPU's current core object.
            m_ControllerTarget = m_FCpu.ExtractEncapsulatedCoreObject();
            // When F-mode is not needed, no range is written and the main safety action is not
            // run.
            if (m_SafetyClientService.IsFModeNeeded(m_ControllerTarget))
            {
                // Each of these three lines follows the same path: ask the service for the range,
                // or fall back to the CPU range, then pick between that range and the current user
                // setting. The lines write separate properties.
                m_FCpu.FProgramSettings.BlockRanges.DataBlocks = SelectBlockFittingBlockRange(m_FCpu.FProgramSettings.BlockRanges.DataBlocks, TryGetBlockRange(RangeType.FDB, m_FCpu.CpuInformation.DataBlockRange));
                m_FCpu.FProgramSettings.BlockRanges.FunctionBlocks = SelectBlockFittingBlockRange(m_FCpu.FProgramSettings.BlockRanges.FunctionBlocks, TryGetBlockRange(RangeType.FFB, m_FCpu.CpuInformation.FunctionBlockRange));
                m_FCpu.FProgramSettings.BlockRanges.Functions = SelectBlockFittingBlockRange(m_FCpu.FProgramSettings.BlockRanges.Functions, TryGetBlockRange(RangeType.FFC, m_FCpu.CpuInformation.FunctionsRange));

                // Runs last and only in the F-mode branch.
                m_CalculateMainSafetyBlockRangesUserAction.Do();
            }
        }

        /// <summary>
        /// Only SafetyClientException is caught; any other exception leaves Do, and ranges assigned
        /// before it stay written.
        /// </summary>
        private Interface.BlockRange TryGetBlockRange(RangeType type, Interface.BlockRange fallbackBlockRange)
        {
            try
            {
                return m_SafetyClientService.GetBlockRange(m_ControllerTarget, type);
            }
            catch (SafetyClientException)
            {
                return fallbackBlockRange;
            }
        }

        /// <summary>
        /// Example: mode not System, supported 1–1000. A user range of 100–200 is kept, but
        /// 100–2000 is replaced by 1–1000. In System mode the supported range is always returned.
        /// </summary>
        private BlockRange SelectBlockFittingBlockRange(BlockRange userSettedBlockRange, BlockRange cpuSupportedBlockRange)
        {
            if (BlockNumberInAssignmentModeSystem() || !UserSettedBlockRangeInCpuSupportedRange(userSettedBlockRange, cpuSupportedBlockRange))
            {
                return cpuSupportedBlockRange;
            }
            return userSettedBlockRange;
        }

        /// <summary>
        /// Both bounds must lie inside the supported range, inclusive at both ends. With supported
        /// 1–100, a user range of 1–100 passes and 0–50 fails.
        /// </summary>
        private bool UserSettedBlockRangeInCpuSupportedRange(BlockRange userSettedBlockRange, BlockRange cpuSupportedBlockRange)
        {
            return userSettedBlockRange.LowerBound >= cpuSupportedBlockRange.LowerBound &&
                   userSettedBlockRange.LowerBound <= cpuSupportedBlockRange.UpperBound &&
                   userSettedBlockRange.UpperBound >= cpuSupportedBlockRange.LowerBound &&
                   userSettedBlockRange.UpperBound <= cpuSupportedBlockRange.UpperBound;
        }

        private bool BlockNumberInAssignmentModeSystem()
        {
            return m_FCpu.FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.System;
        }
    }
}
