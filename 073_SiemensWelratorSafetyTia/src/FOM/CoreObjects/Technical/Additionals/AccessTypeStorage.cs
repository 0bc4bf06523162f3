/*
 * Holds the values of one stored F-I/O access as a value object. ModuleId is the only value that
 * can change after construction. Equality compares all nine values, while the hash code mixes six
 * of them, so two equal storages always get the same hash.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// The stored access type of an F-I/O access of a plain tree, as the plain tree storage converter reads it from the
    /// data contract. Two storages are equal when all their values are; the module id can be changed (the storage
    /// patcher sets it when a module is replaced).
    /// </summary>
    internal class AccessTypeStorage : IAccessTypeStorage, IModifiableAccessTypeStorage
    {
        public AccessTypeStorage(AccessType accessType, uint channelNumber, uint channelBitStartAddress, uint moduleBitStartAddress,
            Direction direction, ProfisafeDataType dataType, bool qualifierAccess, bool channelHasQualifiers, string moduleId)
        {
            AccessType = accessType;
            ChannelNumber = channelNumber;
            ChannelBitStartAddress = channelBitStartAddress;
            ModuleBitStartAddress = moduleBitStartAddress;
            Direction = direction;
            DataType = dataType;
            QualifierAccess = qualifierAccess;
            ChannelHasQualifiers = channelHasQualifiers;
            ModuleId = moduleId;
        }

        public AccessType AccessType { get; }

        public uint ChannelNumber { get; }

        public uint ChannelBitStartAddress { get; }

        public bool ChannelHasQualifiers { get; }

        /// <summary>
        /// ModuleId is left out of GetHashCode, so setting it keeps the hash stable for an instance
        /// already held in a hash set or dictionary. It still changes the result of Equals.
        /// </summary>
        public string ModuleId { get; set; }

        public uint ModuleBitStartAddress { get; }

        public Direction Direction { get; }

        public ProfisafeDataType DataType { get; }

        public bool QualifierAccess { get; }

        public bool Equals(IAccessTypeStorage other)
        {
            // string.Equals with Ordinal compares case-sensitively and treats two null module ids
            // as equal. A null other gives false before any value is read.
            return other != null
                   && AccessType.Equals(other.AccessType)
                   && ChannelNumber == other.ChannelNumber
                   && ChannelBitStartAddress == other.ChannelBitStartAddress
                   && ChannelHasQualifiers == other.ChannelHasQualifiers
                   && string.Equals(ModuleId, other.ModuleId, StringComparison.Ordinal)
                   && ModuleBitStartAddress == other.ModuleBitStartAddress
                   && Direction.Equals(other.Direction)
                   && DataType.Equals(other.DataType)
                   && QualifierAccess == other.QualifierAccess;
        }

        public override bool Equals(object obj)
        {
            // Any object that does not implement IAccessTypeStorage becomes null through the cast,
            // so the comparison returns false.
            return Equals(obj as IAccessTypeStorage);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap around instead of throwing when the project
            // compiles with overflow checking.
            unchecked
            {
                int hash = AccessType.GetHashCode();
                // Multiplication binds tighter than ^, so each step is (hash * 397) ^ value. For
                // example, with an AccessType hash of 2 and ChannelNumber 3, this gives 794 ^ 3 =
                // 793. A uint above int.MaxValue wraps to a negative int in the cast.
                hash = hash * 397 ^ (int)ChannelNumber;
                hash = hash * 397 ^ (int)ChannelBitStartAddress;
                hash = hash * 397 ^ (int)ModuleBitStartAddress;
                hash = hash * 397 ^ Direction.GetHashCode();
                hash = hash * 397 ^ DataType.GetHashCode();
                // ChannelHasQualifiers, ModuleId and QualifierAccess are not mixed in. Storages
                // that differ only in these share a hash but still compare unequal.
                return hash;
            }
        }
    }
}
