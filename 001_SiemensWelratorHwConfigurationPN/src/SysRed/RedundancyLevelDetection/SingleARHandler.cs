using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Detects S1 for devices assigned to a single controller that has a redundant partner.
    /// </summary>
    internal class SingleARHandler : BaseHandler
    {
        public override RedundancyLevel DetectRedundancyLevel(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            ICollection<IController> controllers = redundancyLevelDetectionRole?.Controllers;
            // One controller with a redundant partner means S1. A null role or collection goes on
            // to the base, which throws on a null role.
            if (controllers != null && controllers.Count == 1 && controllers.First().RedundantPartner != null)
            {
                return RedundancyLevel.S1;
            }

            return base.DetectRedundancyLevel(redundancyLevelDetectionRole);
        }
    }
}
