namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Defines the interface for a safety program signature extractor.
    /// </summary>
    public interface ISafetyProgramSignatureExtractor
    {
        /// <summary>
        /// Gets the collective functional signature of the safety program.
        /// </summary>
        ulong GetCollectiveFunctionalSignature();

        /// <summary>
        /// Gets the software functional signature of the safety program.
        /// </summary>
        ulong GetSoftwareFunctionalSignature();

        /// <summary>
        /// Gets the hardware functional signature of the safety program.
        /// </summary>
        ulong GetHardwareFunctionalSignature();

        /// <summary>
        /// Gets the communication address functional signature of the safety program.
        /// </summary>
        ulong GetCommunicationAddressFunctionalSignature();
    }
}
