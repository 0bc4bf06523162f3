namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis trace result buffer of the PLC languages.
    /// </summary>
    public interface ITisTraceResultBuffer
    {
    }
}
