/*
 * Records MRP configuration changes as EventSource events through the single static Logger
 * instance. Each event method first checks both the local switch set by EnableProvider and the
 * EventSource listener state. It then writes its arguments, with any null replaced by a fixed
 * marker string. The NonEvent helpers gather project ID, type name and order number for an
 * interface submodule so callers can fill the event arguments.
 */
using System.Diagnostics.Tracing;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.Logging
{
    /// <summary>
    /// Trace listeners subscribe to these events by this EventSource name.
    /// </summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class MultipleMrpEventSource : EventSource, IMultipleMrpEventSource
    {
        internal const string c_EventSourceName = "Siemens-Simatic-Hwcn-PNFunctions-MultipleMrp";
        /// <summary>
        /// Stands in for any null argument, so every event is written with all of its string
        /// payloads.
        /// </summary>
        const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";

        /// <summary>
        /// Set through EnableProvider; every event consults it.
        /// </summary>
        bool m_Enabled = true;

        /// <summary>
        /// Singleton pattern for instance of class "MultipleMrpEventSource".
        /// </summary>
        public static IMultipleMrpEventSource Logger
        {
            // Created once by the static initializer; the constructor is private, so no other
            // instance is made.
            get;
        } = new MultipleMrpEventSource();

        /// <summary>
        /// Gets a value indicating whether telemetry is available or not.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // EventSource.IsEnabled reports whether a listener has enabled this source; unlike
                // IsEventSourceEnabled, it ignores the local switch.
                return IsEnabled();
            }
        }

        /// <summary>
        /// Contructor.
        /// </summary>
        MultipleMrpEventSource()
        {
        }

        /// <summary>
        /// The ID in the Event attribute must match the first argument passed to WriteEvent, and
        /// placeholders {0} to {5} map to the six parameters in order; events 2 to 5 follow the
        /// same rule.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "In project {0} MRP role for {1} {2} with object ID {3} was changed to {4} in MRP instance {5}.")]
        public void MrpRoleChanged(string projectId, string invariantTypeName, string deviceOrderNumber,
                                    string deviceObjectId, string newValue, string instanceNumber)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(1, projectId ?? c_NullReferenceEventData, invariantTypeName ?? c_NullReferenceEventData,
                        deviceOrderNumber ?? c_NullReferenceEventData, deviceObjectId ?? c_NullReferenceEventData,
                        newValue ?? c_NullReferenceEventData, instanceNumber ?? c_NullReferenceEventData);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "In project {0} MRP ring port for {1} {2} with object ID {3} was changed to {4} in MRP instance {5}.")]
        public void MrpRingPortChanged(string projectId, string invariantTypeName, string deviceOrderNumber,
                                    string deviceObjectId, string newValue, string instanceNumber)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(2, projectId ?? c_NullReferenceEventData, invariantTypeName ?? c_NullReferenceEventData,
                        deviceOrderNumber ?? c_NullReferenceEventData, deviceObjectId ?? c_NullReferenceEventData,
                        newValue ?? c_NullReferenceEventData, instanceNumber ?? c_NullReferenceEventData);
            }
        }

        [Event(3, Level = EventLevel.Informational, Message = "In project {0} MRP domain for {1} {2} with object ID {3} was changed to {4} in MRP instance {5}.")]
        public void MrpDomainChanged(string projectId, string invariantTypeName, string deviceOrderNumber,
                                    string deviceObjectId, string newValue, string instanceNumber)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(3, projectId ?? c_NullReferenceEventData, invariantTypeName ?? c_NullReferenceEventData,
                        deviceOrderNumber ?? c_NullReferenceEventData, deviceObjectId ?? c_NullReferenceEventData,
                        newValue ?? c_NullReferenceEventData, instanceNumber ?? c_NullReferenceEventData);
            }
        }

        [Event(4, Level = EventLevel.Informational, Message = "In project {0} diagnostics interrupts for {1} {2} with object ID {3} was set to {4} in MRP instance {5}.")]
        public void MrpInstanceDiagnosticsInterruptsChanged(string projectId, string invariantTypeName, string deviceOrderNumber,
                                    string deviceObjectId, string newValue, string instanceNumber)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(4, projectId ?? c_NullReferenceEventData, invariantTypeName ?? c_NullReferenceEventData,
                        deviceOrderNumber ?? c_NullReferenceEventData, deviceObjectId ?? c_NullReferenceEventData,
                        newValue ?? c_NullReferenceEventData, instanceNumber ?? c_NullReferenceEventData);
            }
        }

        /// <summary>
        /// Event 5 carries only two payloads, and numberOfRings is passed as text.
        /// </summary>
        [Event(5, Level = EventLevel.Informational, Message = "In project {0} MRP configure automatically was clicked for {1}.")]
        public void MrpConfigureAutomaticallyClicked(string projectId, string numberOfRings)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(5, projectId ?? c_NullReferenceEventData, numberOfRings ?? c_NullReferenceEventData);
            }
        }

        /// <summary>
        /// NonEvent keeps EventSource from treating this public method as an event. Returns the
        /// marker for a null object, or the project telemetry ID when an attached working context
        /// provides one. Otherwise it returns "-".
        /// </summary>
        [NonEvent]
        public string GetProjectId(ICoreObject coreObject)
        {
            string projectId = "-";
            if (coreObject == null)
            {
                projectId = c_NullReferenceEventData;
            }

            else if (coreObject.TryGetService(out Automation.Basics.IWorkingContextProvider provider))
            {
                var workingContext = provider.WorkingContext;
                if (workingContext != null && !workingContext.IsDetached
                    && workingContext.DlcResolver.TryGet(out Automation.ProjectManager.IProjectTelemetryIdProvider projectTelemetryIdProvider))
                {
                        projectId = projectTelemetryIdProvider.ProjectId;
                }
            }
            return projectId;
        }

        [NonEvent]
        public void GetDeviceLoggingData(ICoreObject interfaceSubmodule, out string projectId, out string invariantName, out string orderNumber)
        {
            if (interfaceSubmodule == null)
            {
                projectId = c_NullReferenceEventData;
                orderNumber = c_NullReferenceEventData;
                invariantName = c_NullReferenceEventData;
                return;
            }
            // Data comes from the interface's head device, not the submodule itself. If the head
            // device is null, the project ID becomes the marker and both names stay null.
            var headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule);
            projectId = this.GetProjectId(headDevice);

            Model.IDeviceItemData deviceItemData = headDevice ?.GetAttributeSet(typeof(Model.IDeviceItemData)) as Model.IDeviceItemData;
            invariantName = deviceItemData?.InvariantTypeName;
            orderNumber = deviceItemData?.OrderNumber;
            // When the device item gives no invariant type name, the second backslash-separated
            // segment of ConfigObjectTypeName is used, so "A\B\C" gives "B" and a single segment
            // gives null.
            if (string.IsNullOrEmpty(invariantName) && headDevice != null)
            {
                Model.IConfigBaseData configData = headDevice.TryGetAttributeSet(typeof(Model.IConfigBaseData)) as Model.IConfigBaseData;
                invariantName = configData?.ConfigObjectTypeName?.Split('\\').ElementAtOrDefault(1);
            }
        }

        /// <summary>
        /// An event is written only when the local switch is on and a listener has enabled the
        /// source.
        /// </summary>
        bool IsEventSourceEnabled()
        {
            return m_Enabled && IsEnabled();
        }

        /// <summary>
        /// Method to enable or disable the logging for MultipleMrp events.
        /// </summary>
        /// <param name="enable">true -> enabled</param>
        internal void EnableProvider(bool enable)
        {
            // Events read this flag on every call, so a change applies from the next event onward.
            m_Enabled = enable;
        }
    }
}
