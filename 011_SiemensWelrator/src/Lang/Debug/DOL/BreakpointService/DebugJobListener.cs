/*
 * Tracks how many break jobs the device holds, using one mark job that is created and installed on
 * the first Start and then kept. Stop only stops the job so that a later Start can resume it, and
 * Dispose also removes and disposes the job. Each job result raises JobsDetected with the size of
 * the job's break job list.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Tells the classic breakpoint service how many break jobs the device holds (its own and those of other
    /// users): while started, a mark job of the device reports its list of break jobs with each of its results.
    /// </summary>
    internal sealed class DebugJobListener : IDebugJobListener
    {
        private readonly IDebugDevice m_DebugDevice;
        private IDebugMarkJob m_MarkJob;
        private bool m_Started;

        public DebugJobListener(IDebugDevice debugDevice)
        {
            m_DebugDevice = debugDevice ?? throw new ArgumentNullException(nameof(debugDevice));
        }

        public event MarkJobEventHandler JobsDetected;

        public void Start()
        {
            if (m_Started)
            {
                return;
            }
            if (m_MarkJob == null)
            {
                m_MarkJob = m_DebugDevice.CreateJob(JobType.Mark) as IDebugMarkJob;
                if (m_MarkJob == null)
                {
                    // The started flag stays false, so a later Start tries to create the job
                    // again.
                    return;
                }
                m_MarkJob.JobResultAsync += (sender, args) => OnJobResult();
                m_MarkJob.Install();
            }
            m_MarkJob.Start();
            m_Started = true;
        }

        public void Stop()
        {
            if (!m_Started)
            {
                return;
            }
            m_MarkJob.Stop();
            m_Started = false;
        }

        public bool IsJobStarted()
        {
            return m_Started;
        }

        public bool IsJobCreated()
        {
            return m_MarkJob != null;
        }

        public void Dispose()
        {
            Stop();
            if (m_MarkJob != null)
            {
                m_MarkJob.Remove();
                m_MarkJob.Dispose();
                m_MarkJob = null;
            }
        }

        private void OnJobResult()
        {
            // The null-conditional guards against a result that arrives after Dispose has cleared
            // the job. A missing list raises no event.
            IDebugJobList breakJobs = m_MarkJob?.BreakJobList;
            if (breakJobs != null)
            {
                JobsDetected?.Invoke(breakJobs.Size);
            }
        }
    }
}
