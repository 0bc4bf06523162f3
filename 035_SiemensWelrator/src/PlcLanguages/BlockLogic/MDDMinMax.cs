/*
 * An immutable, inclusive integer range given by a minimum and a maximum, built from two ints or
 * copied from an IRangeEntry<int>. Single ranges are tested with Contains, and a list of ranges
 * with IsNumberInsideRange. Equality and hashing use both bounds.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Lang.Infrastructure.ComponentContracts;

    [PublicUse]
    public struct MDDMinMax : IEquatable<MDDMinMax>
    {
        public int MinValue { get; }

        public int MaxValue { get; }

        public bool IsEmpty
        {
            get
            {
                // Zero on both bounds counts as empty, although Contains(0) still returns true for
                // such a range.
                return MinValue == 0 && MaxValue == 0;
            }
        }

        /// <summary>
        /// The bounds are not checked against each other: with minValue greater than maxValue,
        /// Contains returns false for every value.
        /// </summary>
        public MDDMinMax(int minValue, int maxValue)
        {
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }

        public MDDMinMax(IRangeEntry<int> range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }

            MinValue = range.MinValue;
            MaxValue = range.MaxValue;
        }

        public bool Contains(int value)
        {
            // Both bounds are inclusive: for 3 to 5, Contains(3) and Contains(5) are true, and
            // Contains(6) is false.
            return MinValue <= value && value <= MaxValue;
        }

        public override string ToString()
        {
            return String.Format("range={0} - {1}", MinValue, MaxValue);
        }

        /// <summary>
        /// Returns true at the first range that holds the number; an empty list gives false.
        /// </summary>
        public static bool IsNumberInsideRange(int number, List<MDDMinMax> numberRanges)
        {
            if (numberRanges == null)
            {
                throw new ArgumentNullException("numberRanges");
            }

            foreach (MDDMinMax currentRange in numberRanges)
            {
                if (currentRange.Contains(number))
                {
                    return true;
                }
            }

            return false;
        }

        public bool Equals(MDDMinMax other)
        {
            return MinValue == other.MinValue && MaxValue == other.MaxValue;
        }

        public static bool operator ==(MDDMinMax x, MDDMinMax y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(MDDMinMax x, MDDMinMax y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            return obj is MDDMinMax && Equals((MDDMinMax)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying MinValue by 397 before the XOR makes swapped ranges differ: 1-2 hashes
            // to 399, 2-1 to 795.
            return (this.MinValue * 397) ^ this.MaxValue;
        }
    }

}
