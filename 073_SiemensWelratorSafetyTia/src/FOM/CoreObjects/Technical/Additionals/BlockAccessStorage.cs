using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold the infos for a block memory access.
    /// </summary>
    internal class BlockAccessStorage : BaseGlobalAccessStorage, IBlockAccessStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="BlockAccessStorage"/> class.
        /// </summary>
        /// <param name="accessType">Defines the type of access.</param>
        /// <param name="blockUsages">Defines all usages.</param>
        /// <param name="dataMember">Defines the accessed datamember.</param>
        public BlockAccessStorage(AccessType accessType, IList<IBlockUsagesStorage> blockUsages, IDataMemberStorage dataMember)
            : base(accessType, blockUsages)
        {
            // dataMember is required because Equals and GetHashCode call into DataMember without a
            // null check; rejecting null here keeps those calls from throwing later.
            DataMember = (dataMember != null) ? dataMember : throw new ArgumentNullException(nameof(dataMember));
        }

        /// <summary>
        /// Gets the accessed datamember.
        /// </summary>
        public IDataMemberStorage DataMember { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IBlockAccessStorage other)
        {
            // A null argument, or an object that is not an IBlockAccessStorage, gives false.
            if (other != null)
            {
                if (other.AccessType.Equals(AccessType))
                {
                    // SequenceEqual compares the usages pair by pair in list order through each
                    // element's Equals. The same usages in a different order therefore make two
                    // accesses unequal.
                    if (other.BlockUsages.SequenceEqual(BlockUsages))
                    {
                        // The data member is compared last, through its own Equals.
                        return other.DataMember.Equals(DataMember);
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
            // The cast yields null for any object that does not implement IBlockAccessStorage, so
            // the typed overload returns false for it.
            return Equals(obj as IBlockAccessStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            return AccessType.GetHashCode() ^ BlockUsages.Aggregate(0, (hash, usage) => unchecked(hash * 31 + (usage?.GetHashCode() ?? 0))) ^ DataMember.GetHashCode();
        }
    }
}
