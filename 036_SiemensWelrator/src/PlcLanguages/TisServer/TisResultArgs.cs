namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The result of an asynchronous request to the test and inspection server, e.g. of a trace
    /// reader (named by DebugLongTermTraceJob).
    /// </summary>
    public class TisResultArgs : System.EventArgs
    {
        public TisResultArgs(TisResult result)
        {
            Result = result;
        }

        public TisResult Result { get; }
    }
}
