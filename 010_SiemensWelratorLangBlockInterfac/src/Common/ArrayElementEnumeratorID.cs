/*
 * Produces one MemberID for each element of every array on a member's id path, carrying index
 * values instead of text. The path is walked child by child from the declaration. For each array
 * member met, its dimensions are appended to one flat list, and each dimension is recorded as a
 * pair of path position and dimension number. AllMemberIDs turns each index tuple from
 * GenerateIndices into a jagged index array aligned with the id path, using those pairs to place
 * each value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{

    internal sealed class ArrayElementEnumeratorID
    {
        private readonly uint[] m_IdPath;
        private int m_Current;
        private ILineContainer m_CurrentContainer;
        /// <summary>
        /// Dimension count for each id path position, zero where the member at that position is not
        /// an array.
        /// </summary>
        private int[] m_Dims;
        private List<IDimension> m_DimList;
        /// <summary>
        /// One pair per collected dimension, in the same order as m_DimList: the path position and
        /// the dimension number within that position's array.
        /// </summary>
        private readonly List<KeyValuePair<int, int>> m_RefIntoIndices;
        public ArrayElementEnumeratorID(IDeclaration decl, uint[] idPath)
        {
            if (decl == null)
            {
                throw new ArgumentNullException("decl");
            }
            if (idPath == null || idPath.Length == 0)
            {
                throw new ArgumentException("id path must not be null and have a non-zero length", "idPath");
            }

            m_IdPath = idPath;
            m_CurrentContainer = decl;
            m_RefIntoIndices = new List<KeyValuePair<int, int>>(8);
        }

        public ArrayElementEnumeratorID(IMember member) : this(member.GetDeclaration(), member.MemberID.IdPathNoClone)
        {
        }

        public IEnumerable<MemberID> AllMemberIDs()
        {
            FillDims();

            // Either no array was found or the first array has an empty range, so the unchanged
            // path is the only result.
            if (m_DimList.Count == 0)
            {
                yield return new MemberID(m_IdPath);
            }
            else
            {
                var dims = m_DimList.ToArray();

                foreach (var indices in TypeDataUtilities.GenerateIndices(dims))
                {
                    // Entries for non-array positions stay null, and each array position gets one
                    // slot per dimension.
                    var idxArrayArrays = new int[m_IdPath.Length][];
                    for (var i = 0; i < m_Dims.Length; i++)
                    {
                        var count = m_Dims[i];
                        if (count == 0)
                        {
                            continue;
                        }
                        idxArrayArrays[i] = new int[count];
                    }

                    var j = 0;
                    // Example: ids 4 and 9, where 4 has one dimension and 9 has two, give pairs
                    // (0,0), (1,0), (1,1), so tuple (a,b,c) becomes [a] at position 0 and [b,c] at
                    // position 1.
                    foreach (var kvp in m_RefIntoIndices)
                    {
                        idxArrayArrays[kvp.Key][kvp.Value] = indices[j++];
                    }

                    yield return new MemberID(m_IdPath, idxArrayArrays);
                }
            }
        }

        private void FillDims()
        {
            if (m_Dims != null)
            {
                return;
            }

            m_Dims = new int[m_IdPath.Length];
            m_DimList = new List<IDimension>(8);

            if (m_Current == 0 && !FindArray())
            {
                return;
            }

            do
            {
                var dims = m_CurrentContainer.TypeData.ArrayDimensions;
                // A dimension whose lower bound exceeds its upper bound has no elements.
                // Collection stops there, so this array and any later arrays on the path are not
                // expanded.
                if (dims.Any(dim => dim.LowerBound > dim.UpperBound))
                {
                    break;
                }

                m_DimList.AddRange(dims);

                // FindArray leaves m_Current one past the array's id, so this is the array's
                // position in the path.
                var idx = m_Current - 1;
                var n = dims.Length;
                m_Dims[idx] = n;
                for (var j = 0; j < n; j++)
                {
                    m_RefIntoIndices.Add(Misc.MakePair(idx, j));
                }
            } while (FindArray());

            // Any further FindArray call would throw, and the m_Dims check keeps FillDims from
            // walking again.
            m_CurrentContainer = null;
        }

        private bool FindArray()
        {
            var arrayFound = false;
            while (m_Current < m_IdPath.Length && !arrayFound)
            {
                var id = m_IdPath[m_Current++];
                if (m_CurrentContainer == null)
                {
                    throw new InvalidOperationException();
                }
                var pos = m_CurrentContainer.ChildrenPart.FindMemberById(id);
                if (pos == null)
                {
                    // A missing child ends the search at once with no array found.
                    return false;
                }
                if (pos.IsSection)
                {
                    throw new InvalidOperationException();
                }
                m_CurrentContainer = pos;

                arrayFound = pos.TypeData.IsArray;
            }

            return arrayFound;
        }
    }
}
