/*
 * Holds one immutable copy operation: a source and a destination parameter area, an offset in
 * each, a width and a count. The constructor sets all six values and the getters then expose them
 * read-only through ICopyBlock.
 */
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock.Interface;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.SwifDotNet;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock
{
    internal class CopyBlock : ICopyBlock
    {
        public CopyBlock(ParameterArea sourceArea, ParameterArea destinationArea, uint sourceOffset, uint destinationOffset, CopyBlockWidth width, uint count)
        {
            this.SourceArea = sourceArea;
            this.DestinationArea = destinationArea;
            this.SourceOffset = sourceOffset;
            this.DestinationOffset = destinationOffset;
            this.Width = width;
            this.Count = count;
        }

        public ParameterArea SourceArea { get; }

        public ParameterArea DestinationArea { get; }

        public uint SourceOffset { get; }

        public uint DestinationOffset { get; }

        public CopyBlockWidth Width { get; }

        /// <summary>
        /// CopyBlockBlobGenerator writes this value into the slot after the two offsets, which it
        /// names the number of bytes.
        /// </summary>
        public uint Count { get; }
    }
}
