using System;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// What identifies a block between the offline and the online program: its block type and number (the matching rules
    /// compare them). Empty is the identity of a block without source data.
    /// </summary>
    public struct BlockID : IEquatable<BlockID>
    {
        public static readonly BlockID Empty = default(BlockID);

        public BlockID(BlockType blockType, int number)
        {
            BlockType = blockType;
            Number = number;
        }

        public BlockType BlockType { get; }

        public int Number { get; }

        public bool Equals(BlockID other)
        {
            return BlockType.Equals(other.BlockType) && Number == other.Number;
        }

        public override bool Equals(object obj)
        {
            return obj is BlockID other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (BlockType.GetHashCode() * 397) ^ Number;
        }

        public static bool operator ==(BlockID left, BlockID right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(BlockID left, BlockID right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// The key of the block in the online caches: its block class in the upper 16 bits and the low 16 bits of its
        /// number below (the layout of the caches' block lookup).
        /// </summary>
        public static explicit operator uint(BlockID blockId)
        {
            return ((uint)Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion.ToBlockClass(blockId.BlockType) << 16) | (uint)(blockId.Number & 0xFFFF);
        }

        public override string ToString()
        {
            return BlockType + " " + Number;
        }
    }
}
