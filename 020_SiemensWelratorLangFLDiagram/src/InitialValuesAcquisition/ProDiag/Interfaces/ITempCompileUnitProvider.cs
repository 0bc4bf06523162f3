/*
 * Creates a temporary compile unit for a target block, based on a source compile unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface ITempCompileUnitProvider
  {
    ICompileUnit CreateTempCompileUnit(IBlock targetBlock, ICompileUnit sourceCompileUnit);
  }
}
