namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The vat value status internal of the PLC languages (named by VatMonitorItem, VatValueStatus).
    /// </summary>
    public interface IVatValueStatusInternal : Siemens.Welrator.Lang.VatService.VatMonitoring.IVatValueStatus
    {
        void Update(bool triggerNow, JobResult jobResult);
    }
}
