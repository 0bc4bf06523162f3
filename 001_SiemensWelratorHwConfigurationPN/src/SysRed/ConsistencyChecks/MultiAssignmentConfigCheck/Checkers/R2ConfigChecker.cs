using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConsistencyChecks.MultiAssignmentConfigCheck.Checkers
{
    /// <summary>
    /// Represents the multi assignment checker for R2 configuration.
    /// </summary>
    internal class R2ConfigChecker : IMultiAssignmentChecker
    {
        private const string s_InvalidR2 = "CC_ERROR_R2_CONFIG_NOT_SUPPORTED";

        /// <summary>
        /// Checks if multi assignment for R2 configuration is valid or not.
        /// </summary>
        /// <param name="target">Configuration data for check</param>
        /// <returns>Returns the multi assignment check result</returns>
        public IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto target)
        {
            // Every R2 multi assignment is rejected, and the configuration passed in is not
            // examined.
            return new RedundantConfigurationResultDto() { MessageId = s_InvalidR2, IsValid = false };
        }
    }
}
