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

        public override string ToString()
        {
            return BlockType + " " + Number;
        }
    }
}
