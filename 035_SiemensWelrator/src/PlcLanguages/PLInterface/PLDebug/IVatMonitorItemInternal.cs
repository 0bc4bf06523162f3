using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The vat monitor item internal of the PLC languages (named by VatMonitorItem).
    /// </summary>
    internal interface IVatMonitorItemInternal : Siemens.Welrator.Lang.VatService.VatMonitoring.IVatMonitorItem
    {
        IVarLineInternal Line { get; }
        bool Update(bool triggerNow, JobResult jobResult);
        bool UpdateOnMarkChange();
    }
}
