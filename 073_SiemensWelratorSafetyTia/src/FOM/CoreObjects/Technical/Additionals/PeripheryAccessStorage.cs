using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold the required infos of a peripheria access.
    /// </summary>
    internal class PeripheryAccessStorage : BaseGlobalAccessStorage, IPeripheryAccessStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PeripheryAccessStorage"/> class.
        /// </summary>
        /// <param name="accessType">Defines the the type of access.</param>
        /// <param name="blockUsages">Defines all usages.</param>
        /// <param name="addressRange">Defines the accessed address range.</param>
        /// <param name="peripheryType">Defines if an input read access or an output write access happened.</param>
        /// <param name="usedModule">Defines the used F-Module.</param>
        public PeripheryAccessStorage(AccessType accessType, IList<IBlockUsagesStorage> blockUsages, 
            IFailsafeAddressRangeStorage addressRange, PeripheryType peripheryType, IFModuleReferenceStorage usedModule)
            :base(accessType, blockUsages)
        {
            // addressRange and usedModule are both required, because Equals and GetHashCode call
            // into them without null checks.
            AddressRange = (addressRange != null) ? addressRange : throw new ArgumentNullException(nameof(addressRange));
            // PeripheryType is a value type and needs no check.
            PeripheryType = peripheryType;
            UsedModule = (usedModule != null) ? usedModule : throw new ArgumentNullException(nameof(usedModule));
        }

        /// <summary>
        /// Gets the accessed address range.
        /// </summary>
        public IFailsafeAddressRangeStorage AddressRange { get; }

        /// <summary>
        /// Gets if an input read access or an output write access happened.
        /// </summary>
        public PeripheryType PeripheryType { get; }

        /// <summary>
        /// Gets the used F-Module.
        /// </summary>
        public IFModuleReferenceStorage UsedModule { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IPeripheryAccessStorage other)
        {
            // A null argument, or an object that is not an IPeripheryAccessStorage, gives false.
            if (other != null)
            {
                if (other.AccessType.Equals(AccessType))
                {
                    // The usages are compared pair by pair in list order, so the same usages in
                    // another order make the accesses unequal.
                    if (other.BlockUsages.SequenceEqual(BlockUsages))
                    {
                        // The address range, the input or output direction and the module must all
                        // match as well. Equal ranges on different modules are different accesses.
                        if (other.AddressRange.Equals(AddressRange))
                        {
                            if (other.PeripheryType.Equals(PeripheryType))
                            {
                                // The module is compared through the module reference's own
                                // Equals.
                                return other.UsedModule.Equals(UsedModule);
                            }
                        }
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
            // The cast yields null for objects that are not an IPeripheryAccessStorage, so the
            // typed overload returns false for them.
            return Equals(obj as IPeripheryAccessStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            return AccessType.GetHashCode() ^ BlockUsages.Aggregate(0, (hash, usage) => unchecked(hash * 31 + (usage?.GetHashCode() ?? 0))) ^ AddressRange.GetHashCode() ^ PeripheryType.GetHashCode() ^ UsedModule.GetHashCode();
        }
    }
}
