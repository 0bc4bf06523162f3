namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// What a Cytato and SLC run started from the sync domain's page is for, passed where a run takes the flags of
    /// the info files to generate (bits 1 to 16; default 31): a value above them asks for no file.
    /// </summary>
    internal enum CytatoCheckResults : byte
    {
        /// <summary>The check whether the IRT reserved length exceeds the reserved IRT bandwidth.</summary>
        IrtResLenExceedsReservedIrtBandwidth = 32
    }
}
