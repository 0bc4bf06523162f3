/*
 * Caches, for each block and reference type, the references the block reports as used. Each set is
 * computed on its first request and reused after that, until Invalidate drops every cached type
 * for that block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup
{
  internal class BlockReferenceResolver : IBlockReferenceResolver
  {
    private readonly IDictionary<IOfflineBlockBase, IDictionary<BlockReferenceType, IFBlockReferences>> m_BlockReferences;

    public BlockReferenceResolver() 
    {
      m_BlockReferences = new Dictionary<IOfflineBlockBase, IDictionary<BlockReferenceType, IFBlockReferences>>();
    }

    public IFBlockReferences GetBlockReferencesFor(IOfflineBlockBase block, BlockReferenceType blockReferenceType = BlockReferenceType.Nodes) 
    {
      if(block == null)
      {
        throw new System.ArgumentException("blockis null");
      }

      IDictionary<BlockReferenceType, IFBlockReferences> referencesPair;
      if(!m_BlockReferences.TryGetValue(block, out referencesPair))
      {
        // The inner map is registered before the lookup, so later reference types for the same
        // block are stored in the same map.
        referencesPair = new Dictionary<BlockReferenceType, IFBlockReferences>();
        m_BlockReferences.Add(block, referencesPair);
      }

      IFBlockReferences blockrefs;

      if (!referencesPair.TryGetValue(blockReferenceType, out blockrefs))
      {
        // If the block is not an IFBlock, the cast throws and nothing is cached for this type, but
        // the empty inner map added above stays.
        blockrefs = ((IFBlock)block).UsedReferences(blockReferenceType, true);
        referencesPair.Add(blockReferenceType, blockrefs);
      }
      return blockrefs;
    }

    public void Invalidate(IOfflineBlockBase block) 
    {
      // Removing a block that is not cached does nothing, and the next request recomputes every
      // type.
      m_BlockReferences.Remove(block);
    }
  }
}
