/*
 * Holds an 8-bit pattern with a mask that marks which bits are significant. Equality, hashing and
 * the operators compare the raw Mask and Pattern, not the masked result.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector {
    using System;

    internal struct BitPattern8 : IEquatable<BitPattern8> {
        public byte Pattern {
            get;
            set;
        }


        public byte Mask {
            get;
            set;
        }


        public byte MaskedPattern {
            get {
                // Keeps only the bits where the mask is 1. For example, Pattern 0xB6 with Mask
                // 0x0F gives 0x06.
                return (byte)(this.Pattern & this.Mask);
            }
        }



        /// <summary>
        /// A mask of 0xFF makes every bit significant, so MaskedPattern equals Pattern.
        /// </summary>
        public BitPattern8(byte pattern)
            : this(pattern, 0xFF) {
        }


        public BitPattern8(byte pattern, byte mask) {
            // The struct must be fully assigned before the property setters can be called on this.
            this = new BitPattern8();
            this.Pattern = pattern;
            this.Mask = mask;
        }



        bool IEquatable<BitPattern8>.Equals(BitPattern8 other) {
            return this == other;
        }


        public override bool Equals(object obj) {
            if (obj is BitPattern8) {
                var other = (BitPattern8)obj;
                return this == other;
            }
            return false;
        }


        public override int GetHashCode() {
            // Equal values always produce equal hashes, because both bytes feed the XOR.
            return this.Mask.GetHashCode() ^ this.Pattern.GetHashCode();
        }


        public override string ToString() {
            return base.ToString() +
                ": Mask=" + this.Mask.ToString() +
                ", Pattern=" + this.Pattern.ToString() +
                ", MaskedPattern=" + this.MaskedPattern.ToString();
        }



        public static bool operator ==(BitPattern8 x, BitPattern8 y) {
            return x.Mask == y.Mask && x.Pattern == y.Pattern;
        }

        public static bool operator !=(BitPattern8 x, BitPattern8 y) {
            return !(x == y);
        }
    }
}
