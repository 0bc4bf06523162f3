namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// The bandwidth an interface reserves for cyclic IO data when it is not synchronized: its RT and IRT share.
    /// </summary>
    public interface IBandwidthContainer
    {
        long RTBandwidth { get; }

        long IRTBandwidth { get; }
    }
}
