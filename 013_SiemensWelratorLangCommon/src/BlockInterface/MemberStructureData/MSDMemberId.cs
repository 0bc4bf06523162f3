/*
 * Identifies a member in a nested structure by a path of numeric ids, one per level, where any
 * level may also carry array indices, and converts it to and from text such as "3:7[2,4]". No
 * method changes an existing value: AppendId, Combine and CombineFuse build longer paths, while
 * IsDirectChild, TryCutBasePath and GetRelativeMemberIDTo derive or test parent and relative
 * paths. The state is two parallel arrays, the id path and an optional jagged index table of the
 * same length, and both are exposed and sometimes handed to new instances without copying.
 * Equality and hashing walk the same ids and indices level by level.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using SD = System.Diagnostics;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData
{
    [PublicUse]
    public struct MSDMemberId : IEquatable<MSDMemberId>
    {
        /// <summary>
        /// A one-level path holding id 0; TryCutBasePath and GetRelativeMemberIDTo return it as the
        /// out value when they produce no relative id.
        /// </summary>
        public static readonly MSDMemberId Invalid = new MSDMemberId(0);

        /// <summary>
        /// The string constructor and TryCutBasePath use the literal ':' rather than this constant,
        /// so the text format is fixed in several places.
        /// </summary>
        public const char PathSeparator = ':';

        /// <summary>
        /// first dimension depth, second dimension indices.
        /// </summary>
        private readonly uint[] _idPath;
        /// <summary>
        /// One entry per level, or null when no level has indices; a null entry means that level
        /// has no indices. When present, its length matches _idPath, as the public constructor
        /// checks.
        /// </summary>
        private readonly int[][] _indices;

        public MSDMemberId(UInt32 id)
        {
            _idPath = new uint[] { id };
            _indices = null;
        }

        /// <summary>
        /// Builds the child one level below parentId. The parent's index entries are copied into a
        /// table one slot longer, so the new last level starts with no indices; this copy relies on
        /// the parent's table being as long as its id path.
        /// </summary>
        private MSDMemberId(MSDMemberId parentId, UInt32 id)
        {
            var oldIds = parentId._idPath;
            _idPath = new uint[oldIds.Length + 1];
            Array.Copy(oldIds, 0, _idPath, 0, oldIds.Length);
            _idPath[oldIds.Length] = id;
            _indices = null;

            if (parentId._indices != null)
            {
                _indices = new int[parentId._indices.Length + 1][];
                Array.Copy(parentId._indices, 0, _indices, 0, oldIds.Length);
            }
        }

        /// <summary>
        /// Stores both arrays as given, without copying, so later changes to them by the caller
        /// change this id.
        /// </summary>
        public MSDMemberId(UInt32[] idPath, int[][] indices)
        {
            if (null == idPath) throw new ArgumentNullException(nameof(idPath));
            if (indices != null && idPath.Length != indices.Length)
                throw new ArgumentException("Length of paramter 'idPath' must correspond to the length of parameter 'indices'!");
            _idPath = idPath;
            _indices = indices;
        }

        /// <summary>
        /// Copies any existing index entries into a new table of full depth and overwrites only the
        /// last slot. The id array is shared with the result, not copied. Passing null removes
        /// indices from the last level but still leaves a non-null table.
        /// </summary>
        public MSDMemberId ReplaceLastArrayIndex(int[] indices)
        {
            int[][] tmp = new int[_idPath.Length][];
            if (_indices != null)
            Array.Copy(_indices, 0, tmp, 0, _indices.Length);
            tmp[_idPath.Length-1] = indices;
            return new MSDMemberId(_idPath, tmp);
        }

        /// <summary>
        /// Levels where this id has no indices match any indices in other, so "1:2" is a prefix of
        /// "1:2[3]:4". Index values are compared only when both ids have an index table, and other
        /// lacking a table while this has one fails at once.
        /// </summary>
        public bool IsPrefixOf(MSDMemberId other)
        {
            if (other.Depth < this.Depth ||  
                (other.Indices == null && Indices != null))
                return false;
            var id = other.IdPath;
            var indices = other.Indices;
            for (int i = 0; i < this.Depth;++i)
            {
                if (id[i] != IdPath[i])
                    return false;
                if (indices != null && Indices != null)
                {
                    if (indices[i] == null && Indices[i] != null)
                        return false;
                    if (indices[i] != null && Indices[i] != null)
                    {
                        if (indices[i].Length != Indices[i].Length)
                            return false;
                        for (int j = 0; j < Indices[i].Length; j++)
                            if (indices[i][j] != Indices[i][j])
                                return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the direct parent of the candidate and compares its text with this id's text. If
        /// the candidate's last level has indices, the parent is the same path with those indices
        /// dropped, so "3:7[2]" has parent "3:7". Otherwise the last level is removed, so "3:7" has
        /// parent "3". A one-level candidate without indices has no parent and yields false.
        /// </summary>
        public bool IsDirectChild(MSDMemberId possibleChildId)
        {
            MSDMemberId directPrefix;
            var indices = possibleChildId.Indices;
            if ((indices != null) && (indices[indices.Length - 1] != null))
            {
                var tmp = new int[indices.Length][];
                Array.Copy(possibleChildId.Indices, 0, tmp, 0, possibleChildId.Indices.Length - 1);
                directPrefix = new MSDMemberId(possibleChildId.IdPath, tmp);
            }
            else
            {
                if (possibleChildId.IdPath.Length < 2)
                    return false;
                var tmpIds = new uint[possibleChildId.IdPath.Length - 1];
                Array.Copy(possibleChildId.IdPath, 0, tmpIds, 0, possibleChildId.IdPath.Length - 1);
                int[][] tmpIndices = null;
                if (possibleChildId.Indices != null)
                {
                    tmpIndices = new int[possibleChildId.Indices.Length - 1][];
                    Array.Copy(possibleChildId.Indices, 0, tmpIndices, 0, possibleChildId.Indices.Length - 1);
                }
                directPrefix = new MSDMemberId(tmpIds, tmpIndices);
            }
            return directPrefix.ToString().Equals(this.ToString(), StringComparison.Ordinal);
        }

        public bool IsDirectArrayElement
        {
            // False when no index table exists, so a plain path such as Invalid is never an array
            // element.
            get { return _indices != null && _indices[Depth - 1] != null; }
        }

        /// <summary>
        /// Passing indices makes the new last level an element reference, for example appending 4
        /// with [1] to "2" gives "2:4[1]".
        /// </summary>
        public MSDMemberId AppendId(uint id, int[] indices = null)
        {
            var newMId = new MSDMemberId(this, id);
            if (indices != null)
                newMId = newMId.ReplaceLastArrayIndex(indices);
            return newMId;
        }

        /// <summary>
        /// Parses the format ToString writes. Each ':'-separated level is split on '[', ',' and
        /// ']', so "5[1,2]" becomes "5", "1", "2" and a trailing empty part. The empty trailing
        /// part proves the level ended with ']' and is required, and the parts between it and the
        /// id become the indices. Convert throws on non-numeric parts. Null and empty input both
        /// raise ArgumentNullException.
        /// </summary>
        private MSDMemberId(string memberID)
        {
            if (string.IsNullOrEmpty(memberID))
                throw new ArgumentNullException(nameof(memberID));

            var idPaths = memberID.Split(':');
            _idPath = new uint[idPaths.Length];
            _indices = null;

            for (int i = 0; i < idPaths.Length; ++i)
            {
                var ids = idPaths[i].Split(new[] { '[', ',', ']' });
                _idPath[i] = Convert.ToUInt32(ids[0]);
                if (ids.Length > 1)
                {
                    if (!String.IsNullOrEmpty(ids[ids.Length - 1]))
                        throw new ArgumentException("Wrong format at level " + i + " of " + memberID, "memberID");
                    // The table is created only when the first bracketed level appears, so text
                    // without brackets gives null Indices.
                    if (null == _indices)
                        _indices = new int[idPaths.Length][];
                    int[] tmp = _indices[i] = new int[ids.Length - 2];
                    for (int j = 1; j < ids.Length - 1; ++j)
                        tmp[j - 1] = Convert.ToInt32(ids[j]);
                }
            }

        }

        public static MSDMemberId FromString(string s)
        {
            return new MSDMemberId(s);
        }

        /// <summary>
        /// Returns the internal array itself; writing to it changes this id and its hash code.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser01 Reason:need direct access")]
        public UInt32[] IdPath
        {
            get { return _idPath; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser01 Reason:need direct access")]
        public Int32[][] Indices
        {
            get { return _indices; }
        }

        public int Depth
        {
            get { return _idPath.Length; }
        }

        public UInt32 LastId
        {
            get { return _idPath[_idPath.Length - 1]; }
        }

        /// <summary>
        /// Writes each id, appends "[a,b]" for levels with indices, and ends every level with the
        /// separator. The final trailing separator is then removed, so ids {3,7} with indices
        /// {null,[2,4]} give "3:7[2,4]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < _idPath.Length; ++i)
            {
                b.Append(_idPath[i]);
                if (_indices != null && _indices[i] != null)
                {
                    b.Append("[");
                    b.Append(string.Join(",", _indices[i]));
                    b.Append("]");
                }
                b.Append(PathSeparator);
            }
            b.Remove(b.Length - 1, 1);
            return b.ToString();
        }

        /// <summary>
        /// Appends mid's levels after this id's, so "1:2" with "3[0]" gives "1:2:3[0]". The result
        /// always carries a non-null index table, even when neither input has one. Equals treats a
        /// null table and a table of null entries as different, although both print and hash the
        /// same.
        /// </summary>
        public MSDMemberId Combine(MSDMemberId mid)
        {
            var depthSum = this.Depth + mid.Depth;

            var thisIds = IdPath;
            uint[] tmpIds = new uint[depthSum];
            Array.Copy(thisIds, 0, tmpIds, 0, Depth);
            Array.Copy(mid.IdPath, 0, tmpIds, Depth, mid.Depth);

            int[][] tmpIndices = new int[depthSum][];
            if (Indices != null)
                Array.Copy(Indices, 0, tmpIndices, 0, Indices.Length);
            if (mid.Indices != null)
                Array.Copy(mid.Indices, 0, tmpIndices, Depth, mid.Indices.Length);
            return new MSDMemberId(tmpIds, tmpIndices);
        }

        /// <summary>
        /// Combines two MemberIds and if at the connection place an array is present the indices are fused.
        /// </summary>
        /// <param name="right"></param>
        /// <returns>The newly build MemberId</returns>
        public MSDMemberId CombineFuse(MSDMemberId right)
        {
            // Fuses only when this id's last level has no indices, right's first level has
            // indices, and both name the same id; otherwise it falls back to Combine. When fused,
            // the shared level is taken from right, so "1:4" with "4[2]:9" gives "1:4[2]:9"
            // instead of "1:4:4[2]:9".
            MSDMemberId result = this;

            // thisLastArray is true when this id's last level carries no indices.
            var thisLastArray = Indices == null || Indices[Indices.Length - 1] == null;

            bool rightFirstIsArray = (right.Indices != null && right.Indices[0] != null) ? true : false;
            var elementRefAtJoinPoint = IdPath[IdPath.Length - 1] == right.IdPath[0];

            if (!(thisLastArray & rightFirstIsArray & elementRefAtJoinPoint))
            {
                return this.Combine(right);
            }

            // Placing right's first indices on the last level is overwritten by the copy of
            // right's index table below, which fills the same slot.
            result = result.ReplaceLastArrayIndex((right.Indices != null) ? right.Indices[0] : null);

            uint[] tmpIds = new uint[result.Depth + right.Depth - 1];
            Array.Copy(result.IdPath, 0, tmpIds, 0, result.Depth - 1);
            Array.Copy(right.IdPath, 0, tmpIds, result.Depth - 1, right.Depth);

            int[][] tmpIndices = new int[result.Depth + right.Depth - 1][];
            if (result.Indices != null)
                Array.Copy(result.Indices, 0, tmpIndices, 0, result.Depth - 1);
            if (right.Indices != null)
                Array.Copy(right.Indices, 0, tmpIndices, result.Depth - 1, right.Depth);
            return new MSDMemberId(tmpIds, tmpIndices);
        }

        /// <summary>
        /// Works on the text forms. The first branch needs the member text to continue the base
        /// text with ':' or '['. After ':' the rest is the relative id, so "1:2:3" cut by "1:2"
        /// gives "3". After '[' the base's last id is put back in front, so "1:2[5]:3" cut by "1:2"
        /// gives "2[5]:3".
        /// </summary>
        public bool TryCutBasePath(MSDMemberId baseId, out MSDMemberId relativeMemberId)
        {
            var memberIdString = this.ToString();
            var baseIdString = baseId.ToString();

            if (memberIdString.Length > baseIdString.Length && memberIdString.StartsWith(baseIdString)
                && (memberIdString[baseIdString.Length] == ':' || memberIdString[baseIdString.Length] == '['))
            {
                var relativeMemberIdStr = memberIdString.Substring(baseIdString.Length);
                if (relativeMemberIdStr[0] == ':')
                    relativeMemberIdStr = relativeMemberIdStr.Substring(1);
                // ...[index] case
                else if (relativeMemberIdStr[0] == '[')
                {
                    var id = baseId._idPath[baseId._idPath.Length - 1];
                    relativeMemberIdStr = id.ToString() + relativeMemberIdStr;
                }

                relativeMemberId = FromString(relativeMemberIdStr);
                return true;
            }
            // Handles a base whose last level lists only the leading indices of the member's
            // level. For base "1:2[5]" and member "1:2[5,6]" the rest after the base length is
            // "6]", which is rebuilt with the base's last id and indices into "2[5,6]".
            if(memberIdString.StartsWith(baseIdString.Trim(']') + ","))
            {
                var relativeMemberIdStr = memberIdString.Substring(baseIdString.Length);
                if (relativeMemberIdStr[relativeMemberIdStr.Length - 1] == ']')
                {
                    var lastIndices = baseId.Indices[baseId.Indices.Length - 1];
                    var tempStringForPrefix = baseId.LastId + "[" + lastIndices[0];
                    for (int i = 1; i < lastIndices.Length; i++)
                    {
                        tempStringForPrefix += ",";
                        tempStringForPrefix += lastIndices[i];
                    }
                    relativeMemberIdStr = tempStringForPrefix + "," + relativeMemberIdStr;
                }

                relativeMemberId = new MSDMemberId(relativeMemberIdStr);
                return true;
            }

            // No branch matched, so the out value is Invalid.
            relativeMemberId = Invalid;
            return false;
        }

        /// <summary>
        /// Tries to cut a memberId part beginning contained by another memberId, and returns the new memberId.
        /// </summary>
        /// <param name="cutPrefix">Memberid part, which have to be cutted.</param>
        /// <param name="relativeMId">The new memberid</param>
        /// <returns>True if cutting was possible.</returns>
        public bool GetRelativeMemberIDTo(MSDMemberId cutPrefix, out MSDMemberId relativeMId)
        {
            // Only id paths are compared, through StartsWithIdPath, so the indices in cutPrefix
            // are ignored and "1:2[3]:4" is also relative to "1:2[9]", giving "4".
            MSDMemberId rootMId = this;
            relativeMId = MSDMemberId.Invalid;
            var depth = rootMId.Depth - cutPrefix.Depth;
            if (depth < 0)
                return false;

            // Equal depth leaves relativeMId as Invalid and reports success only for the same ids.
            if (depth == 0)
                return rootMId.StartsWithIdPath(cutPrefix);

            if (!rootMId.StartsWithIdPath(cutPrefix))
                return false;

            var ids = new uint[depth];
            System.Array.Copy(rootMId.IdPath, cutPrefix.Depth, ids, 0, depth);
            int[][] tmpIndices = null;

            // The trailing part of the index table is copied only when rootMId.Indices passes the
            // IsNullOrEmpty check; otherwise the relative id has no table.
            if (!rootMId.Indices.IsNullOrEmpty())
            {
                tmpIndices = new int[depth][];
                System.Array.Copy(rootMId.Indices, cutPrefix.Depth, tmpIndices, 0, depth);
            }
            relativeMId = new MSDMemberId(ids, tmpIndices);
            return true;
        }

        private bool StartsWithIdPath(MSDMemberId other)
        {
            // Two ids can share one id array, as ReplaceLastArrayIndex creates, so equal
            // references are accepted without walking the elements.
            if(this.IdPath == other.IdPath)
                return true;

            var idPath = this.IdPath;
            var prefixIdPath = other.IdPath;

            if (idPath.Length < prefixIdPath.Length)
                return false;

            for (int i = 0; i < prefixIdPath.Length; i++)
                if (!idPath[i].Equals(prefixIdPath[i]))
                    return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return obj is MSDMemberId && this.Equals((MSDMemberId)obj);
        }

        /// <summary>
        /// Requires equal depth, the same presence of an index table, equal ids per level, and at
        /// each level either no indices on both sides or equal index lists.
        /// </summary>
        public bool Equals(MSDMemberId other)
        {
            if (other.Depth != this.Depth)
                return false;
            if ((other.Indices == null) ^ (this.Indices == null))
                return false;
            var id = other.IdPath;
            var indices = other.Indices;
            for (int i = 0; i < other.Depth; ++i)
            {
                if (id[i] != IdPath[i])
                    return false;
                if (indices != null)
                {
                    if ((indices[i] == null) ^ (Indices[i] == null))
                        return false;
                    if (indices[i] != null)
                    {
                        if (indices[i].Length != Indices[i].Length)
                            return false;
                        for (int j = 0; j < Indices[i].Length; j++)
                            if (indices[i][j] != Indices[i][j])
                                return false;
                    }

                }

            }
            return true;
        }

        /// <summary>
        /// Mixes every id, then every index value of each level that has indices, with a multiply
        /// by 397 and an xor; unchecked lets the product wrap. Ids {1,2} without indices give (1 *
        /// 397) ^ 2 = 399. Null tables and null entries add nothing, so values that Equals accepts
        /// always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 0;
                var ids = IdPath;
                for (int i = 0; i < ids.Length; ++i)
                    hashCode = (hashCode * 397) ^ (int)ids[i];
                if (_indices != null)
                {
                    for (int i = 0; i < _indices.Length; i++)
                    {
                        int[] arr = _indices[i];
                        if (arr != null)
                        {
                            for (int k = 0; k < arr.Length; k++)
                                hashCode = (hashCode * 397) ^ arr[k];
                        }
                    }
                }
                return hashCode;
            }
        }

        /// <summary>
        /// Both operators delegate to Equals(MSDMemberId), so they compare contents and not array
        /// references.
        /// </summary>
        public static bool operator ==(MSDMemberId x, MSDMemberId y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(MSDMemberId x, MSDMemberId y)
        {
            return !(x == y);
        }
    }
}
