/*
 * Publishes telemetry events through .NET EventSource whenever the DistributorID or
 * UseDistributorID value of an IDevice changes. A single instance is exposed through Logger, and
 * each event method writes only when a listener has enabled the source.
 */
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Logging
{
    /// <summary>
    /// Listeners subscribe by this name, which is also reused elsewhere as a fallback project
    /// identifier.
    /// </summary>
    [EventSource(Name = IDeviceDistributorIDEventSource.s_EventSourceName)]
    internal sealed class IDeviceDistributorIDEventSource : EventSource, IIDeviceDistributorIDEventSource
    {
        /// <summary>
        /// Substituted for any null argument, so every event payload field is a non-null string.
        /// </summary>
        private const string s_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        public const string s_EventSourceName = "Siemens-Welrator-Hwcn-PNFunctions-IDeviceDistributorID";

        // This is what activates the logging
        public static IIDeviceDistributorIDEventSource Logger { get; } = new IDeviceDistributorIDEventSource();

        /// <summary>
        /// Wraps IsEnabled, so no payload is built when no listener is attached.
        /// </summary>
        public bool IsAvailable => IsEnabled();

        /// <summary>
        /// The private constructor limits the class to the instance created for Logger.
        /// </summary>
        private IDeviceDistributorIDEventSource() { }

        /// <summary>
        /// The eventId in the attribute must match the ID passed to WriteEvent. The message
        /// placeholders {0}–{4} map to the five parameters in order.
        /// </summary>
        [Event(eventId: 1, Message = "In project {0} IDevice Distributor Id on {1} {2} with object ID {3} was changed to {4}.", Level = EventLevel.Informational)]
        public void DistributorIDChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue)
        {
            if (IsAvailable)
                WriteEvent(1,
                    projectId ?? s_NullReferenceEventData, 
                    invariantTypeName ?? s_NullReferenceEventData, 
                    deviceOrderNumber ?? s_NullReferenceEventData, 
                    deviceObjectId ?? s_NullReferenceEventData,
                    newValue ?? s_NullReferenceEventData);
        }

        /// <summary>
        /// Same layout as event 1. Only the ID and the message text differ.
        /// </summary>
        [Event(eventId: 2, Message = "In project {0} IDevice Use of Distributor Id on {1} {2} with object ID {3} was changed to {4}.", Level = EventLevel.Informational)]
        public void UseDistributorIDChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue)
        {
            if (IsAvailable)
                WriteEvent(2,
                    projectId ?? s_NullReferenceEventData,
                    invariantTypeName ?? s_NullReferenceEventData,
                    deviceOrderNumber ?? s_NullReferenceEventData,
                    deviceObjectId ?? s_NullReferenceEventData,
                    newValue ?? s_NullReferenceEventData);
        }
    }
}
