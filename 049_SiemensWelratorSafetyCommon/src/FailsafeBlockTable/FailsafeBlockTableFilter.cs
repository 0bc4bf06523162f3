using System;
using System.Text;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>
    ///   Internal implementation of the failsafe block table filter interface.
    /// </summary>
    internal class FailsafeBlockTableFilter : IFailsafeBlockTableFilter
    {
        /// <summary>
        /// Gets or sets a value indicating whether unused blocks are displayed.
        /// </summary>
        /// <value>
        /// <see cref="FailsafeBlockTableFilterUsedUnused.Used"/>: Display of unused blocks is not allowed.
        /// </value>
        public FailsafeBlockTableFilterUsedUnused NotUsedBlocks { get; set; }

        /// <summary>
        /// Runtime group for filtering.
        /// </summary>
        public IFRuntimegroup RuntimegroupFilter { get; set; }

        #region = operator

        /// <summary>
        /// Exact equal comparison of 2 filters.
        /// </summary>
        /// <param name="filter1">The 1st filter to compare.</param>
        /// <param name="filter2">The 2nd filter to compare.</param>
        /// <returns> 
        /// <code>true</code> If the all members are equal
        /// <code>false</code> If any of the members differ.
        /// </returns>
        public static bool operator ==(FailsafeBlockTableFilter filter1, FailsafeBlockTableFilter filter2)
        {
            // Cast to object so the null checks do not call this overloaded operator again and
            // recurse.
            if ((object) filter1 != null && (object) filter2 != null)
            {
                // The runtime groups are interface-typed, so == compares them by reference, not by
                // Id.
                if (filter1.NotUsedBlocks == filter2.NotUsedBlocks &&
                    filter1.RuntimegroupFilter == filter2.RuntimegroupFilter)
                {
                    return true;
                }
            }
            else if ((object) filter1 == null && (object) filter2 == null)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region != operator
        /// <summary>
        /// Unequal comparison of 2 filters.
        /// </summary>
        /// <param name="filter1">The 1st filter to compare.</param>
        /// <param name="filter2">The 2nd filter to compare.</param>
        /// <returns> 
        /// <code>true</code> If any of the members differ.
        /// <code>false</code> If all members are equal.
        /// </returns>
        [UsedImplicitly]
        public static bool operator !=(FailsafeBlockTableFilter filter1, FailsafeBlockTableFilter filter2)
        {
            return !(filter1 == filter2);
        }
        #endregion

        /// <summary>
        /// Indicates whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object" />  to compare with the current <see cref="Object" />.</param>
        /// <returns> 
        /// <code>true</code> If the specified <see cref="Object" /> is equal to the current
        /// <see cref="Object" />; otherwise, <code>false</code>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The exact type must match, so an instance of a derived type never equals a base
            // instance.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            // Goes through the == operator, so Equals and == always agree.
            return Equals(this, (FailsafeBlockTableFilter) obj);
        }

        /// <summary>
        /// Serves as hash function. Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        #region private methods

        private bool Equals(FailsafeBlockTableFilter filter1, FailsafeBlockTableFilter filter2)
        {
            return filter1 == filter2;
        }

        private int GetHashCode(FailsafeBlockTableFilter blockTableFilter)
        {
            StringBuilder hashBuilder = new StringBuilder();
            // The enum value is appended by its name, e.g. Used with no group gives "Used_null".
            hashBuilder.Append(blockTableFilter.NotUsedBlocks);

            if (blockTableFilter.RuntimegroupFilter != null)
            {
                if (blockTableFilter.RuntimegroupFilter.IsValid)
                {
                    hashBuilder.Append(blockTableFilter.RuntimegroupFilter.Id);
                }
                else
                {
                    // An invalid group hashes differently from a missing one ("_null"), so the two
                    // cases hash apart.
                    hashBuilder.Append("Core_null");
                }
            }
            else
            {
                hashBuilder.Append("_null");
            }

            return hashBuilder.ToString().GetHashCode();
        }

        #endregion

        public bool CompliesToFilter(IFailsafeBlockListElement blockListElement)
        {
            if(blockListElement == null)
            {
                throw new ArgumentNullException("blockListElement");
            }

            // Without a group filter every element passes, even one without a block.
            if (RuntimegroupFilter == null)
            {
                return true;
            }
            IBlock block = blockListElement.Block;
            if (block == null)
            {
                return false;
            }

            string author = block.Header.Author;

            // A group block carries "FRTG" followed by its group number, e.g. "FRTG1A" passes "1A"
            // to the scanner.
            if (author.StartsWith("FRTG"))
            {
                string runtimegroupNumber = author.Substring("FRTG".Length);
                // A bare "FRTG" with no number falls through and is rejected.
                if (runtimegroupNumber.Length > 0)
                {
                    return IsEqualRuntimeGroupId(RuntimegroupFilter.RuntimegroupID, runtimegroupNumber);
                }
            }
            else if (author.StartsWith("DSAFETY"))
            {
                // Blocks tagged "DSAFETY" pass any group filter.
                return true;
            }
            return false;
        }

        private bool IsEqualRuntimeGroupId(int runtimeGroupId, string runtimeGroupNumber)
        {
            Scanner scanner = new Scanner();
            try
            {
                object[] convertedArray = scanner.Scan(runtimeGroupNumber, "{Hex}");
                // A null or empty scan result counts as no match.
                if (convertedArray != null && convertedArray.Length > 0)
                {
                    // The unboxing cast throws InvalidCastException if the first element is not an
                    // int, and that exception is not caught here.
                    if ((int) convertedArray[0] == runtimeGroupId)
                    {
                        return true;
                    }
                }
            }
            catch (ScanException e)
            {
                // A failed scan is only written to the console and counts as no match.
                Console.Write(e.Message);
            }

            return false;
        }
    }
}
