namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>Values of the IOCR block of the link's slaves.</summary>
    internal enum PnIoCrBlockExtent
    {
        /// <summary>The ethertype of RT class high-priority frames (the PROFINET ethertype).</summary>
        Ethertype_RTC_HP = 0x8892
    }
}
