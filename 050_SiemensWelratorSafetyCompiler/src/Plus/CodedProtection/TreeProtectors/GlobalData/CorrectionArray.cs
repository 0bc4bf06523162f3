/*
 * Holds index constants and lookup helpers for compile-interface members that are elements of
 * arrays. MultiDimensional reads each member's first index tuple: position 0 is the call index,
 * and position 1 is the correction-value or data-entry index. A caller first narrows the members
 * to one call, then picks a single member by correction index or maps all of them. DbValues and
 * DbEntries name the positions inside four-element records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    // At the end of build, the array (e.g. distinctCorrectionValues) should contain of
    // list of each distinct value. This array is further used to calulate lower bound offset
    // and add those corrsponding values in the outgoing and incoming datablock.
    internal static class CorrectionArray
    {
        /// <summary>
        /// Every helper reads only ArrayIndices[0], so members must carry at least one index tuple
        /// with two positions.
        /// </summary>
        internal static class MultiDimensional
        {
            private const int DimensionalArrayStartIndex = 0;
            private const int CallIndexInArrayDimension = 0;
            /// <summary>
            /// Correction and data-entry indices share position 1, so one tuple can't hold both.
            /// </summary>
            private const int CorrectionValueIndexInArrayDimension = (DimensionalArrayStartIndex + 1);
            private const int DbValueIndexInArrayDimension = (DimensionalArrayStartIndex + 1);

            public static ICompileInterfaceMember[] GetGlobalContextMembersForCallIndex(IEnumerable<ICompileInterfaceMember> children, int callIndex)
            {
                // For example, callIndex 2 keeps members indexed [2,0] and [2,5] and drops [3,0].
                return children.Where(t => t.ArrayIndices[DimensionalArrayStartIndex][CallIndexInArrayDimension] == callIndex)
                    .ToArray();
            }

            public static ICompileInterfaceMember GetAtCorrectionIndex(ICompileInterfaceMember[] compileMembersPerCall, uint correctionValueIndex)
            {
                // Convert.ToInt32 throws OverflowException for values above int.MaxValue.
                int gctxIndex = Convert.ToInt32(correctionValueIndex);
                // Single throws InvalidOperationException when no member, or more than one member,
                // has this correction index, so the input should already be limited to one call.
                return compileMembersPerCall.Single(t => t.ArrayIndices[DimensionalArrayStartIndex][CorrectionValueIndexInArrayDimension] == gctxIndex);
            }

            public static Dictionary<uint, ICompileInterfaceMember> GetCorrectionIndexMap(ICompileInterfaceMember[] compileMembersPerCall)
            {
                // Maps correction index to member, for example [2,0] and [2,5] become keys 0 and
                // 5.
                Dictionary<uint, ICompileInterfaceMember> res = new Dictionary<uint, ICompileInterfaceMember>();
                foreach (var member in compileMembersPerCall)
                {
                    // Dictionary.Add throws on a duplicate correction index, and Convert.ToUInt32
                    // throws OverflowException on a negative index.
                    res.Add( Convert.ToUInt32( member.ArrayIndices[DimensionalArrayStartIndex][CorrectionValueIndexInArrayDimension]), member);
                }

                return res;
            }

            public static ICompileInterfaceMember[] GetDbValueCompileInterfaceMembers(ICompileInterfaceMember[] dbValuesCompileInterfaceMembers, uint dataMemberEntryIndex)
            {
                int dataEntryIndex = Convert.ToInt32(dataMemberEntryIndex);
                // Unlike GetAtCorrectionIndex, this returns every match and yields an empty array
                // when none fit.
                return dbValuesCompileInterfaceMembers.Where(t => t.ArrayIndices[DimensionalArrayStartIndex][DbValueIndexInArrayDimension] == dataEntryIndex)
                    .ToArray();
            }
        }

        /// <summary>
        /// Positions 0 to 3 of a four-element data-value record: offset, byte length, correction
        /// value, then the next value.
        /// </summary>
        internal static class DbValues
        {
            public const int ArrayCount = 4;
            public const int OffsetOfGlobalDataInGlobalDataDbIndex = 0;
            public const int ByteLengthIndex = (OffsetOfGlobalDataInGlobalDataDbIndex + 1);
            public const int CorrectionValue0OfGlobalDataIndex = (ByteLengthIndex + 1);
            public const int DbValueNextDbValueIndex = (CorrectionValue0OfGlobalDataIndex + 1);
        }

        /// <summary>
        /// Positions 0 to 3 of a four-element DB entry record: DB number, length, first member,
        /// then the next entry.
        /// </summary>
        internal static class DbEntries
        {
            public const int ArrayCount = 4;
            public const int DbNumberIndex = 0;
            public const int DbLengthIndex = (DbNumberIndex + 1);
            public const int DbFirstMemberIndex = (DbLengthIndex + 1);
            public const int DbNextEntryIndex = (DbFirstMemberIndex + 1);
        }

        public const int DefaultLowerBound = 0;
        public const int DefaultNoLink = 0;
    }
}
