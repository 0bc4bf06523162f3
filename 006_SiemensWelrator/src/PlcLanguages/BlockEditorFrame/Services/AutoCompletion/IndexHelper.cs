using System.Linq;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  internal static class IndexHelper
  {
    public static string[][] EmptyIndices
    {
      get
      {
        // A new empty array is returned on every access, so callers may keep or compare it without
        // sharing an instance.
        return new string[0][];
      }
    }

    /// <summary>
    /// Creates a new indices array for given item array.
    /// </summary>
    public static string[][] NewIndices(string[] value)
    {
      return new[] { value };
    }

    /// <summary>
    /// Appends the given item array to the given indices array.
    /// </summary>
    public static string[][] AppendIndices(string[][] source, string[] value)
    {
      // The source is never modified; appending always yields a fresh array one longer, e.g. 2
      // entries become 3.
      var copy = new string[source.Length + 1][];
      System.Array.Copy(source, copy, source.Length);
      copy[copy.Length - 1] = value;
      return copy;
    }

    /// <summary>
    /// Returns a copied indices array and sets the last element to given item array.
    /// </summary>
    public static string[][] ReplaceLastIndices(string[][] source, string[] value)
    {
      // The copy keeps the same length and takes all but the last entry, so an empty source fails
      // here.
      var copy = new string[source.Length][];
      System.Array.Copy(source, copy, source.Length - 1);
      copy[copy.Length - 1] = value;
      return copy;
    }

    /// <summary>
    /// Returns the textual indices as integer indices.
    /// </summary>
    public static int[][] ToMemberIndices(string[][] source)
    {
      int[][] indices;
      if (TryGetMemberIndices(source, out indices))
      {
        return indices;
      }
      // A single unparsable entry anywhere makes the whole conversion null, never a partial
      // result.
      return null;
    }

    private static bool TryGetMemberIndices(string[][] source, out int[][] indices)
    {
      indices = new int[source.Length][];
      for (var i = 0; i < source.Length; i++)
      {
        if (source[i] != null)
        {
          // Null entries are dropped before parsing, so ["1", null, "2"] yields [1, 2].
          var validatedItem = source[i].ExcludeNull().ToArray();
          if (!TryGetMemberIndices(validatedItem, out indices[i]))
          {
            return false;
          }
        }
      }
      return true;
    }

    private static bool TryGetMemberIndices(string[] source, out int[] indices)
    {
      indices = null;
      if (source == null)
      {
        // A null entry stays null in the result and does not count as a failure.
        return true;
      }

      indices = new int[source.Length];
      for (var i = 0; i < source.Length; i++)
      {
        // Reached only with nulls already removed by the caller; a null here would leave 0 at that
        // position.
        if (source[i] != null)
        {
          int member;
          // Any non-integer text such as "x" aborts the whole path.
          if (!int.TryParse(source[i], out member))
          {
            return false;
          }
          indices[i] = member;
        }
      }
      return true;
    }
  }
}
