using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.ProgUnit.Base.Common
{
    /// <summary>
    /// Converts between a software unit's client key and the subtype text the device stores for the unit: the parts of
    /// the key joined by dots (as the folder structure exchange writes a unit's client key).
    /// </summary>
    internal static class AdvPrInternalUtilities
    {
        private const char s_SeparatorChar = '.';

        /// <summary>The subtype text of the client key (empty for no key).</summary>
        public static string GetSwUnitSubtypeString(IEnumerable<string> clientKey)
        {
            return clientKey == null ? string.Empty : string.Join(s_SeparatorChar.ToString(), clientKey);
        }

        /// <summary>The client key of the subtype text (no parts for an empty text).</summary>
        public static IEnumerable<string> GetSwUnitClientKey(string subtype)
        {
            return string.IsNullOrEmpty(subtype) ? Enumerable.Empty<string>() : subtype.Split(s_SeparatorChar);
        }
    }
}
