/*
 * Presents an interface member access, that is, a member plus the index text typed for it, to
 * auto-completion as a comment, a data type, a name and an icon. Comment and DataType both compare
 * the number of indices entered in the last index group with the member's array dimensions, plus
 * the one extra dimension a string type adds. This lets a partly indexed array, a fully indexed
 * array and an indexed string each get the matching type or comment. Element comments are found
 * through a data view of the member's MemberView, after ConsiderBaseMembersForIndices maps the
 * index groups onto the member ID path.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Drawing;
    using System.Linq;
    using Framework;

    internal class MemberAccess : IMemberAccess
    {
        private readonly InterfaceMember m_Access;
        private readonly Func<InterfaceMember, Image> m_IconGetter;

        public string Comment
        {
            get
            {
                string comment;

                ITypeData typeData = m_Access.Member.TypeData;
                int arrayDimensions = GetArrayDimensionCount(typeData);
                int stringDimensions = GetStringDimensionCount(typeData);

                // By default all index groups are used as entered; the branches below may replace
                // them.
                int[][] indices = IndexHelper.ToMemberIndices(m_Access.Indices);
                // Only the last index group decides the branch; -1 (empty index operator) and 0
                // both fall to the final else.
                int inputDimensions = GetInputDimensionCount(m_Access.Indices.Last());

                if (inputDimensions > 0)
                {
                    // Fewer indices than array dimensions: the incomplete last group is replaced
                    // by null before conversion, so it is not used as a partial element index.
                    if (inputDimensions < arrayDimensions)
                    {
                        string[][] indicesWithoutTrailingArrayIndices = IndexHelper.ReplaceLastIndices(m_Access.Indices, null);
                        indices = IndexHelper.ToMemberIndices(indicesWithoutTrailingArrayIndices);

                        comment = GetMemberComment(m_Access.Member, indices);
                    }
                    else if (inputDimensions == arrayDimensions)
                    {
                        comment = GetMemberComment(m_Access.Member, indices);
                    }
                    else if (inputDimensions <= arrayDimensions + stringDimensions)
                    {
                        string[][] indicesWithoutTrailingStringIndices = IndexHelper.ReplaceLastIndices(
                            m_Access.Indices,
                            m_Access.Indices.Last().Take(arrayDimensions).ToArray());
                        indices = IndexHelper.ToMemberIndices(indicesWithoutTrailingStringIndices);

                        comment = GetMemberComment(m_Access.Member, indices);
                    }
                    else
                    {
                        // More indices than the type can take gives no comment at all.
                        comment = null;
                    }
                }
                else
                {
                    // With no index or an empty index operator, the indices are used as entered.
                    comment = GetMemberComment(m_Access.Member, indices);
                }

                return comment;
            }
        }

        /// <summary>
        /// Returns an empty string for null indices. It returns the member's own comment when the
        /// indices cannot be mapped onto its ID path. Otherwise it looks up the member addressed by
        /// the member ID combined with the indices and returns that member's comment.
        /// </summary>
        private static string GetMemberComment(IMember member, int[][] indices)
        {
            if (indices == null)
            {
                // empty or dynamic index
                return string.Empty;
            }

            if (!ConsiderBaseMembersForIndices(member.MemberID, ref indices))
            {
                return member.Comment;
            }

            var memberIDToComment = new MemberID((uint[])member.MemberID, indices);
            IMemberDataView dataView = member.MemberView.CreateDataView(ViewElements.None);
            IMember memberToComment = dataView.Find(memberIDToComment);

            if (memberToComment != null)
            {
                return memberToComment.Comment;
            }
            // look for the member itself, otherwise
            return member.Comment;
        }

        /// <summary>
        /// Index groups already matching the ID depth are kept. Otherwise the groups are moved, in
        /// order, to the path positions whose ID is not 49, and the rest stay null. For example,
        /// path [49, 7, 49, 12] with groups a, b becomes [null, a, null, b]. A count mismatch
        /// returns false and leaves indices unchanged.
        /// </summary>
        private static bool ConsiderBaseMembersForIndices(MemberID memberID, ref int[][] indices)
        {
            // the indices are relative to the member itself, not to possible base members
            if (memberID.Depth == indices.Length)
            {
                return true;
            }

            uint[] idPath = memberID.IdPathArray;
            var inputIndices = new int[idPath.Length][];

            // positions of path elements whose Id is not 49
            int[] arrayIndices = Enumerable.Range(0, idPath.Length).Where(i => idPath[i] != 49u).ToArray();

            if (arrayIndices.Length != indices.Length)
            {
                // dim of member.MemberId does not match with dim of access
                return false;
            }

            // copy input indices to relative positions
            for (int i = 0; i < arrayIndices.Length; ++i)
            {
                inputIndices[arrayIndices[i]] = indices[i];
            }

            indices = inputIndices;
            return true;
        }

        /// <summary>
        /// Uses the same index cases as Comment. Fewer indices than array dimensions keep the array
        /// type's name, and exactly as many give the element type. Surplus indices within the
        /// string allowance step a string type down to its element type, and any more give null.
        /// With no index or an empty operator, the member's own type name is used.
        /// </summary>
        public string DataType
        {
            get
            {
                ITypeData typeData = m_Access.Member.TypeData;
                int arrayDimensions = GetArrayDimensionCount(typeData);
                int stringDimensions = GetStringDimensionCount(typeData);

                int inputDimensions = GetInputDimensionCount(m_Access.Indices.Last());

                string dataType;
                if (inputDimensions > 0)
                {
                    if (inputDimensions < arrayDimensions)
                    {
                        dataType = typeData.DisplayName;
                    }
                    else
                    {
                        // Reached when at least arrayDimensions indices were entered, so any array
                        // level is fully indexed and its element type applies.
                        if (typeData.IsArray)
                        {
                            typeData = typeData.ElementType;
                        }

                        if (inputDimensions == arrayDimensions)
                        {
                            dataType = typeData.DisplayName;
                        }
                        else
                        {
                            // With surplus indices, a string type is stepped down to its element
                            // type before the range check below.
                            if (typeData.IsAnyString)
                            {
                                typeData = typeData.ElementType;
                            }

                            dataType = inputDimensions <= arrayDimensions + stringDimensions ? typeData.DisplayName : null;
                        }
                    }
                }
                else
                {
                    dataType = typeData.DisplayName;
                }

                return dataType;
            }
        }

        public Image Icon => m_IconGetter.Invoke(m_Access);

        public string GetName(DisplayFormat format)
        {
            return m_Access.GetName(format);
        }

        public MemberAccess(InterfaceMember access, Func<InterfaceMember, Image> iconGetter)
        {
            m_Access = access;
            m_IconGetter = iconGetter;
        }

        private static int GetArrayDimensionCount(ITypeData typeData)
        {
            return typeData.IsArray ? typeData.ArrayDimensions.Length : 0;
        }

        private static int GetStringDimensionCount(ITypeData typeData)
        {
            // A string counts as one extra indexable dimension beyond any array dimensions.
            return typeData.IsAnyString ? 1 : 0;
        }

        /// <summary>
        /// Counts the leading non-null entries of an index group, and the first null ends the
        /// count: ["1", null, "2"] gives 1. The -1 for a null group sends callers down their
        /// no-index branch.
        /// </summary>
        private static int GetInputDimensionCount(string[] indices)
        {
            if (indices == null)
            {
                return -1; // => empty index operator
            }

            for (int i = 0; i < indices.Length; i++)
            {
                if (indices[i] == null)
                {
                    return i;
                }
            }

            return indices.Length;
        }
    }
}
