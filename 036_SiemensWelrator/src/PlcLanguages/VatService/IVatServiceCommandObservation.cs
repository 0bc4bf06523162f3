namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The vat service command observation of the PLC languages (named by VatServiceCommandObservation).
    /// </summary>
    public interface IVatServiceCommandObservation
    {
    }
}
