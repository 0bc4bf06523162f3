/*
 * Immutable, ordered pair of type classes with value equality, so it can serve as a key in hashed
 * collections.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    using System;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public class TypeClassPair : IEquatable<TypeClassPair>
    {
        public TypeClassPair(TypeClass fromDataType, TypeClass toDataType)
        {
            this.FromDataType = fromDataType;
            this.ToDataType = toDataType;
        }

        public TypeClass FromDataType
        {
            get;
        }

        public TypeClass ToDataType
        {
            get;
        }

        /// <summary>
        /// Compares both members with ==. A null argument, or an object that is not a
        /// TypeClassPair, yields false.
        /// </summary>
        public bool Equals(TypeClassPair other)
            => other != null && other.FromDataType == this.FromDataType && other.ToDataType == this.ToDataType;

        public override bool Equals(object obj)
            => this.Equals(obj as TypeClassPair);

        /// <summary>
        /// Order-sensitive: member hashes 3 and 5 give 21^85=64, and swapped they give 35^51=16.
        /// Both members must be non-null, because their GetHashCode is called directly.
        /// </summary>
        public override int GetHashCode()
            => (this.FromDataType.GetHashCode() * 7) ^ (this.ToDataType.GetHashCode() * 17);
    }
}
