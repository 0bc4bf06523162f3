using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

using DataBinding;
using System.Collections.Generic;

/// <summary>
/// Summary description for IndexCache.
/// </summary>
/// <exclude />
[Serializable]
public class IndexCache {
  /// <summary>
  /// Maps an identifier to its zero based position; the positions are kept dense from 0 to Count -
  /// 1 by Insert and Remove.
  /// </summary>
  Dictionary<string, int> cacheIndices = new Dictionary<string, int>();

  public IndexCache() {
  }

  public void Clear() => cacheIndices.Clear();

  /// <summary>
  /// Clears and builds the complete index cache.
  /// </summary>
  /// <remarks>
  /// This method clears the previous content of the index cache and then creates
  /// an index cache for the provided list of strings. The index is the value of the
  /// counter in the list to be inserted.
  /// </remarks>
  /// <param name="identifiers">The list of strings to build the index cache.</param>
  /// <returns>A success indicator</returns>
  public bool BuildIndices(IList<string> identifiers) {
    // Stops at the first null or duplicate identifier, so the cache keeps only the entries before
    // it and the result is false.
    var ret = true;
    cacheIndices.Clear();

    for (var count = 0; count < identifiers.Count && ret; count++) {
      try {
        cacheIndices.Add(identifiers[count], count);
      } catch (ArgumentNullException) {
        ret = false;
      } catch (ArgumentException) {
        ret = false;
      }
    }
    return ret;
  }

  /// <summary>
  /// Adds the identifier to the end of the index cache.
  /// </summary>
  /// <remarks>
  /// This method can also return false if the identifier already exists in the index cache.
  /// </remarks>
  /// <param name="identifier">The identifier to be inserted.</param>
  /// <param name="idx">The should be index to find from the index cache.</param>
  /// <returns>A success indicator.</returns>
  public bool Add(string identifier, int idx) {
    // Does not check idx against Count, so an index out of order can be stored here, unlike
    // Insert.
    var ret = true;

    try {
      cacheIndices.Add(identifier, idx);
      ret = true;
    } catch (ArgumentNullException) {
      ret = false;
    } catch (ArgumentException) {
      ret = false;
    }
    return ret;
  }

  /// <summary>
  /// Inserts the identifier before the element at the given index.
  /// </summary>
  /// <remarks>
  /// This method fails if the identifer is already contained in the list.
  /// </remarks>
  /// <param name="identifier">The identifier to be inserted.</param>
  /// <param name="idx">The index before which the identifier should be inserted.</param>
  /// <returns>A success indicator.</returns>
  public bool Insert(string identifier, int idx) {
    var ret = false;
    // An identifier that is already present is refused instead of being moved.
    if (this[identifier] == -1) {
      // Inserting at Count is a plain append, so no entry needs shifting.
      if (idx == cacheIndices.Count)
        ret = Add(identifier, idx);
      else if (idx >= 0 && idx < cacheIndices.Count) {
        // Keys are collected first because the dictionary must not be changed while it is
        // enumerated.
        var changeKeys = new ArrayList(cacheIndices.Count - idx);
        foreach (var var in cacheIndices) {
          if (var.Value >= idx)
            changeKeys.Add(var.Key);
        }
        for (var count = 0; count < changeKeys.Count; count++) {
          var changeKey = changeKeys[count] as string;
          var changeKeyItemIdx = cacheIndices[changeKey];
          cacheIndices[changeKey] = ++changeKeyItemIdx;
        }
        // Any idx below 0 or above Count falls through and returns false. Example: with a=0 and
        // b=1, inserting c at 1 gives a=0, c=1, b=2.
        cacheIndices.Add(identifier, idx);
        ret = true;
      }
    } else
      ret = false;

    return ret;
  }

  /// <summary>
  /// Removes the given identifier.
  /// </summary>
  /// <param name="identifier">The identifier to be removed.</param>
  /// <returns>A success indicator.</returns>
  public bool Remove(string identifier) {
    var ret = false;
    // The indexer gives -1 for a missing or null identifier, so both return false without
    // throwing.
    var oldIdx = this[identifier];

    if (oldIdx > -1) {
      ret = cacheIndices.Remove(identifier);

      // Removing the last entry leaves oldIdx equal to Count, so nothing is shifted.
      if (ret && oldIdx >= 0 && oldIdx < cacheIndices.Count) {
        var changeKeys = new ArrayList(cacheIndices.Count - oldIdx);

        foreach (var kvp in cacheIndices) {
          // Entries after the removed one move down by one. Example: removing b=1 from a, b, c
          // turns c=2 into c=1.
          if (kvp.Value > oldIdx)
            changeKeys.Add(kvp.Key);
        }
        for (var count = 0; count < changeKeys.Count; count++) {
          var changeKey = changeKeys[count] as string;
          var changeKeyItemIdx = cacheIndices[changeKey];
          cacheIndices[changeKey] = --changeKeyItemIdx;
        }
      }
    } else
      ret = false;

    return ret;
  }

  /// <summary>The index into the index cache.</summary>
  /// <remarks>
  /// method returns -1 if identifier is not contained.
  /// If the identifier is contained then this method returns the index for the given
  /// identifier.
  /// </remarks>
  public int this[string identifier] {
    get {
      var ret = -1;
      try {
        // TryGetValue sets ret to 0 on a miss, so it is set back to -1 explicitly.
        if (!cacheIndices.TryGetValue(identifier, out ret))
          ret = -1;
      } catch (ArgumentNullException) {
        ret = -1;
      }
      return ret;
    }
  }
}
