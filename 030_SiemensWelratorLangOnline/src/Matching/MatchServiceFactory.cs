/*
 * Builds match services that pair offline objects with online objects. Both public generic
 * overloads wrap the given rules in a HashBucketAlgorithm and hand it to the private static
 * helper, which adds a new Cache and Matcher and bundles them with the link and compare services
 * in a MatchService. The two static block helpers only pick rules and a SoftwareBlockHashProvider,
 * then route through those overloads via a throwaway factory. The factory keeps no state, so each
 * call yields a service with its own independent cache.
 */
using System;
using DomainModel = Siemens.Welrator.Lang.Online.DomainModel;
using Matching = Siemens.Welrator.Lang.Online.Matching;
using HashProviders = Siemens.Welrator.Lang.Online.Matching.HashProviders;
using Rules = Siemens.Welrator.Lang.Online.Matching.Rules;
using Sets = Siemens.Welrator.Lang.Online.Matching.Sets;
using Algorithms = Siemens.Welrator.Lang.Online.Matching.Algorithms;
using RequiredServices = Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Matching
{
    internal class MatchServiceFactory : IMatchServiceFactory
    {
        public MatchServiceFactory()
        {
            //Not ICE singleton but simple factory for an object that contains a generic method
        }

        /// <summary>
        /// Creates a match service that uses a single matching rule
        /// </summary>
        /// <param name="matchRule">The rule that decides whether a pair of objects matches.</param>
        /// <returns>Match service</returns>
        public IMatchService<TOffline, TOnline> CreateMatchService<TOffline, TOnline>(
                                                                        IMatchingObjectSet<TOffline> offlineSet,
                                                                        IMatchingObjectSet<TOnline> onlineSet,
                                                                        IMatchHashProvider<TOffline, TOnline> identityProvider,
                                                                        IMatchingRule<TOffline, TOnline> matchRule,
                                                                        RequiredServices.IOfflineOnlineMatchService<TOffline, TOnline> offlineOnlineMatchService,
                                                                        RequiredServices.IIECPLCompareManager<TOffline, TOnline> compareManager)
        {

            // Single-rule variant: the algorithm is constructed with no fallback rule, which is
            // the only difference from the next overload.
            var bucketAlgo = new Algorithms::HashBucketAlgorithm<TOffline, TOnline>(identityProvider, matchRule);
            return CreateMatchService(offlineSet, onlineSet, offlineOnlineMatchService, compareManager, bucketAlgo);
        }

        public IMatchService<TOffline, TOnline> CreateMatchService<TOffline, TOnline>(
                                                                        IMatchingObjectSet<TOffline> offlineSet,
                                                                        IMatchingObjectSet<TOnline> onlineSet,
                                                                        IMatchHashProvider<TOffline, TOnline> identityProvider,
                                                                        IMatchingRule<TOffline, TOnline> preferredMatchRule,
                                                                        IMatchingRule<TOffline, TOnline> fallbackMatchRule,
                                                                        RequiredServices.IOfflineOnlineMatchService<TOffline, TOnline> offlineOnlineMatchService,
                                                                        RequiredServices.IIECPLCompareManager<TOffline, TOnline> compareManager)
        {

            // The preferred rule is passed before the fallback rule; swapping the two arguments
            // changes which rule the algorithm is given as preferred.
            var bucketAlgo = new Algorithms::HashBucketAlgorithm<TOffline, TOnline>(identityProvider, preferredMatchRule, fallbackMatchRule);
            return CreateMatchService(offlineSet, onlineSet, offlineOnlineMatchService, compareManager, bucketAlgo);
        }
        #region Object type specific helper creation methods

        /// <summary>
        /// Both sets hold ISoftwareBlock, so both type arguments of the generic overload are
        /// inferred as ISoftwareBlock. The block info provider is used only by the rules built
        /// here.
        /// </summary>
        public static Matching::IMatchService<DomainModel::ISoftwareBlock, DomainModel::ISoftwareBlock> CreateClassicBlockMatchService(
                                                                                    Matching::IMatchingObjectSet<DomainModel::ISoftwareBlock> offlineSet,
                                                                                    Matching::IMatchingObjectSet<DomainModel::ISoftwareBlock> onlineSet,
                                                                                    RequiredServices::IBlockInfoProvider blockInfoProvider,//offline & online block info provider
                                                                                    RequiredServices::IOfflineOnlineMatchService peMatchService,
                                                                                    RequiredServices::IIECPLCompareManager<DomainModel::ISoftwareBlock, DomainModel::ISoftwareBlock> compareManager)
        {
            // The auxiliary rule pairs blocks only when subtype and block id are equal, neither
            // block is deleted, and the provider reports the offline block as supported.
            var auxMatchingRule = new Rules::OnlineClassicMatchingRule(blockInfoProvider);
            // The main rule is built around the same auxiliary instance, so both rules share one
            // block info provider.
            var mainMatchingRule = new Rules::OnlineClassicPreferredMatchingRule(auxMatchingRule);

            var identityProvider = new HashProviders::SoftwareBlockHashProvider();
            var matchServiceFactory = new MatchServiceFactory();
            // The main rule becomes the preferred rule and the auxiliary rule the fallback,
            // through the two-rule overload.
            return matchServiceFactory.CreateMatchService(offlineSet, onlineSet, identityProvider, mainMatchingRule, auxMatchingRule, peMatchService, compareManager);
        }

        public static Matching::IMatchService<DomainModel::ISoftwareBlock, DomainModel::ISoftwareBlock> CreatePlusBlockMatchService(
                                                                                    Matching::IMatchingObjectSet<DomainModel::ISoftwareBlock> offlineSet,
                                                                                    Matching::IMatchingObjectSet<DomainModel::ISoftwareBlock> onlineSet,
                                                                                    RequiredServices::IOfflineOnlineMatchService peMatchService,
                                                                                    RequiredServices::IIECPLCompareManager<DomainModel::ISoftwareBlock, DomainModel::ISoftwareBlock> compareManager)
        {
            // Unlike the classic helper, this one takes no block info provider and goes through
            // the single-rule overload.
            var matchingRule = new Rules::OnlinePlusMatchingRule();
            var identityProvider = new HashProviders::SoftwareBlockHashProvider();                     //Its not singleton. Since its in online profile assembly.
            var matchServiceFactory = new MatchServiceFactory();
            return matchServiceFactory.CreateMatchService(offlineSet, onlineSet, identityProvider, matchingRule, peMatchService, compareManager);
        }

        #endregion

        private static IMatchService<TOffline, TOnline> CreateMatchService<TOffline, TOnline>(
                                                            IMatchingObjectSet<TOffline> offlineSet,
                                                            IMatchingObjectSet<TOnline> onlineSet,
                                                            RequiredServices::IOfflineOnlineMatchService<TOffline, TOnline> offlineOnlineMatchService,
                                                            RequiredServices::IIECPLCompareManager<TOffline, TOnline> compareManager,
                                                            Algorithms::HashBucketAlgorithm<TOffline,TOnline> matchingAlgorithm)
        {
            // A new cache per service means services never share matched pairs; clearing one
            // leaves the others untouched.
            var cache = new Cache<TOffline, TOnline>();
            // The matcher owns both object sets and the algorithm; MatchService asks it for fresh
            // pairs and diffs them against the cache.
            var matcher = new Matcher<TOffline, TOnline>(offlineSet, onlineSet, matchingAlgorithm);

            // Argument order must match the MatchService constructor, which throws
            // ArgumentNullException for a null matcher, cache, link service or compare service, so
            // null link or compare services surface here rather than earlier.
            return new MatchService<TOffline, TOnline>(matcher, cache, offlineOnlineMatchService, compareManager);
        }

    }
}
