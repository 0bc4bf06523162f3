/*
 * Maps one chosen redundancy level to a consistency message key using the answers of an
 * ISupportedRedundancyLevelCheckUtility. The result is an empty string when the controller
 * supports the level, otherwise one of two error keys.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class SupportedRedundancyLevelConsistencyChecker
    {
        private readonly ISupportedRedundancyLevelCheckUtility m_checks;
        private readonly RedundancyLevel m_redLevel;

        public SupportedRedundancyLevelConsistencyChecker(ISupportedRedundancyLevelCheckUtility checks, RedundancyLevel redLevel)
        {
            m_checks = checks ?? throw new ArgumentNullException(nameof(checks));
            m_redLevel = redLevel;
        }

        internal string ConsistencyCheck()
        {
            if (!m_checks.IsSupportedByController(m_redLevel))
            {
                // For any level other than RedundancyS2V2, S2 support on either the controller or
                // the decentral device gives the both-PLCs message. For RedundancyS2V2, or when
                // neither side supports S2, the level is reported as simply unsupported.
                if (m_redLevel != RedundancyLevel.RedundancyS2V2 && (m_checks.IsSupportedByController(RedundancyLevel.RedundancyS2) || m_checks.IsS2SupportedByDecentralDevice()))
                {
                    return "CC_ERROR_SYSRED_MUST_ASSIGNED_BOTH_PLCS";
                }
                return "CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL";
            }
            return string.Empty;
        }
    }
}
