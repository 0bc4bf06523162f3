namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The debug value supplier of the PLC languages (implemented or extended by IDebugValueSupplierFLD, IDebugValueSupplierSTX).
    /// </summary>
    public interface IDebugValueSupplier
    {
    }
}
