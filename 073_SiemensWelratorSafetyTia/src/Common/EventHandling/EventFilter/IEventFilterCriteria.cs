/*
 * Criteria naming which event property they test and the entries that count as a match.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public interface IEventFilterCriteria<T>
    {
        EventObjectProperty Property { get; }
        /// <summary>
        /// A HashSet, so duplicate entries are held once.
        /// </summary>
        HashSet<T> FilterEntries { get; }
        bool HasMatchingFilterEntries(T changedElement);
    }
}
