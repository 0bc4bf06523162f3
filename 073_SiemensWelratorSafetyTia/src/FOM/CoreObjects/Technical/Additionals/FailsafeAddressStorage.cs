using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold informations of a failsafe address.
    /// </summary>
    public class FailsafeAddressStorage : IFailsafeAddressStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="FailsafeAddressStorage"/> class.
        /// </summary>
        /// <param name="bitAdress">Defines the bit part of the address.</param>
        /// <param name="byteAddress">Defines the byte part of the address.</param>
        /// <param name="range">Defines the address range.</param>
        public FailsafeAddressStorage(uint bitAdress, uint byteAddress, OperandRange range)
        {
            // Both parts are stored unchanged, so callers must keep the bit part within 0 to 7.
            // Equals compares the parts, so byte 2 bit 9 is not equal to byte 3 bit 1, although
            // both give overall bit address 25.
            BitAddress = bitAdress;
            ByteAddress = byteAddress;
            Range = range;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="FailsafeAddressStorage"/> class.
        /// </summary>
        /// <param name="overallAddress">Defines the complete address. This address is internally separated into a part for bytes
        /// and a part for bits.</param>
        /// <param name="range">Defines the addess range.</param>
        public FailsafeAddressStorage(uint overallAddress, OperandRange range)
        {
            // The unsigned remainder and truncating division split a bit number into its parts.
            // For example, 29 becomes bit 5 (29 % 8) and byte 3 (29 / 8), and OverallBitAddress
            // turns these back into 5 + 3 * 8 = 29.
            BitAddress = overallAddress % 8;
            ByteAddress = overallAddress / 8;
            Range = range;
        }

        /// <summary>
        /// Gets the bit part of the address.
        /// </summary>
        public uint BitAddress { get; }

        /// <summary>
        /// Gets the byte part of the address.
        /// </summary>
        public uint ByteAddress { get; }

        /// <summary>
        /// Gets the address range.
        /// </summary>
        public OperandRange Range { get; }

        /// <summary>
        /// Gets the complete address.
        /// </summary>
        public uint OverallBitAddress => BitAddress + (ByteAddress * 8);

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IFailsafeAddressStorage other)
        {
            if (other != null)
            {
                // The operand range is part of equality, so the same byte and bit in a different
                // range is a different address.
                if (other.BitAddress.Equals(BitAddress))
                {
                    if (other.ByteAddress.Equals(ByteAddress))
                    {
                        return other.Range.Equals(Range);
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
            return Equals(obj as IFailsafeAddressStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // The hash is built from the same three fields that Equals compares.
            return BitAddress.GetHashCode() ^ ByteAddress.GetHashCode() ^ Range.GetHashCode();
        }

        /// <summary>
        /// Gets a string, which only contains the most important informations.
        /// </summary>
        /// <returns>Returns a string, which only contains the most important informations.
        /// The content is not configured for UI displaying.</returns>
        public override string ToString()
        {
            // The range text is followed by byte, dot and bit. For example, byte 3 bit 5 appends
            // "3.5" to the range.
            return $"{Range}{ByteAddress}.{BitAddress}";
        }
    }
}
