/*
 * Internal attribute that holds a byte array of nullability flags, built from a single byte or
 * from a given array.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte a)
        {
            // Wraps the single byte in a one-element array, so NullableFlags always has the same
            // shape.
            this.NullableFlags = new byte[]
            {
                a
            };
        }

        public NullableAttribute(byte[] a)
        {
            // Stores the given array itself, not a copy, so later changes to it show through.
            this.NullableFlags = a;
        }
    }
}
