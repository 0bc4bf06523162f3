/*
 * Turns memory segments into copy blocks. It first validates each segment: equal source and
 * destination area, and a non-zero length that is a multiple of 8 bits. It then groups segments by
 * destination area and sorts each group by destination offset. Neighbours in that order are
 * rejected if their byte ranges overlap. Runs that are contiguous in both source and destination
 * are merged into one block, whose width is the widest unit that divides its total bit length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock.Interface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock
{
    /// <inheritdoc />
    internal class CopyBlockCalculator : ICopyBlockCalculator
    {
        /// <summary>
        /// Sizes are in bits, because segment lengths are in bits.
        /// </summary>
        private const int LWordSize = 64;

        private const int DWordSize = 32;

        private const int WordSize = 16;

        private const int ByteSize = 8;

        /// <inheritdoc />
        public (CopyBlockCalculationResult, IEnumerable<ICopyBlock>) Calculate(
            IEnumerable<ICopyBlockMemorySegment> copyBlockMemorySegments)
        {
            // A null input is replaced by an empty list, so null and empty input both end in the
            // ArgumentException below.
            IEnumerable<ICopyBlockMemorySegment> segments = copyBlockMemorySegments ?? 
                                                            new List<ICopyBlockMemorySegment>();

            if (!segments.Any())
            {
                throw new ArgumentException("NULL segments Detected");
            }

            foreach (ICopyBlockMemorySegment segment in segments)
            {
                if (!Equals(segment.SourceArea, segment.DestinationArea))
                {
                    return (CopyBlockCalculationResult.Failure, new List<ICopyBlock>());
                }

                // Length is in bits and must be a whole number of bytes. Zero passes this test,
                // which is why it is checked separately below.
                if (segment.Length % 8 != 0)
                {
                    return (CopyBlockCalculationResult.Failure, new List<ICopyBlock>());
                }

                if (segment.Length == 0)
                {
                    return (CopyBlockCalculationResult.Failure, new List<ICopyBlock>());
                }
            }

            // Since every segment passed the equal-area check, each group also shares one source
            // area.
            var groupedMemorySegments = segments.GroupBy(segment => segment.DestinationArea)
                .ToDictionary(
                    group => group.Key,
                    group => group
                        .OrderBy(s => s.DestinationOffset)
                        .ToList());

            var copyBlocks = new List<ICopyBlock>();

            foreach (var group in groupedMemorySegments.Values)
            {
                // Only neighbours in destination-offset order are compared. Any overlap fails the
                // whole calculation and returns no blocks.
                for (int i = 1; i < group.Count; i++)
                {
                    var current = group[i - 1];
                    var next = group[i];

                    uint currentSrcOffsetfrom = current.SourceOffset;
                    // Ends are inclusive byte offsets. For example, offset 10 with length 32 bits
                    // covers bytes 10 through 13, so a next segment starting at 12 overlaps.
                    uint currentSrcOffsetEnd = current.SourceOffset + current.Length / ByteSize - 1;
                    uint nextSrcOffsetfrom = next.SourceOffset;
                    uint nextSrcOffsetEnd = next.SourceOffset + next.Length / ByteSize - 1;

                    uint currentDesOffsetFrom = current.DestinationOffset;
                    uint currentDesOffsetEnd = current.DestinationOffset + current.Length / ByteSize - 1;
                    uint nextDesOffsetFrom = next.DestinationOffset;
                    uint nextDesOffsetEnd = next.DestinationOffset + next.Length / ByteSize - 1;

                    bool isSourceOverlapping = next.SourceArea.Equals(current.SourceArea) &&
                        nextSrcOffsetfrom <= currentSrcOffsetEnd && 
                        !(nextSrcOffsetEnd < currentSrcOffsetfrom);

                    bool isDestinationOverlapping = next.DestinationArea.Equals(current.DestinationArea) &&
                        nextDesOffsetFrom <= currentDesOffsetEnd && 
                        !(nextDesOffsetEnd < currentDesOffsetFrom);

                    if (isSourceOverlapping)
                    {
                        return (CopyBlockCalculationResult.Failure, new List<ICopyBlock>());
                    }

                    if (isDestinationOverlapping)
                    {
                        return (CopyBlockCalculationResult.Failure, new List<ICopyBlock>());
                    }
                }

                // Builds maximal runs. Each run starts at index and grows while the next segment
                // begins exactly one byte past the current one's end, in both source and
                // destination.
                int index = 0;
                while (index < group.Count)
                {
                    
                    var currentCopyBlockGroup = new List<ICopyBlockMemorySegment> { group[index] };
                    var current = group[index];

                    int lookAheadIndex;
                    for (lookAheadIndex = index+1; lookAheadIndex < group.Count; lookAheadIndex++)
                    {
                        var next = group[lookAheadIndex];
                        uint length = current.Length / ByteSize;

                        if (next.SourceOffset != current.SourceOffset + length || 
                            next.DestinationOffset != current.DestinationOffset + length)
                        {
                            break;
                        }
                        currentCopyBlockGroup.Add(next);
                        current = next;
                    }
                    
                    var sourceArea = currentCopyBlockGroup.First().SourceArea;
                    var destinationArea = currentCopyBlockGroup.First().DestinationArea;
                    var sourceOffset = currentCopyBlockGroup.First().SourceOffset;
                    var destinationOffset = currentCopyBlockGroup.First().DestinationOffset;
                    // Total is in bits. For example, segment A (src 0, dst 0, 16 bits) and segment
                    // B (src 2, dst 2, 32 bits) merge to 48 bits.
                    var totalLength = (uint)currentCopyBlockGroup.Sum(g => g.Length);
                    var (widthFactor, copyBlockWidth) = GetWidthForGroup(totalLength);
                    copyBlocks.Add(new CopyBlock(sourceArea, destinationArea, sourceOffset, 
                        destinationOffset, copyBlockWidth, widthFactor));

                    // Skips every merged segment, so each segment lands in exactly one block. The
                    // count is at least one, so the loop always advances.
                    index += currentCopyBlockGroup.Count;
                }
            }
            // Blocks follow dictionary order of destination areas, then destination offset within
            // each area.
            return (CopyBlockCalculationResult.Success, copyBlocks);
        }

        /// <summary>
        /// Returns the unit count and the widest width dividing the total. For example, 48 bits is
        /// not divisible by 64 or 32 but is by 16, giving (3, Word), while 96 bits gives (3,
        /// DWord).
        /// </summary>
        private static (uint WidthFactor, CopyBlockWidth CopyBlockWidth) GetWidthForGroup(uint totalLength)
        {
            if (totalLength % LWordSize == 0)
            {
                return (totalLength / LWordSize, CopyBlockWidth.LWord);
            }

            if (totalLength % DWordSize == 0)
            {
                return (totalLength / DWordSize, CopyBlockWidth.DWord);
            }

            if (totalLength % WordSize == 0)
            {
                return (totalLength / WordSize, CopyBlockWidth.Word);
            }

            // Every segment length is a multiple of 8, so the total is too, and this division by
            // the byte size is exact.
            return (totalLength / ByteSize, CopyBlockWidth.Byte);
        }
    }
}
