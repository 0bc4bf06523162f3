using System.Diagnostics.Tracing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.Logging
{
    /// <summary>Events of a decentral interface's isochronous mode.</summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class PnIsochronEventSource : EventSource, IPnIsochronEventSource
    {
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-PnIsochron";

        public static IPnIsochronEventSource Logger { get; } = new PnIsochronEventSource();

        private PnIsochronEventSource()
        { }

        [Event(1, Level = EventLevel.Informational, Message = "In project {0} the isochronous mode of {3} {2} with object ID {1} was set to {4}.")]
        public void IsochronousMode(string projectId, string objectId, string deviceOrderNumber, string invariantTypeName, bool isochronousMode)
        {
            if (IsEnabled())
            {
                WriteEvent(1, projectId ?? c_NullReferenceEventData, objectId ?? c_NullReferenceEventData, deviceOrderNumber ?? c_NullReferenceEventData,
                    invariantTypeName ?? c_NullReferenceEventData, isochronousMode.ToString());
            }
        }

        /// <summary>The data of the device whose interface it is: project, object id, order number and type.</summary>
        [NonEvent]
        public void GetDeviceLoggingData(ICoreObject interfaceSubmodule, out string projectId, out string objectId, out string deviceOrderNumber, out string invariantTypeName)
        {
            ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule);
            IDeviceItemData deviceItemData = headDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            projectId = GetProjectId(headDevice);
            objectId = headDevice?.Id.ToString();
            deviceOrderNumber = deviceItemData?.OrderNumber;
            invariantTypeName = deviceItemData?.InvariantTypeName;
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
