using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary>
  /// Extension class for TIA specific stuff.
  /// </summary>
  public static class TiaEnumerationExtensions
  {
    /// <summary>
    /// Tries to get a given value from a dictionary.
    /// </summary>
    public static V TryGetValue<K, V>(this IDictionary<K, V> dict, K key)
    {
      // A null dictionary is a caller error, unlike a missing key.
      if (dict == null)
      {
        throw new ArgumentNullException(nameof(dict));
      }

      if (dict.TryGetValue(key, out V value))
      {
        return value;
      }

      // A missing key gives default(V), so for value types a stored default and an absent key look
      // the same.
      return default;
    }
  }
}
