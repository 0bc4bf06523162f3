using System;
using System.Linq;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching
{
  /// <summary>
  /// Pairs offline objects with online objects by using the injected matching algorithm.
  /// </summary>
  internal class Matcher<TLeft, TRight> : IMatcher<TLeft, TRight>
  {
    private readonly IMatchingObjectSet<TLeft> m_OfflineSet;
    private readonly IMatchingObjectSet<TRight> m_OnlineSet;

    private readonly IMatchingAlgorithm<TLeft, TRight> m_MatchingAlgorithm;

    /// <summary>
    /// Constructor of the matcher
    /// </summary>
    /// <param name="offlineSet">The set of offline objects</param>
    /// <param name="onlineSet">The set of online objects</param>
    /// <param name="matchingAlgorithm">The algorithm for matching the online and offline objects</param>
    public Matcher(IMatchingObjectSet<TLeft> offlineSet, IMatchingObjectSet<TRight> onlineSet, IMatchingAlgorithm<TLeft, TRight> matchingAlgorithm)
    {
      m_OfflineSet = offlineSet ?? throw new ArgumentNullException(nameof(offlineSet));
      m_OnlineSet = onlineSet ?? throw new ArgumentNullException(nameof(onlineSet));
      m_MatchingAlgorithm = matchingAlgorithm ?? throw new ArgumentNullException(nameof(matchingAlgorithm));
    }

    /// <summary>
    /// Matches the given sets to pairs
    /// </summary>
    /// <returns>
    /// An enumerable of matches. Every match consists of an offline block a corresponding online block.
    /// If there is no matching object the field of the missing block is null.
    /// </returns>
    public IEnumerable<Match<TLeft, TRight>> MatchOfflineOnlineObjects()
    {
      var offlineObjects = m_OfflineSet.GetObjects();
      var onlineObjects = m_OnlineSet.GetObjects();

      return m_MatchingAlgorithm.Match(offlineObjects, onlineObjects);
    }

    /// <summary>
    /// Only the high priority objects are offered as the online side, and matches whose right item
    /// is not among them are dropped.
    /// </summary>
    public IEnumerable<Match<TLeft, TRight>> MatchOfflineObjectsWithHighPrioObjects(IReadOnlyCollection<TRight> highPrioObjects)
    {
      var offlineObjects = m_OfflineSet.GetObjects();
      var allMatches = m_MatchingAlgorithm.Match(offlineObjects, highPrioObjects);

      // Contains on an IReadOnlyCollection is the LINQ search, which is linear, so the filter
      // costs the number of matches times the number of high priority objects.
      return allMatches.Where(match => highPrioObjects.Contains(match.Right));
    }
  }
}
