namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The result of an asynchronous request to the test and inspection server, e.g. of a trace
    /// reader (named by DebugLongTermTraceJob).
    /// </summary>
    public class TisResultArgs : System.EventArgs
    {
        /// <summary>A result without error; the job sets another one where it has to report one.</summary>
        public TisResultArgs()
            : this(TisResult.NoError)
        {
        }

        public TisResultArgs(TisResult result)
        {
            Result = result;
        }

        public TisResult Result { get; set; }

        /// <summary>How many values changed with the request.</summary>
        public int ValuesChanged { get; set; }

        public System.DateTime TimeStamp { get; set; }

        /// <summary>The server's error code beside the result.</summary>
        public long ErrorCode { get; set; }
    }
}
