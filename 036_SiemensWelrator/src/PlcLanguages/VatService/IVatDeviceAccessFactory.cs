namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The vat device access factory of the PLC languages (named by VatDeviceAccessFactory).
    /// </summary>
    public interface IVatDeviceAccessFactory
    {
    }
}
