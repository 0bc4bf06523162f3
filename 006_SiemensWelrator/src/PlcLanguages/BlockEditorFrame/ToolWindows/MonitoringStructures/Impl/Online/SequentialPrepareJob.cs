using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
  /// <summary>
  /// Prepares a watch job by applying prepare jobs in the given sequence.
  /// </summary>
  internal class SequentialPrepareJob : IPrepareJob
  {
    private readonly IPrepareJob[] m_PrepareJobs;

    /// <summary>
    /// Initializes a new instance of the <see cref="SequentialPrepareJob"/> class.
    /// </summary>
    /// <param name="prepareJobs">The prepare jobs.</param>
    public SequentialPrepareJob(params IPrepareJob[] prepareJobs)
    {
      // The array is kept as passed; a null entry is skipped, but a null array throws when
      // PrepareJob runs.
      m_PrepareJobs = prepareJobs;
    }

    #region IPrepareJob member

    /// <summary>
    /// Prepares the job by using the available prepare jobs.
    /// </summary>
    /// <param name="job">The job.</param>
    /// <returns><b>True </b> if the job is full, otherwise <b>false</b>.</returns>
    public bool PrepareJob(IDebugWatchJob job)
    {
      foreach (IPrepareJob prepareJob in m_PrepareJobs)
      {
        // Stops at the first preparer that reports the job full.
        if ((prepareJob != null) && (prepareJob.PrepareJob(job)))
        {
          return true;
        }
      }

      return false;
    }

    #endregion
  }
}
