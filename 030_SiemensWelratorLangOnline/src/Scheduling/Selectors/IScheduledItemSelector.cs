/*
 * Picks the next item to run from the concurrent queue; returning false means no item was chosen.
 */
using System.Collections.Concurrent;

namespace Siemens.Welrator.Lang.Online.Scheduling.Selectors;
internal interface IScheduledItemSelector
{
    bool TrySelectNextItem(ConcurrentQueue<IScheduledItem> queue, out IScheduledItem nextItem);
}
