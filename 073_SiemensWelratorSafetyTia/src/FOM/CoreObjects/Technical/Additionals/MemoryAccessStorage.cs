using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class for saving infos to a memory access.
    /// </summary>
    internal class MemoryAccessStorage : BaseGlobalAccessStorage, IMemoryAccessStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="MemoryAccessStorage"/> class.
        /// </summary>
        /// <param name="accessType">Defines the type of access.</param>
        /// <param name="blockUsages">Defines all usages.</param>
        /// <param name="addressRange">Defines the accessed address range.</param>
        public MemoryAccessStorage(AccessType accessType, IList<IBlockUsagesStorage> blockUsages, IFailsafeAddressRangeStorage addressRange)
            :base(accessType, blockUsages)
        {
            // addressRange is required because Equals and GetHashCode call into AddressRange
            // without a null check.
            AddressRange = (addressRange != null) ? addressRange : throw new ArgumentNullException(nameof(addressRange));
        }

        /// <summary>
        /// Gets the accessed address range.
        /// </summary>
        public IFailsafeAddressRangeStorage AddressRange { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IMemoryAccessStorage other)
        {
            // A null argument, or an object that is not an IMemoryAccessStorage, gives false.
            if (other != null)
            {
                if (other.AccessType.Equals(AccessType))
                {
                    // The usage lists are compared in order, element by element through each
                    // usage's Equals. Identical usages in a different order make two accesses
                    // unequal.
                    if (other.BlockUsages.SequenceEqual(BlockUsages))
                    {
                        // The range is compared last. It matches only when start and end addresses
                        // both match.
                        return other.AddressRange.Equals(AddressRange);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="obj">Specifies an object to compare.</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // The cast yields null for objects that are not an IMemoryAccessStorage, so the typed
            // overload returns false for them.
            return Equals(obj as IMemoryAccessStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            return AccessType.GetHashCode() ^ BlockUsages.Aggregate(0, (hash, usage) => unchecked(hash * 31 + (usage?.GetHashCode() ?? 0))) ^ AddressRange.GetHashCode();
        }
    }
}
