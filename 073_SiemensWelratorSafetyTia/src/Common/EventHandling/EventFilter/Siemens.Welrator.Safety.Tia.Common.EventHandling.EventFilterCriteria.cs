using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Stores a set of criteria, which will be matched in order to match an event filter
    /// </summary>
    public class EventFilterCriteria<T> : IEventFilterCriteria<T>
    {
        public EventObjectProperty Property { get; }
        public HashSet<T> FilterEntries { get; }


        /// <summary>
        /// Duplicate entries collapse into one in the set. With no entries, nothing ever matches.
        /// </summary>
        public EventFilterCriteria(EventObjectProperty property, params T[] filterEntries)
        {
            Property = property;
            FilterEntries = new HashSet<T>(filterEntries);
        }

        /// <summary>
        /// Matching uses the default equality comparer of T. A null element throws rather than
        /// returning false.
        /// </summary>
        public virtual bool HasMatchingFilterEntries(T changedElement)
        {
            if (changedElement == null)
            {
                throw new ArgumentNullException(nameof(changedElement));
            }

            bool isMatching = FilterEntries.Contains(changedElement);
            return isMatching;
        }
    }
}
