using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
    /// <summary>
    /// Interface to create or change a trace job.
    /// </summary>
    [PublicUse]
    public interface IDebugCommonTraceJob : IDebugJob
    {
        /// <summary>
        /// Gets or sets the timestamp of the last modification. Add, remove or clear of the Tracjob items does not modify this timestamp.
        /// </summary>
        ulong ModificationTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data. This data is client specific and thus opaque to the debug framework.
        /// </value>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Property to get or set the data, for serialization. The array is not copied.")]
        byte[] ClientData { get; set; }

        /// <summary>
        /// Gets the state of the trace.
        /// </summary>
        TraceState TraceState { get; }

        /// <summary>
        /// Gets or sets the reduction of the trace.
        /// </summary>
        uint Reduction { get; set; }

        /// <summary>
        /// Gets or sets the requested timestamps to record.
        /// </summary>
        TraceTimestamps RequestedTimestamps { get; set; }

        /// <summary>
        /// Gets the debug value list that contains all the debug values for this job.
        /// </summary>
        /// <value>
        /// The debug value list.
        /// </value>
        IDebugValueList DebugValueList { get; }

        /// <summary>
        /// Adds the specified data address. Also takes a debug trace value and adds it to the job, if job can contain it.
        /// </summary>
        /// <param name="dataAddress">The data address.</param>
        /// <param name="debugTraceValue">The debug trace value.</param>
        /// <returns><see cref="AppendJobResult"/></returns>
        AppendJobResult Append(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue);

        /// <summary>
        /// Starts the reading.
        /// </summary>
        /// <param name="startAtCurrent">If the start is at current, then this parameter should be true, otherwise set it to false to restart at the trigger.</param>
        /// <param name="readJobId">The read job id.</param>
        /// <returns>true if successfully to start readJob, else false.</returns>
        bool StartReading(bool startAtCurrent, out ulong readJobId);

        /// <summary>
        /// Stops the reading.
        /// </summary>
        /// <returns>true if successfully to stop readJob, else false.</returns>
        bool StopReading();

        /// <summary>
        /// Recreates the Trace job in the Cpu (= PLC).
        /// </summary>
        /// <param name="jobRid">The job rid.</param>
        /// <returns>true if successfully to recreate, else false.</returns>
        bool Recreate(uint jobRid);

        /// <summary>Specialized version of the Append method for performance-optimized streaming purposes.</summary>
        /// <param name="dataAddress">The data address.</param>
        /// <param name="debugTraceValue">The debug trace value for the data address.</param>
        /// <returns><see cref="AppendJobResult"/></returns>
        AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue);

        /// <summary>
        /// Read the result of the trace.
        /// </summary>
        /// <returns><see cref="ITraceResultBuffer"/></returns>
        ITraceResultBuffer GetNextBuffer();
    }
}
