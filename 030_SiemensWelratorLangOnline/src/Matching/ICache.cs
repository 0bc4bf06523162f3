/*
 * Stores Match pairs between two object kinds. Whole-list updates return a CacheDelta and partial
 * updates return a CacheUpdateResult, and single matches can be added, removed or cleared.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Online.Matching
{
    internal interface ICache<TLeft, TRight>
    {
        CacheDelta<TLeft, TRight> CalculateDelta(IEnumerable<Match<TLeft, TRight>> matches);
        CacheDelta<TLeft, TRight> Update(IEnumerable<Match<TLeft, TRight>> matches);
        CacheUpdateResult<TLeft, TRight> UpdatePartial(IEnumerable<Match<TLeft, TRight>> newMatches);

        IReadOnlyCollection<Match<TLeft, TRight>> GetAllItems();

        void Add(Match<TLeft, TRight> match);
        void Remove(Match<TLeft, TRight> match);
        void Clear();
    }
}
