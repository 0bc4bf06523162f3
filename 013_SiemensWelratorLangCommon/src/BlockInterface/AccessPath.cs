namespace Siemens.Welrator.Lang.Common.BlockInterface
{
  using System;
  using System.Text;
  using System.Linq;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;

  using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

  /// <summary>
  /// Represents a path beneath the block interface.
  /// </summary>
  /// <remarks>
  /// Each part can be an array element or a structure component.
  /// </remarks>
  [PublicUse]
  public struct AccessPath : IEnumerable<AccessPathPart>, IEquatable<AccessPath>
  {
    /// <summary>
    /// Each part may start with a quoted run that can hold dots, then runs to the next dot.
    /// Example: "\"a.b\".c" gives the parts "\"a.b\"" and "c". The repetition can also capture
    /// empty parts.
    /// </summary>
    private static readonly Regex s_PathRegex = new Regex(
      @"^((?<PathPart> (""[^""]+"")?[^\.]*)\.? )+$",
      RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// The part within the regular expression representing a single part of the access path.
    /// </summary>
    private const string s_PathPart = "PathPart";

    /// <summary>
    /// The individual parts of the access path.
    /// </summary>
    private IList<AccessPathPart> m_Parts;

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessPath"/> class.
    /// </summary>
    /// <param name="parts">The parts.</param>
    public AccessPath(IEnumerable<AccessPathPart> parts)
    {
      if (parts == null) throw new ArgumentNullException("parts");
      // Copies the parts. The IList and array constructors keep the caller's collection instead,
      // so later changes to it show in this path.
      m_Parts = parts.ToList();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessPath"/> class.
    /// </summary>
    /// <param name="parts">The parts.</param>
    public AccessPath(IList<AccessPathPart> parts)
    {
      if (parts == null) throw new ArgumentNullException("parts");
      m_Parts = parts;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessPath"/> class.
    /// </summary>
    /// <param name="parts">The parts.</param>
    public AccessPath(IList<string> parts)
    {
      if (parts == null) throw new ArgumentNullException("parts");
      // Each string becomes a plain name without parsing, so "a[1]" keeps its brackets as part of
      // the name.
      m_Parts = new AccessPathPart[parts.Count];
      for (var i = 0; i < parts.Count; ++i)
        m_Parts[i] = new AccessPathPart(parts[i]);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessPath"/> class.
    /// </summary>
    /// <param name="parts">The parts.</param>
    public AccessPath(AccessPathPart[] parts)
    {
      if (parts == null) throw new ArgumentNullException("parts");
      m_Parts = parts;
    }

    /// <summary>
    /// Adds the specified part.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="indices">The array element indices.</param>
    public void Add(string name, params int[] indices)
    {
      // AccessPath is a struct, so copies share m_Parts once it exists and an Add on one shows in
      // all. The first Add on a default value only changes that copy. Array-backed paths throw
      // NotSupportedException here.
      if (m_Parts == null)
        m_Parts = new List<AccessPathPart>(4);
      m_Parts.Add(new AccessPathPart(name, indices));
    }

    /// <summary>
    /// Performs an implicit conversion from an <see cref="AccessPathPart"/>
    /// array to an <see cref="AccessPath"/>.
    /// </summary>
    public static implicit operator AccessPath(AccessPathPart[] parts)
    {
      return new AccessPath(parts);
    }



    /// <summary>
    /// Creates an instance of an access path from a string.
    /// </summary>
    /// <param name="accessPath">The access path.</param>
    public static AccessPath FromString(string accessPath)
    {
      if (accessPath == null)
      {
        throw new ArgumentNullException("accessPath");
      }
      var match = s_PathRegex.Match(accessPath);
      var pathPart = match.Groups[s_PathPart];
      if (!pathPart.Success)
        throw new ArgumentException("Invalid name path: " + accessPath, "accessPath");

      var parts = new List<AccessPathPart>(pathPart.Captures.Count);
      foreach (Capture p in pathPart.Captures)
      {
        // Empty captures from the pattern are skipped.
        if (!String.IsNullOrEmpty(p.Value))
          parts.Add(AccessPathPart.Parse(p.Value));
      }

      return new AccessPath((IList<AccessPathPart>)parts);
    }

    /// <summary>
    /// Splits the string access path into an access path part collection.
    /// </summary>
    /// <param name="accessPath">The access path.</param>
    public static List<AccessPathPart> SplitIntoPathParts(string accessPath)
    {
      var match = s_PathRegex.Match(accessPath);
      var pathPart = match.Groups[s_PathPart];
      if (!pathPart.Success)
        throw new ArgumentException("Invalid name path: " + accessPath, "accessPath");

      var parts = new List<AccessPathPart>(pathPart.Captures.Count);
      foreach (Capture p in pathPart.Captures)
      {
        // Unlike FromString, empty captures are kept here and become default, invalid parts.
        parts.Add(AccessPathPart.Parse(p.Value));
      }

      return parts;
    }



    /// <summary>
    /// Returns true if the access path cannot be changed.
    /// </summary>
    public bool IsReadonly
    {
      get
      {
        // Array-backed paths report true, which covers the array and string-list constructors,
        // ReplaceElement and SubPath. List-backed ones, such as those from FromString and Insert,
        // report false.
        return m_Parts != null && m_Parts.IsReadOnly;
      }
    }

    /// <summary>
    /// Gets the depth of the path.
    /// </summary>
    public int Depth
    {
      get
      {
        if (m_Parts != null)
          return m_Parts.Count;
        return 0;
      }
    }

    /// <summary>
    /// Returns the individual parts of the access path as an array.
    /// </summary>
    public AccessPathPart[] AccessParts
    {
      get
      {
        if (m_Parts != null)
          return m_Parts.ToArray();
        // A default path gives null here, not an empty array.
        return null;
      }
    }

    /// <summary>
    /// Returns the part of the access path at the specified index.
    /// </summary>
    public AccessPathPart this[int index]
    {
      get
      {
        if (m_Parts == null)
          throw new InvalidOperationException("No path elements available. The access path is empty.");
        return m_Parts[index];
      }
    }

    /// <summary>
    /// Returns the enumerator.
    /// </summary>
    public IEnumerator<AccessPathPart> GetEnumerator()
    {
      // A default path enumerates as empty, which is what Equals and GetHashCode rely on.
      if (m_Parts == null)
        return Enumerable.Empty<AccessPathPart>().GetEnumerator();
      return m_Parts.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Returns a new instance of the <see cref="AccessPath"/>
    /// which parts are replaced by the new part.
    /// </summary>
    public AccessPath ReplaceElement(int index, AccessPathPart app)
    {
      var parts = m_Parts.ToArray();
      parts[index] = app;
      return new AccessPath {m_Parts = parts};
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    public override string ToString()
    {
      return ToString(".");
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    public string ToString(string separator)
    {
      if (m_Parts == null)
        return String.Empty;
      var str = new StringBuilder();
      string curSep = null;
      foreach (var part in m_Parts)
      {
        // curSep starts as null, so the separator appears only between parts. Example: "a" and
        // "b[1]" give "a.b[1]".
        str.Append(curSep);
        part.AppendTo(str);
        curSep = separator;
      }
      return str.ToString();
    }

    /// <summary>
    /// Returns the sub path of the specific depth. E.g. for an depth of 2,
    /// the result path will contain the first 2 elements of the path.
    /// </summary>
    /// <param name="depth">The depth.</param>
    public AccessPath SubPath(int depth)
    {
      // The same depth returns this path, sharing its parts collection. A smaller depth copies the
      // leading parts.
      if (Depth == depth)
        return this;

      if (Depth < depth)
        throw new ArgumentException(
          "The argument 'depth' is too larger: " + depth, "depth");

      var parts = new AccessPathPart[depth];
      for (int i = 0; i < depth; ++i)
        parts[i] = m_Parts[i];

      return new AccessPath { m_Parts = parts };
    }

    /// <summary>
    /// Returns a new access path with the inserted part at the index.
    /// </summary>
    public AccessPath Insert(int index, string name)
    {
      var parts = this.ToList();
      parts.Insert(index, new AccessPathPart(name));

      return new AccessPath { m_Parts = parts };
    }

    /// <summary>
    /// Indicates whether the specified access path is the same as this instance.
    /// </summary>
    public bool Equals(AccessPath other)
    {
      // Compares part by part, so a default path equals a path built from an empty list.
      return this.SequenceEqual(other);
    }

    /// <summary>
    /// Indicates whether the specified access paths are equal.
    /// </summary>
    public static bool operator ==(AccessPath x, AccessPath y)
    {
      return x.Equals(y);
    }

    /// <summary>
    /// Indicates whether the specified access paths are not equal.
    /// </summary>
    public static bool operator !=(AccessPath x, AccessPath y)
    {
      return !(x == y);
    }

    /// <summary>
    /// Indicates whether the specified access path is the same as this instance.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is AccessPath && Equals((AccessPath) obj);
    }

    /// <summary>
    /// Returns a hash value for this instance.
    /// </summary>
    public override int GetHashCode()
    {
      // Consistent with Equals: default and empty paths both hash to 0.
      var hash = 0;
      foreach (var part in this)
        hash = hash*397 ^ part.GetHashCode();
      return hash;
    }
  }
}
