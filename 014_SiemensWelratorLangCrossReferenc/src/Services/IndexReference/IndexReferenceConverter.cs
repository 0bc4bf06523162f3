using System;
using System.Collections.Generic;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexReference
{
    /// <summary>
    /// Writes and reads the array indexes of a member path with the reference signs of its members (version 2 of
    /// the index information): the version byte, the number of members, per member its number of indexes (255 for a
    /// member without) and the indexes (Int32 each, int.MinValue for a variable index), then the number of reference
    /// signs and the signs (a byte each).
    /// </summary>
    internal static class IndexReferenceConverter
    {
        private const byte c_NoIndices = byte.MaxValue;

        public static Binary ToBinary(int[][] indices, IList<IecplXRefSupportUtil.RefSign> references)
        {
            IBinaryWriter writer = Binary.CreateWriter();
            writer.AppendByte((byte)IdxVersion.V2);
            int[][] members = indices ?? new int[0][];
            writer.AppendByte((byte)members.Length);
            foreach (int[] memberIndices in members)
            {
                if (memberIndices == null)
                {
                    writer.AppendByte(c_NoIndices);
                    continue;
                }
                writer.AppendByte((byte)memberIndices.Length);
                foreach (int index in memberIndices)
                {
                    writer.AppendInt32(index);
                }
            }
            IList<IecplXRefSupportUtil.RefSign> signs = references ?? new List<IecplXRefSupportUtil.RefSign>();
            writer.AppendByte((byte)signs.Count);
            foreach (IecplXRefSupportUtil.RefSign sign in signs)
            {
                writer.AppendByte((byte)sign);
            }
            return writer.ToBinary();
        }

        /// <summary>The indexes of each of the <paramref name="memberCount"/> members of the path, with the reference signs.</summary>
        public static XRefIndexInformation ToArray(Binary indexReference, int memberCount)
        {
            var indices = new int[memberCount][];
            var signs = new List<IecplXRefSupportUtil.RefSign>();
            if (indexReference == null || indexReference.IsEmpty)
            {
                return new XRefIndexInformation(indices, signs);
            }

            IBinaryReader reader = indexReference.CreateReader();
            if ((IdxVersion)reader.ReadByte() != IdxVersion.V2)
            {
                throw new ArgumentException("Index information of another version.", nameof(indexReference));
            }
            int members = reader.ReadByte();
            for (int member = 0; member < members; member++)
            {
                int count = reader.ReadByte();
                if (count == c_NoIndices)
                {
                    continue;
                }
                var memberIndices = new int[count];
                for (int i = 0; i < count; i++)
                {
                    memberIndices[i] = reader.ReadInt32();
                }
                if (member < memberCount)
                {
                    indices[member] = memberIndices;
                }
            }
            int signCount = reader.ReadByte();
            for (int i = 0; i < signCount; i++)
            {
                signs.Add((IecplXRefSupportUtil.RefSign)reader.ReadByte());
            }
            return new XRefIndexInformation(indices, signs);
        }
    }
}
