/*
 * Remembers which message cell was created for each feedback entry, and which cells have been
 * handed out at all. Add fills both collections together, so every cell reachable through
 * TryGetValue is also reported by IsCellKnown. Entries are matched through their own equality,
 * while cells are matched by reference only, because the class itself is the set's comparer.
 */
using Siemens.Automation.CommonServices;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    internal class FeedbackEntryCache : IEqualityComparer<IMessageCell>
    {

        readonly Dictionary<IFeedbackEntry, IMessageCell> m_Dictionary = new Dictionary<IFeedbackEntry, IMessageCell>();
        readonly HashSet<IMessageCell> m_KnownCells;

        public FeedbackEntryCache()
        {
            m_KnownCells = new HashSet<IMessageCell>(this);
        }

        public bool TryGetValue(IFeedbackEntry feedbackEntry, out IMessageCell child)
        {
            return m_Dictionary.TryGetValue(feedbackEntry, out child);
        }

        public void Add(IFeedbackEntry feedbackEntry, IMessageCell cell)
        {
            // Dictionary.Add throws on a key that is already present, so adding an equal entry
            // twice fails before its cell reaches the set.
            m_Dictionary.Add(feedbackEntry, cell);
            m_KnownCells.Add(cell);
        }


        public bool IsCellKnown(IMessageCell cell)
        {
            return m_KnownCells.Contains(cell);
        }

        #region IEqualityComparer implementation
        /// <summary>
        /// On interface types == is a reference comparison, and RuntimeHelpers.GetHashCode ignores
        /// any override, so the two methods agree on identity.
        /// </summary>
        public bool Equals(IMessageCell x, IMessageCell y)
        {
            return x == y;
        }

        public int GetHashCode(IMessageCell obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
        #endregion
    }
}
