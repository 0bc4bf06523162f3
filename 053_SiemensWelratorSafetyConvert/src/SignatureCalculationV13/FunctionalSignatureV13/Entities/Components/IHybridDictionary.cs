/*
 * Keyed collection that is enumerable over its values and reports each key's position. Add returns
 * a bool, and SetInitialSize lets callers presize the collection.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IHybridDictionary<in TKey, TElem> : IEnumerable<TElem>
    {
        void SetInitialSize(int initialSize);

        int Count { get; }

        bool Add(TKey key, TElem value);

        bool ContainsKey(TKey key);

        TElem this[TKey key] { get; }

        int GetPosition(TKey identifier);
    }
}
