/*
 * Describes the correction link of a jump label: its context group, four index values for block
 * number, DB number, DB length and start offset, and its data member and data block entries.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IGlobalFProgramJumpLabelCorrectionLink : ICorrectionDataBlockNextEntry
    {
        ICorrectionBlockContextGroup CorrectionBlockContextGroup { get; }
        uint CorrectionBlockNumberIndex { get; }
        uint CorrectionDbNumberIndex { get; }
        uint CorrectionDbLengthIndex { get; }
        uint CorrectionStartOffsetInDbIndex { get; }

        IEnumerable<ICorrectionDataMemberEntry> CorrectionDataMemberEntries { get; }
        IEnumerable<ICorrectionDataBlockEntry> CorrectionDataBlockEntries { get; }
    }
}
