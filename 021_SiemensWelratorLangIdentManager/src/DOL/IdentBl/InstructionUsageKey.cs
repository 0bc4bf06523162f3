/*
 * A value key that pairs a net id with a UId and compares field by field, so two keys with the
 * same pair are equal, hash alike and act as one dictionary or set entry.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal struct InstructionUsageKey : System.IEquatable<InstructionUsageKey>
    {
        internal int NetId { get; set; }

        internal int UId { get; set; }

        public InstructionUsageKey (int netId, int uId)
        {
            this.NetId = netId;
            this.UId = uId;
        }
        
        public override string ToString ()
        {
            return string.Format("InstructionUsageKey: ({0}/{1})", (object) this.NetId, (object) this.UId);
        }

        public bool Equals (InstructionUsageKey other)
        {
            return this.NetId == other.NetId && this.UId == other.UId;
        }

        /// <summary>
        /// Any object that is not an InstructionUsageKey compares unequal; a boxed key is unboxed
        /// and compared on both fields.
        /// </summary>
        public override bool Equals (object obj)
        {
            if (obj == null)
                return false;
            return obj is InstructionUsageKey && this.Equals((InstructionUsageKey) obj);
        }

        /// <summary>
        /// Multiplication binds before the XOR, so NetId 1 and UId 2 give 397 ^ 2 = 399; keys that
        /// are equal always get the same hash.
        /// </summary>
        public override int GetHashCode ()
        {
            return this.NetId * 397 ^ this.UId;
        }

        /// <summary>
        /// Both operators delegate to Equals, so they always agree with it.
        /// </summary>
        public static bool operator == (InstructionUsageKey left, InstructionUsageKey right)
        {
            return left.Equals(right);
        }

        public static bool operator != (InstructionUsageKey left, InstructionUsageKey right)
        {
            return !left.Equals(right);
        }
    }
}
