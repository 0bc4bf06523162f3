using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public class PlainBlockExtractor : IPlainBlockExtractor
    {
        public IEnumerable<IFPlainBlock> GetFPlainBlocks(IEnumerable<IFPlainBlock> plains)
        {
            // The null check happens when the method is called, but traversal is deferred until
            // the result is enumerated.
            return FindAllPlains(plains ?? throw new System.ArgumentNullException(nameof(plains)))
                .OrderBy(item => item.Block.BlockType, Comparer);
        }

        private class BlockTypeComparer : IComparer<BlockClass>
        {
            /// <summary>
            /// Library FCs and FCs share rank 1 and FBs come after them. A block type that is not
            /// in this table ranks after all listed types.
            /// </summary>
            private readonly Dictionary<BlockClass, int> m_Order = new Dictionary<BlockClass, int>
            {
                { BlockClass.OfflineLibraryFC, 1 },
                { BlockClass.FC, 1 },
                { BlockClass.FB, 2 }
            };

            public int Compare(BlockClass x, BlockClass y)
            {
                // The difference of small ranks cannot overflow. OrderBy is stable, so the
                // discovery order is kept within each rank.
                return Rank(x) - Rank(y);
            }

            private int Rank(BlockClass blockClass)
            {
                return m_Order.TryGetValue(blockClass, out var rank) ? rank : m_Order.Values.Max() + 1;
            }
        }

        private static readonly IComparer<BlockClass> Comparer = new BlockTypeComparer();

        /* 
         * Simple inheritance example and corresponding splitting:
         * 
         *        ModuleFB___        MasterBlockFb___
         *       /               \                    \
         *  ModuleFC_A_FB_   ModuleFC_B_FB_      MasterBlockFC_FB_
         *        /               \                              \
         *  ModuleFC_A_FC_   ModuleFC_B_FC_                MasterBlockFC_FC_
         * 
         *  1) INNERMOST_ITEM: FB_MasterBlockFC_FC_
         *  2) extract interface           (FB_MasterBlockFC_FC_)
         *  3) check if slave is a FB      (FB_MasterBlockFC_FB_)
         *  4) set innermost_item to slave (FB_MasterBlockFC_FC_)
         *  5) goto step 2
         *  6) extract interface           (MasterBlockFC_FC_)
         *  7) check if slave is a FB   -> FB_MasterBlockFC_FB_
         *  8) set innermost_item to slave (FB_MasterBlockFC_FB_)
         *  9) goto step 2
         * 10) extract interface           (ModuleFB___)
         * 11) check if slave is a FB   -> FB_MasterBlockFC_FB_ -> already yielded? yes
         * 
         * A more complex example including interfaceextraction:
         * 
         *      Fb___    Fc_FB_I_ --> Fc_Fc_FB_I_I_   Fc_Fb_FB_I_
         *      /   \              /                        
         * Fc_FB_X_ Fc_FB_Y_ Fc_Fb_FC_FB_X_  Fc_Fb_FC_Fc_FC_FB_Y_
         * 
         * 1) INNERMOST ITEM: Fc_FB_Y_
         * 2) extract interface from Fc_FB_Y_ 
         *   -> extracted item: Fc_Fc_FB_I_I_ 
         *   -> extract interface INNERMOST ITEM became Fc_Fc_FB_I_I_
         *   -> extract interface: -> extracted item: Fc_FB_I_
         *   -> extract interface INNERMOST ITEM became Fc_Fc_FC_I_I_
         *   -> extract interface: -> extracted item: Fb___
         *   -> extract interface INNERMOST ITEM became Fb___
         *   -> extract interface done
         *       checkif Fb___ is already in list: No
         *       yield return Fb___
         * 3) extract interface INNERMOST ITEM became Fc_Fc_FB_I_I_
         *    complete extract. No new items.
         * 4) extract interface INNERMOST ITEM became Fc_Fc_FC_I_I_
         *     -> extract interface: -> extracted item: Fc_FB_I_
         *     -> extract interface INNERMOST ITEM became Fc_FB_I_
         *     -> extract interface: -> extracted item: Fc_Fb_FC_FB_X_
         *     -> extract interface INNERMOST ITEM became Fc_Fb_FC_FB_X_
         *     -> extract interface: -> extracted item: Fc_Fb_FC_Fc_FC_FB_Y_
         *     -> extract interface INNERMOST ITEM became Fc_Fb_FC_Fc_FC_FB_Y_
         *     -> extract interface: -> extracted item: Fc_Fb_FB_I_
         *     -> extract interface INNERMOST ITEM became Fc_Fb_FB_I_
         *     -> extract interface: -> extracted items are already yielded.
         *        no new items
         */
        private IEnumerable<IFPlainBlock> FindAllPlains(IEnumerable<IFPlainBlock> plains)
        {
            foreach (var item in FindAllPlains(plains, new List<IFPlainBlock>()))
            {
                yield return item;
            }
        }

        private IEnumerable<IFPlainBlock> FindAllPlains(IEnumerable<IFPlainBlock> plains, List<IFPlainBlock> visited)
        {
            // Visited is shared by nested calls, so a block reachable by several paths is
            // yielded only once.

            // The Where is evaluated lazily per element, so blocks added earlier in this same call
            // are skipped.
            foreach (var plainBlock in plains.Where(t => !visited.Contains(t)))
            {
                visited.Add(plainBlock);

                // For an instance data block, the plain block of its function block is yielded
                // before the instance itself.
                if (plainBlock.FBlock is IFInstanceDataBlock fb)
                {
                    var slaveFc = fb.FunctionBlock.GetFBlockExtension<IFPlainBlock>();

                    // MB1_2_FB -> MB1_2_FC_FB breaks the chain!
                    if (!visited.Contains(slaveFc))
                    {
                        var items = new List<IFPlainBlock> { slaveFc };
                        foreach (var item in FindAllPlains(items, visited))
                        {
                            yield return item;
                        }
                    }
                }

                // Multi-instances, library FCs and user FCs are each resolved depth first and
                // yielded before the block that uses them, so dependencies come first.
                foreach (var multiInstanceFb in FindAllPlains(plainBlock.FBlock.BlockInterface.GetMultiInstances(), visited))
                {
                    yield return multiInstanceFb;
                }

                var usedFcs = plainBlock.FBlock.UsedReferences(BlockReferenceType.CalledFCs, false);
                if (usedFcs is IFBlockReferences usedReferences)
                {
                    foreach (var library in FindAllPlains(usedReferences.AllLibraryFcs, visited))
                    {
                        yield return library;
                    }

                    foreach (var calledFc in FindAllPlains(usedReferences.AllUserPlainFFcs, visited))
                    {
                        yield return calledFc;
                    }
                }

                // The block itself comes last, after everything it depends on.
                yield return plainBlock;
            }
        }
    }
}
