using System;
using System.Collections.Concurrent;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// The name of an enum value, as the signature descriptors and functional signatures write it into their
    /// identification data (050, 054); each name is made once and kept.
    /// </summary>
    public static class EnumToString
    {
        private static readonly ConcurrentDictionary<Enum, string> s_Names = new ConcurrentDictionary<Enum, string>();

        public static string Get(Enum value)
        {
            return s_Names.GetOrAdd(value, v => v.ToString());
        }
    }
}
