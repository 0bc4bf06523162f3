/*
 * Turns a value string into a typed constant for an operand type. It also looks up a data type's
 * prefix using the Try pattern.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Common.Conventions
{
    internal interface ITypedConstantConverter
    {
        string ConvertToTypedConstant(string value, TypeClass operandType);

        bool TryGetTypePrefix(DataType dataType, out string typePrefix);
    }
}
