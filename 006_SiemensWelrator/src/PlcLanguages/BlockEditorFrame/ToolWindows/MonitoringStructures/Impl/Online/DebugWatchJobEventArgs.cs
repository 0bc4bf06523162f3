using System;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
  /// <summary>
  /// It contains all relevant information for the prepare of a debug watch job.
  /// </summary>
  internal class DebugWatchJobEventArgs : EventArgs
  {
    private readonly IDebugWatchJob m_Job;

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugWatchJobEventArgs"/> class.
    /// </summary>
    /// <param name="job">The debug watch job.</param>
    public DebugWatchJobEventArgs(IDebugWatchJob job)
    {
      if (job == null)
      {
        throw new ArgumentNullException("job");
      }

      m_Job = job;
    }


    /// <summary>
    /// Gets the debug watch job.
    /// </summary>
    public IDebugWatchJob Job
    {
      get
      {
        return m_Job;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether job is full.
    /// </summary>
    public bool IsJobFull
    {
      get;
      set;
    }
  }
}
