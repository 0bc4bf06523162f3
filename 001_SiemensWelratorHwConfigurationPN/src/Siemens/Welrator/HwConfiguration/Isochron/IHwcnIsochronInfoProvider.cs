namespace Siemens.Welrator.HwConfiguration.Isochron
{
    using System.Collections.Generic;

    /// <summary>
    /// Answers the isochronous-mode questions about an IO system: application cycles and their
    /// factor, delay limits, the valid start time and the carrier data.
    /// </summary>
    public interface IHwcnIsochronInfoProvider
    {
        IIsoIoSystemProvider IsoIoSystemProvider { get; }

        float GetAppCycleTime(IIsoIOSystem isoIoSystem, int cacf);

        float[] GetPossAppCycle(IIsoIOSystem isoIoSystem);

        int CalcCACF(IIsoIOSystem isoIoSystem, float appCycle, bool isWithinCompile);

        IDictionary<string, object> GetIoSystemCarrierData(IIsoIOSystem isoIoSystem);

        IDictionary<string, uint> GetIsoDelayLimits(IIsoIOSystem isoIoSystem);

        long GetIsoTcaValid(IIsoIOSystem isoIoSystem);

        void SetTcaStart(IIsoIOSystem isoIoSystem, uint tcaStart);

        bool PnIsoCheck(IIsoIOSystem isoIoSystem);
    }
}
