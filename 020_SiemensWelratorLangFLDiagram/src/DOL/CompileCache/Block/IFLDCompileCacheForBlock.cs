/*
 * Gives block-level access to the compile cache of one network, looked up by compile unit.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Block
{
    internal interface IFLDCompileCacheForBlock
    {
        IFLDCompileCacheForNetwork GetNetworkCache(ICompileUnit compileUnit);
    }
}
