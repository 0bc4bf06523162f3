using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient
{
    /// <summary>
    /// The SLC core: the send clock calculation and the reduction-phase calculation, each taking its input XML and
    /// giving the result XML (valid until the wrapper is disposed).
    /// </summary>
    internal interface ISLCCoreWrapper : IDisposable
    {
        StringBuilder StartScfCalculation(string slcInputXml);

        StringBuilder StartReductionPhaseCalculation(string slcInputXml, int mode);
    }
}
