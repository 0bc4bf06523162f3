/*
 * Serializes array bounds into a byte block, stores it in the immediate long table, and returns
 * where it was placed and how long it is. Both public FillDynamicArrayBounds overloads convert
 * their input, either a type's array dimensions or a list of lower and upper pairs, into a
 * BoundaryInformation and share one private writer. The block holds the dimension count followed
 * by a lower and an upper bound per dimension, each as a four-byte integer in the target byte
 * order set at construction.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class DynamicArrayBounds
    {
        private readonly IImmediateLongTable m_ImmediateLongTable;

        /// <summary>
        /// True when the target expects little-endian integers; GetBytes compares it with the host
        /// order.
        /// </summary>
        private readonly bool m_IsLittle;

        public DynamicArrayBounds(IImmediateLongTable ilt, bool isLittle)
        {
            if (null == ilt)
            {
                throw new ArgumentNullException("ilt");
            }
            m_ImmediateLongTable = ilt;
            m_IsLittle = isLittle;
        }

        public bool FillDynamicArrayBounds(
            ITypeData actualArray,
            out uint boundaryInfoStructOffset,
            out uint boundaryInfoLength,
            out int numberOfDimensions)
        {
            if (null == actualArray)
            {
                throw new ArgumentNullException("actualArray");
            }
            // The outs are zeroed first so a non-array leaves them at zero when false is returned.
            boundaryInfoStructOffset = 0u;
            boundaryInfoLength = 0u;
            numberOfDimensions = 0;

            if (!actualArray.IsArray)
            {
                return false;
            }

            // Each dimension keeps its index, so bounds appear in the block in the type's
            // dimension order.
            numberOfDimensions = actualArray.ArrayDimensions.Length;

            DimensionBounds[] dimensionBounds = new DimensionBounds[numberOfDimensions];
            for (int i = 0; i < numberOfDimensions; i++)
            {
                var arrayDimension = actualArray.ArrayDimensions[i];
                dimensionBounds[i] = new DimensionBounds
                {
                    upper = arrayDimension.UpperBound,
                    lower = arrayDimension.LowerBound
                };
            }

            var bounds = new BoundaryInformation
            {
                dimensions = numberOfDimensions,
                bounds = dimensionBounds
            };

            FillDynamicArrayBounds(bounds, out boundaryInfoStructOffset, out boundaryInfoLength);
            return true;
        }

        /// <summary>
        /// Writes bounds into immediate long table
        /// </summary>
        /// <param name="dimensionsList"> list of bounds. {lower bound, upper bound}
        /// The number of dimensions is equal to <paramref name="dimensionsList"/> length</param>
        public bool FillDynamicArrayBounds(
            IList<Tuple<int, int>> dimensionsList,
            out uint boundaryInfoStructOffset,
            out uint boundaryInfoLength,
            out int numberOfDimensions)
        {
            // Always returns true; an empty list gives zero dimensions and a four-byte block
            // holding only the count.
            if (dimensionsList == null)
            {
                throw new ArgumentNullException("dimensionsList");
            }

            numberOfDimensions = dimensionsList.Count;

            DimensionBounds[] dimensionBounds = new DimensionBounds[numberOfDimensions];
            for (int i = 0; i < numberOfDimensions; i++)
            {
                var dimensionBound = dimensionsList[i];
                dimensionBounds[i] = new DimensionBounds
                {
                    upper = dimensionBound.Item2,
                    lower = dimensionBound.Item1
                };
            }

            var bounds = new BoundaryInformation
            {
                dimensions = numberOfDimensions,
                bounds = dimensionBounds
            };

            FillDynamicArrayBounds(bounds, out boundaryInfoStructOffset, out boundaryInfoLength);
            return true;
        }

        private void FillDynamicArrayBounds(
            BoundaryInformation boundaryInformation,
            out uint boundaryInfoStructOffset,
            out uint boundaryInfoLength)
        {
            byte[] boundaysInfoStruct = GetBoundaryInformationStruct(boundaryInformation, m_IsLittle);
            // The value Add returns for the block, called with 4 as its second argument, is
            // multiplied by 8 to form the offset.
            boundaryInfoStructOffset = m_ImmediateLongTable.Add(boundaysInfoStruct, 4) * 8;
            // The length in bytes is 4 plus 8 per dimension.
            boundaryInfoLength = (uint)boundaysInfoStruct.Length;
        }

        public byte[] GetBoundaryInformationStruct(BoundaryInformation boundaryInfo, bool isLittle)
        {
            // Example: dimensions [1..3] and [0..9] give the integers 2, 1, 3, 0, 9, which make a
            // 20-byte block.
            byte[] boundaysInfoStruct = GetBytes(boundaryInfo.dimensions, isLittle);

            // Reads bounds by index up to dimensions, so the bounds array must have at least that
            // many entries; both callers make them equal.
            for (int i = 0; i < boundaryInfo.dimensions; ++i)
            {
                boundaysInfoStruct = AddBytes(boundaysInfoStruct, GetBytes(boundaryInfo.bounds[i].lower, isLittle));
                boundaysInfoStruct = AddBytes(boundaysInfoStruct, GetBytes(boundaryInfo.bounds[i].upper, isLittle));
            }
            return boundaysInfoStruct;
        }

        private byte[] GetBytes(int value, bool targetIsLittle)
        {
            var bytes = BitConverter.GetBytes(value);
            // BitConverter uses host order, so bytes are reversed only when it differs from the
            // target; for 1 on a little-endian host with a big-endian target the result is 00 00
            // 00 01.
            if (BitConverter.IsLittleEndian != targetIsLittle)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        private byte[] AddBytes(IEnumerable<byte> srcArray, IEnumerable<byte> addArray)
        {
            // Builds a new array on each call, so the block is copied once per appended integer.
            return srcArray.Concat(addArray).ToArray();
        }
    }
}
