namespace Siemens.TechTrace.Device.Plc.S71500
{
    using Siemens.TechTrace.Editor.Common;
    using System;

    /// <summary>
    /// Represents the state of a trace read job.
    /// </summary>
    internal sealed class ReadJobStateMachine
    {
        /// <summary>
        /// Implements the defined trace job states.
        /// </summary>
        private enum TraceReadJobState
        {
            /// <summary>
            /// When no job exists this is the state for the used variables.
            /// </summary>
            None,

            /// <summary>
            /// The first state after the trace for monitoring has been started.
            /// </summary>
            MonitoringInitializing,

            /// <summary>
            /// State after a trace for monitoring has been initialized.
            /// </summary>
            Monitoring,

            /// <summary>
            /// The first state after the overall reading has been started.
            /// </summary>
            OverallReadingInitializing,

            /// <summary>
            /// State after the overall reading has been initialized.
            /// </summary>
            OverallReading,
        }

        /// <summary>
        /// Current state.
        /// </summary>
        private TraceReadJobState m_State;

        /// <summary>
        /// Is controller in error state?
        /// </summary>
        private bool m_IsInError;

        /// <summary>
        /// Gets whether job was started for overall trace.
        /// </summary>
        public bool IsInOverallReading => this.m_State == TraceReadJobState.OverallReadingInitializing || this.m_State == TraceReadJobState.OverallReading;

        /// <summary>
        /// Gets whether job was started for monitoring.
        /// </summary>
        public bool IsInMonitoring => this.m_State == TraceReadJobState.MonitoringInitializing || this.m_State == TraceReadJobState.Monitoring;

        /// <summary>
        /// Gets whether a job does exist.
        /// </summary>
        public bool IsCreated => this.m_State != TraceReadJobState.None;

        /// <summary>
        /// Gets whether job is in an initialization state.
        /// </summary>
        public bool IsInitializing => this.m_State == TraceReadJobState.OverallReadingInitializing || this.m_State == TraceReadJobState.MonitoringInitializing;

        /// <summary>
        /// Gets whether job is in error state.
        /// </summary>
        public bool IsInError
        {
            // The error flag is separate from the job state; Stop leaves it set and only Start
            // clears it.
            get { return this.m_IsInError; }

            private set
            {
                if (this.m_IsInError != value)
                {
                    this.m_IsInError = value;
                    // The event fires only when the value really changes.
                    BusinessLogicHelper.FireEventSafe(this, this.ErrorChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the the error state has been changed.
        /// </summary>
        public event EventHandler<EventArgs> ErrorChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadJobStateMachine"/> class.
        /// </summary>
        public ReadJobStateMachine()
        {
            this.m_State = TraceReadJobState.None;
            this.m_IsInError = false;
        }

        /// <summary>
        /// Gets whether job which started the overall trace or monitoring can be started.
        /// </summary>
        public bool CanStart(bool startAtCurrent)
        {
            // A monitoring job can start while overall reading runs and the other way round, but
            // not the same kind twice.
            if (startAtCurrent)
            {
                return !this.IsInMonitoring;
            }

            return !this.IsInOverallReading;
        }

        /// <summary>
        /// Starts job for the overall trace or monitoring.
        /// </summary>
        public void Start(bool startAtCurrent)
        {
            // Any earlier state is replaced, so starting one kind ends tracking of the other.
            this.m_State = startAtCurrent ? TraceReadJobState.MonitoringInitializing : TraceReadJobState.OverallReadingInitializing;
            this.IsInError = false;
        }

        /// <summary>
        /// Returns job is initialized.
        /// </summary>
        public void Initialized()
        {
            // Any state other than overall reading initializing moves to Monitoring, including
            // None and an already initialized job.
            this.m_State = this.m_State == TraceReadJobState.OverallReadingInitializing ? TraceReadJobState.OverallReading : TraceReadJobState.Monitoring;
        }

        /// <summary>
        /// Stops the job.
        /// </summary>
        public void Stop()
        {
            this.m_State = TraceReadJobState.None;
        }

        /// <summary>
        /// Sets the controller in an error state.
        /// </summary>
        public void Error()
        {
            this.IsInError = true;
        }
    }
}
