/*
 * Emits PROFINET interface events through the single EventSource instance reached by Logger: a
 * changed RT class (id 1) and a device exchange (id 2), each with six string fields. Each event
 * method writes only while a listener has enabled the source, and puts a marker text in place of
 * every null argument. GetProjectId turns an object into a project id that can fill one of those
 * fields.
 */
using System.Diagnostics.Tracing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging
{
    /// <summary>Events of PROFINET interfaces: a changed RT class, the exchange of a device.</summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class PnInterfaceEventSource : EventSource, IPnInterfaceEventSource
    {
        /// <summary>
        /// Written in place of a null event argument. GetProjectId also returns it for a null
        /// object, so a missing object stays apart from the "-" of a project that could not be
        /// resolved.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-PnInterface";

        /// <summary>
        /// This is the only instance, since the constructor is private; callers log through this
        /// interface-typed property.
        /// </summary>
        public static IPnInterfaceEventSource Logger { get; } = new PnInterfaceEventSource();

        private PnInterfaceEventSource()
        { }

        [Event(1, Level = EventLevel.Informational, Message = "In project {2} the RT class of {5} {4} with object ID {3} was changed from {0} to {1}.")]
        public void RtClassChanged(string oldValue, string newValue, string projectId, string objectId, string deviceOrderNumber, string invariantTypeName)
        {
            if (IsEnabled())
            {
                // The first argument must equal the id in the Event attribute, and the payload
                // order follows the Message placeholders {0} to {5}.
                WriteEvent(1, oldValue ?? c_NullReferenceEventData, newValue ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData,
                    objectId ?? c_NullReferenceEventData, deviceOrderNumber ?? c_NullReferenceEventData, invariantTypeName ?? c_NullReferenceEventData);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "In project {1} the device exchange ({0}) from {2} to {3}: {4} ({5}).")]
        public void DeviceExchange(string DeviceExchangeAction, string ProjectId, string FromMlfbFw, string ToMlfbFw, string Result, string Reason)
        {
            if (IsEnabled())
            {
                WriteEvent(2, DeviceExchangeAction ?? c_NullReferenceEventData, ProjectId ?? c_NullReferenceEventData, FromMlfbFw ?? c_NullReferenceEventData,
                    ToMlfbFw ?? c_NullReferenceEventData, Result ?? c_NullReferenceEventData, Reason ?? c_NullReferenceEventData);
            }
        }

        /// <summary>The project's telemetry id through the object's working context; "-" without one.</summary>
        [NonEvent]
        public string GetProjectId(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return c_NullReferenceEventData;
            }
            if (coreObject.TryGetService<Automation.Basics.IWorkingContextProvider>(out var workingContextProvider))
            {
                var context = workingContextProvider.WorkingContext;
                if (context != null && !context.IsDetached
                    && context.DlcResolver.TryGet(out Automation.ProjectManager.IProjectTelemetryIdProvider projectIdProvider))
                {
                    return projectIdProvider.ProjectId;
                }
            }
            return "-";
        }
    }
}
