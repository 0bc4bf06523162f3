/*
 * Holds an inclusive range of block numbers within 0 to 0xffff. Bounds are checked once at
 * construction and cannot change afterwards, and two ranges are equal when both bounds match.
 */
namespace Siemens.Welrator.Safety.Interface
{
    using System;

    public class BlockRange : IEquatable<BlockRange>
    {
        public const int Min = 0x0000;
        public const int Max = 0xffff;

        public int LowerBound { get; }

        public int UpperBound { get; }

        public BlockRange(int lowerBound, int upperBound)
        {
            // Any bound outside 0..0xffff, or a lower bound above the upper bound, throws
            // ArgumentException; equal bounds such as (5, 5) give a one-number range.
            if (lowerBound < 0) throw new ArgumentException("lowerBound is less than minimum value");
            if (lowerBound > Max) throw new ArgumentException("lowerBound is greater than maximum value");
            if (upperBound < 0) throw new ArgumentException("upperBound is less than minimum value");
            if (upperBound > Max) throw new ArgumentException("upperBound is greater than maximum value");
            if (lowerBound > upperBound) throw new ArgumentException("lowerBound is greater than upperBound");

            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        /// <summary>
        /// Both ends count, so (10, 20) contains 10 and 20 but not 21.
        /// </summary>
        public bool Contains(int number) => number >= LowerBound && number <= UpperBound;

        public bool Equals(BlockRange other)
        {
            if (other != null)
                return other.LowerBound.Equals(LowerBound) && other.UpperBound.Equals(UpperBound);
            return false;
        }

        public override bool Equals(object obj) => Equals(obj as BlockRange);

        /// <summary>
        /// Ranges with equal bounds produce the same hash, which keeps hashing consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode() => LowerBound.GetHashCode() ^ UpperBound.GetHashCode();
    }
}
