using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The bytes an access of a width covers in the assignment list (a bit lies in one byte).
    /// </summary>
    internal static class OperandWidthExtensions
    {
        internal static int GetByteSize(this OperandWidth width)
        {
            switch (width)
            {
                case OperandWidth.Bit:
                case OperandWidth.Byte:
                    return 1;
                case OperandWidth.Word:
                    return 2;
                case OperandWidth.DWord:
                case OperandWidth.Double:
                    return 4;
                case OperandWidth.LWord:
                case OperandWidth.Long:
                    return 8;
                default:
                    return 0;
            }
        }
    }
}
