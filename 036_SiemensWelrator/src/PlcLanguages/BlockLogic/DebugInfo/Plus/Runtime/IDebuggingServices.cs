namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// The debugging services of the PLC languages (named by DebugBlockSupplierPlusFactory).
    /// </summary>
    public interface IDebuggingServices
    {
    }
}
