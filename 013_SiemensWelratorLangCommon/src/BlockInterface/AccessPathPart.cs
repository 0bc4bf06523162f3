namespace Siemens.Welrator.Lang.Common.BlockInterface
{
  using System;
  using System.Text;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

  [PublicUse]
  public struct AccessPathPart : IEquatable<AccessPathPart>
  {
    /// <summary>
    /// The name is either lazy text without quotes or one quoted run, and may be followed by a
    /// bracketed list of integers or "*". Example: "a[1, *]" gives name "a" and indices 1 and
    /// DynamicIndex.
    /// </summary>
    private static readonly Regex s_PathPartRegex = new Regex(
      @"^(?<PathPart>([^""]+?|""[^""]+""))\s*(\[\s*((?<Indices>(-?\d*|\*))\s*,?\s*)+\])?$",
      RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

    /// <summary>
    /// Represents a dynamic index, which is valid for all array element.
    /// The value of this constant is -2147483648. So arrays with a dimension greater than 2147483648 are invalid.
    /// </summary>
    public const int DynamicIndex = Int32.MinValue;

    /// <summary>
    /// The name of the Variable
    /// </summary>
    private readonly String m_Name;

    /// <summary>
    /// In case this part represents an array, 
    /// this will be the indices of the array element.
    /// </summary>
    private readonly Int32[] m_ArrayIndices;

    /// <summary>
    /// The simple variable name without any access path.
    /// </summary>
    /// <param name="name">The name.</param>
    public AccessPathPart(String name)
      : this(name, null)
    {
    }

    /// <summary>
    /// The simple variable name without any access path.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="indices">The array element indices.</param>
    public AccessPathPart(String name, params Int32[] indices)
    {
      m_Name = name;
      // An empty index array is stored as null, so Equals, GetHashCode and ToString treat "no
      // indices" one way only.
      m_ArrayIndices = indices != null && indices.Length > 0 ? indices : null;
    }

    /// <summary>
    /// Returns true if this instance is valid.
    /// </summary>
    public Boolean IsValid
    {
      get
      {
        // A default part has a null name, and Parse returns a default part when it rejects its
        // input, so both report invalid.
        return !String.IsNullOrEmpty(m_Name);
      }
    }

    /// <summary>
    /// The name of the value.
    /// </summary>
    public String Name
    {
      get
      {
        return m_Name;
      }
    }

    /// <summary>
    /// In case this part represents an array,
    /// this will be the indices of the array element.
    /// </summary>
    public Int32[] ArrayIndices
    {
      get
      {
        // Returns a copy so callers cannot change the indices this part compares and hashes on.
        if (m_ArrayIndices != null)
          return (Int32[])m_ArrayIndices.Clone();
        return null;
      }
    }

    /// <summary>
    /// Parses the specified part.
    /// </summary>
    public static AccessPathPart Parse(string part)
    {
      if (String.IsNullOrEmpty(part))
        return new AccessPathPart();

      var match = s_PathPartRegex.Match(part);
      if (match.Success)
      {
        var pathPart = match.Groups["PathPart"];
        if (pathPart.Captures.Count != 1)
          return new AccessPathPart();

        Int32[] indices = null;
        var indicesParts = match.Groups["Indices"];
        if (indicesParts.Captures.Count != 0)
        {
          // last index is placeholder for "None"
          indices = new Int32[indicesParts.Captures.Count - 1];
          for (int i = 0; i < indices.Length; i++)
          {
            var index = indicesParts.Captures[i].Value;
            // Digits outside the Int32 range make Convert.ToInt32 throw OverflowException. Note
            // that AppendTo writes DynamicIndex back as -2147483648, not as "*".
            indices[i] = index.Equals("*") ? DynamicIndex : Convert.ToInt32(index);
          }
        }

        return new AccessPathPart(
          TrimAccessString(pathPart.Value.Trim()),
          indices);
      }

      // Text the pattern rejects becomes the whole name, with at most one pair of enclosing quotes
      // removed.
      return new AccessPathPart(TrimAccessString(part));
    }



    private static String TrimAccessString(string accessString)
    {
      // Only one outer pair of quotes is removed, and quotes inside are kept.
      if (accessString.Length >= 2 && accessString.StartsWith("\"") && accessString.EndsWith("\""))
        return accessString.Substring(1, accessString.Length - 2);

      return accessString;
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    public override string ToString()
    {
      // For a default part this returns null, not an empty string.
      if (m_ArrayIndices == null)
        return Name;

      var str = new StringBuilder();
      AppendTo(str);
      return str.ToString();
    }

    /// <summary>
    /// Appends this instance to the specified string builder.
    /// </summary>
    public void AppendTo(StringBuilder sb)
    {
      if (sb == null) throw new ArgumentNullException("sb");
      sb.Append(Name);
      if (m_ArrayIndices != null)
      {
        // Example: name "a" with indices 1 and 2 is written as "a[1,2]". Names are written without
        // quotes.
        char separator = '[';
        foreach (var index in m_ArrayIndices)
        {
          sb.Append(separator);
          sb.Append(index);
          separator = ',';
        }
        sb.Append(']');
      }
    }

    /// <summary>
    /// Indicates whether the specified access path part is the same as this instance.
    /// </summary>
    public bool Equals(AccessPathPart other)
    {
      // A part with indices never equals a part without them, even with the same name.
      if (Name != other.Name)
        return false;
      if (m_ArrayIndices == null)
        return other.m_ArrayIndices == null;
      if (other.m_ArrayIndices == null)
        return false;
      return m_ArrayIndices.SequenceEqual(other.m_ArrayIndices);
    }

    /// <summary>
    /// Indicates whether the specified access path parts are equal.
    /// </summary>
    public static bool operator ==(AccessPathPart x, AccessPathPart y)
    {
      return x.Equals(y);
    }

    /// <summary>
    /// Indicates whether the specified access path parts are not equal.
    /// </summary>
    public static bool operator !=(AccessPathPart x, AccessPathPart y)
    {
      return !(x == y);
    }

    /// <summary>
    /// Indicates whether the specified access path part is the same as this instance.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is AccessPathPart && Equals((AccessPathPart) obj);
    }

    /// <summary>
    /// Returns a hash value for this instance.
    /// </summary>
    public override int GetHashCode()
    {
      // Example: with name hash h and indices 1 and 2 the result is ((h*397)^1)*397^2, and
      // overflow wraps.
      var hash = m_Name != null ? m_Name.GetHashCode() : 0;
      if (m_ArrayIndices == null)
        return hash;
      foreach (var index in m_ArrayIndices)
        hash = hash*397 ^ index;
      return hash;
    }
  }
}
