namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var address internal of the PLC languages (named by IsFitForJobHandling, MonitorValueAttributeHandling, UpdateAddressBase).
    /// </summary>
    public interface IVarAddressInternal
    {
    }
}
