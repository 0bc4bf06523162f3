/*
 * Equality comparer that treats two block sequences as equal when their SectionId values match, so
 * a set built with it, such as the set of unreachable sequences to delete, holds sequences by id
 * rather than by reference.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal class BlockSequenceComparer : IEqualityComparer<BlockSequence>
    {
        #region IEqualityComparer<BlockSequence> Members

        public bool Equals(BlockSequence x, BlockSequence y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            else if (x == null || y == null)
            {
                return false;
            }
            else
            {
                return x.SectionId == y.SectionId;
            }
        }

        public int GetHashCode(BlockSequence obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The id itself is the hash, which keeps it consistent with Equals.
            return obj.SectionId;
        }

        #endregion
    }
}
