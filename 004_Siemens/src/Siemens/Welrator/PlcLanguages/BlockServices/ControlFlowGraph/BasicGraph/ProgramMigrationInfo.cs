/*
 * Keeps one BlockMigrationInfo per code block of a controller and runs program-wide passes over
 * them. CreateBlockMigrationInfos clears the map and registers an info for every block from
 * plc.Lookup, giving each info a back-reference to this object. The label, jump, open-DB,
 * partial-DB-access and line-info passes then enumerate the blocks again and forward each block
 * that is not know-how protected to its info. Because those passes look infos up by block,
 * CreateBlockMigrationInfos must already have run for the same controller.
 * GetAdditionalInterfacemember and RemoveFromAdditionalInterfaceList fan out across all registered
 * infos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph.Bindings;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Common;
using Siemens.Welrator.PlcLanguages.MC7Plus;
using Siemens.Welrator.PlcLanguages.PlcMigration.Bindings;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal sealed class ProgramMigrationInfo
    {
        /// <summary>
        /// Keyed by code block. The property below exposes this same dictionary, so changes made
        /// through it affect every lookup here.
        /// </summary>
        private readonly Dictionary<ICodeBlock, BlockMigrationInfo> m_BlockMigrationInfos = new Dictionary<ICodeBlock, BlockMigrationInfo>(30);
        public Dictionary<ICodeBlock, BlockMigrationInfo> BlockMigrationInfos { get { return m_BlockMigrationInfos; } }

        /// <summary>
        /// Returns false when cancellation stops the loop, and the infos added before that point
        /// stay registered. feedBackServices must be non-null, since its cancellation provider and
        /// progress service are used directly.
        /// </summary>
        public bool CreateBlockMigrationInfos(VELVOTROInfo plc, VelvoTroMigrationFeedbackServices feedBackServices)
        {
            if (plc == null) throw new System.ArgumentNullException("plc"); bool success = true;

            #region step 0: collect program blocks

            // clear old infos
            ClearBlockMigrationInfos();

            // collect program blocks of controller
            var programBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>().ToList();

            #endregion

            #region step 1: initialize all program blocks

            var cancellationProvider = feedBackServices.CancellationProvider;
            // The block list is materialized first, so its Count can size the progress consumer
            // and the lookup is enumerated only once. Progress advances once per registered block.
            using (var progressConsumer = feedBackServices.ProgressService.NewProgressConsumer(programBlocks.Count))
            {
                foreach (var codeBlock in programBlocks)
                {
                    // Cancellation is checked before each block. With 10 blocks and a cancel
                    // requested after the fourth is registered, exactly four infos exist and the
                    // method returns false.
                    if (cancellationProvider.IsCanceled) { success = false; break; }

                    // Registration throws ArgumentException if the lookup yields the same block
                    // twice, because AddBlockMigrationInfo uses Dictionary.Add.
                    var blockMigrationInfo = new BlockMigrationInfo(codeBlock, codeBlock.Language);

                    AddBlockMigrationInfo(blockMigrationInfo);

                    progressConsumer.Increment();
                }
            }

            #endregion

            return success;
        }
        /// <summary>
        /// Performs the same registration without progress reporting or cancellation. It enumerates
        /// the lookup lazily and returns true whenever it finishes.
        /// </summary>
        internal bool CreateBlockMigrationInfos(VELVOTROInfo plc)
        {
            // check input parameter
            if (plc == null) throw new System.ArgumentNullException("plc");

            #region step 0: clear old infos

            // clear old infos
            ClearBlockMigrationInfos();

            // collect program blocks of controller
            var programBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>();

            #endregion

            #region step 1: initialize all program blocks

            foreach (var codeBlock in programBlocks)
            {
                var blockMigrationInfo = new BlockMigrationInfo(codeBlock, codeBlock.Language);
                AddBlockMigrationInfo(blockMigrationInfo);
            }

            #endregion

            return true;
        }


        public bool AddLabelInfos2BlockMigrationInfoPhase1(VELVOTROInfo plc)
        {
            // check input parameter
            if (plc == null) throw new System.ArgumentNullException("plc");

            #region step 1: search all available code blocks

            var codeBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>();

            #endregion

            #region step 2: add all labelinfos

            // iterate through all program blocks
            foreach (var codeBlock in codeBlocks)
            {
                // Know-how-protected blocks are skipped, so their infos get no label infos. For
                // any other block, an unregistered info comes back null and the next call throws
                // NullReferenceException.
                if (codeBlock.IsKnowHowProtected == false)
                {
                    // Get the corresponding BlockMigrationInfo
                    var blockMigrationInfo = GetBlockMigrationInfo(codeBlock);

                    blockMigrationInfo.AddLabelInfos2BlockMigrationInfoPhase1(codeBlock);
                }
            }


            #endregion

            return true;
        }
        public bool AddJumpInfos2BlockMigrationInfoPhase1(VELVOTROInfo plc)
        {
            // check input parameter
            if (plc == null) throw new System.ArgumentNullException("plc");

            #region step 1: search all available code blocks

            var codeBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>();

            #endregion

            #region step 2: add all jumpinfos

            // iterate through all program blocks
            foreach (var codeBlock in codeBlocks)
            {
                if (codeBlock.IsKnowHowProtected == false)
                {
                    // Get the corresponding BlockMigrationInfo
                    var blockMigrationInfo = GetBlockMigrationInfo(codeBlock);

                    blockMigrationInfo.AddJumpInfos2BlockMigrationInfoPhase1(codeBlock);
                }
            }

            #endregion

            return true;
        }
        public bool AddOpenDBInfos2BlockMigrationInfoPhase1(VELVOTROInfo plc, IDictionary<IBlock, IList<ImplicitStructuredOpenDB>> dictionary)
        {
            // Check input parameter
            if (plc == null) throw new System.ArgumentNullException("plc");

            #region step 1: search all available code blocks

            bool result = true;

			var codeBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>();

            #endregion

            #region step 2: add all openDBinfos

            // iterate through all program blocks
            foreach (var codeBlock in codeBlocks)
            {
                if (codeBlock.IsKnowHowProtected == false)
                {
                    // Get the corresponding BlockMigrationInfo
                    var blockMigrationInfo = GetBlockMigrationInfo(codeBlock);

                    result = blockMigrationInfo.AddOpenDBInfos2BlockMigrationInfoPhase1(codeBlock, dictionary);
                }
            }

            #endregion

            return result;
        }
        public bool AddPartialDBAccessInfos2BlockMigrationInfoPhase1(VELVOTROInfo plc)
        {
            // check input parameter
            if (plc == null) throw new System.ArgumentNullException("plc");

            #region step 1: search all available code blocks

            bool result = true;

			var codeBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>();

            #endregion

            #region step 2: add all partialDBaccessinfos

            // iterate through all program blocks
            foreach (var codeBlock in codeBlocks)
            {
                if (codeBlock.IsKnowHowProtected == false)
                {
                    // Get the corresponding BlockMigrationInfo
                    var blockMigrationInfo = GetBlockMigrationInfo(codeBlock);

                    result = blockMigrationInfo.AddPartialDBAccessInfos2BlockMigrationInfoPhase1(codeBlock);
                }
            }

            #endregion

            return result;
        }
        public bool FillLineInfosPhase2(VELVOTROInfo plc)
        {
            // check input parameter
            if (plc == null) throw new System.ArgumentNullException("plc");

            #region step 1: search all available code blocks

            bool result = true;

			var codeBlocks = plc.Lookup.EnumerateBlocks<ICodeBlock>();

            #endregion

            #region step 2: add all lineinfos

            // iterate through all program blocks
            foreach (var codeBlock in codeBlocks)
            {
                if (codeBlock.IsKnowHowProtected == false)
                {
                    // Get the corresponding BlockMigrationInfo
                    var blockMigrationInfo = GetBlockMigrationInfo(codeBlock);

					// Every unprotected block gets its line infos filled for all label parts via
					// OtLabelPart.All. The result variable is never changed, so the method returns
					// true unless a call throws.
					blockMigrationInfo.FillLineInfosPhase2(codeBlock, BlockMigrationInfo.LineInfo.OtLabelPart.All);
				}
            }

            #endregion

            return result;
        }

        public void AddBlockMigrationInfo(BlockMigrationInfo blockMigrationInfo)
        {
            // The info receives its owning ProgramMigrationInfo before insertion. The cast
            // requires Block to be an ICodeBlock, and a block that is already present makes Add
            // throw ArgumentException.
            blockMigrationInfo.ProgramMigrationInfo = this;

            BlockMigrationInfos.Add((ICodeBlock)blockMigrationInfo.Block, blockMigrationInfo);
        }
        /// <summary>
        /// Returns null for a null block or for a block with no registered info, rather than
        /// throwing.
        /// </summary>
        public BlockMigrationInfo GetBlockMigrationInfo(ICodeBlock block)
        {
            BlockMigrationInfo blockMigrationInfo = null;
            if (block != null)
            {
                m_BlockMigrationInfos.TryGetValue(block, out blockMigrationInfo);
            }

            return blockMigrationInfo;
        }

        public void ClearBlockMigrationInfos()
        {
            // Each info's ClearLists(true) runs before the map is emptied, so infos still
            // referenced elsewhere have had that call made on them.
            foreach (var blockMigrationInfo in m_BlockMigrationInfos.Values)
            {
                blockMigrationInfo.ClearLists(true);
            }
            m_BlockMigrationInfos.Clear();
        }

        public void GetAdditionalInterfacemember(ref List<IBlock> inputList, ref List<IBlock> tempList)
        {
            // The first pass lets every info update both lists. The second pass runs only
            // afterwards, so its containment checks see everything the first pass added.
            foreach (var blockMigrationInfo in m_BlockMigrationInfos.Values)
            {
                blockMigrationInfo.GetAdditionalInterfacemember(ref inputList, ref tempList);
            }

            foreach (var blockMigrationInfo in m_BlockMigrationInfos.Values)
            {
                foreach (var openDbInfo in blockMigrationInfo.OpenDbInfos)
                {
                    // An open-DB info sourced from OpnCoilFLD adds its block to tempList only when
                    // neither list holds it yet. If two infos open the same block X, X is added
                    // once.
                    if (openDbInfo.SourceOfOpenDB == BlockMigrationInfo.OpenDBInfo.OpenDBSource.OpnCoilFLD && !inputList.Contains(openDbInfo.Block) && !tempList.Contains(openDbInfo.Block))
                    {
                        tempList.Add(openDbInfo.Block);
                    }
                }
            }
        }
        internal void RemoveFromAdditionalInterfaceList(List<IBlock> inputList)
        {
            // Forwards the same inputList to each registered info in turn.
            foreach (var blockMigrationInfo in m_BlockMigrationInfos.Values)
            {
                blockMigrationInfo.RemoveFromAdditionalInterfaceList(inputList);
            }
        }
    }
}
