/*
 * Defines the parts of offline-online matching. A factory builds an IMatchService from two object
 * sets, a hash provider, one or two rules, a link service and a compare manager. The service
 * matches offline changes and opens a disposable context for online changes. Matchers and
 * algorithms produce Match pairs, which the cache and the internal service add, remove and diff.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching
{
    /// <summary>
    /// There is one GetHashCode overload for each side, so if TLeft and TRight are the same type,
    /// calls become ambiguous.
    /// </summary>
    internal interface IMatchHashProvider<TLeft, TRight>
    {
        int GetHashCode(TLeft obj);
        int GetHashCode(TRight obj);
    }

    internal interface IMatchServiceFactory
    {
        /// <summary>
        /// This variant takes a preferred rule and a fallback rule, while the other overload takes
        /// a single rule.
        /// </summary>
        IMatchService<TOffline, TOnline> CreateMatchService<TOffline, TOnline>(
            IMatchingObjectSet<TOffline> offlineSet,
            IMatchingObjectSet<TOnline> onlineSet,
            IMatchHashProvider<TOffline, TOnline> identityProvider,
            IMatchingRule<TOffline, TOnline> preferredMatchRule,
            IMatchingRule<TOffline, TOnline> fallbackMatchRule,
            RequiredServices.IOfflineOnlineMatchService<TOffline, TOnline> offlineOnlineMatchService,
            RequiredServices.IIECPLCompareManager<TOffline, TOnline> compareManager);
        IMatchService<TOffline, TOnline> CreateMatchService<TOffline, TOnline>(
            IMatchingObjectSet<TOffline> offlineSet,
            IMatchingObjectSet<TOnline> onlineSet,
            IMatchHashProvider<TOffline, TOnline> identityProvider,
            IMatchingRule<TOffline, TOnline> matchRule,
            RequiredServices.IOfflineOnlineMatchService<TOffline, TOnline> offlineOnlineMatchService,
            RequiredServices.IIECPLCompareManager<TOffline, TOnline> compareManager);
    }

    internal interface IMatchServiceInternal<TLeft, TRight>
    {
        void AddMatch(Match<TLeft, TRight> match);
        void RemoveMatch(Match<TLeft, TRight> match);

        /// <summary>
        /// The tuples list the online object first and the offline object second, which is the
        /// reverse of the TLeft, TRight order used elsewhere.
        /// </summary>
        void UpdateOnlineCompareStates(IReadOnlyCollection<System.Tuple<TRight, TLeft>> objectTuples);
        bool MatchHighPrioObjectsForOnline(IReadOnlyCollection<TRight> highPrioOnlineObjects);

        CacheDelta<TLeft, TRight> CalculateDeltaForPropagatingOnlineChanges();
    }

    internal interface IMatchService<TLeft, TRight>
    {
        IOnlineMatchContext<TLeft, TRight> CreateMatchContextForOnlineChanges(
            Notifications.IOnlineNotificationRegistryService notificationRegistryService,
            DomainModel.ISwControllerTarget onlineTarget);
        bool MatchOfflineChanges(IEnumerable<TLeft> offlineModifiedObjects);

        void Clear();
    }

    internal interface IMatcher<TLeft, TRight>
    {
        IEnumerable<Match<TLeft, TRight>> MatchOfflineOnlineObjects();
        IEnumerable<Match<TLeft, TRight>> MatchOfflineObjectsWithHighPrioObjects(IReadOnlyCollection<TRight> highPrioObjects);
    }

    internal interface IMatchingAlgorithm<TLeft, TRight>
    {
        ICollection<Match<TLeft, TRight>> Match(IReadOnlyCollection<TLeft> leftObjects, IReadOnlyCollection<TRight> rightObjects);
    }

    internal interface IMatchingRule<TLeft, TRight>
    {
        bool Matches(TLeft left, TRight right);
    }

    internal interface IMatchingObjectSet<T>
    {
        IReadOnlyCollection<T> GetObjects();
    }

    /// <summary>
    /// The caller owns this context and must dispose it when online change handling ends.
    /// </summary>
    internal interface IOnlineMatchContext<TLeft, TRight> : System.IDisposable
    {
        void MatchHighPrioObjects(IReadOnlyCollection<TRight> highPrioOnlineObjects);

        /// <summary>
        /// The caller supplies how to run an Action in its scope, and the returned function is a
        /// deferred step for the caller to invoke later.
        /// </summary>
        System.Func<bool> CreateMatchPropagator(System.Func<System.Action, RequiredServices.InvocationResult> syncToScope);
    }
}
