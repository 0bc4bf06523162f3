/*
 * Declares the result enums for copy-block calculation and handling, the kinds of copy-block
 * width, a copy-block description, and the calculator that turns memory segments into copy blocks.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock
{
    public enum CopyBlockCalculationResult
    {
        Success,
        Failure
    }

    public enum CopyBlockHandlerResult
    {
        Success,
        Failure,
        EmptyBlock
    }
}

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock.Interface
{
    internal enum CopyBlockWidth
    {
        Bit,
        Byte,
        Word,
        DWord,
        LWord,
        String,
        WString
    }

    /// <summary>
    /// Describes one copy by its source and destination area and offset, an element width and a
    /// count.
    /// </summary>
    internal interface ICopyBlock
    {
        ParameterArea SourceArea { get; }

        ParameterArea DestinationArea { get; }

        uint SourceOffset { get; }

        uint DestinationOffset { get; }

        CopyBlockWidth Width { get; }

        uint Count { get; }
    }

    /// <summary>
    /// The status and the block sequence come back together as one tuple.
    /// </summary>
    internal interface ICopyBlockCalculator
    {
        (CopyBlockCalculationResult, IEnumerable<ICopyBlock>) Calculate(IEnumerable<ICopyBlockMemorySegment> copyBlockMemorySegments);
    }
}
