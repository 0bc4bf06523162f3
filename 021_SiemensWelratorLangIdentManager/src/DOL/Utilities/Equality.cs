using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
  /// <summary>
  /// Methods to work around a missing equality operator for arrays
  /// </summary>
  internal static class Equality
  {
    /// <summary>
    /// Returns true if both arrays are considered equal when differing references
    /// to the arrays are given or if both references are null
    /// </summary>
    /// <typeparam name="T">type of the arrays elements</typeparam>
    /// <param name="x">array 1</param>
    /// <param name="y">array 2</param>
    internal static bool ArrayEquals<T>(T[] x, T[] y)
    {
      if (ReferenceEquals(x, y))
        return true;
      // A null array and an empty array count as equal.
      if ((null == x || 0 == x.Length) && (null == y || 0 == y.Length))
        return true;
      if (null == x || null == y)
        return false;

      if (x.Length != y.Length)
        return false;

      for (int i = 0; i < x.Length; i++)
      {
        // Elements are compared with Equals on the left element, so element order matters.
        if (x[i].Equals(y[i]) == false)
          return false;
      }
      return true;
    }
  }
}
