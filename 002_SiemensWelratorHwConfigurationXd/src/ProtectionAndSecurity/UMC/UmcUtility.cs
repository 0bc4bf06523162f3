using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Helps with the user management server's settings as the CPU stores them.
    /// </summary>
    internal static class UmcUtility
    {
        /// <summary>The ids of a ';'-separated id list (e.g. "3;7;9"), in order; entries that are no numbers are left out.</summary>
        internal static IEnumerable<uint> GetEnumerable(string ids)
        {
            return (ids ?? string.Empty).Split(';').Select(id => uint.TryParse(id.Trim(), out uint value) ? (uint?)value : null).Where(id => id.HasValue).Select(id => id.Value).ToList();
        }
    }
}
