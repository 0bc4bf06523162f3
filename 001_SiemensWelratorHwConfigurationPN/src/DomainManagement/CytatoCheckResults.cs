namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// What a Cytato and SLC run started from the sync domain's page checks, passed where a run takes the flags of
    /// the info files to generate: the check of the bandwidth runs the whole sequence, with all files (31, as the
    /// other callers' ToBeBuild).
    /// </summary>
    internal enum CytatoCheckResults : byte
    {
        /// <summary>The check whether the IRT reserved length exceeds the reserved IRT bandwidth.</summary>
        IrtResLenExceedsReservedIrtBandwidth = 31
    }
}
