namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The vat monitor item internal of the PLC languages (named by VatMonitorItem).
    /// </summary>
    public interface IVatMonitorItemInternal
    {
    }
}
