using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    public interface IBlockReferenceResolver
    {
        /// <summary>
        /// This methods caches calculated BlockReferences during tree build.
        /// It is invalid after start of code generation, creates ToDos and therefore is not 
        /// subject to in rule change detection.
        /// 
        /// After code generation decide which kind of BlockReferenceResolver you want to use 
        /// for BackEnd API methods.
        /// 
        /// <see cref="BlockReferenceType"/>
        /// </summary>
        /// <param name="block"></param>
        /// <param name="blockReferenceType"></param>
        /// <returns></returns>
        IFBlockReferences GetBlockReferencesFor(IOfflineBlockBase block, BlockReferenceType blockReferenceType = BlockReferenceType.Block);
        /// <summary>
        /// Drops the cached references of one block, so the next GetBlockReferencesFor call for it
        /// recalculates them instead of returning stale ones.
        /// </summary>
        void Invalidate(IOfflineBlockBase block);
    }
}
