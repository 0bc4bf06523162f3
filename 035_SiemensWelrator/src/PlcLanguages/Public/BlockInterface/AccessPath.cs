namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    using Siemens.Welrator.Lang.Common.BlockInterface;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Path structure to find a block interface member
    /// </summary>
    [PublicUse]
    public struct AccessPath : IEnumerable<AccessPathPart>, IEquatable<AccessPath>
    {
        #region Fields

        /// <summary>
        /// Group name shared by the static pattern and the per-call pattern in FromString(string,
        /// string). FromMatch reads the captures by this name.
        /// </summary>
        private const string s_PathPart = "PathPart";

        // Regex for splitting access paths. A split is allowed after a dot (.). 
        // With the Regex in this version partially quoted strings are possbile ("name1".name2.name3)
        static readonly Regex s_PathRegex = new Regex(@"^((?<" + s_PathPart + @"> (""[^""]+"")?[^\.]*)\.? )+$", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Null only for default(AccessPath). Every member treats null as an empty path, so a
        /// default path and an empty path enumerate, print and compare the same.
        /// </summary>
        IList<AccessPathPart> m_Parts;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessPath"/> struct.
        /// </summary>
        /// <param name="parts">Path parts</param>
        public AccessPath(IEnumerable<AccessPathPart> parts)
        {
            if (parts != null)
            {
                // Copied into a new list, so this path is detached from the source sequence and
                // accepts Add.
                m_Parts = parts.ToList();
            }
            else
            {
                throw new ArgumentNullException("parts");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessPath"/> struct.
        /// </summary>
        /// <param name="parts">Path parts</param>
        public AccessPath(IList<AccessPathPart> parts)
        {
            if (parts != null)
            {
                // The caller's list is kept, not copied. Later changes to it show in this path,
                // and a read-only list makes Add fail.
                m_Parts = parts;
            }
            else
            {
                throw new ArgumentNullException("parts");
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AccessPath"/> struct.
        /// </summary>
        /// <param name="parts">Path parts</param>
        public AccessPath(AccessPathPart[] parts)
        {
            if (parts != null)
            {
                // Arrays are fixed size, so IsReadonly reports true and Add throws
                // NotSupportedException on paths built this way.
                m_Parts = parts;
            }
            else
            {
                throw new ArgumentNullException("parts");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessPath"/> struct.
        /// </summary>
        /// <param name="parts">Path parts</param>
        public AccessPath(IList<string> parts)
        {
            if (parts == null)
            {
                throw new ArgumentNullException("parts");
            }

            // Array-backed like the array constructor. Each string becomes a part with no indices.
            m_Parts = new AccessPathPart[parts.Count];
            for (int i = 0; i < parts.Count; i++)
            {
                m_Parts[i] = new AccessPathPart(parts[i]);
            }
        }
        #endregion

        /// <summary>
        /// Appends in place. A default path gets a new list first. A list already shared with a
        /// copy of this struct is changed for both copies.
        /// </summary>
        public void Add(string name, params int[] indices)
        {
            if (m_Parts == null)
            {
                m_Parts = new List<AccessPathPart>(4);
            }

            m_Parts.Add(new AccessPathPart(name, indices));
        }

        #region Implicit Conversion Operators

        /// <summary>
        /// Defines an implicit conversion from an array of <see cref="AccessPathPart"/>
        /// to an <see cref="AccessPath"/>
        /// </summary>
        /// <param name="parts">The <see cref="AccessPathPart"/> array to cast</param>
        /// <returns>an <see cref="AccessPath"/> created from <paramref name="parts"/></returns>
        public static implicit operator AccessPath(AccessPathPart[] parts)
        {
            return new AccessPath(parts);
        }


        /// <summary>
        /// Defines an implicit conversion from an array of path elements
        /// to an <see cref="AccessPath"/>
        /// </summary>
        /// <param name="parts">The <see cref="Siemens.Simatic.Lang.IdentManager.DOLExternal.Factory.PathElement"/> array to cast</param>
        /// <returns>an <see cref="AccessPath"/> created from <paramref name="parts"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065: Do not raise exceptions in unexpected locations", Justification = "We want to know these cases.")]
        public static implicit operator AccessPath(Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] parts)
        {
            // Throws rather than returning an empty path, even though this is an implicit
            // conversion.
            if (parts == null)
            {
                throw new ArgumentNullException("parts");
            }

            AccessPathPart[] appparts = new AccessPathPart[parts.Length];
            for (int i = 0; i < parts.Length; ++i)
            {
                appparts[i] = new AccessPathPart(parts[i].Element, parts[i].Indices);
            }

            return new AccessPath(appparts);
        }

        #endregion Implicit Conversion Operators

        #region From AccessPath Method

        /// <summary>
        /// Creates an path form the member container depths.
        /// </summary>
        /// <param name="container">container to get the path for</param>
        /// <returns>Path to member container</returns>
        public static AccessPath FromMember(IMemberContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            // Only an IMember can be walked up to the root.
            if (!(container is IMember))
            {
                throw new ArgumentException("container must be an IMember!");
            }

            return FromMember((IMember)container);
        }

        public static AccessPath FromMember(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }


            // Capacity only. Parts are collected leaf-first and reversed at the end.
            var parts = new List<AccessPathPart>(member.MemberID.Depth);

            do
            {
                // Sections and base members add no part, but the walk still passes through them to
                // their parents.
                if (!member.IsSection && !member.IsBase)
                {
                    // A non-null last index marks an array element. The part takes the array
                    // member's name with this index, e.g. element 3 of array a gives one part:
                    // name a, index 3.
                    var index = member.MemberID.LastIndex;
                    if (index != null)
                    {
                        member = member.Parent as IMember;
                        // With more than one index and a non-array string-typed parent, the name
                        // is taken one level further up.
                        if (member != null && index.Length > 1 && member.TypeData.IsAnyString && !member.TypeData.IsArray)
                            member = member.Parent as IMember;

                        if (member == null)
                        {
                            throw new InvalidOperationException("Array member is expected!");
                        }
                    }

                    parts.Add(new AccessPathPart(member.Name, index));
                }

                // For an array element this also steps past the member whose name was just used,
                // so the array is not added a second time.
                member = member.Parent as IMember;
            } while (member != null);

            // Collected from leaf to root. Reversed so the first part is the outermost member.
            parts.Reverse();

            var apath = new AccessPath
            {
                m_Parts = parts
            };

            return apath;
        }
        #endregion From AccessPath Method

        #region FromString static Method

        /// <summary>
        /// Creates an instance from string
        /// </summary>
        /// <param name="accessPath">String containing the member's access path with 
        /// <paramref name="separators"/> separator</param>
        /// <param name="separators">A list of characters to split the path</param>
        /// <returns>AccessPath - access path</returns>
        public static AccessPath FromString(string accessPath, string separators)
        {
            if (accessPath == null)
            {
                throw new ArgumentNullException("accessPath");
            }

            // regex for splitting access paths. A split is allowed after a dot (.). 
            // With the Regex in this version partially quoted strings are possbile ("name1".name2.name3)
            Regex pathRegex = new Regex(@"^((?<" + s_PathPart + @"> (""[^""]+"")?[^" + separators + @"]*)[" + separators + @"]? )+$", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
            // The pattern above puts separators into character classes as they are, so each must
            // be valid inside [...].
            var match = pathRegex.Match(accessPath);

            return FromMatch(match);
        }

        /// <summary>
        /// Creates an instance from string
        /// </summary>
        /// <param name="accessPath">String containing the member's access path</param>
        /// <returns>AccessPath - access path</returns>
        public static AccessPath FromString(string accessPath)
        {
            if (accessPath == null)
            {
                throw new ArgumentNullException("accessPath");
            }

            // Example: "\"a.b\".c" yields the captures "\"a.b\"" and "c". The dot inside the
            // quotes does not split.
            var match = s_PathRegex.Match(accessPath);

            return FromMatch(match);
        }

        #endregion Method

        #region Private and Internal Methods
        private static AccessPath FromMatch(Match match)
        {
            var group = match.Groups[s_PathPart];
            // A string the pattern rejects leaves the group unsuccessful and ends here as
            // ArgumentException.
            if (!group.Success)
            {
                throw new ArgumentException("Invalid name path: " + match);
            }

            var parts = new List<AccessPathPart>(group.Captures.Count);
            foreach (Capture capture in group.Captures)
            {
                // The pattern can capture empty runs; they are dropped rather than parsed as
                // parts.
                if (!string.IsNullOrEmpty(capture.Value))
                {
                    parts.Add(AccessPathPart.Parse(capture.Value));
                }
            }

            return new AccessPath(parts);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is readonly.
        /// </summary>
        /// <value><c>true</c> if this instance is readonly; otherwise, <c>false</c>.</value>
        public bool IsReadonly
        {
            get
            {
                // True for array-backed paths, since arrays report read-only through
                // ICollection<T>. False for a default path.
                return m_Parts != null && m_Parts.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets the Depth of Path
        /// </summary>
        /// <value>The depth of the access path</value>
        public int Depth
        {
            get
            {
                // default(AccessPath) has depth 0.
                return (m_Parts != null) ? m_Parts.Count : 0;
            }
        }

        /// <summary>
        /// Gets the path element's at once
        /// </summary>
        /// <value>The access parts.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:user01 Source:AccessPath.cs Reason:returning copied array")]
        public AccessPathPart[] AccessParts
        {
            get
            {
                // Returns a copy, so changing the array leaves this path unchanged. A default path
                // gives null, not an empty array.
                return m_Parts != null ? m_Parts.ToArray() : null;
            }
        }

        /// <summary>
        /// Gets the <see cref="AccessPathPart"/> at the specified index.
        /// </summary>
        public AccessPathPart this[int index]
        {
            get
            {
                // Gives a clear error for default(AccessPath). Range checks on index are left to
                // the list.
                if (m_Parts == null)
                    throw new InvalidOperationException("No path elements available. The access path is empty.");

                return m_Parts[index];
            }
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/> the path parts.</returns>
        public IEnumerator<AccessPathPart> GetEnumerator()
        {
            // A default path enumerates as empty; Equals relies on this.
            if (m_Parts == null)
                return Enumerable.Empty<AccessPathPart>().GetEnumerator();
            return m_Parts.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/> the path parts.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Replaces the index element.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="app">The app.</param>
        public AccessPath ReplaceElement(int index, AccessPathPart app)
        {
            // This path stays unchanged. The result is array-backed, so Add on it throws.
            var api = m_Parts.ToArray();
            api[index] = app;
            return new AccessPath
            {
                m_Parts = api
            };
        }

        /// <summary>
        /// Canputs a sub Access path 
        /// excluding excess depth items
        /// </summary>
        /// <param name="depth">Depth to preserve</param>
        public AccessPath SubPath(int depth)
        {
            // Returns this path unchanged, so the result shares its list.
            if (Depth == depth)
            {
                return this;
            }

            if (Depth < depth)
            {
                throw new ArgumentException("The argument 'depth' is too larger: " + depth, "depth");
            }

            // Keeps the first depth parts, e.g. a.b.c with depth 2 gives a.b.
            AccessPathPart[] newParts = new AccessPathPart[depth];
            for (int i = 0; i < depth; i++)
            {
                newParts[i] = m_Parts[i];
            }

            return new AccessPath
            {
                m_Parts = newParts
            };
        }


        /// <summary>
        /// Insert a new access path element
        /// </summary>
        /// <param name="index">The index where to insert the new element</param>
        /// <param name="name">The name of the element to insert</param>
        public AccessPath Insert(int index, string name)
        {
            // ToList copies, so this path is unchanged. The result is list-backed and accepts Add.
            // index may equal Depth to append.
            var pars = m_Parts != null ? m_Parts.ToList() : new List<AccessPathPart>();
            pars.Insert(index, new AccessPathPart(name));
            return new AccessPath()
            {
                m_Parts = pars
            };
        }

        /// <summary>
        /// Create a string representation of object
        /// </summary>
        /// <returns>The access path as a string</returns>
        public override string ToString()
        {
            return ToString(".");
        }

        public string ToString(string separator)
        {
            // A default path prints as an empty string.
            if (m_Parts == null)
                return string.Empty;

            var sb = new StringBuilder();
            // Null on the first pass, so the separator goes only between parts: a, b, c with "/"
            // give "a/b/c".
            string separ = null;
            foreach (var p in m_Parts)
            {
                sb.Append(separ);
                p.AppendTo(sb);
                separ = separator;
            }

            return sb.ToString();
        }

        #endregion Public Methods

        #region IEquatable<AccessPath>

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.</returns>
        public bool Equals(AccessPath other)
        {
            // Compares parts in order using AccessPathPart equality. A default path equals any
            // path with no parts.
            return this.SequenceEqual(other);
        }

        /// <summary>
        /// The equal operator
        /// </summary>
        /// <param name="x">left hand side</param>
        /// <param name="y">right hand side</param>
        /// <returns>True if both objects are equal</returns>
        public static bool operator ==(AccessPath x, AccessPath y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// The unequal operator
        /// </summary>
        /// <param name="x">left hand side</param>
        /// <param name="y">right hand side</param>
        /// <returns>True is when objects are not equal</returns>
        public static bool operator !=(AccessPath x, AccessPath y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return obj is AccessPath && Equals((AccessPath)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // Order-sensitive. For part hashes h1 and h2 the result is (h1 * 397) ^ h2, so a.b and
            // b.a usually differ. Overflow wraps in the default unchecked context. Default and
            // empty paths both hash to 0, matching Equals.
            var hash = 0;
            if (m_Parts == null)
                return hash;

            foreach (var p in m_Parts)
            {
                hash = (hash * 397) ^ p.GetHashCode();
            }

            return hash;
        }

        #endregion IEquatable<AccessPath>
    }
}
