using System;
using System.Diagnostics.Tracing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Telemetry.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Telemetry
{
    /// <summary>
    /// The telemetry events of the PLC communication settings. The event source name has to be unique in the process,
    /// so only the single lazy instance below is ever created.
    /// </summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class OmsCommunicationEventSource : EventSource, IOmsCommunicationEventSource
    {
        private const string c_EventSourceName = "Siemens-Simatic-HwConfiguration-XddBusinessLogic-Acf-OmsCommunication";

        private static readonly Lazy<IOmsCommunicationEventSource> SingletonLogger
            = new Lazy<IOmsCommunicationEventSource>(() => new OmsCommunicationEventSource());

        public static IOmsCommunicationEventSource Logger
        {
            get { return SingletonLogger.Value; }
        }

        private OmsCommunicationEventSource()
        {
        }

        /// <summary>
        /// The event id must equal the id passed to WriteEvent, and the parameters must match WriteEvent's arguments
        /// in order and type.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "Legacy PLC communication allowed: {0} for {1} with {2} in {3}")]
        public void AllowLegacyCommunication(bool isAllowLegacyCommunication, string orderNumber, string objectId, string projectId)
        {
            if (IsEnabled())
            {
                WriteEvent(1, isAllowLegacyCommunication, orderNumber, objectId, projectId);
            }
        }
    }
}
