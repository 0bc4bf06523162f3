using System;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class for saving the start and the end of an address range inside the failsafe address space.
    /// </summary>
    internal class FailsafeAddressRangeStorage : IFailsafeAddressRangeStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="FailsafeAddressRangeStorage"/> class.
        /// </summary>
        /// <param name="startAdress">Defines the start address.</param>
        /// <param name="endAddress">Defines the end address.</param>
        public FailsafeAddressRangeStorage(IFailsafeAddressStorage startAdress, IFailsafeAddressStorage endAddress)
        {
            // Neither address is checked for null or for start not exceeding end. Equals and
            // GetHashCode call into both, so callers must supply two addresses.
            StartAdress = startAdress;
            EndAddress = endAddress;
        }

        /// <summary>
        /// Gets the start address.
        /// </summary>
        public IFailsafeAddressStorage StartAdress { get; }

        /// <summary>
        /// Gets the end address.
        /// </summary>
        public IFailsafeAddressStorage EndAddress { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IFailsafeAddressRangeStorage other)
        {
            // Two ranges are equal only when both start and end match through the address Equals,
            // which compares bit, byte and operand range. A range with its endpoints swapped is
            // not equal.
            return other != null && other.StartAdress.Equals(StartAdress) && other.EndAddress.Equals(EndAddress);
        }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="obj">Specifies an object to compare.</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as IFailsafeAddressRangeStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // XOR is symmetric, so a range with swapped endpoints gets the same hash while still
            // being unequal. This is allowed, because equal hashes do not imply equality.
            return StartAdress.GetHashCode() ^ EndAddress.GetHashCode();
        }
    }
}
