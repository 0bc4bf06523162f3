/*
 * Chooses the next item to run from a concurrent queue, dropping cancelled items and collapsing
 * consecutive same-typed commands so only the last of each run executes. TrySelectNextItem
 * dequeues candidates and uses TryPeekNextPeekableItem to look past cancelled items, which it
 * removes and cancels, for the next live item to compare command types with.
 */
using System.Collections.Concurrent;

namespace Siemens.Welrator.Lang.Online.Scheduling.Selectors
{
    /// <summary>
    /// Represents a policy for selecting command from the queue which handles skipping of duplicated command.
    /// </summary>
    internal class DuplicatedItemOptimizingSelector : IScheduledItemSelector
    {
        /// <summary>
        /// Dequeues next scheduled item.
        /// </summary>
        /// <returns>
        /// True if the queue contains an item, otherwise false.
        /// </returns>
        public bool TrySelectNextItem(ConcurrentQueue<IScheduledItem> queue, out IScheduledItem nextItem)
        {
            IScheduledItem currentItem = null;
            IScheduledItem peekableItem = null;

            // Example with queue A1, A2, B where A1 and A2 share a command type: A1 is optimized
            // away because live A2 follows, A2 is returned because B differs, and B comes out on
            // the next call.
            while (queue.TryDequeue(out currentItem))
            {
                if (currentItem.IsCancellationRequested)
                {
                    currentItem.Cancel();
                }
                else if (!TryPeekNextPeekableItem(queue, out peekableItem) ||
                         peekableItem.GetCommandType() != currentItem.GetCommandType())
                {
                    nextItem = currentItem;
                    return true;
                }
                else
                {
                    currentItem.Optimize();
                }
            }
            // Reached once the queue is drained, which ends the caller's processing loop.
            nextItem = null;
            return false;
        }

        private bool TryPeekNextPeekableItem(ConcurrentQueue<IScheduledItem> queue, out IScheduledItem item)
        {
            IScheduledItem peekedItem = null;

            while (queue.TryPeek(out peekedItem))
            {
                if (peekedItem.IsCancellationRequested)
                {
                    DequeueItem(queue);
                    peekedItem.Cancel();
                }
                else
                {
                    item = peekedItem;
                    return true;
                }
            }
            item = null;
            return false;
        }

        private void DequeueItem(ConcurrentQueue<IScheduledItem> queue)
        {
            IScheduledItem item;
            queue.TryDequeue(out item);
        }
    }
}
