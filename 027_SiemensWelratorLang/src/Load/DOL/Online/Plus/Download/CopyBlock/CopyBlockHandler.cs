using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock.Interface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.CopyBlock
{
    /// <summary>
    /// Produces the value-initial delta blob only when the user chose to keep current data block
    /// values.
    /// </summary>
    internal class CopyBlockHandler
    {
        private readonly IDataBlockValueHandlingSettings m_DataBlockValueHandlingSettings;

        private readonly ICopyBlockCalculator m_CopyBlockCalculator;

        private readonly ICopyBlockBlobGenerator m_CopyBlockBlobGenerator;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CopyBlockHandler"/> class
        /// </summary>
        /// <param name="dataBlockValueHandlingSettings">Data block value handling setting which we obtained from the user selection </param>
        /// <param name="copyBlockCalculator">Instance of copy block calculator</param>
        /// <param name="copyBlockBlobGenerator">Instance of copy block blob generator</param>
        /// <exception cref="ArgumentNullException">Throws if any of the arguments is null</exception>
        public CopyBlockHandler(IDataBlockValueHandlingSettings dataBlockValueHandlingSettings, 
            ICopyBlockCalculator copyBlockCalculator, ICopyBlockBlobGenerator copyBlockBlobGenerator)
        {
            m_DataBlockValueHandlingSettings = dataBlockValueHandlingSettings ?? throw new ArgumentNullException(nameof(dataBlockValueHandlingSettings));
            m_CopyBlockCalculator = copyBlockCalculator ?? throw new ArgumentNullException(nameof(copyBlockCalculator));
            m_CopyBlockBlobGenerator = copyBlockBlobGenerator ?? throw new ArgumentNullException(nameof(copyBlockBlobGenerator));
        }

        /// returns the value initial delta in bytes for all the copy block memory segments
        /// <param name="copyBlockMemorySegments"> copy block memory segments</param>
        internal (CopyBlockHandlerResult, IReadOnlyList<byte>) GetValueInitialDeltaForCopyBlocks(
            IEnumerable<ICopyBlockMemorySegment> copyBlockMemorySegments)
        {
            // An empty or null segment list gives EmptyBlock here, before the calculator, which
            // would throw on empty input.
            if (copyBlockMemorySegments is null || !copyBlockMemorySegments.Any())
            {
                return (CopyBlockHandlerResult.EmptyBlock, Array.Empty<byte>());
            }

            // Any mode other than KeepValues also yields EmptyBlock, so nothing is calculated or
            // generated for it.
            if (!HasUserSelectedKeepValueOptions())
            {
                return (CopyBlockHandlerResult.EmptyBlock, Array.Empty<byte>());
            }

            (CopyBlockCalculationResult CopyBlockCalculationResult, IEnumerable<ICopyBlock> CopyBlocks) =
                m_CopyBlockCalculator.Calculate(copyBlockMemorySegments);

            // A calculation failure returns an empty byte array, and the partial block list is
            // never passed to the blob generator.
            if (CopyBlockCalculationResult is CopyBlockCalculationResult.Failure)
            {
                return (CopyBlockHandlerResult.Failure, Array.Empty<byte>());
            }

            var valueIntialDeltaBytes = m_CopyBlockBlobGenerator.GenerateValueInitialDelta(CopyBlocks);

            return (CopyBlockHandlerResult.Success, valueIntialDeltaBytes);
        }

        /// returns whether the user selected keep value mode is selected or not
        /// <returns> boolean value indicating the keep mode selection</returns>
        private bool HasUserSelectedKeepValueOptions()
        {
            return m_DataBlockValueHandlingSettings.UserSelection == DataBlockValueHandlingMode.KeepValues;
        }
    }
}
