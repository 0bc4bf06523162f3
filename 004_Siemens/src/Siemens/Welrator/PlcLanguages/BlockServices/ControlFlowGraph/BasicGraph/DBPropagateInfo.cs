using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal class DBPropagateInfo
    {
        private IBlock m_Block;
        private Dictionary<IBlock, IList<IBlock>> m_PredecessorDictionary = new Dictionary<IBlock, IList<IBlock>>();

        public DBPropagateInfo(IBlock block)
        {
            m_Block = block;
        }

        /// <summary>
        /// Add a new Propagate with two blocks
        /// For every target (called user) a list 
        /// with source (callers) will be build
        /// </summary>
        /// <param name="source">the block which call the target</param>
        /// <param name="target">the block which should be called</param>
        internal void AddPropagate(IBlock source, IBlock target)
        {
            // A null target is ignored, so calls without a known target add nothing.
            if (target == null)
            {
                return;
            }

            IList<IBlock> predecessor;
            // A call from the analysed block itself only registers the target with an empty caller
            // list, so propagation stops there.
            if (source == m_Block)
            {
                if (!m_PredecessorDictionary.TryGetValue(target, out predecessor))
                {
                    // Block wurde mit CALL aufgerufen.
                    predecessor = new List<IBlock>(0);
                    m_PredecessorDictionary.Add(target, predecessor);
                }
            }
            else // modify existing predecessor list
            {
                // Callers are not deduplicated; FillList copes with repeats.
                if (m_PredecessorDictionary.TryGetValue(target, out predecessor))
                {
                    predecessor.Add(source);
                }
                else // no exist
                {
                    predecessor = new List<IBlock>(1); // NumberOfCallers
                    predecessor.Add(source);
                    m_PredecessorDictionary.Add(target, predecessor);
                }
            }
        }

        /// <summary>
        /// Get the list to all Propagate.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        internal IList<IBlock> GetBlocksToPropagate(IBlock target)
        {

            // The result always starts with the target itself, followed by its callers in
            // depth-first order.
            List<IBlock> blockList = new List<IBlock>(1);
            FillList(target, blockList);
            return blockList;
        }

        private void FillList(IBlock block, List<IBlock> blockList)
        {
            // Already-visited blocks are skipped, so cycles such as A calls B calls A end the
            // walk.
            if (blockList.Contains(block))
            {
                // In some circumstances the propagation list contains circles.
                return;
            }
            else
            {
                blockList.Add(block);
                IList<IBlock> predecessors;
                if (m_PredecessorDictionary.TryGetValue(block, out predecessors))
                {
                    foreach (IBlock caller in predecessors)
                    {
                        FillList(caller, blockList);
                    }
                }
            }
        }
    }
}
