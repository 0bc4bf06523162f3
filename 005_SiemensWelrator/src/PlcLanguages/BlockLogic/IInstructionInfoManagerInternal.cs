/*
 * Declares lookups keyed by a plus operator: the type classes allowed for a numbered operand, and
 * the statement info for that operator.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

  public interface IInstructionInfoManagerInternal
  {
    IList<TypeClass> GetAllowedTypes(PlusOperator plusOperation, int typeOpdNumber);

    IPlusStatementInfo GetStatementInfo(PlusOperator operation);
  }
}
