namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The debug value supplier of the PLC languages (implemented by IDebugValueSupplierFLD, IDebugValueSupplierSTX).
    /// </summary>
    public interface IDebugValueSupplier
    {
    }
}
