namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The debug trace value of the PLC languages (implemented or extended by AddressValueTuple, DebugValue, IInternalDebugTraceValue).
    /// </summary>
    public interface IDebugTraceValue
    {
    }
}
