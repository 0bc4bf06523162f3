// Stand-in for the host framework: Siemens.Automation.Basics.CommonUtilities, small helpers of collections.
using System.Collections.Generic;

namespace Siemens.Automation.Basics
{
    public static class CommonUtilities
    {
        /// <summary>Adds the entries of the source to the target (none for no source); a key the target holds already throws.</summary>
        public static void AddRange<TKey, TValue>(IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> source)
        {
            if (source == null)
                return;
            foreach (KeyValuePair<TKey, TValue> entry in source)
            {
                target.Add(entry.Key, entry.Value);
            }
        }
    }
}
