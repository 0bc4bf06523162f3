/*
 * Immutable pair of the creation evaluation and the resulting block interface info. The failure
 * paths in BlockInterfaceInfoContainer pass null for the info, so callers check Evaluation before
 * using it.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    internal class BlockInterfaceInfoCreationResult : IBlockInterfaceInfoCreationResult
    {
        public BlockInterfaceInfoCreationResult(BlockInterfaceCreationEvaluation evaluation, IBlockInterfaceInfo blockInterfaceInfoIdent)
        {
            BlockInterfaceInfoIdent = blockInterfaceInfoIdent;
            Evaluation = evaluation;
        }

        public IBlockInterfaceInfo BlockInterfaceInfoIdent { get; }

        public BlockInterfaceCreationEvaluation Evaluation { get; }
    }
}
