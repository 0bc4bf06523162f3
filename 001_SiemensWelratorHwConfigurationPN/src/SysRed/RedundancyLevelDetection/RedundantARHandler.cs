/*
 * Handler in the redundancy level chain for a device assigned to two controllers that are
 * redundant partners. Such a device gets SwitchedS1 when that level is chosen manually or when S2
 * is not configurable, and S2 otherwise. Any other device is passed on to the next handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Detects S2 or switched S1 for devices assigned to two redundant controllers.
    /// </summary>
    internal class RedundantARHandler : BaseHandler
    {
        public override RedundancyLevel DetectRedundancyLevel(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            if (redundancyLevelDetectionRole == null)
            {
                throw new ArgumentNullException(nameof(redundancyLevelDetectionRole));
            }

            if (!IsMultiAssigned(redundancyLevelDetectionRole))
            {
                return base.DetectRedundancyLevel(redundancyLevelDetectionRole);
            }

            // The manual choice is checked first, so it wins even when S2 is configurable.
            if (IsSwitchedS1Forced(redundancyLevelDetectionRole))
            {
                return RedundancyLevel.SwitchedS1;
            }

            if (!IsS2Config(redundancyLevelDetectionRole))
            {
                return RedundancyLevel.SwitchedS1;
            }

            return RedundancyLevel.S2;
        }

        private bool IsSwitchedS1Forced(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            return redundancyLevelDetectionRole.ManualRedundancyLevel == RedundancyLevel.SwitchedS1;
        }

        private bool IsMultiAssigned(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            // A role that has a redundant partner of its own is never treated as multi-assigned
            // here.
            if (redundancyLevelDetectionRole.RedundantPartner != null)
            {
                return false;
            }

            ICollection<IController> controllers = redundancyLevelDetectionRole.Controllers;
            return controllers.Count == 2 && ControllersInTheCollectionAreRedundantPartners(controllers);
        }

        private bool ControllersInTheCollectionAreRedundantPartners(ICollection<IController> controllers)
        {
            // Only the first controller's partner link is checked. Example: controllers A and B
            // count as partners when A.RedundantPartner.ObjectID equals B.ObjectID, whatever B's
            // link is. If A has no partner the id is null and the result is false.
            string partnerId = controllers.ElementAt(0).RedundantPartner?.ObjectID;
            return partnerId != null && partnerId == controllers.ElementAt(1).ObjectID;
        }

        private bool IsS2Config(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            return redundancyLevelDetectionRole.IsS2Configurable;
        }
    }
}
