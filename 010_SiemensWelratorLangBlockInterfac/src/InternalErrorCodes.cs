namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Explicit values start at 1, so 0 is never a valid code.
    /// </summary>
    internal enum InternalErrorCodes
    {
        /// <summary>
        /// Synchronizing the global type structure failed.
        /// </summary>
        StructureServiceSynchronizationFailed = 1,

        /// <summary>
        /// Synchrionizing the OMSp failed
        /// </summary>
        OMSpSynchronizationFailed = 2,

        /// <summary>
        /// Blob creation for one part of the interface failed.
        /// </summary>
        BlobGenerationFailed = 3,


        /// <summary>
        /// An attempt to recalculate the offsets of a library element was made. This operation is not supported.
        /// </summary>
        CalculateOffsetsOnLibElement = 4,

        /// <summary>
        /// Recalculating the offsets produced an error.
        /// </summary>
        CalculateOffsetsFailed = 5,
        /// <summary>
        /// The structure modification time does not match the one of the ldb.
        /// </summary>
        InvalidStructModificationTime = 6,
    }
}
