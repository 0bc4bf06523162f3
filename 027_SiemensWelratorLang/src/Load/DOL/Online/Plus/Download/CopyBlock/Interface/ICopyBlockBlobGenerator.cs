/*
 * Produces the initial-value delta bytes as a read-only list from a sequence of copy blocks.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock.Interface
{
    internal interface ICopyBlockBlobGenerator
    {
        IReadOnlyList<byte> GenerateValueInitialDelta(IEnumerable<ICopyBlock> copyBlocks);
    }
}
