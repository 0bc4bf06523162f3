/*
 * Gives the minimum and maximum runtime group cycle times for a CPU family. The family only has to
 * be among the supported target families: every supported family gets the same values, and an
 * unsupported one throws InvalidOperationException.
 */
using Siemens.Welrator.Safety.Flx.Core;
using System.Linq;

namespace Siemens.Welrator.Safety.Core
{
    internal static class RuntimegroupAttributesAccess
    {
        public static int GetMinCycleTime(string targetFamily)
        {
            CheckTargetFamily(targetFamily);
            return RuntimegroupAttributes.MinCycleTime;
        }
        public static int GetMaxCycleTime(string targetFamily)
        {
            CheckTargetFamily(targetFamily);
            return RuntimegroupAttributes.MaxCycleTime;
        }

        private static void CheckTargetFamily(string targetFamily)
        {
            if (!RuntimegroupAttributes.TargetFamilies.Contains(targetFamily))
                throw new System.InvalidOperationException("CPU Family " + targetFamily + " not supported");
        }
    }
}
