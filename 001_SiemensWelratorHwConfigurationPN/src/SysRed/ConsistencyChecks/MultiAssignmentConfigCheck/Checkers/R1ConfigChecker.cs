/*
 * Checks whether an R1 multi-assignment configuration is valid and wraps the outcome in a result
 * DTO. IsValid calls IsR1ConfigurationValid, which writes the matching message id into
 * m_ErrorMessageId before it returns, and IsValid copies that id into the result only when the
 * check fails. Each call overwrites the field.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConsistencyChecks.MultiAssignmentConfigCheck.Checkers
{
    /// <summary>
    /// Represents the multi assignment checker for R1 configuration.
    /// </summary>
    internal class R1ConfigChecker : IMultiAssignmentChecker
    {
        private string m_ErrorMessageId = string.Empty;

        private const string s_InvalidR1 = "CC_ERROR_SYSRED_INVALID_R1";
        private const string s_CrossAssignedR1 = "CC_ERROR_SYSRED_CROSS_ASSIGNED_R1";

        /// <summary>
        /// Checks if multi assignment configuration is valid or not.
        /// </summary>
        /// <param name="config">Configuration data to check</param>
        /// <returns>Returns the multi assignment check result</returns>
        public IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto config)
        {
            RedundantConfigurationResultDto result = new RedundantConfigurationResultDto();
            if (!IsR1ConfigurationValid(config))
            {
                result.MessageId = m_ErrorMessageId;
                result.IsValid = false;
            }
            return result;
        }

        private bool IsR1ConfigurationValid(IMultiAssignmentConfigurationDto config)
        {
            if (config is IRedundantConfigurationDtoExtended extendedConfig)
            {
                var partnerPlcResponsibility = extendedConfig.PartnerPlcResponsibility;
                var deviceResponsibility = extendedConfig.DeviceResponsibility;

                // Equal partner-PLC and device responsibility gives the cross-assignment message,
                // and the count checks are not reached.
                if (partnerPlcResponsibility == deviceResponsibility)
                {
                    m_ErrorMessageId = s_CrossAssignedR1;
                    return false;
                }
            }

            // The id is set before the test, so a false result carries it; on a true result it is
            // not used. Example: TargetPlcCount 2 fails even when the other two conditions hold.
            m_ErrorMessageId = s_InvalidR1;
            return config.TargetPlcCount == 1 && config.TargetPlcOfPartnerIMCount == 1 && config.PartnerAndTargetAreEqual;
        }
    }
}
