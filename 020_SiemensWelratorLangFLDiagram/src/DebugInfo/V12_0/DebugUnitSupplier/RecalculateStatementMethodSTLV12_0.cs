/*
 * Delegate type for a routine that recalculates a statement from an STL debug value container and
 * returns an int.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  internal delegate int RecalculateStatementMethodSTLV12_0(DebugValueContainerSTLV12_0 debugValueContainer);
}
