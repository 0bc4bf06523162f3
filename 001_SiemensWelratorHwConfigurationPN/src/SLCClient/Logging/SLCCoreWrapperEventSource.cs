/*
 * Writes one informational event per SLC calculation run, carrying the integer result that run
 * gave; listeners select the events by the source name.
 */
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.Logging
{
    /// <summary>Events of the SLC calculations: the result code each run of the native calculation gives.</summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class SLCCoreWrapperEventSource : EventSource
    {
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-SLCCoreWrapper";

        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        public static SLCCoreWrapperEventSource Logger { get; } = new SLCCoreWrapperEventSource();

        private SLCCoreWrapperEventSource()
        { }

        [Event(1, Level = EventLevel.Informational, Message = "The reduction phase calculation gave {0}.")]
        public void StartReductionPhaseCalculation(int result)
        {
            if (IsEnabled())
            {
                // The first argument must equal the id in the Event attribute above; IsEnabled
                // skips the write when no listener is attached.
                WriteEvent(1, result);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "The send clock factor calculation gave {0}.")]
        public void StartScfCalculation(int result)
        {
            if (IsEnabled())
            {
                WriteEvent(2, result);
            }
        }
    }
}
