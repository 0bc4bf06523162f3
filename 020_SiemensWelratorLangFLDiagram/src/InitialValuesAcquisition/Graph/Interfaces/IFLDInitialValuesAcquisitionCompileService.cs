/*
 * Stores and returns FLD trees keyed by compile unit and plus fragments keyed by block for initial
 * values acquisition. Each Add method has a matching Get method with the same key type.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph.Interfaces
{
  internal interface IFLDInitialValuesAcquisitionCompileService
  {
    void AddCompileTree(ICompileUnit compileUnit, IFLDTree tree);
    void AddPlusFragment(IBlock block, IFLDPlusFragment frag);
    IFLDTree GetTree(ICompileUnit compileUnit);
    IFLDPlusFragment GetPlusFragment(IBlock block);
  }
}
