using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching.Algorithms
{
   /// <summary>
   /// Hash bucket algorithm. It places left objects into buckets (dictionaries) using hash provider. Then
   /// it enumerates right objects and finds matching bucket. Using that bucket it finds all matching individuals. Finally it returns all pairs of matching objects.
   /// </summary>
   /// <typeparam name="TLeft">Left objects of particular type</typeparam>
   /// <typeparam name="TRight">Right objects of particular type</typeparam>
   internal class HashBucketAlgorithm<TLeft, TRight>
      : IMatchingAlgorithm<TLeft, TRight> 
   {
      /// <summary>
      /// Create the algorithm using identity provider and rules that define preferred and optionally fallback match.
      /// </summary>
      /// <param name="identityProvider">Provider of identity of objects being matched</param>
      /// <param name="preferredMatchRule">Rule which defines matching of two objects using isPreferred match level</param>
      public HashBucketAlgorithm(IMatchHashProvider<TLeft, TRight> identityProvider, IMatchingRule<TLeft, TRight> preferredMatchRule)
         : this(identityProvider, preferredMatchRule, null)
      {
      }

      /// <summary>
      /// Without a fallback rule only preferred matches are reported.
      /// </summary>
      public HashBucketAlgorithm(IMatchHashProvider<TLeft, TRight> identityProvider, IMatchingRule<TLeft, TRight> preferredMatchRule, IMatchingRule<TLeft, TRight> fallbackMatchRule)
      {
         m_IdentityProvider = identityProvider ?? throw new ArgumentNullException(nameof(identityProvider));
         m_PreferredMatchRule = preferredMatchRule ?? throw new ArgumentNullException(nameof(preferredMatchRule));
         m_FallbackMatchRule = fallbackMatchRule;  // null is allowed
      }

      public ICollection<Match<TLeft, TRight>> Match(IReadOnlyCollection<TLeft> leftObjects, IReadOnlyCollection<TRight> rightObjects)
      {
         if (leftObjects == null)
            throw new ArgumentNullException(nameof(leftObjects));

         if (rightObjects == null)
            throw new ArgumentNullException(nameof(rightObjects));
         
         // The smaller side bounds the number of pairs and sets the initial list capacity.
         int numberOfMatchingObjects = leftObjects.Count <= rightObjects.Count ? leftObjects.Count : rightObjects.Count;
         
         var matchResult = new PEList<Match<TLeft, TRight>>(numberOfMatchingObjects);

         // If either side is empty no buckets are built and an empty result is returned.
         if (numberOfMatchingObjects == 0)
            return matchResult;

         var buckets = new BucketDictionary<TLeft, TRight>(m_IdentityProvider, leftObjects);

         // Each right object yields at most one pair. A left object can be paired with several
         // right objects because matched left items are not removed from their bucket.
         foreach (var rightObject in rightObjects)
         {
            IReadOnlyList<TLeft> matchCandidates = buckets.GetBucket(rightObject);
            TLeft matchingLeftObject;

            if (TryFindMatch(matchCandidates, rightObject, out matchingLeftObject))
            {
               var match = new Match<TLeft, TRight>(matchingLeftObject, rightObject, m_IdentityProvider);
               matchResult.Add(match);
            }
         }

         return matchResult;
      }

      /// <summary>
      /// Iterate over match candidates and tries to find pair of exactly matching instance.
      /// </summary>
      /// <param name="matchCandidates">Candidates which will be iterated</param>
      /// <param name="rightObject">Instance in the other domain</param>
      /// <param name="matchingLeftObject">Found matching object. If the result is <code>false</code> the returned value is always default.</param>
      /// <returns><code>true</code> if the matching instance has been found</returns>
      private bool TryFindMatch(IReadOnlyList<TLeft> matchCandidates, TRight rightObject, out TLeft matchingLeftObject)
      {
         // The preferred rule wins over the fallback; the fallback is tried only when no preferred
         // match exists in the bucket.
         if (TryFindPreferredMatch(matchCandidates, rightObject, out matchingLeftObject))
         {
            return true;
         }

         // if unable to find it, try fallback rule if it has been specified
         if (m_FallbackMatchRule != null && TryFindFallbackMatch(matchCandidates, rightObject, out matchingLeftObject))
         {
            return true;
         }
         matchingLeftObject = default;
         return false;
      }

      /// <summary>
      /// Iterate over match candidates and if they are matched using preferred rule they are returned.
      /// </summary>
      /// <param name="matchCandidates">Candidates which will be iterated</param>
      /// <param name="rightObject">Instance in the other domain</param>
      /// <param name="matchingLeftObject">Found matching object. If the result is <code>false</code> the returned value is always default.</param>
      /// <returns><code>true</code> if the matching instance has been found</returns>
      private bool TryFindPreferredMatch(IReadOnlyList<TLeft> matchCandidates, TRight rightObject, out TLeft matchingLeftObject)
      {
         int matchCandidatesCount = matchCandidates.Count;
         // The first candidate satisfying the preferred rule is taken even if others would also
         // match, so bucket order decides ties.
         for (int i = 0; i < matchCandidatesCount; i++)
         {
            if (m_PreferredMatchRule.Matches(matchCandidates[i], rightObject))
            {
               matchingLeftObject = matchCandidates[i];
               return true;
            }
         }

         matchingLeftObject = default;
         return false;
      }

      /// <summary>
      /// Iterate over match candidates and if they are matched using fallback rule they are returned.
      /// </summary>
      /// <param name="matchCandidates">Candidates which will be iterated</param>
      /// <param name="rightObject">Instance in the other domain</param>
      /// <param name="machtingLeftObject">Found matching object. If the result is <code>false</code> the returned value is always default.</param>
      /// <returns><code>true</code> if the matching instance has been found</returns>
      private bool TryFindFallbackMatch(IReadOnlyList<TLeft> matchCandidates, TRight rightObject, out TLeft machtingLeftObject)
      {
         TLeft matchingLeftObject = default;
         bool matchingItemFound = false;

         int matchCandidatesCount = matchCandidates.Count;

         // Unlike the preferred search, the whole bucket is scanned, because a second fallback
         // match makes the result ambiguous and no pair is produced.
         for (int i = 0; i < matchCandidatesCount; i++)
         {
            if (m_FallbackMatchRule.Matches(matchCandidates[i], rightObject))
            {
               if (matchingItemFound)
               {
                  machtingLeftObject = default;
                  return false; // ambiguous match  (more than one object on the left side match with the right side object)
               }

               matchingLeftObject = matchCandidates[i];
               matchingItemFound = true;
            }
         }

         machtingLeftObject = matchingLeftObject;
         return matchingItemFound;
      }

      private readonly IMatchHashProvider<TLeft, TRight> m_IdentityProvider;
      private readonly IMatchingRule<TLeft, TRight> m_FallbackMatchRule;
      private readonly IMatchingRule<TLeft, TRight> m_PreferredMatchRule;
   }
}
