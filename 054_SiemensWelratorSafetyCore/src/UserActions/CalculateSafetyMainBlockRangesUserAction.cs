/*
 * When the controller needs F-mode, sets the main safety FB, main safety FC and main safety
 * instance DB ranges in the CPU's F program settings. Each range comes from the safety client
 * service, or from the CPU's function block, function or data block range when the service throws
 * SafetyClientException. Unlike the general range action, these results overwrite the settings
 * with no check against a user value. m_ControllerTarget is set in Do before TryGetBlockRange
 * reads it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.UserActions
{
    internal sealed class CalculateSafetyMainBlockRangesUserAction : IUserAction
    {
        private readonly ISafetyClientService m_SafetyClientService;
        private readonly IFCpu m_FCpu;
        private ICoreObject m_ControllerTarget;

        public CalculateSafetyMainBlockRangesUserAction(IFCpu fCpu, ISafetyClientService safetyClientService)
        {
            if (fCpu == null) throw new ArgumentNullException("fCpu");
            if (safetyClientService == null) throw new ArgumentNullException("safetyClientService");

            m_FCpu = fCpu;
            m_SafetyClientService = safetyClientService;
        }

        /// <summary>
        /// Processes this instance.
        /// </summary>
        public void Do()
        {
            // Taken again on each call; without F-mode nothing is written.
            m_ControllerTarget = m_FCpu.ExtractEncapsulatedCoreObject();
            if (m_SafetyClientService.IsFModeNeeded(m_ControllerTarget))
            {
                // The fallbacks pair FB with the function block range, FC with the functions range
                // and the instance DB with the data block range.
                m_FCpu.FProgramSettings.BlockRanges.MainSafetyFB = TryGetBlockRange(RangeType.MainSafetyFB, m_FCpu.CpuInformation.FunctionBlockRange);
                m_FCpu.FProgramSettings.BlockRanges.MainSafetyFC = TryGetBlockRange(RangeType.MainSafetyFC, m_FCpu.CpuInformation.FunctionsRange);
                m_FCpu.FProgramSettings.BlockRanges.MainSafetyIdb = TryGetBlockRange(RangeType.MainSafetyIDB, m_FCpu.CpuInformation.DataBlockRange);
            }
        }

        /// <summary>
        /// Only SafetyClientException is caught; other exceptions propagate, and ranges already
        /// assigned stay written.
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
    }
}
