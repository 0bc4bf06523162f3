/*
 * Parameter direction with three values; Input is zero and therefore the default.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
  internal enum Direction
  {
    Input,
    Output,
    Inout
  }
}
