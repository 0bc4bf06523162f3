/*
 * Maps an operand TypeClass to a uint id; fromPlain defaults to false and plainOperandType to
 * null.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IDataTypeMapper
  {
    uint GetCommonDataTypeIdentifier(TypeClass operandType, bool fromPlain = false, TypeClass? plainOperandType=null);
  }
}
