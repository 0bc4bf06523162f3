/*
 * Maps an operand type string to a TypeClass with three outcomes: Undefined for null or empty
 * input, the parsed value on success, and null when parsing fails.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class OperandTypeParser
    {
        public static TypeClass? ParseOperandType(this string operandType)
        {
            if (string.IsNullOrEmpty(operandType))
            {
                return TypeClass.Undefined;
            }
            TypeClass typeClass;
            if (!OperandTypeUtilites.TryParse(operandType, out typeClass, true))
            {
                return null;
            }
            return typeClass;
        }
    }
}
