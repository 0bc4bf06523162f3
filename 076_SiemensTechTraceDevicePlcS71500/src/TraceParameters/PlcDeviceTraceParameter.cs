/*
 * Reports trace limits of the PLC from the trace device information and counts the trace and
 * conditional jobs installed on the device. The count comes from a job-list job that is created
 * anew each time the debug device goes online; reading the count installs that job, walks its list
 * and removes it again. uint.MaxValue stands for a count that could not be read. Dispose detaches
 * from the device's connection event and disposes the current list job.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Device.Plc.Interfaces;

namespace Siemens.TechTrace.Device.Plc.S71500.TraceParameters
{
    internal sealed class PlcDeviceTraceParameter : VelvoTroDeviceTraceParameter
    {
        private readonly ITraceDeviceInformation m_TraceDeviceInformation;
        private readonly IDebugDevice m_DebugDevice;
        private IDebugListJob m_ListJob;

        /// <summary>
        /// Both arguments are required; the constructor subscribes to the device's connection
        /// event, which only Dispose removes.
        /// </summary>
        public PlcDeviceTraceParameter(ITraceDeviceInformation traceDeviceInformation, IDebugDevice debugDevice)
        {
            ExceptionHelper.ThrowIfNull(traceDeviceInformation, "traceDeviceInformation");
            ExceptionHelper.ThrowIfNull(debugDevice, "debugDevice");
            m_TraceDeviceInformation = traceDeviceInformation;
            m_DebugDevice = debugDevice;
            m_DebugDevice.ConnectionStateChanged += DebugDeviceOnConnectionStateChanged;
        }

        /// <summary>
        /// Only transitions to Online are handled; going offline keeps the current list job.
        /// </summary>
        private void DebugDeviceOnConnectionStateChanged(object sender, DeviceResultArgs args)
        {
            if (args.ConnectionState == ConnectionState.Online)
            {
                // Each transition to online creates a new list job and disposes of the one it
                // replaces.
                if (m_ListJob != null)
                {
                    m_ListJob.Dispose();
                }
                m_ListJob = (IDebugListJob)m_DebugDevice.CreateJob(JobType.GetJobList);
            }
        }

        public uint MaximumNumberOfJobs
        {
            get
            {
                return m_TraceDeviceInformation.MaxNumberOfJobs;
            }
        }

        public uint NumberOfInstalledJobs
        {
            get
            {
                // uint.MaxValue is returned when no list job exists yet or the device returns no
                // list.
                uint jobCounter = uint.MaxValue;
                if (m_ListJob != null)
                {
                    // The job is installed only for this read and removed afterwards; the list is
                    // disposed before the removal.
                    m_ListJob.Install();
                    using (var jobList = m_ListJob.GetJobList())
                    {
                        UpdateJobCount(jobList, ref jobCounter);
                    }
                    m_ListJob.Remove();
                }
                return jobCounter;
            }
        }

        public int MaximumNumberOfSignals
        {
            get
            {
                return m_TraceDeviceInformation.MaxNumberOfSignals;
            }
        }

        public uint MaximumBufferSize
        {
            get
            {
                // Reports the large buffer size from the device information.
                return m_TraceDeviceInformation.LargeBufferSizeAvailable;
            }
        }

        public void Dispose()
        {
            m_DebugDevice.ConnectionStateChanged -= DebugDeviceOnConnectionStateChanged;
            if (m_ListJob != null)
            {
                m_ListJob.Dispose();
                m_ListJob = null;
            }
        }

        /// <summary>
        /// A null list leaves the counter as it was; otherwise it restarts at zero and counts only
        /// conditional and trace jobs. Example: two trace jobs, one conditional job and one other
        /// job give 3.
        /// </summary>
        private void UpdateJobCount(IDebugJobList jobList, ref uint counter)
        {
            if (jobList != null)
            {
                counter = 0;

                JobType jobType;
                string ownerProjectIdentification;
                uint paramAreaLength;
                byte[] jobParameters;

                while (jobList.GetNextJobData(out ownerProjectIdentification, out paramAreaLength, out jobType, out jobParameters))
                {
                    if (jobType == JobType.Debug_CondJob || jobType == JobType.Debug_TraceJob)
                    {
                        counter++;
                    }
                }
            }
        }
    }
}
