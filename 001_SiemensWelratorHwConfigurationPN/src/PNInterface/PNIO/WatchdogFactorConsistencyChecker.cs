using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// Checks the watchdog factor of a device of a redundant system: with a redundant plus master by the plus case's
    /// service, else by the classic case's. A factor too small is logged with the minimum factor, the factor and the name
    /// of the containing module (for the linked slaves of a device under their own message), and fails the check.
    /// </summary>
    internal class WatchdogFactorConsistencyChecker : IWatchdogFactorConsistencyChecker
    {
        public void CheckWatchdogFactor(
            IWatchdogFactorConsistencyRoleExtended dto,
            ICheckConsistencyMethodData data,
            string defaultFeedbackServiceId,
            string nameOfContainingModule,
            bool isPropertyOfLinkedSlaves)
        {
            if (dto == null || data == null)
            {
                return;
            }
            bool isValid = dto.HasRedundantPlusMaster
                ? new WatchdogFactorConsistencyServiceRedundantPlusCase().IsWatchdogFactorValid(dto)
                : new WatchdogFactorConsistencyServiceRedundantClassicCase().IsWatchdogFactorValid(dto);
            if (isValid)
            {
                return;
            }
            string messageId = isPropertyOfLinkedSlaves ? "CC_Msg_InvalidWatchdogFactor_LinkedDevices_S2" : "CC_Msg_InvalidWatchdogFactor_S2";
            data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
            data.Log(data.ConfigObject, defaultFeedbackServiceId, messageId,
                new MessageCellParameters((ILocationNavigator)null, new object[] { dto.MinimumWatchdogFactor, dto.WatchdogFactor, nameOfContainingModule }), null);
        }
    }
}
