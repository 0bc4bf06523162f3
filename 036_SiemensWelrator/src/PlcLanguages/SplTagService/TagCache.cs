using System.Collections.Generic;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.SplTagService
{
    /// <summary>
    /// Enables the access to an immutable collection of BLTags
    /// </summary>
    public class TagCache : ITagCache
    {
        private readonly Dictionary<string, IBLTag> m_Cache;

        /// <summary>
        /// The caller's dictionary is stored as is, without a copy, so later changes to it show
        /// through FindTag.
        /// </summary>
        internal TagCache(Dictionary<string, IBLTag> cache)
        {
            m_Cache = cache;
        }

        /// <summary>
        /// Finds a bltag for the given qualified tag
        /// </summary>
        /// <param name="name">Full quallified tag</param>
        /// <returns>Returns an IBLTag</returns>
        public IBLTag FindTag(string name)
        {
            IBLTag tag;
            // TryGetValue leaves tag null for an unknown name, so a miss returns null instead of
            // throwing.
            m_Cache.TryGetValue(name, out tag);
            return tag;
        }
    }
}
