/*
 * Hands consistency checks the FLD compile cache of the network for a given compile unit.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConsistencyCheckCache
{
	internal interface IFLDConsistencyCheckCache
	{
		IFLDCompileCacheForNetwork GetFLDCacheForNetwork(ICompileUnit compileUnit);
	}
}
