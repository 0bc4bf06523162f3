/*
 * Public factory giving a graph net for a compile unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph.DLC
{
    public interface IGraphMigToFldDlc
    {
        IFLDGraphNet GetNewGraphNet(ICompileUnit compileUnit);
    }
}
