/*
 * Splits a set of plain blocks into a used and an unused group. The constructor copies every input
 * block into the unused group, and each AddUsed call moves blocks across, so a block is reported
 * as used at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake
{
    public class BlocksToCreateData
    {
        private readonly ICollection<IFPlainBlock> m_UnUsedFPlainBlocks;
        private readonly ICollection<IFPlainBlock> m_UsedFPlainBlocks = new List<IFPlainBlock>();

        internal BlocksToCreateData(IEnumerable<IFPlainBlock> blocks)
        {
            // Copying the input means later removals never change the caller's collection. A null
            // input throws ArgumentNullException.
            var enumerable = blocks != null ? new List<IFPlainBlock>(blocks) : null;
            this.m_UnUsedFPlainBlocks = enumerable ?? throw new ArgumentNullException(nameof(blocks));
        }

        public IEnumerable<IFPlainBlock> UsedFPlainBlocks => this.m_UsedFPlainBlocks;

        public IEnumerable<IFPlainBlock> UnUsedFPlainBlocks => this.m_UnUsedFPlainBlocks;
        
        public void AddUsed(params IFPlainBlock[] usedLibraryBlocks)
        {
            if (usedLibraryBlocks == null)
            {
                throw new ArgumentNullException(nameof(usedLibraryBlocks));
            }

            foreach (var entry in usedLibraryBlocks)
            {
                // A block that is already used is skipped, so duplicates are harmless. A block
                // that was never in the unused group is still added to the used group, because
                // Remove simply returns false for it.
                if (!this.m_UsedFPlainBlocks.Contains(entry))
                {
                    this.m_UnUsedFPlainBlocks.Remove(entry);
                    this.m_UsedFPlainBlocks.Add(entry);
                }
            }
        }

        public void AddUsed(IEnumerable<IFPlainBlock> usedLibraryBlocks)
        {
            // A null sequence reaches the array overload as null and throws there.
            this.AddUsed(usedLibraryBlocks?.ToArray());
        }
    }
}
