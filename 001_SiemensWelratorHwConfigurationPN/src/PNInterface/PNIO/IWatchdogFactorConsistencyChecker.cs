/*
 * Declares one check of a watchdog factor inside a consistency check, taking the extended role,
 * the check data, a feedback service id and a module name.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    internal interface IWatchdogFactorConsistencyChecker
    {
        /// <summary>
        /// This returns void, so any finding can only surface through the data argument or other
        /// side effects.
        /// </summary>
        void CheckWatchdogFactor(
            IWatchdogFactorConsistencyRoleExtended dto,
            ICheckConsistencyMethodData data,
            string defaultFeedbackServiceId,
            string nameOfContainingModule,
            bool isPropertyOfLinkedSlaves);
    }
}
