namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Limits of the signal delay time of a PROFINET link (in ns, as <see cref="CableData.SignalDelayTime"/>): the
    /// least delay a measured or entered cable has, and the most a link to an interface that forwards by store and
    /// forward (PnIrtForwardingMode Sf) may have.
    /// </summary>
    internal enum CableDataConstantsPN : uint
    {
        MinSignalDelayTime = 10,
        SF_MaxSignalDelayTime = 4000
    }
}
