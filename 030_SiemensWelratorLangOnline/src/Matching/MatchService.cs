using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Online.RequiredServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Online.Matching
{
	/// <summary>
	/// Keeps the match cache, the offline-to-online links and the online compare states in step
	/// with each other.
	/// </summary>
	internal class MatchService<TLeft, TRight> :
		IMatchService<TLeft, TRight>, IMatchServiceInternal<TLeft, TRight>
	{

		private readonly IMatcher<TLeft, TRight> m_Matcher;
		private readonly ICache<TLeft, TRight> m_Cache;
		private readonly IOfflineOnlineMatchService<TLeft, TRight> m_LinkService;
		private readonly IIECPLCompareManager<TLeft, TRight> m_CompareService;

		private delegate void UpdateOnlineCompareStates(IReadOnlyCollection<Tuple<TRight, TLeft>> objectTuples);

		public MatchService(IMatcher<TLeft, TRight> matcher, ICache<TLeft, TRight> cache,
			IOfflineOnlineMatchService<TLeft, TRight> linkService, IIECPLCompareManager<TLeft, TRight> compareService)
		{
			m_Matcher = matcher ?? throw new ArgumentNullException(nameof(matcher));
			m_Cache = cache ?? throw new ArgumentNullException(nameof(cache));
			m_LinkService = linkService ?? throw new ArgumentNullException(nameof(linkService));
			m_CompareService = compareService ?? throw new ArgumentNullException(nameof(compareService));
		}


		public IOnlineMatchContext<TLeft, TRight> CreateMatchContextForOnlineChanges(Notifications.IOnlineNotificationRegistryService notificationRegistryService, DomainModel.ISwControllerTarget onlineTarget)
		{
			if (notificationRegistryService == null)
				throw new ArgumentNullException(nameof(notificationRegistryService));
			if (onlineTarget == null)
				throw new ArgumentNullException(nameof(onlineTarget));

			return new OnlineMatchContext<TLeft, TRight>(this, notificationRegistryService, onlineTarget, TimeProvider.Default);
		}

		/// <summary>
		/// Returns true only when pairs were added or removed; untouched pairs alone give false.
		/// </summary>
		public Boolean MatchOfflineChanges(IEnumerable<TLeft> offlineModifiedObjects)
		{
			if (offlineModifiedObjects == null)
				throw new ArgumentNullException(nameof(offlineModifiedObjects));

			//Step 1. calc new pairs
			var matches = m_Matcher.MatchOfflineOnlineObjects();

			//Step2. update cache
			var delta = m_Cache.Update(matches);

			//Step3. calc the matches that are on the same stage with offline
			var nonModifyingOnlineMatches = delta.UntouchedItems.Where(match => offlineModifiedObjects.Contains(match.Left));
			// Union drops duplicates, so a pair both added and untouched is updated once.
			var allUpdatedMatches = delta.AddedItems.Union(nonModifyingOnlineMatches);

			//Step4. update links
			RemoveLinksAndSetOnlyOnlineCompareState(delta.RemovedItems);
			AddLinks(delta.AddedItems);

			//Step5. update online object compare state					
			UpdateCompareStates(allUpdatedMatches, new UpdateOnlineCompareStates(m_CompareService.QuickUpdateOnlineCompareStates));

			//Step6. Check if any new/removed match -> set the compare display to dirty
			//This should not lead to infinite loop since IECPL gets -no change- when hashes
			//are the same between two instances. (see OnlineObjectHashCalculator.ObjectData.GetHash)
			//It is also actually not  Clear how UI is connected to this!
			//In any case I leave this as is because it is how its already done for high prio set
			return delta.AddedItems.Any() || delta.RemovedItems.Any();
		}


		/// <summary>
		/// The cache is read before it is cleared so the old links can still be removed afterwards.
		/// </summary>
		public void Clear()
		{
			//Step 1. Cache
			var oldMatches = m_Cache.GetAllItems();
			// Compare states are not reset here; only links and the cache are touched.
			m_Cache.Clear();

			//Step 2. remove online->offline links from external services 
			foreach (var match in oldMatches)
				m_LinkService.RemoveOffline2OnlineLink(match.Left, match.Right);
		}

		#region Implement of IMatchServiceInternal
		/// <summary>
		/// Cache and link are updated together so the two stay consistent per match.
		/// </summary>
		void IMatchServiceInternal<TLeft, TRight>.AddMatch(Match<TLeft, TRight> addedMatch)
		{
			//Step1. Update cache
			m_Cache.Add(addedMatch);

			//Step 2. update links
			m_LinkService.AddOffline2OnlineLink(addedMatch.Left, addedMatch.Right);
		}

		void IMatchServiceInternal<TLeft, TRight>.RemoveMatch(Match<TLeft, TRight> removedMatch)
		{
			//Step1. Update cache
			m_Cache.Remove(removedMatch);

			//Step 2. update links
			m_LinkService.RemoveOffline2OnlineLink(removedMatch.Left, removedMatch.Right);
		}

		void IMatchServiceInternal<TLeft, TRight>.UpdateOnlineCompareStates(IReadOnlyCollection<Tuple<TRight, TLeft>> objectTuples)
		{
			if (objectTuples == null)
				throw new ArgumentNullException(nameof(objectTuples));

			m_CompareService.UpdateOnlineCompareStates(objectTuples);
		}

		CacheDelta<TLeft, TRight> IMatchServiceInternal<TLeft, TRight>.CalculateDeltaForPropagatingOnlineChanges()
		{
			var newMatches = m_Matcher.MatchOfflineOnlineObjects();
			return m_Cache.CalculateDelta(newMatches);
		}

		/// <summary>
		/// Unlike the full path, this updates only part of the cache, and compare states go through
		/// the full update rather than the quick one.
		/// </summary>
		bool IMatchServiceInternal<TLeft, TRight>.MatchHighPrioObjectsForOnline(IReadOnlyCollection<TRight> highPrioOnlineObjects)
		{
			if (highPrioOnlineObjects == null)
				throw new ArgumentNullException(nameof(highPrioOnlineObjects));

			//Step 1. Get the new matches
			var newMatches = m_Matcher.MatchOfflineObjectsWithHighPrioObjects(highPrioOnlineObjects);

			//Step2. update cache
			var delta = m_Cache.UpdatePartial(newMatches);
			//The new matches can have some old matches too

			//Step3. calc the matches that are on the same stage with offline
			var allUpdatedMatches = delta.AddedItems.Union(newMatches);

			//Step4. update links
			RemoveLinksAndSetOnlyOnlineCompareState(delta.RemovedItems);
			AddLinks(delta.AddedItems);

			//Step5. update online object compare state			
			UpdateCompareStates(allUpdatedMatches, ((IMatchServiceInternal<TLeft, TRight>)this).UpdateOnlineCompareStates);

			//Step6. Check if any new/removed match -> set the compare display to dirty -not here at this stage-
			//We will not invalidate the compare view for any change we do with high priority
			return delta.AddedItems.Any() || delta.RemovedItems.Any();
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// A removed pair leaves its online object with no offline partner, so it is marked as
		/// online only.
		/// </summary>
		private void RemoveLinksAndSetOnlyOnlineCompareState(IEnumerable<Match<TLeft, TRight>> matches)
		{
			foreach (var match in matches)
			{
				m_LinkService.RemoveOffline2OnlineLink(match.Left, match.Right);
				m_CompareService.SetOnlyOnlineCompareState(match.Right);
			}
		}
		private void AddLinks(IEnumerable<Match<TLeft, TRight>> matches)
		{
			foreach (var match in matches)
				m_LinkService.AddOffline2OnlineLink(match.Left, match.Right);
		}

		/// <summary>
		/// Pairs are passed as (online, offline); an empty input makes no compare call.
		/// </summary>
		private void UpdateCompareStates(IEnumerable<Match<TLeft, TRight>> matches, UpdateOnlineCompareStates updateOnlineCompareStates)
		{
			var objectTuples = new Siemens.Automation.Basics.Collections.Generic.PEList<Tuple<TRight, TLeft>>(matches.Count());
			foreach (var match in matches)
			{
				var objectTuple = Tuple.Create(match.Right, match.Left);
				objectTuples.Add(objectTuple);
			}
			if (objectTuples.Count != 0)
			{
				var chunks = new PEReadOnlyCollection<Tuple<TRight, TLeft>>(objectTuples);
				updateOnlineCompareStates(chunks);
			}
		}
		#endregion
	}
}
