/*
 * Validates a watchdog factor for redundant configurations above S1 whose controller or device
 * takes part in an MRP ring. It writes the required minimum back into the DTO and reports whether
 * the configured factor reaches it. Configurations that need no check get a minimum of 0 and are
 * valid.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PortConfiguration.Utils.PnDp.Controller;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class WatchdogFactorConsistencyServiceRedundantPlusCase : IWatchdogFactorConsistencyServicePlus
    {
        public bool IsWatchdogFactorValid(IWatchdogFactorConsistencyRoleExtended dto)
        {
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto));
            }
            if (!WatchdogFactorHasToBeChecked(dto))
            {
                dto.MinimumWatchdogFactor = 0;
                return true;
            }
            // A zero update time would divide by zero below. An infinite minimum means no watchdog
            // factor can satisfy the check.
            if (dto.UpdateTime == 0)
            {
                dto.MinimumWatchdogFactor = double.PositiveInfinity;
                return false;
            }
            // The integer cast truncates 200 divided by the update time before the decimal
            // multiply. For an update time of 3, that gives (int)(200/3) = 66, then 1.1 * 66 + 1 =
            // 73.6, rounded up to 74. For an update time of 8, it gives 25, then 28.5, rounded up
            // to 29.
            decimal recalculatedWatchdogFactor = (decimal)1.1 * (int)(200 / dto.UpdateTime) + 1;
            dto.MinimumWatchdogFactor = (double)Math.Ceiling(recalculatedWatchdogFactor);
            return dto.WatchdogFactor >= dto.MinimumWatchdogFactor;
        }

        private bool WatchdogFactorHasToBeChecked(IWatchdogFactorConsistencyRoleExtended dto)
        {
            // The ring test only runs when the level is above Redundancy1, so an S1 configuration
            // never reads the device's MRP attribute.
            return RedundancyLevelGreaterThanS1(dto) && (PlcIsInRing(dto) || DeviceIsInRing(dto));
        }

        private bool PlcIsInRing(IWatchdogFactorConsistencyRole dto)
        {
            return dto.ControllerMrpRole != 0;
        }

        private bool DeviceIsInRing(IWatchdogFactorConsistencyRoleExtended dto)
        {
            // A PnMrpRole of 0 on the decentral interface means it is not in a ring. The explicit
            // cast throws if the submodule is not an IConfigObject.
            return ((IConfigObject)dto.DecentralInterfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), 0) != 0;
        }

        private bool RedundancyLevelGreaterThanS1(IWatchdogFactorConsistencyRole dto)
        {
            return dto.RedundancyLevel > RedundancyLevel.Redundancy1;
        }
    }
}
