namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// Reads the recorded measurements of a trace job: reading is started asynchronously (the
    /// handler is told when data arrives) and the buffers are then taken one by one until none is left.
    /// </summary>
    public interface ITisTraceReader : System.IDisposable
    {
        TisResult StartReading(TisResultHandler resultHandler, out ulong readJobId);

        ITisTraceResultBuffer GetNextTraceResultBuffer();
    }
}
