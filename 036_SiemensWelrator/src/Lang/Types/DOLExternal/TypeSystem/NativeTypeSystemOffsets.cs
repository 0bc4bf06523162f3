namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The type classes of the native (machine) types the code generator gives its own offset,
    /// count and length constants; each pairs with the width of the same name in
    /// <see cref="NativeTypeSystemSize"/>.
    /// </summary>
    public static class NativeTypeSystemOffsets
    {
        /// <summary>A signed 32 bit integer.</summary>
        public const TypeClass Int32 = TypeClass.Int32;

        /// <summary>An unsigned 16 bit integer.</summary>
        public const TypeClass UInt = TypeClass.UInt;

        /// <summary>A 32 bit bit string, the native integer's type.</summary>
        public const TypeClass DWord = TypeClass.DWord;
    }
}
