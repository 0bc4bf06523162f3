/*
 * Inputs for watchdog factor validation: update time, the chosen factor, redundancy level, MRP
 * roles and presence of masters, and the minimum allowed watchdog time.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IWatchdogFactorConsistencyRole
    {
        float UpdateTime { get; }
        long WatchdogFactor { get; }
        /// <summary>
        /// This is the only settable member, so a check can store the minimum it computes back on
        /// the role; it is a double while WatchdogFactor is a long.
        /// </summary>
        double MinimumWatchdogFactor { get; set; }
        RedundancyLevel RedundancyLevel { get; }
        PnMrpRole ControllerMrpRole { get; }
        bool HasRedundantPlusMaster { get; }
        bool HasMrpMasterInRing { get; }
        uint MinAllowedWatchdogTime { get; }
    }
}
