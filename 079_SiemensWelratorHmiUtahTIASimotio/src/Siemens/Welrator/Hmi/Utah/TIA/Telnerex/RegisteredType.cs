/*
 * Pairs a child type Guid with a parent type Guid, so two instances holding the same pair compare
 * equal and hash alike even though each has its own id.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Telnerex
{
    public class RegisteredType
    {
        internal Guid childType;
        internal Guid parentType;
        int id;
        /// <summary>
        /// Shared by every instance: each constructor call takes the current value as its id and
        /// then increments it, so ids run 1, 2, 3 in creation order.
        /// </summary>
        static int runningNumber = 1;

        public RegisteredType(Guid childType, Guid parentType)
        {
            id = runningNumber;
            runningNumber++;
            this.childType = childType;
            this.parentType = parentType;
        }

        public static bool operator == (RegisteredType type1, RegisteredType type2)
        {
            if (ReferenceEquals(type1, type2))
                return true;
            if (ReferenceEquals(type1, null) || ReferenceEquals(type2, null))
                return false;
            return ((type1.childType == type2.childType) && (type1.parentType == type2.parentType));
        }

        public static bool operator != (RegisteredType type1, RegisteredType type2)
        {
            return ! (type1 == type2);
        }

        public override bool Equals(object o)
        {
            if (o as RegisteredType == null)
                return false;
            else
                return this == (RegisteredType)o;
        }

        public override int GetHashCode()
        {
            // XOR keeps hashes consistent with ==; a swapped pair hashes the same but is unequal.
            return childType.GetHashCode() ^ parentType.GetHashCode();
        }

    }
}
