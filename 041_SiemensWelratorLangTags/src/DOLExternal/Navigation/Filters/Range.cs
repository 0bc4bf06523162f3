using System;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Defines logical position-<see cref="Range"/> from <see cref="From"/> to <see cref="To"/> (inclusive).
    /// <see cref="Range"/> describes both bit- and byte-<see cref="Range"/>s.
    /// </summary>
    [DebuggerDisplay("{From}-{To}")]
    internal class Range
    {
        #region Public Properties
        /// <summary>
        /// Gets the lower limit inclusive.
        /// </summary>
        public uint From { get; }

        /// <summary>
        /// Gets the upper limit inclusive.
        /// </summary>
        public uint To { get; }
        #endregion
        #region C'tor

        /// <summary>
        /// Defines a <see cref="Range"/> where {<see cref="From"/> == <see cref="To"/>}.
        /// </summary>
        /// <param name="number">Both limits of the range.</param>
        public Range(uint number)
            : this(number, number)
        {
        }

        /// <summary>
        /// Defines a <see cref="Range"/> with the given limits.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public Range(uint from, uint to)
        {
            // Bounds given in reverse are swapped, so From <= To always holds. Example: (7, 3)
            // becomes 3-7.
            if (from > to)
            {
                this.From = to;
                this.To = from;
            }
            else
            {
                this.From = from;
                this.To = to;
            }
        }
        #endregion
        #region Public/Internal Methods
        /// <summary>
        /// Returns <c>true</c> when <paramref name="number"/> is contained
        /// in the <see cref="Range"/>. Both ends of the <see cref="Range"/>
        /// are inclusive.
        /// <param name="number"></param>
        /// </summary>
        /// <returns></returns>
        internal bool IsInRange(uint number)
        {
            return number >= this.From && number <= this.To;
        }
        #endregion
        #region Overridden from Object

        /// <inheritdoc />
        public override string ToString()
        {
            if (From == To)
            {
                return $"{From}";
            }

            return $"{From}-{To}";
        }
        #endregion
        #region Operators
        
        /// <summary>
        /// Both ends are inclusive, so ranges that share one endpoint intersect. Example: 3-5 and
        /// 5-9 intersect, while 3-4 and 5-9 do not.
        /// </summary>
        public bool Intersects(Range range)
        {
            if (range.From > To)
            {
                return false;
            }

            if (range.To < From)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
