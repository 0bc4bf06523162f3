/*
 * Looks up the debug information of an STL operator for an operand range in TryGet style: it
 * returns whether a mapping exists and passes it out through operatorDI.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.STLClassicDIMap
{
  internal interface IDIMappingV12_0
  {
    bool TryGetValue(AwlOperator awlOperator, OperandRange range, out IOperatorDIV12_0 operatorDI);
  }
}
