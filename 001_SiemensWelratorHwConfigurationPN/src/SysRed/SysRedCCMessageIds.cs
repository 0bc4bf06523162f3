using Siemens.Welrator.HwConfiguration.Itf.UnifiedServices.Services;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    /// <summary>
    /// List of message ids which are currently used by SysRed.
    /// </summary>
    internal static class SysRedCCMessageIds
    {
        /// <summary>
        /// Message ids must match the registered message texts exactly.
        /// </summary>
        internal const string ErrorUnsupportedRedLevelHWCN = "CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL_HWCN";
        internal const string ErrorMustAssignedBothPLCs = "CC_ERROR_SYSRED_MUST_ASSIGNED_BOTH_PLCS";
        internal const string ErrorUnsupportedRedLevel = "CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL";
    }
}
