/*
 * Filter runs every member with the same context and text, then publishes only the successful
 * members' Solutions. FreeResources releases every member and resets the group to empty and
 * unsuccessful. Enumeration reads whatever Solutions the last of these calls left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// A contributor made of contributors: filtering asks each of them in the order they were added, and the
    /// solutions are theirs one after another. It succeeds when one of them succeeds.
    /// </summary>
    public class ContributorGroup : ISolutionContributor
    {
        /// <summary>
        /// The order of addition fixes both the filter order and the order of the concatenated
        /// solutions.
        /// </summary>
        private readonly List<ISolutionContributor> m_Contributors = new List<ISolutionContributor>();

        /// <summary>
        /// Protected so a derived group that overrides Filter can set the result itself.
        /// </summary>
        protected bool m_Success;

        /// <summary>
        /// Starts empty, so Count and enumeration work before the first Filter.
        /// </summary>
        public ISolutionCollection Solutions { get; protected set; } = SolutionCollection.Empty;

        public bool Success => m_Success;

        public IEnumerable<ISolutionContributor> Contributors => m_Contributors;

        public void Add(ISolutionContributor contributor)
        {
            // No null or duplicate check: a null entry makes Filter throw, and a contributor added
            // twice filters twice and is passed to Concat twice.
            m_Contributors.Add(contributor);
        }

        public virtual void Filter(NameObjectCollection context, string text)
        {
            foreach (ISolutionContributor contributor in m_Contributors)
            {
                contributor.Filter(context, text);
            }
            // Success is read only after every member has filtered, so each answer belongs to the
            // current text; ToList fixes the set that both the count and the concatenation use.
            List<ISolutionContributor> succeeded = m_Contributors.Where(contributor => contributor.Success).ToList();
            m_Success = succeeded.Count > 0;
            // A failed member's solutions are left out; e.g. A succeeds, B fails, C succeeds gives
            // A's solutions followed by C's.
            Solutions = SolutionCollection.Concat(succeeded.Select(contributor => contributor.Solutions).ToList());
        }

        public virtual void FreeResources()
        {
            foreach (ISolutionContributor contributor in m_Contributors)
            {
                contributor.FreeResources();
            }
            // The concatenated collection is replaced here, not freed.
            Solutions = SolutionCollection.Empty;
            m_Success = false;
        }

        public IEnumerator<ISolution> GetEnumerator()
        {
            return Solutions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
