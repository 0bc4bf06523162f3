namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Describes id of a memberId as a sequence of ids and indices.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <b>id:</b><br/>
    /// Every member is identifiable using a unsigend integer number.
    /// The Id is unique in the range of a compilation unit.
    /// Common values for the id:
    /// <list type="bullet">
    /// <item>min 2 (input section)</item>
    /// <item>max 8 (constant section)</item>
    /// <item>min 50 (non special block member e.g. for a FC it is the return value)</item>
    /// <item>max 0xFFFFFFFE</item>
    /// </list>
    /// An id must not be used twice in a specific compilation unit.
    /// </para>
    /// <para>
    /// <b>indexes:</b><br/>
    /// A member id is a more abstract way to make a reference to a member.
    /// In some cases like in a crossreference you need not only the path to a member you also have to specify the index.
    /// Indices only needed for cases where more than one block (path) ends in the same member. Like for StructRecord of UDT.
    /// If indices are needed is up to the needs and is specified by the caller.
    /// </para>
    /// </remarks>
    [PublicUse]
    [Serializable] // Allow serialization if used in Cast/Array
    public struct MemberID : IComparable<MemberID>, IEquatable<MemberID>, ICloneable
    {
        /// <summary>
        /// separates the depth of this memberID
        /// E.g. 510:51 - Two depth separated by PathSeparator. First depth is id '510' and second is '51'
        /// </summary>
        public const char PathSeparator = ':'; // Separator to split between components

        /// <summary>
        /// Represents the root memberID value.
        /// </summary>
        public static readonly MemberID Root = new MemberID(new uint[] { 0 });
        /// <summary>
        /// Single-level ids that Build hands out for roots, sections and members 49 to 69, so these
        /// common ids share one instance instead of allocating.
        /// </summary>
        public static readonly MemberID InputSection = new MemberID(new uint[] { 2 });
        public static readonly MemberID OuputSection = new MemberID(new uint[] { 3 });
        public static readonly MemberID InOutSection = new MemberID(new uint[] { 4 });
        public static readonly MemberID StaticSection = new MemberID(new uint[] { 5 });
        public static readonly MemberID TempSection = new MemberID(new uint[] { 6 });
        public static readonly MemberID ReturnSection = new MemberID(new uint[] { 7 });
        public static readonly MemberID ConstantSection = new MemberID(new uint[] { 8 });
        public static readonly MemberID BaseMember = new MemberID(new uint[] { 49 });
        public static readonly MemberID M50 = new MemberID(new uint[] { 50 });
        public static readonly MemberID M51 = new MemberID(new uint[] { 51 });
        public static readonly MemberID M52 = new MemberID(new uint[] { 52 });
        public static readonly MemberID M53 = new MemberID(new uint[] { 53 });
        public static readonly MemberID M54 = new MemberID(new uint[] { 54 });
        public static readonly MemberID M55 = new MemberID(new uint[] { 55 });
        public static readonly MemberID M56 = new MemberID(new uint[] { 56 });
        public static readonly MemberID M57 = new MemberID(new uint[] { 57 });
        public static readonly MemberID M58 = new MemberID(new uint[] { 58 });
        public static readonly MemberID M59 = new MemberID(new uint[] { 59 });
        public static readonly MemberID M60 = new MemberID(new uint[] { 60 });
        public static readonly MemberID M61 = new MemberID(new uint[] { 61 });
        public static readonly MemberID M62 = new MemberID(new uint[] { 62 });
        public static readonly MemberID M63 = new MemberID(new uint[] { 63 });
        public static readonly MemberID M64 = new MemberID(new uint[] { 64 });
        public static readonly MemberID M65 = new MemberID(new uint[] { 65 });
        public static readonly MemberID M66 = new MemberID(new uint[] { 66 });
        public static readonly MemberID M67 = new MemberID(new uint[] { 67 });
        public static readonly MemberID M68 = new MemberID(new uint[] { 68 });
        public static readonly MemberID M69 = new MemberID(new uint[] { 69 });

        /// <summary>
        /// Represents the undefined memberID value.
        /// </summary>
        public static readonly MemberID Empty = new MemberID();

        /// <summary>
        /// The internal id of a root's block-end line (only compared): the next free id after the sections
        /// (2 to 8), below the ids the counter hands to members (51 on).
        /// </summary>
        public const uint BlockEnd = 9;

        /// <summary>
        /// Holds the sequence of ids.
        /// </summary>
        private readonly uint[] m_IdPath;

        /// <summary>
        /// Holds the indexes for array blocks or arrays of structs or a string.
        /// The indices may be null to save memory if not set for any of the pathcomponents.
        /// </summary>
        private readonly int[][] m_Indices;

        /// <summary>
        /// Creates a new expandable memberID.
        /// The indices is not supported by this MemberID.
        /// </summary>
        /// <param name="idPath">A sequence of ids needed to identify the requested memberID.</param>
        public MemberID(uint[] idPath)
            : this(idPath, null)
        {
        }

        /// <summary>
        /// Creates a memberID of one path component.
        /// </summary>
        /// <param name="id">The id of the member.</param>
        public MemberID(uint id)
            : this(new uint[] { id })
        {
        }

        /// <summary>
        /// Creates a new expandable memberID.
        /// </summary>
        /// <param name="idPath">A sequence of ids needed to identify the requested memberID.</param>
        /// <param name="indices">A sequence of indices for each path component id.</param>
        public MemberID(uint[] idPath, int[][] indices)
        {
            // A null or empty path becomes the shared root path array. A non-empty path is stored
            // as given, not copied, so the caller must not change it afterwards.
            if (idPath == null || idPath.Length == 0)
            {
                idPath = Root.m_IdPath;
            }

            this.m_IdPath = idPath;
            // PrepareIndices may set empty inner arrays of the caller's indices array to null in
            // place.
            this.m_Indices = PrepareIndices(idPath, indices);
        }

        /// <summary>
        /// Used by the implicit conversion from uint[]. With stripSectionIDs, every id below 49 is
        /// dropped except a last one, and uint.MaxValue becomes 49. For example, {2, 50,
        /// uint.MaxValue} gives {50, 49} and {2, 50, 4} gives {50, 4}.
        /// </summary>
        public MemberID(uint[] idPath, int[][] indices, bool stripSectionIDs)
        {
            // Unlike the two-argument constructor, indices are ignored here without a length check
            // when the path is null or empty.
            if (idPath == null || idPath.Length == 0)
            {
                this.m_IdPath = Root.m_IdPath;
                this.m_Indices = null;
                return;
            }

            if (stripSectionIDs)
            {
                // FirstOrDefault yields 0 both when no id matches and when the first matching id
                // is 0. Stripping therefore only runs if the first id below 49 or equal to
                // uint.MaxValue is nonzero.
                if (idPath.FirstOrDefault(id => id < 49u || id == uint.MaxValue) != 0)
                {
                    var ids = new List<uint>(idPath.Length);
                    var newIndices = new List<int[]>(idPath.Length);
                    for (int i = 0; i < idPath.Length; i++)
                    {
                        var id = idPath[i];
                        if (49u <= id)
                        {
                            // uint.MaxValue is stored as 49, the id of BaseMember.
                            if (id == uint.MaxValue)
                            {
                                id = 49u;
                            }

                            ids.Add(id);
                            // Index entries are kept only for ids that survive, so both lists keep
                            // the same length.
                            if (indices != null)
                            {
                                newIndices.Add(indices[i]);
                            }
                        }
                    }

                    // A trailing id below 49 is kept even though the loop dropped it. A path made
                    // only of such ids shrinks to its last id, e.g. {2, 3} gives {3}.
                    var lastId = idPath[idPath.Length - 1];
                    if (lastId < 49u)
                    {
                        ids.Add(lastId);
                        // No index entry was collected, so the indices are dropped. Otherwise the
                        // re-added last id gets a null entry to match the path length.
                        if (newIndices.Count == 0)
                        {
                            indices = null;
                        }
                        else
                        {
                            newIndices.Add(null);
                        }
                    }

                    idPath = ids.ToArray();
                    if (indices != null)
                    {
                        indices = newIndices.ToArray();
                    }
                }
            }

            this.m_IdPath = idPath;
            this.m_Indices = PrepareIndices(idPath, indices);
        }

        /// <summary>
        /// Throws ArgumentException when the lengths differ. Returns null when every entry is null
        /// or empty, so an id with only empty indices compares and hashes like one without indices.
        /// </summary>
        private static int[][] PrepareIndices(uint[] idPath, int[][] indices)
        {
            if (indices != null)
            {
                var l = indices.Length;
                if (idPath.Length != l)
                {
                    throw new ArgumentException("The depth of the indices differ from depth of the idPath: idPath=" + idPath.Join(":") + "  indicies=" + indices.Join(":"), nameof(indices));
                }

                while (--l >= 0 && !HasIndex(ref indices[l]));

                // The scan from the end stops at the first level that has an index. Trailing empty
                // arrays it passed are now null in the caller's array; earlier ones stay as they
                // are.
                if (l >= 0)
                {
                    return indices;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a new expandable memberID.
        /// </summary>
        /// <param name="idPath">A sequence of ids needed to identify the requested memberID.</param>
        /// <param name="indices">A sequence of indices for each path component id.</param>
        public MemberID(IList<uint> idPath, IList<IList<int>> indices)
        {
            // Unlike the array constructor, the path and the index lists are copied. A non-null
            // index list always yields an indices array, even when every entry is null.
            if (idPath == null || idPath.Count == 0)
            {
                idPath = Root.m_IdPath;
            }

            this.m_IdPath = new uint[idPath.Count];
            idPath.CopyTo(this.m_IdPath, 0);

            this.m_Indices = null;
            if (indices != null)
            {
                var l = indices.Count;
                if (idPath.Count != l)
                {
                    throw new ArgumentException("The depth of the indices differ from depth of the idPath: idPath=" + idPath.Join(":") + "  indicies=" + indices.Join(":"), nameof(indices));
                }
                
                // The caller's list is written here: its empty entries become null.
                while (--l >= 0)
                {
                    var i = indices[l];
                    if (!HasIndex(ref i)) // Just for equals comparabilaty transform the empty array to null
                    {
                        indices[l] = i;
                    }
                }

                this.m_Indices = new int[indices.Count][];

                for (var i = 0; i < indices.Count; i++)
                {
                    if (indices[i] != null)
                    {
                        this.m_Indices[i] = new int[indices[i].Count];
                        indices[i].CopyTo(this.m_Indices[i], 0);
                    }
                }
            }
        }

        /// <summary>
        /// Turns an empty array into null through the ref, so equality and hashing see one form for
        /// "no index". Returns true only for a non-empty array.
        /// </summary>
        private static bool HasIndex(ref int[] indices)
        {
            if (indices == null)
            {
                return false;
            }

            if (indices.Length == 0)
            {
                indices = null;
                return false;
            }
            else
            {
                return true;
            }
        }

        private static bool HasIndex(ref IList<int> indices)
        {
            if (indices == null)
            {
                return false;
            }

            if (indices.Count == 0)
            {
                indices = null;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Appends id to parent, returning a cached instance where one exists. An Empty parent
        /// gives Empty. Below a single id under 49 (root or a section), the new id replaces it, so
        /// Build(InputSection, 50) and Build(Root, 50) both give M50.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "id-49", Justification = "Issue:1308214, Compiler optimized code")]
        public static MemberID Build(MemberID parent, uint id)
        {
            if (parent.IsEmpty())
            {
                return default(MemberID);
            }

            // The cached values only match the constructor result because the constructor replaces
            // a last id below 49 instead of appending.
            if ((parent.Depth == 1) && parent.LastId < 49u)
            {
                // optimized section for getting known member ids
                switch (id)
                {
                    // 1 has no cached instance and is built below like any uncached id.
                    case 1:
                        break;
                    case 0:
                        return MemberID.Root;
                    case 2:
                        return MemberID.InputSection;
                    case 3:
                        return MemberID.OuputSection;
                    case 4:
                        return MemberID.InOutSection;
                    case 5:
                        return MemberID.StaticSection;
                    case 6:
                        return MemberID.TempSection;
                    case 7:
                        return MemberID.ReturnSection;
                    case 8:
                        return MemberID.ConstantSection;
                    case 49:
                        return MemberID.BaseMember;
                    case 50:
                        return MemberID.M50;
                    case 51:
                        return MemberID.M51;
                    case 52:
                        return MemberID.M52;
                    case 53:
                        return MemberID.M53;
                    case 54:
                        return MemberID.M54;
                    case 55:
                        return MemberID.M55;
                    case 56:
                        return MemberID.M56;
                    case 57:
                        return MemberID.M57;
                    case 58:
                        return MemberID.M58;
                    case 59:
                        return MemberID.M59;
                    case 60:
                        return MemberID.M60;
                    case 61:
                        return MemberID.M61;
                    case 62:
                        return MemberID.M62;
                    case 63:
                        return MemberID.M63;
                    case 64:
                        return MemberID.M64;
                    case 65:
                        return MemberID.M65;
                    case 66:
                        return MemberID.M66;
                    case 67:
                        return MemberID.M67;
                    case 68:
                        return MemberID.M68;
                    case 69:
                        return MemberID.M69;
                }
            }

            return new MemberID(parent, id, Array.Empty<int>());
        }

        /// <summary>
        /// Creates a new expandable memberID based on the idPath and byteAddress of the parent memberID.
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="id">The next path level to expand with an id and the indices.</param>
        /// <param name="indices"></param>
        public MemberID(MemberID parentID, uint id, params int[] indices)
        {
            // An Empty parent yields Empty, whatever id is given.
            if (parentID.IsEmpty())
            {
                this.m_IdPath = null;
                this.m_Indices = null;
                return;
            }

            var srcPath = parentID.m_IdPath;
            var srcIndices = parentID.m_Indices;

            // An empty index array counts as no index, matching PrepareIndices.
            if (indices != null && indices.Length == 0)
            {
                indices = null;
            }

            var hasIndices = srcIndices != null || indices != null;
            this.m_Indices = null;
            var lastIndex = srcPath.Length - 1;
            // A last id below 49 (root or section) is replaced rather than extended. {2} plus 50
            // gives {50} and {50, 3} plus 60 gives {50, 60}, while {50} plus 51 gives {50, 51}.
            // The replaced level's index is overwritten as well.
            if (parentID.LastId < 49u)
            {
                // Cloned because the parent's arrays may be shared with other ids.
                this.m_IdPath = (uint[])srcPath.Clone();
                if (hasIndices)
                {
                    // Index arrays are only allocated when the parent or the new level has an
                    // index, so ids without indices keep m_Indices null.
                    this.m_Indices = srcIndices == null ? new int[lastIndex + 1][] : (int[][])srcIndices.Clone();
                }
            }
            else
            {
                lastIndex++;
                this.m_IdPath = new uint[lastIndex + 1];
                srcPath.CopyTo(this.m_IdPath, 0);
                if (hasIndices)
                {
                    this.m_Indices = new int[lastIndex + 1][];
                    srcIndices?.CopyTo(this.m_Indices, 0);
                }
            }

            this.m_IdPath[lastIndex] = id;
            if (hasIndices)
            {
                this.m_Indices[lastIndex] = indices;
            }
        }

        /// <summary>
        /// Shares the path array and drops all indices; an Empty id stays Empty.
        /// </summary>
        private MemberID(MemberID id)
        {
            this.m_IdPath = id.m_IdPath;
            this.m_Indices = null;
        }

        /// <summary>
        /// Initializes a new instance of the memberID struck by converting the specified string topresent the memberID.
        /// </summary>
        /// <param name="memberID">The string represents the memberID.</param>
        /// <exception cref="System.ArgumentNullException">
        /// if <paramref name="memberID"/> is null or empty.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// if <paramref name="memberID"/> has a wrong format.
        /// </exception>
        public MemberID(string memberID)
        {
            if (string.IsNullOrEmpty(memberID))
            {
                throw new ArgumentNullException(nameof(memberID));
            }

            const char SeparatorIdPath = PathSeparator;
            const char BracketLeft = '[';
            const char BracketRight = ']';
            const char Separator = ',';

            // Text has the form ToString writes, e.g. "50[1,2]:51": levels are separated by ':'
            // and indices sit in brackets separated by ','.
            var pathID = memberID.Split(SeparatorIdPath);
            this.m_IdPath = new uint[pathID.Length];
            this.m_Indices = null;
            for (var d = 0; d < pathID.Length; ++d)
            {
                // "51[1,2]" splits into "51", "1", "2" and "". The last part must therefore be
                // empty, i.e. a bracketed level must end with ']'.
                var idPath = pathID[d].Split(BracketLeft, Separator, BracketRight);
                // A non-numeric or out-of-range id throws FormatException or OverflowException
                // from Convert.
                var id = Convert.ToUInt32(idPath[0]);
                this.m_IdPath[d] = id;

                if (idPath.Length <= 1)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(idPath[idPath.Length - 1]))
                {
                    throw new ArgumentException("Wrong format at level " + d + " of " + memberID, nameof(memberID));
                }

                // Allocated on the first indexed level; levels without brackets keep a null entry.
                // Parsed paths are not stripped of section ids.
                if (this.m_Indices == null)
                {
                    this.m_Indices = new int[pathID.Length][];
                }

                var intIndices = new int[idPath.Length - 2];
                for (var i = 1; i < idPath.Length - 1; i++)
                {
                    intIndices[i - 1] = Convert.ToInt32(idPath[i]);
                }

                this.m_Indices[d] = intIndices;
            }
        }

        /// <summary>
        /// Casts the idPath to an uint-array.
        /// </summary>
        public static implicit operator uint[](MemberID id)
        {
            // Returns a copy; an Empty id gives {0}.
            return id.IdPathArray;
        }

        /// <summary>
        /// Casts the idPath to an memberId.
        /// </summary>
        public static implicit operator MemberID(uint[] idpath)
        {
            // Converting a raw array strips section ids, so a uint[] round trip through MemberID
            // can change the path: {2, 50} becomes {50}.
            return new MemberID(idpath, null, true);
        }

        /// <summary>
        /// Empty is read as the root path, so Depth, IdPath, ToString, Equals and GetHashCode treat
        /// Empty like Root. Only IsEmpty tells them apart.
        /// </summary>
        private uint[] GetIdPath()
        {
            return this.m_IdPath ?? Root.m_IdPath;
        }

        /// <summary>
        /// Determine if this member ID is not assigned.
        /// </summary>
        /// <returns>If true the used MemberID is empty else false.</returns>
        public bool IsEmpty()
        {
            return this.m_IdPath == null;
        }

        /// <summary>
        /// Whether this member ID is assigned and has at least one level.
        /// </summary>
        public bool IsValid => !IsEmpty() && m_IdPath.Length > 0;

        /// <summary>
        /// Gets the number of depth.
        /// </summary>
        public int Depth
        {
            get
            {
                return this.GetIdPath().Length;
            }
        }

        /// <summary>
        /// Gets the enumeration id path.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerable<uint> IdPath
        {
            get
            {
                return this.GetIdPath();
            }
        }

        /// <summary>
        /// Gets the array id path.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser7 Source:MemberID.cs Reason:returning copied array")]
        public uint[] IdPathArray
        {
            get { return (uint[])this.GetIdPath().Clone(); }
        }

        /// <summary>
        /// Gets the id at the given multilevel.
        /// </summary>
        /// <param name="level">Specifies the index.</param>
        /// <returns>If successful the requested Id, otherwise zero.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint this[int level]
        {
            get
            {
                // An out-of-range level throws IndexOutOfRangeException from the array access.
                return this.GetIdPath()[level];
            }
        }

        /// <summary>
        /// Gets the enumeration indices.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerable<int[]> Indices
        {
            get
            {
                // Returns the internal array, not a copy. It is null when no level has an index.
                return this.m_Indices;
            }
        }

        /// <summary>
        /// Gets the array indices.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser7 Source:MemberID.cs Reason:returning copied array")]
        public int[][] IndicesArray
        {
            // Only the outer array is copied; the per-level index arrays are shared with this id.
            get { return (int[][])this.m_Indices?.Clone(); }
        }

        /// <summary>
        /// Gets the last part of the full member id.
        /// </summary>
        public uint LastId
        {
            get
            {
                return this.m_IdPath == null ? 0 : this.m_IdPath[this.m_IdPath.Length - 1];
            }
        }

        /// <summary>
        /// Gets the last part of the index extension of a full member id. The array has the same length as idPath. If a specific part is not set the value is null.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser7 Source:MemberID.cs Reason:returning copied array")]
        public int[] LastIndex
        {
            get
            {
                var lastIndexNoClone = this.LastIndexNoClone;
                return (int[])lastIndexNoClone?.Clone();
            }
        }

        /// <summary>
        /// Determine if the Indices is filled.
        /// </summary>
        public bool HasIndices
        {
            get
            {
                // An id built by the list constructor can be true here while every entry is null.
                return this.m_Indices != null;
            }
        }

        /// <summary>
        /// Gets a value that is true if the last path component has a non empty index.
        /// </summary>
        public bool IsArrayElement
        {
            get
            {
                var lastIndexNoClone = this.LastIndexNoClone;
                return lastIndexNoClone != null && lastIndexNoClone.Length != 0;
            }
        }

        /// <summary>
        /// Gets the enumeration id path.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal uint[] IdPathNoClone
        {
            get
            {
                return this.GetIdPath();
            }
        }

        /// <summary>
        /// Gets the enumeration indices.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int[][] IndicesNoClone
        {
            get
            {
                return this.m_Indices;
            }
        }

        internal int[] GetIndicesAt(int level)
        {
            return this.m_Indices?[level];
        }

        /// <summary>
        /// Gets the last part of the index extension of a full member id. The array has the same length as idPath. If a specific part is not set the value is null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int[] LastIndexNoClone
        {
            get
            {
                // Null when the id has no indices or the last level has none.
                return this.m_Indices?[this.m_Indices.Length - 1];
            }
        }

        public MemberID GetParent()
        {
            var srcPath = this.GetIdPath();
            var len = srcPath.Length;
            // Any single-level id, including Empty and the sections, has Root as parent.
            if (len <= 1)
            {
                return MemberID.Root;
            }

            --len;

            var parent = new uint[len];
            Array.Copy(srcPath, parent, len);
            int[][] parentIndices = null;
            // Indices are carried over only if a remaining level has one. For example, 50:51[2]
            // gives 50 and 50[1]:51[2] gives 50[1].
            if (this.m_Indices != null)
            {
                for (var inx = len; --inx >= 0; )
                {
                    if (this.m_Indices[inx] != null)
                    {
                        parentIndices = new int[len][];
                        break;
                    }
                }

                if (parentIndices != null)
                {
                    Array.Copy(this.m_Indices, parentIndices, len);
                }
            }

            return new MemberID(parent, parentIndices);
        }

        public MemberID ReplaceLastID(uint newID)
        {
            // The index arrays are shared with the result, not copied. For Empty the result is
            // {newID}.
            var srcPath = this.GetIdPath();
            var len = srcPath.Length;
            var parent = new uint[len];
            Array.Copy(srcPath, parent, len - 1);
            parent[len - 1] = newID;
            return new MemberID(parent, this.m_Indices);
        }

        public MemberID ReplaceID(int index, uint newID)
        {
            var srcPath = this.GetIdPath();
            var len = srcPath.Length;
            // Only the upper bound is checked; a negative index fails on the array write with
            // IndexOutOfRangeException.
            if (index >= len)
            {
                throw new ArgumentOutOfRangeException("Index " + index + " is too large");
            }

            var parent = new uint[len];
            Array.Copy(srcPath, parent, len);
            parent[index] = newID;
            return new MemberID(parent, this.m_Indices);
        }

        public MemberID ReplaceLastArrayIndex(params int[] newIndices)
        {
            // A null or empty argument clears the last level's index. With no indices at all, the
            // id is returned as is.
            if (newIndices == null || newIndices.Length == 0)
            {
                if (this.m_Indices == null)
                {
                    return this;
                }

                newIndices = null;
            }

            // Cloned so this id's index array stays unchanged. PrepareIndices drops the whole
            // array if no level keeps an index.
            var indices = this.m_Indices == null ? new int[this.Depth][] : (int[][])this.m_Indices.Clone();
            indices[indices.Length - 1] = newIndices;
            return new MemberID(this.m_IdPath, indices);
        }

        public MemberID ReplaceIDs(uint fromID, uint toID)
        {
            // Copy-on-write: the path is cloned on the first match only, and this id is returned
            // unchanged when fromID does not occur. Every occurrence is replaced, e.g. {50, 51,
            // 50} with 50 to 60 gives {60, 51, 60}.
            var isSame = true;
            var newPath = this.GetIdPath();
            for (var pi = 0; pi < newPath.Length; pi++)
            {
                if (newPath[pi] == fromID)
                {
                    if (isSame)
                    {
                        isSame = false;
                        newPath = (uint[])newPath.Clone();
                    }

                    newPath[pi] = toID;
                }
            }

            return isSame ? this : new MemberID(newPath, this.m_Indices);
        }

        public MemberID OnlyIdPath()
        {
            if (this.m_Indices == null)
            {
                return this;
            }
            else
            {
                return new MemberID(this);
            }
        }

        public override string ToString()
        {
            var srcPath = this.GetIdPath();

            // Single ids without indices return literal strings and need no StringBuilder.
            // Unlisted ids such as 1, 8, 49 and 50 fall through and give the same text below.
            if (srcPath.Length == 1 && this.m_Indices == null)
            {
                switch (srcPath[0])
                {
                    case 1:
                        break;
                    case 0:
                        return "0";
                    case 2:
                        return "2";
                    case 3:
                        return "3";
                    case 4:
                        return "4";
                    case 5:
                        return "5";
                    case 6:
                        return "6";
                    case 7:
                        return "7";
                    case 51:
                        return "51";
                    case 52:
                        return "52";
                    case 53:
                        return "53";
                    case 54:
                        return "54";
                    case 55:
                        return "55";
                    case 56:
                        return "56";
                    case 57:
                        return "57";
                    case 58:
                        return "58";
                    case 59:
                        return "59";
                    case 60:
                        return "60";
                    case 61:
                        return "61";
                    case 62:
                        return "62";
                    case 63:
                        return "63";
                    case 64:
                        return "64";
                    case 65:
                        return "65";
                    case 66:
                        return "66";
                    case 67:
                        return "67";
                    case 68:
                        return "68";
                    case 69:
                        return "69";
                }
            }

            // Builds e.g. "50[1,2]:51". AppendArray writes nothing for null or empty levels, so
            // the text parses back with the string constructor.
            var sb = new StringBuilder();
            for (var index = 0; index < srcPath.Length; ++index)
            {
                if (index != 0)
                {
                    sb.Append(PathSeparator);
                }

                sb.Append(srcPath[index]);

                if (this.m_Indices != null)
                {
                    sb.AppendArray(this.m_Indices[index]);
                }
            }

            return sb.ToString();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// The path and index arrays are shared, not copied. Cloning Empty gives an id with the
        /// root path whose IsEmpty is false.
        /// </summary>
        private MemberID Clone()
        {
            return new MemberID(this.GetIdPath(), this.m_Indices);
        }

        public int CompareTo(MemberID other)
        {
            // Orders level by level: first the id, then that level's indices, with a missing index
            // before any index, and a shorter path before its extensions. For example, 50 < 50:51
            // < 50[1] < 50[2].
            if (this.m_Indices == null && other.m_Indices == null)
            {
                return MemberIdUtilities.CompareTo(this.GetIdPath(), other.GetIdPath());
            }

            var pathX = this.GetIdPath();
            var pathY = other.GetIdPath();
            // Missing indices become arrays of null entries, so both sides can be read per level.
            var indicesX = this.m_Indices ?? new int[pathX.Length][];
            var indicesY = other.m_Indices ?? new int[pathY.Length][];
            for (var i = 0; i < Math.Min(pathX.Length, pathY.Length); ++i)
            {
                if (pathX[i] != pathY[i])
                {
                    return pathX[i] >= pathY[i] ? 1 : -1;
                }

                var diff = MemberIdUtilities.CompareTo(indicesX[i], indicesY[i]);
                if (diff != 0)
                {
                    return diff;
                }
            }

            if (pathX.Length != pathY.Length)
            {
                return pathX.Length >= pathY.Length ? 1 : -1;
            }

            return 0;
        }

        public bool Equals(MemberID other)
        {
            if (!this.EqualsIdPath(other))
            {
                return false;
            }

            return this.CheckEqualIndices(other);
        }

        private bool CheckEqualIndices(MemberID other)
        {
            // The same reference covers both null. One side null and the other not counts as
            // unequal, even if every entry of the other is null.
            if (this.m_Indices == other.m_Indices)
            {
                return true;
            }

            if (this.m_Indices == null || other.m_Indices == null || this.m_Indices.Length != other.m_Indices.Length)
            {
                return false;
            }

            // Both index arrays have the path length here, since the paths already matched.
            for (var i = this.m_IdPath.Length; --i >= 0;)
            {
                if (!MemberIdUtilities.ArrayEquals(this.m_Indices[i], other.m_Indices[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is MemberID && this.Equals((MemberID)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the ids, then all indices, with factor 397; {50, 51} gives 50 * 397 ^ 51 =
                // 19897. Index values are mixed without their level, so 50[1]:51 and 50:51[1] hash
                // alike but are not equal.
                var hashCode = 0;

                var srcPath = this.GetIdPath();
                for (var i = 0; i < srcPath.Length; i++)
                {
                    hashCode = (hashCode * 397) ^ (int)srcPath[i];
                }

                if (this.m_Indices != null)
                {
                    for (var i = 0; i < this.m_Indices.Length; i++)
                    {
                        var indices = this.m_Indices[i];
                        if (indices != null)
                        {
                            for (var j = 0; j < indices.Length; j++)
                            {
                                hashCode = (hashCode * 397) ^ (int)indices[j];
                            }
                        }
                    }
                }

                return hashCode;
            }
        }

        public bool EqualsIdPath(MemberID other)
        {
            // Indices are ignored.
            return MemberIdUtilities.ArrayEquals(this.GetIdPath(), other.GetIdPath());
        }

        public bool StartsWithIdPath(MemberID other)
        {
            // Only ids are compared; indices are ignored. The same array reference also covers two
            // Empty ids and ids sharing the root path. A root prefix matches any path, including
            // Empty.
            if (this.m_IdPath == other.m_IdPath)
            {
                return true;
            }

            var idPath = this.GetIdPath();
            var otherIdPath = other.GetIdPath();

            // Quick-exit if myID has shorter path
            if (idPath.Length < otherIdPath.Length)
            {
                return false;
            }

            // Quick-exit if other member id is the root id
            if (otherIdPath.Length == 1 && otherIdPath[0] == 0)
            {
                return true;
            }

            for (var i = 0; i < otherIdPath.Length; i++)
            {
                if (!idPath[i].Equals(otherIdPath[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool operator ==(MemberID x, MemberID y)
        {
            // Indices count, so 50[1] != 50.
            return x.Equals(y);
        }

        public static bool operator !=(MemberID x, MemberID y)
        {
            return !(x == y);
        }
    }
}
