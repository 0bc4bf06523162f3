namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis trace state of the PLC languages.
    /// </summary>
    public interface ITisTraceState
    {
    }
}
