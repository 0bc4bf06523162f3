// Stands in for the host framework's platform utilities, as the PLC languages name them beside the object frame:
// the cultures the platform offers (for project languages and texts).
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame
{
    public static class PlatformUtilities
    {
        /// <summary>The specific cultures the platform knows.</summary>
        public static IList<CultureInfo> GetAvailableCultures()
        {
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures);
        }
    }
}
