/*
 * Declares a keyed collection of container functional elements and the interface that holds one.
 * IHybridDictionary enumerates its values rather than its keys and lists keys separately; within
 * this interface, Add is the only way to insert, because the indexer is get-only.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using System.Collections;
    using System.Collections.Generic;
    

    internal interface IAdditionalElements
    {
        IHybridDictionary<string, IContainerFunctionalElement> Elements { get; }

        bool HasElements { get; }
    }

    internal interface IHybridDictionary<TKey, TElem> : IEnumerable<TElem>
    {
        void SetInitialSize(int initialSize);
       
        int Count { get; }

        bool Add(TKey key, TElem value);

        bool ContainsKey(TKey key);

        TElem this[TKey key] { get; }

        int GetPosition(TKey identifier);

        IEnumerable<TKey> Keys { get; }
    }
}
