/*
 * Factory that gives a graph-oriented FLD unit compiler for a compile unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph.DLC
{
    internal interface IFldUnitCompilerClassicForGraphDlc
    {
        IFldUnitCompilerClassicForGraph GetNewFLDGraphNet(ICompileUnit compileUnit);
    }
}
