/*
 * Keeps a one-to-one cache of offline-to-online matches in two dictionaries, one keyed by the left
 * item and one by the right, which Add, Remove and Clear change together. CalculateDelta compares
 * a complete new match list against the cache without changing it. Update applies that delta.
 * UpdatePartial merges single matches and evicts any cached pair that shares either side with a
 * new one.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Collections;

namespace Siemens.Welrator.Lang.Online.Matching
{
  internal class Cache<TLeft, TRight> : ICache<TLeft, TRight>
  {
    private readonly IDictionary<TRight, Match<TLeft, TRight>> m_OnlineLookup;
    private readonly IDictionary<TLeft, Match<TLeft, TRight>> m_OfflineLookup;

    public Cache()
    {
      m_OnlineLookup = new PEDictionary<TRight, Match<TLeft, TRight>>(6000);
      m_OfflineLookup = new PEDictionary<TLeft, Match<TLeft, TRight>>(6000);
    }

    /// <inheritdoc/>
    public CacheDelta<TLeft, TRight> CalculateDelta(IEnumerable<Match<TLeft, TRight>> matches)
    {
      // Only the offline lookup is checked; when it is empty, every incoming match counts as added
      // and nothing as removed or untouched.
      if (m_OfflineLookup.Count == 0)
      {
        // Fast path for empty cache
        return new CacheDelta<TLeft, TRight>(new List<Match<TLeft, TRight>>(matches), new List<Match<TLeft, TRight>>(), new List<Match<TLeft, TRight>>());
      }

      // This is a copy, so the removals below leave the cache itself unchanged. Whatever stays in
      // it was cached but not supplied: for example, cache {A-1, B-2} and input {A-1, C-3} give
      // untouched A-1, added C-3 and removed B-2.
      var oldMatches = GetHashSet(m_OfflineLookup.Values);
      var addedMatches = new PEList<Match<TLeft, TRight>>();
      var untouchedMatches = new PEList<Match<TLeft, TRight>>();

      foreach (var match in matches)
      {
        // Equality needs both Left and Right to match, so a rematched pair counts as one removal
        // plus one addition. A repeated incoming match that is already cached lands once in
        // untouched and again in added.
        if (oldMatches.Remove(match))
          untouchedMatches.Add(match);
        else
          addedMatches.Add(match);
      }

      var removedMatches = oldMatches;

      return new CacheDelta<TLeft, TRight>(addedMatches,
                                           removedMatches,
                                           untouchedMatches);
    }

    /// <inheritdoc/>
    public CacheDelta<TLeft, TRight> Update(IEnumerable<Match<TLeft, TRight>> matches)
    {
      var result = CalculateDelta(matches);

      // Removals run before additions so that a left item rematched to a new right (A-1 to A-2)
      // frees key A before Add inserts it again.
      foreach (var removedItem in result.RemovedItems)
        Remove(removedItem);

      foreach (var addedItem in result.AddedItems)
        Add(addedItem);

      return result;
    }

    /// <inheritdoc/>
    public CacheUpdateResult<TLeft, TRight> UpdatePartial(IEnumerable<Match<TLeft, TRight>> newMatches)
    {
      var addedItems = new PEList<Match<TLeft, TRight>>();
      var removedItems = new PEList<Match<TLeft, TRight>>();

      foreach (var match in newMatches)
      {
        // For example, with cache {A-1, B-2} and match A-2: A is cached with 1, so A-1 is removed;
        // 2 is held by B, so B-2 is removed too; then A-2 is added and both removals are reported.
        if (m_OfflineLookup.TryGetValue(match.Left, out var oldMatch))
        {
          // When the same pair is already cached, nothing is added or reported for it.
          if (oldMatch.Right.Equals(match.Right))
            continue;

          removedItems.Add(oldMatch);
          Remove(oldMatch);
        }

        if (m_OnlineLookup.TryGetValue(match.Right, out oldMatch))
        {
          removedItems.Add(oldMatch);
          Remove(oldMatch);
        }

        addedItems.Add(match);
        Add(match);
      }

      return new CacheUpdateResult<TLeft, TRight>(addedItems, removedItems);
    }


    /// <inheritdoc/>
    public IReadOnlyCollection<Match<TLeft, TRight>> GetAllItems()
    {
      // The items are copied into a new list, so the returned collection is a snapshot of the
      // offline lookup at this moment.
      var allItems = new PEList<Match<TLeft, TRight>>(m_OfflineLookup.Count);
      foreach (var match in m_OfflineLookup.Values)
      {
        allItems.Add(match);
      }

      return new PEReadOnlyCollection<Match<TLeft, TRight>>(allItems);
    }

    /// <inheritdoc/>
    public void Add(Match<TLeft, TRight> match)
    {
      m_OfflineLookup.Add(match.Left, match);
      m_OnlineLookup.Add(match.Right, match);
    }

    /// <inheritdoc/>
    public void Remove(Match<TLeft, TRight> match)
    {
      // Removal is by key, so whatever entry sits under this Left or this Right goes, even if it
      // belongs to a different match.
      m_OfflineLookup.Remove(match.Left);
      m_OnlineLookup.Remove(match.Right);
    }

    /// <inheritdoc/>
    public void Clear()
    {
      m_OfflineLookup.Clear();
      m_OnlineLookup.Clear();
    }

    private HashSet<Match<TLeft, TRight>> GetHashSet(ICollection<Match<TLeft, TRight>> matches)
    {
      return new HashSet<Match<TLeft, TRight>>(matches);
    }
  }
}
