namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The result of a mark job of the test and inspection server: beside the result, what it brings anew. The debug
    /// mark job turns it into the debug interface's own MarkJobResultArgs (PLInterface.PLDebug).
    /// </summary>
    public class MarkJobResultArgs : TisResultArgs
    {
        /// <summary>What the result brings anew (idents, force or monitor values, break, flag, clear, trigger or extended information).</summary>
        public Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.MarkJobUpdate MarkJobUpdate { get; set; }
    }
}
