using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The operand widths of the native (machine) types the code generator builds its own constants
    /// and pointer arithmetic from.
    /// </summary>
    public static class NativeTypeSystemSize
    {
        /// <summary>One byte.</summary>
        public const OperandWidth BYTE = OperandWidth.Byte;

        /// <summary>An unsigned 16 bit integer.</summary>
        public const OperandWidth UINT = OperandWidth.Word;

        /// <summary>A signed 32 bit integer.</summary>
        public const OperandWidth INT32 = OperandWidth.DWord;

        /// <summary>The native integer, as wide as a pointer offset (32 bit).</summary>
        public const OperandWidth IntSize = OperandWidth.DWord;
    }
}
