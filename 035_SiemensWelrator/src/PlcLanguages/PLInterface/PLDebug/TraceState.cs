namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Specifies the current state of the trace.
    /// </summary>
    [PublicUse]
    public struct TraceState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceState"/> struct.
        /// </summary>
        /// <param name="startTriggerFired">if set to <c>true</c> [start trigger fired].</param>
        /// <param name="endTriggerFired">if set to <c>true</c> [end trigger fired].</param>
        /// <param name="tracingDone">if set to <c>true</c> [tracing done].</param>
        /// <param name="qualifiedSamples">The qualified samples.</param>
        /// <param name="lostSamples">The lost samples.</param>
        /// <param name="endSample">The end sample.</param>
        /// <param name="endReduction">The end reduction.</param>
        /// <param name="startTriggerTimestamp">The start trigger timestamp.</param>
        /// <param name="endTriggerTimestamp">The end trigger timestamp.</param>
        /// <param name="synchronizationTimestamp">The synchronization timestamp.</param>
        /// <param name="measurementCount">The measurement count.</param>
        public TraceState(bool startTriggerFired, bool endTriggerFired, bool tracingDone, ulong qualifiedSamples, ulong lostSamples, ulong endSample, uint endReduction, ulong startTriggerTimestamp, ulong endTriggerTimestamp, ulong synchronizationTimestamp, uint measurementCount)
        {
            // All values are fixed at construction; the properties are get-only.
            this.StartTriggerFired = startTriggerFired;
            this.EndTriggerFired = endTriggerFired;
            this.TracingDone = tracingDone;
            this.QualifiedSamples = qualifiedSamples;
            this.LostSamples = lostSamples;
            this.EndSample = endSample;
            // The uint argument widens to the ulong EndReduction property.
            this.EndReduction = endReduction;
            // Timestamps are raw ulong values and are not wrapped in DebugTimeSignature here.
            this.StartTriggerTimestamp = startTriggerTimestamp;
            this.EndTriggerTimestamp = endTriggerTimestamp;
            this.SynchronizationTimestamp = synchronizationTimestamp;
            // A default TraceState has all flags false and all counts and timestamps at 0.
            this.MeasurementCount = measurementCount;
        }

        /// <summary>
        /// A state with only the start trigger's flag given: no end trigger, nothing traced, counted or stamped yet.
        /// </summary>
        public TraceState(bool startTriggerFired)
            : this(startTriggerFired, false, false, 0, 0, 0, 0, 0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the start trigger has fired.
        /// </summary>
        /// <value>
        /// <c>true</c> if the start trigger has fired; otherwise <c>false</c>.
        /// </value>
        public bool StartTriggerFired { get; }

        /// <summary>
        /// Gets a value indicating whether the end trigger has already fired or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if the end trigger has been fired, otherwise <c>false</c>.
        /// </value>
        public bool EndTriggerFired { get; }

        /// <summary>
        /// Gets a value indicating whether the tracing is finished.
        /// </summary>
        /// <value>
        /// <c>true</c> if tracing is finished, otherwise <c>false</c>.
        /// </value>
        public bool TracingDone { get; }

        /// <summary>
        /// Gets the number of qualified samples.
        /// </summary>
        /// <value>
        /// The number of qualified samples.
        /// </value>
        public ulong QualifiedSamples { get; }

        /// <summary>
        /// Gets the number of samples that have been lost.
        /// </summary>
        /// <value>
        /// The number of lost samples.
        /// </value>
        public ulong LostSamples { get; }

        /// <summary>
        /// Gets the number of the last sample that was recorded.
        /// </summary>
        /// <value>
        /// The number of the last sample that was recorded.
        /// </value>
        public ulong EndSample { get; }

        /// <summary>
        /// Gets a value indicating how many samples have been dropped.
        /// </summary>
        /// <value>
        /// The number of dropped samples.
        /// </value>
        public ulong EndReduction { get; }

        /// <summary>
        /// Gets the start trigger timestamp.
        /// </summary>
        /// <value>
        /// The start trigger timestamp.
        /// </value>
        public ulong StartTriggerTimestamp { get; }

        /// <summary>
        /// Gets the end trigger timestamp.
        /// </summary>
        /// <value>
        /// The end trigger timestamp.
        /// </value>
        public ulong EndTriggerTimestamp { get; }

        /// <summary>
        /// Gets the synchronization timestamp.
        /// </summary>
        /// <value>
        /// The synchronization timestamp.
        /// </value>
        public ulong SynchronizationTimestamp { get; }

        /// <summary>
        /// Gets the number of measurements.
        /// </summary>
        /// <value>
        /// The number of measurements.
        /// </value>
        public uint MeasurementCount { get; }
    }
}
