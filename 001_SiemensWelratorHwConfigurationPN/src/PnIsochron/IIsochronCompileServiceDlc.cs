namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// Compile service of the isochronous mode: the central isochronous-mode data of a module, and
    /// the number of the leading IO system of a bus system carrier.
    /// </summary>
    public interface IIsochronCompileServiceDlc
    {
        byte[] GetCentralIsochronousModeData(IConfigBase cpu, IConfigBase module);

        bool TryGetLeadingIoSystemNumber(ICoreObject busSystemCarrier, out uint number);

        bool TrySetLeadingIoSystemNumber(ICoreObject busSystemCarrier, uint number);
    }
}
