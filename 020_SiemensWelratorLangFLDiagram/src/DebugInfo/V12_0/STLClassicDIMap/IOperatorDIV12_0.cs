/*
 * Describes the status an STL operator yields: targets for the statement, the operand and an extra
 * slot, plus the operator's format and type class.
 */
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.STLClassicDIMap
{
  internal interface IOperatorDIV12_0
  {
    /// <summary>
    /// Statement is the only settable member of this interface.
    /// </summary>
    StatusTarget Statement { get; set; }
    StatusTarget Operand { get; }
    StatusTarget Extra { get; }
    Format OperatorFormat { get; }
    TypeClass OperatorType { get; }
  }
}
