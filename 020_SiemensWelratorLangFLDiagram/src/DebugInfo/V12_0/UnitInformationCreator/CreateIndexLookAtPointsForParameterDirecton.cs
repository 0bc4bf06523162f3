/*
 * Two-valued direction, Input or Output, used when creating index look-at points for a parameter.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
  internal enum CreateIndexLookAtPointsForParameterDirecton
  {
    Input,
    Output
  }
}
