/*
 * Emits send clock and IO system bandwidth events through the single EventSource instance reached
 * by Logger, with ids 1 and 2 and six string fields each. GetDeviceLoggingData gathers the
 * descriptive fields these event methods take: it reaches the interface's head device, reads its
 * device data, and resolves its project id through GetProjectId. Each event method writes only
 * while a listener has enabled the source.
 */
using System.Diagnostics.Tracing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging
{
    /// <summary>Events of a controller interface's send clock and the bandwidth its IO system takes.</summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class SendClockEventSource : EventSource, ISendClockEventSource
    {
        /// <summary>
        /// Replaces null event arguments; GetProjectId also returns it for a null object.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-SendClock";

        public static ISendClockEventSource Logger { get; } = new SendClockEventSource();

        private SendClockEventSource()
        { }

        [Event(1, Level = EventLevel.Informational, Message = "In project {4} the send clock of {5} on {1} ({2}, {3}) is {0}.")]
        public void SendClockValue(string value, string plcId, string plcType, string mlfb, string projectId, string profinetLabel)
        {
            if (IsEnabled())
            {
                // The payload order must match the Message placeholders, so value comes first and
                // profinetLabel last.
                WriteEvent(1, value ?? c_NullReferenceEventData, plcId ?? c_NullReferenceEventData, plcType ?? c_NullReferenceEventData,
                    mlfb ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData, profinetLabel ?? c_NullReferenceEventData);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "In project {4} the IO system of {5} on {1} ({2}, {3}) takes a bandwidth of {0} ms.")]
        public void GetBandWidthValue(string value, string plcId, string plcType, string mlfb, string projectId, string profinetLabel)
        {
            if (IsEnabled())
            {
                WriteEvent(2, value ?? c_NullReferenceEventData, plcId ?? c_NullReferenceEventData, plcType ?? c_NullReferenceEventData,
                    mlfb ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData, profinetLabel ?? c_NullReferenceEventData);
            }
        }

        /// <summary>The data of the device whose interface it is: its type, project, object id, order number, and the interface's name.</summary>
        [NonEvent]
        public void GetDeviceLoggingData(ICoreObject plcInfo, out string plcType, out string projectId, out string plcId, out string mlfb, out string profinetLabel)
        {
            // A null interface, or one without a head device, leaves headDevice null. Then type,
            // id and order number come out null and projectId comes out as the null marker, while
            // profinetLabel still comes from plcInfo itself.
            ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(plcInfo);
            // The as cast yields null when the head device has no IDeviceItemData set, which again
            // leaves type and order number null.
            IDeviceItemData deviceItemData = headDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            plcType = deviceItemData?.InvariantTypeName;
            projectId = GetProjectId(headDevice);
            plcId = headDevice?.Id.ToString();
            mlfb = deviceItemData?.OrderNumber;
            // The label is the interface's own name, not the device's.
            profinetLabel = plcInfo == null ? null : AttributeUtilities.GetName(plcInfo);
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
                // A detached working context also falls through to "-", as does a missing context
                // or a missing telemetry provider.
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
