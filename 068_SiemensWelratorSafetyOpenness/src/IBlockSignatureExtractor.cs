namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Defines the interface for a block signature extractor.
    /// </summary>
    public interface IBlockSignatureExtractor
    {
        /// <summary>
        /// Gets the functional signature of a block.
        /// </summary>
        ulong GetFunctionalSignature();
    }
}
