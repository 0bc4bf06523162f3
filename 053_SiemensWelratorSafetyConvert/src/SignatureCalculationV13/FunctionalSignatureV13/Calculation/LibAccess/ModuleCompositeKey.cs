/*
 * Immutable value key for module driver signatures, built from CRC seed support, a DirectionType
 * and a byte index. It is created only through CreateNew because the constructor is private.
 * Equals and GetHashCode use all three fields, so equal keys find the same dictionary entry.
 */
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess {
    internal class ModuleCompositeKey : IEquatable<ModuleCompositeKey> {
        public uint ByteIndex{ get; private set; }

        private bool CrcSeedSupported{ get; set; }

        /// <summary>
        /// Of type DirectionType, not bool, despite the name.
        /// </summary>
        private DirectionType IsInput{ get; set; }

        public static ModuleCompositeKey CreateNew(bool crcSeedSupported, DirectionType isInput, uint byteIndex) {
            return new ModuleCompositeKey {
                CrcSeedSupported = crcSeedSupported,
                IsInput = isInput,
                ByteIndex = byteIndex,
            };
        }

        private ModuleCompositeKey() {
        }
        
        public bool Equals(ModuleCompositeKey other){
            if (other == null) {
                return false;
            }
            // Reference-distinct instances with the same three values are equal.
            return other.CrcSeedSupported == CrcSeedSupported && other.IsInput == IsInput && other.ByteIndex == ByteIndex;
        }

        public override bool Equals(object obj){
            var other = obj as ModuleCompositeKey;
            return other != null && Equals(other);
        }

        public override int GetHashCode() {
            // Multiplication binds tighter than XOR, so each field is scaled before combining. For
            // ByteIndex 2 and CrcSeedSupported true, 2*13=26 and 1*17=17, and 26^17=11, which is
            // then XORed with the IsInput term.
            return ByteIndex.GetHashCode() * 13 ^ CrcSeedSupported.GetHashCode() * 17 ^ IsInput.GetHashCode() * 23;
        }
    }
}
