using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>
    /// Safety system version facts that the cover modules' compatibility messages rest on.
    /// </summary>
    public static class CoverConstants
    {
        /// <summary>
        /// The feature of a safety system version that brings the driver with the longer (dynamic XP) channel structure.
        /// </summary>
        private const string DynamicXpDriverFeature = "DriverLength_128Byte";

        /// <summary>
        /// The known safety system versions (keys of <see cref="SafetySystemAttributes.Attributes"/>) whose
        /// feature set lacks the dynamic XP driver; a module needing it is named as incompatible with such a version.
        /// </summary>
        public static readonly ICollection<string> UnsupportedDynamicXpDriverSafetySystemVersions =
            new HashSet<string>(SafetySystemAttributes.Attributes
                .Where(t => !t.Value.Contains(DynamicXpDriverFeature))
                .Select(t => t.Key));
    }
}
