using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching
{
  /// <summary>
  /// Holds the information about the new cached items and the removed items.
  /// </summary>
  /// <typeparam name="TLeft">The type of the offline items that are stored in the cache</typeparam>
  /// <typeparam name="TRight">The type of the online items that are stored in the cache</typeparam>
  internal struct CacheDelta<TLeft, TRight>
  {
    /// <summary>
    /// The matches that are missing in the cache
    /// </summary>
    public IEnumerable<Match<TLeft, TRight>> AddedItems { get; }

    /// <summary>
    /// The matches that are no longer part of the cache
    /// </summary>
    public IEnumerable<Match<TLeft, TRight>> RemovedItems { get; }

    /// <summary>
    /// The matches that remain unchanged in the cache
    /// </summary>
    public IEnumerable<Match<TLeft, TRight>> UntouchedItems { get; }

    /// <summary>
    /// The three lists are stored as given, without null checks or copies.
    /// </summary>
    public CacheDelta(IEnumerable<Match<TLeft, TRight>> addedItems, IEnumerable<Match<TLeft, TRight>> removedItems, IEnumerable<Match<TLeft, TRight>> untouchedItems)
    {
      AddedItems = addedItems;
      RemovedItems = removedItems;
      UntouchedItems = untouchedItems;
    }
  }
}
