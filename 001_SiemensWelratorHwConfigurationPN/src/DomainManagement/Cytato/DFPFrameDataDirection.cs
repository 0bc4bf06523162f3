namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>The direction of a dynamic frame packing frame seen from the IO controller: to it (inbound) or from it (outbound).</summary>
    internal enum DFPFrameDataDirection
    {
        inbound = 0,
        outbound = 1
    }
}
