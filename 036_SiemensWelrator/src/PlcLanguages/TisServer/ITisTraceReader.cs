namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// Reads the results of a long-term trace job of the test and inspection server (named by
    /// DebugLongTermTraceJob).
    /// </summary>
    public interface ITisTraceReader : System.IDisposable
    {
    }
}
