using System;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
    /// <summary>
    /// Reads the array indexes a cross-reference location or filter keeps for the members of a member path.
    /// The first byte gives the version (<see cref="IdxVersion"/>); version 2 is read by the
    /// <see cref="IndexReferenceConverter"/>. Version 1 goes in three stages (<see cref="Stages"/>): the fixed part
    /// (version, number of indexed members), then per indexed member its position in the path, its number of
    /// dimensions and which of them have a variable index (<see cref="VarPosition"/>), then the fixed indexes
    /// (Int32 each). A variable index reads as int.MinValue (any index).
    /// </summary>
    internal static class IndexInformationConverter
    {
        /// <summary>The index of a dimension whose index is a variable: any index matches it.</summary>
        internal const int AnyIndex = int.MinValue;

        public static IdxVersion GetIndexVersion(Binary indexInformation)
        {
            if (indexInformation == null || indexInformation.IsEmpty)
            {
                return IdxVersion.V1;
            }
            return (IdxVersion)indexInformation.CreateReader().ReadByte();
        }

        /// <summary>The indexes of each of the <paramref name="memberCount"/> members of the path (null for a member without).</summary>
        public static XRefIndexInformation ToArray(Binary indexInformation, int memberCount)
        {
            if (GetIndexVersion(indexInformation) == IdxVersion.V2)
            {
                return IndexReferenceConverter.ToArray(indexInformation, memberCount);
            }

            var indices = new int[memberCount][];
            if (indexInformation == null || indexInformation.IsEmpty)
            {
                return new XRefIndexInformation(indices);
            }

            IBinaryReader reader = indexInformation.CreateReader();
            Stages stage = Stages.StageFix;
            int indexedMembers = 0;
            for (int entry = 0; stage != Stages.StageIndices || entry < indexedMembers; )
            {
                switch (stage)
                {
                    case Stages.StageFix:
                        reader.ReadByte();
                        indexedMembers = reader.ReadByte();
                        stage = indexedMembers > 0 ? Stages.StageVar : Stages.StageIndices;
                        break;
                    default:
                        int position = reader.ReadByte();
                        int dimensions = reader.ReadByte();
                        var variable = (VarPosition)reader.ReadByte();
                        var memberIndices = new int[dimensions];
                        for (int dimension = 0; dimension < dimensions; dimension++)
                        {
                            memberIndices[dimension] = variable.HasFlag(ToVarPosition(dimension)) ? AnyIndex : reader.ReadInt32();
                        }
                        if (position >= memberCount)
                        {
                            throw new ArgumentException("Index information names a member beyond the member path.", nameof(indexInformation));
                        }
                        indices[position] = memberIndices;
                        stage = Stages.StageIndices;
                        entry++;
                        break;
                }
            }
            return new XRefIndexInformation(indices);
        }

        private static VarPosition ToVarPosition(int dimension)
        {
            return dimension < 6 ? (VarPosition)(1 << dimension) : VarPosition.None;
        }
    }
}
