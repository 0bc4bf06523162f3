/*
 * First handler in the chain. It detects R1 when the device and its redundant partner each have
 * exactly one controller and those two controllers are redundant partners. With no controllers at
 * all, detection ends with None and later handlers are not asked; any other case that is not R1
 * goes to the next handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Detects R1 for redundant interface modules assigned to partner controllers.
    /// </summary>
    internal class RedundantIMHandler : BaseHandler
    {
        public override RedundancyLevel DetectRedundancyLevel(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            if (redundancyLevelDetectionRole == null)
            {
                throw new ArgumentNullException(nameof(redundancyLevelDetectionRole));
            }

            if (redundancyLevelDetectionRole.Controllers.Count == 0)
            {
                return RedundancyLevel.None;
            }

            ICollection<IController> controllers = redundancyLevelDetectionRole.Controllers;
            if (IsR1Assignment(redundancyLevelDetectionRole, controllers))
            {
                return RedundancyLevel.R1;
            }

            return base.DetectRedundancyLevel(redundancyLevelDetectionRole);
        }

        private bool IsR1Assignment(IRedundancyLevelDetectionRole redundancyLevelDetectionRole, ICollection<IController> controllers)
        {
            if (controllers.Count != 1)
            {
                return false;
            }

            IRedundancyLevelDetectionRole redundantPartner = redundancyLevelDetectionRole.RedundantPartner;
            if (redundantPartner == null)
            {
                return false;
            }

            ICollection<IController> partnerControllers = redundantPartner.Controllers;
            if (partnerControllers.Count != 1)
            {
                return false;
            }

            // The comparison is by ObjectID: the own controller's partner id must equal the id of
            // the partner role's controller. A missing partner link gives false.
            string partnerControllerId = controllers.FirstOrDefault()?.RedundantPartner?.ObjectID;
            if (partnerControllerId != null)
            {
                return partnerControllerId == partnerControllers.FirstOrDefault()?.ObjectID;
            }

            return false;
        }
    }
}
