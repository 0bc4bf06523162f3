using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Matching
{
	/// <summary>
	/// Applies a precomputed cache delta in batches, each run through the sync delegate; link
	/// updates go first and compare states follow only if every link batch ran.
	/// </summary>
	internal class MatchPropagator<TLeft, TRight> : IDisposable
	{
		/// <summary>
		/// Budget per synchronized batch; one tick is 100 ns, so 1000000 ticks is 100 ms.
		/// </summary>
		private const Int64 AllowedMaxDuration = 1000000; //in ticks

		private readonly CacheDelta<TLeft, TRight> m_CacheDelta;
		private readonly IMatchServiceInternal<TLeft, TRight> m_MatchService;
		private readonly Func<Action, InvocationResult> m_SyncToScope;
		private readonly ITimeProvider m_TimeProvider;
		private const Int32 DefaultCompareSegmentSize = 42;

		private volatile Boolean m_isDisposed;

		public MatchPropagator(CacheDelta<TLeft, TRight> cacheDelta, IMatchServiceInternal<TLeft, TRight> matchService, Func<Action, InvocationResult> syncToScope, ITimeProvider timeProvider)
		{
			m_CacheDelta = cacheDelta;
			m_MatchService = matchService ?? throw new ArgumentNullException(nameof(matchService));
			m_SyncToScope = syncToScope ?? throw new ArgumentNullException(nameof(syncToScope));
			m_TimeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
		}

		public void Propagate()
		{
			//Since we are implementing the same interface as OnlineMatchContext::MatchHighPrioObjects
			//to hide OnlineMatchContext from the outside, we end up with a lot of boilerplate code here.
			if (m_isDisposed)
				return;

			//CMPASM-8195: It is better to stop the iteration when an invalidation happens (like switch online)
			//because it may cause some other crashes
			var updateLinksSucceed = PropagateLinkUpdates();
			if (updateLinksSucceed)
				PropagateCompareStateUpdates();
		}


		private void PropagateCompareStateUpdates()
		{
			if (m_isDisposed)
				return;

			//It is a potentially long operation
			//we need to split it in small pieces in order to have the best perfomance
			var compareTuplesQueue = GetCompareTuplesQueue();
			var nextChunkSize = DefaultCompareSegmentSize;

			// The loop ends when the queue is empty, on dispose, or when a batch is not invoked or
			// reports a negative duration.
			while (compareTuplesQueue.Count > 0 && !m_isDisposed)
			{
				var nextSegment = GetNextSegment(compareTuplesQueue, nextChunkSize);

				//it may be still out of sync
				Int64 lastDuration = Int64.MinValue;
				var invocationResult = m_SyncToScope(() => { lastDuration = UpdateCompareStates(nextSegment); });
				if (!invocationResult.IsInvoked || lastDuration < 0)
					break;

				//adapt next segment size
				nextChunkSize = GetNextCompareSegmentSize(nextChunkSize, lastDuration);
			}
		}

		/// <summary>
		/// Scales the next batch so it should take about AllowedMaxDuration, never fewer than one
		/// item. Example: 42 items taking 2000000 ticks gives 42 * 1000000 / 2000000 = 21 items
		/// next.
		/// </summary>
		private Int32 GetNextCompareSegmentSize(Int32 currSegmentSize, Int64 lastDuration)
		{
			// A zero duration would divide by zero, so the size falls back to the default.
			if (lastDuration == 0)
				return DefaultCompareSegmentSize;

			// The multiply is done in Int64; a very short last batch can make the quotient exceed
			// Int32 before the cast.
			return Math.Max(1, (Int32)(currSegmentSize * AllowedMaxDuration / lastDuration));
		}

		private Int64 UpdateCompareStates(IReadOnlyCollection<Tuple<TRight, TLeft>> nextSegment)
		{
			// MinValue tells the caller the context was disposed, which breaks the loop.
			if (m_isDisposed)
				return Int64.MinValue;

			Int64 beginTicks = m_TimeProvider.GetUtcTicks();
			m_MatchService.UpdateOnlineCompareStates(nextSegment);
			return m_TimeProvider.GetUtcTicks() - beginTicks;
		}

		private IReadOnlyCollection<Tuple<TRight, TLeft>> GetNextSegment(Queue<Tuple<TRight, TLeft>> matchQueue, Int32 segmentSize)
		{
			var result = new List<Tuple<TRight, TLeft>>(segmentSize);
			while (result.Count < segmentSize && matchQueue.Count > 0)
				result.Add(matchQueue.Dequeue());
			return result;
		}

		/// <summary>
		/// Added matches are queued ahead of untouched ones.
		/// </summary>
		private Queue<Tuple<TRight, TLeft>> GetCompareTuplesQueue()
		{
			var matchQueue = new Queue<Tuple<TRight, TLeft>>();
			AddToQueue(matchQueue, m_CacheDelta.AddedItems);
			AddToQueue(matchQueue, m_CacheDelta.UntouchedItems);
			return matchQueue;
		}

		private void AddToQueue(Queue<Tuple<TRight, TLeft>> matchQueue, IEnumerable<Match<TLeft, TRight>> matches)
		{
			foreach (var match in matches)
			{
				var objectTuple = Tuple.Create(match.Right, match.Left);
				matchQueue.Enqueue(objectTuple);
			}
		}

		private Boolean PropagateLinkUpdates()
		{
			// Removals are queued before additions so the cache and links drop old pairs before
			// new ones for the same objects arrive.
			var updateLinkActions = new Queue<Action>();
			//Since AddMatch is modifying cache we first create invocation list
			foreach (var removedMatch in m_CacheDelta.RemovedItems)
				updateLinkActions.Enqueue(() => { m_MatchService.RemoveMatch(removedMatch); });
			foreach (var addedMatch in m_CacheDelta.AddedItems)
				updateLinkActions.Enqueue(() => { m_MatchService.AddMatch(addedMatch); });

			//We may be out of sync with online. The invocation is not automatically done.
			while (updateLinkActions.Count > 0 && !m_isDisposed)
			{
				// Each invocation drains the shared queue until the time budget runs out; the
				// remainder goes to the next invocation.
				var invocationResult = m_SyncToScope(() => { UpdateLinks(updateLinkActions); });
				if (!invocationResult.IsInvoked)
					return false;
			}

			return true;
		}

		private void UpdateLinks(Queue<Action> updateActions)
		{
			//In online competitor case, it is possible that cross-reference updates
			//since we run on another thread. In this case we should stop the process
			if (m_isDisposed)
				return;

			Int64 beginTicks = m_TimeProvider.GetUtcTicks();
			while (updateActions.Count > 0)
			{
				updateActions.Dequeue()();
				// The budget is checked after each action, so one batch always runs at least one
				// action and may overrun by that action's time.
				if (m_TimeProvider.GetUtcTicks() - beginTicks > AllowedMaxDuration)
					break;
			}
		}

		public void Dispose()
		{
			// Only sets the flag; a running loop notices it at its next check, so work already in
			// progress finishes first.
			m_isDisposed = true;
		}
	}
}
