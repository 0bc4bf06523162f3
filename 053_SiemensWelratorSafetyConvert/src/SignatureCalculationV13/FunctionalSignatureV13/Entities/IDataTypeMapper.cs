/*
 * Maps a type class to a common numeric type id. Callers of plain code can also pass fromPlain and
 * the plain operand type.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IDataTypeMapper
    {
        uint GetCommonDataTypeIdentifier(TypeClass operandType, bool fromPlain = false, TypeClass? plainOperandType = null);
    }
}
