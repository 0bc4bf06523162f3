/*
 * Immutable-after-creation dictionary key that identifies a module by CRC seed support, direction
 * and byte index. Equality and hashing both use all three values, so keys built with equal values
 * find the same dictionary entry.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal class ModuleCompositeKey : System.IEquatable<ModuleCompositeKey>
    {
        public uint ByteIndex { get; private set; }

        private bool CrcSeedSupported { get; set; }

        private DirectionType IsInput { get; set; }
        
        /// <summary>
        /// The factory method is the only way to build a key, because the constructor is private
        /// and the setters are private.
        /// </summary>
        public static ModuleCompositeKey CreateNew(bool crcSeedSupported, DirectionType isInput, uint byteIndex)
        {
            return new ModuleCompositeKey { CrcSeedSupported = crcSeedSupported, IsInput = isInput, ByteIndex = byteIndex };
        }

        /// <summary>
        /// Prevent default constructor usage
        /// </summary>
        private ModuleCompositeKey()
        {
        }

        public bool Equals(ModuleCompositeKey other)
        {
            if (other == null)
            {
                return false;
            }

            // All three values must match; a key with the same byte index but a different
            // direction or CRC seed flag is a different key.
            return other.CrcSeedSupported == CrcSeedSupported && other.IsInput == IsInput && other.ByteIndex == ByteIndex;
        }

        public override bool Equals(object obj)
        {
            var toCompare = obj as ModuleCompositeKey;
            // Any object that is not a ModuleCompositeKey, including null, compares unequal.
            return toCompare != null ? this.Equals(toCompare) : false;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so each term is scaled before combining. For
            // example, ByteIndex 2 and CrcSeedSupported true give 26 ^ 17 = 11, and then the
            // direction term times 23 is XORed in.
            return ByteIndex.GetHashCode() * 13 ^ CrcSeedSupported.GetHashCode() * 17 ^ IsInput.GetHashCode() * 23;
        }
    }
}
