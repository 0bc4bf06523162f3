namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.Logging
{
    using System;
    using System.Text;

    /// <summary>The calculations of the native SLC core: possible send clock factors, and reduction ratios and phases, from an input XML to a result XML.</summary>
    internal interface ISLCCoreWrapper : IDisposable
    {
        StringBuilder StartScfCalculation(string slcInputXml);

        StringBuilder StartReductionPhaseCalculation(string slcInputXml, int mode);
    }
}
