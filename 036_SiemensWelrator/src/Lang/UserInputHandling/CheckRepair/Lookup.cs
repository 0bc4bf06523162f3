namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System.Collections;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// A mutable multi-map; looking up an unknown key gives an empty sequence instead of throwing.
   /// </summary>
   internal class Lookup<TKey, TValue> : ILookup<TKey, TValue>
   {
      #region IEnumerable implementation

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator()
      {
         return m_Data.GetEnumerator();
      }

      #endregion

      #region ILookup

      public IEnumerable<TValue> this[TKey key]
      {
         get
         {
            IList<TValue> values;
            // The stored list itself is returned, so a caller that casts it back can change the
            // lookup.
            return !m_Data.TryGetValue(key, out values) ? Enumerable.Empty<TValue>() : values;
         }
      }

      public bool ContainsKey(TKey key)
      {
         return m_Data.ContainsKey(key);
      }

      /// <summary>Associates a TValue with a TKey.</summary>
      /// <param name="key">The TKey to associate the value with.</param>
      /// <param name="value">The TValue to be associated with the key.</param>
      public void Add(TKey key, TValue value)
      {
         IList<TValue> values;
         // The list for a key is created when its first value is added, so a key is present only
         // while it has at least one value.
         if (!m_Data.TryGetValue(key, out values))
            m_Data[key] = values = new List<TValue>();

         // Duplicates are not filtered; adding the same value twice stores it twice.
         values.Add(value);
      }

      /// <summary>Associates a TValue with several TKeys.</summary>
      /// <param name="keys">The TKeys to associate the values with.</param>
      /// <param name="value">The TValue to be associated with the keys.</param>
      public void Add(IEnumerable<TKey> keys, TValue value)
      {
         // An empty sequence of keys adds nothing, and the value does not appear under any key.
         foreach(var key in keys)
            Add(key, value);
      }
      #endregion

      #region Private Fields

      private readonly IDictionary<TKey, IList<TValue>> m_Data = new Dictionary<TKey, IList<TValue>>();
      
      #endregion
   }
}
