using System.Collections.Generic;
using System.Diagnostics.Tracing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Logging
{
    /// <summary>
    /// Events of the sync roles of the participants of a sync domain. The device of a participant (its interface) is
    /// assigned first; then the sync role of each of its IO connectors is logged with that device and the controller the
    /// connector is assigned to.
    /// </summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class SyncRoleEventSource : EventSource, ISyncRoleEventSource
    {
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-SyncRole";

        private string m_DeviceId;
        private string m_DeviceType;
        private string m_Mlfb;
        private string m_ProjectId;
        private string m_SyncDomainId;

        public static ISyncRoleEventSource Logger { get; } = new SyncRoleEventSource();

        private SyncRoleEventSource()
        { }

        [Event(1, Level = EventLevel.Informational, Message = "In project {4} {2} {3} with object ID {1} has the sync role {0} towards {5} {6} (interface {7}) in sync domain {8}.")]
        public void LogSyncRoleDetails(string syncRole, string deviceId, string deviceType, string mlfb, string projectId, string plcProfinetType,
            string plcReferenceId, string plcProfinetReferenceId, string syncDomainId)
        {
            if (IsEnabled())
            {
                WriteEvent(1, syncRole ?? c_NullReferenceEventData, deviceId ?? c_NullReferenceEventData, deviceType ?? c_NullReferenceEventData,
                    mlfb ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData, plcProfinetType ?? c_NullReferenceEventData,
                    plcReferenceId ?? c_NullReferenceEventData, plcProfinetReferenceId ?? c_NullReferenceEventData, syncDomainId ?? c_NullReferenceEventData);
            }
        }

        /// <summary>Keeps the data of the device of the interface (and its sync domain) for the connectors logged next.</summary>
        [NonEvent]
        public void AssignDeviceInfo(IConfigBase interfaceSubmodule)
        {
            ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule?.CoreObject);
            IDeviceItemData deviceItemData = headDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            m_DeviceId = headDevice?.Id.ToString();
            m_DeviceType = deviceItemData?.InvariantTypeName;
            m_Mlfb = deviceItemData?.OrderNumber;
            m_ProjectId = GetProjectId(headDevice);
            m_SyncDomainId = interfaceSubmodule == null ? null : NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule)?.CoreObject.Id.ToString();
        }

        /// <summary>Logs the sync role of each connector with the device assigned last and the controller interface the connector is assigned to.</summary>
        [NonEvent]
        public void LogSyncRole(List<ICoreObject> ioConnectors)
        {
            if (!IsEnabled() || ioConnectors == null)
            {
                return;
            }
            foreach (ICoreObject ioConnector in ioConnectors)
            {
                ICoreObject controllerInterface = NavigationUtilities.GetMasterOfMasterSystem(NavigationUtilities.GetMastersystemFromIODevice(ioConnector))?.GetParent();
                ICoreObject controllerDevice = PnNavigationUtility.GetHeadDeviceOfInterface(controllerInterface);
                IDeviceItemData controllerData = controllerDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
                LogSyncRoleDetails(ioConnector.GetAdjustedSyncRole().ToString(), m_DeviceId, m_DeviceType, m_Mlfb, m_ProjectId,
                    controllerData?.InvariantTypeName, controllerDevice?.Id.ToString(), controllerInterface?.Id.ToString(), m_SyncDomainId);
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
