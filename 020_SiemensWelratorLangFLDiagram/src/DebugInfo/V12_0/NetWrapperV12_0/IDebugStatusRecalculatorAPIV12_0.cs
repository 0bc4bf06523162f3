/*
 * Delegate type for a routine that recalculates the debug status of one debug information part and
 * returns an int.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
  internal delegate int RecalculateDebugStatusMethodForPartV12_0(DebugInformationPartV12_0 part);
}
