using Siemens.Automation.ObjectFrame;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;

using Siemens.Automation.Basics.Extensions;

using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.Logging
{
    /// <summary>
    /// Event source for send clock alignment structure events.
    /// </summary>
    [EventSourceAttribute(Name = SendClockAlignmentEventSource.c_EventSourceName)]
    [SuppressMessage("Microsoft.Maintainability", "CA1017", Justification = "Is required by ETW framework")]
    internal sealed class SendClockAlignmentEventSource : EventSource, ISendClockAlignmentEventSource
    {
        /// <summary>
        /// Put in place of null strings so every payload field is present and missing values stay
        /// visible.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";

        /// <summary>
        /// Name of the event source required by Telemetry client.
        /// Must be the same as <see cref="SendClockAlignmentEventSource"/>.
        /// </summary>
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-SendClockAlignment";
        /// <summary>
        /// Test switch. Events are written only when this flag and IsEnabled are both true.
        /// </summary>
        private bool m_Enabled = true;

        /// <summary>
        /// Gets the event source itself.
        /// </summary>
        public static ISendClockAlignmentEventSource Logger { get; } = new SendClockAlignmentEventSource();

        /// <summary>
        /// Initializes a new instance of the <see cref="SendClockAlignmentEventSource"/> class.
        /// </summary>
        private SendClockAlignmentEventSource() : base() { }

        /// <summary>
        /// Send clock alignment was changed.
        /// </summary>
        /// <param name="projectId">project id</param>
        /// <param name="invariantTypeName">Type of device in invariant culture language (e. g. "CPU 1516F-3 PN/DP").</param>
        /// <param name="deviceOrderNumber">Order number of device or module (e. g. "6ES7514-3FN00-0AB0").</param>
        /// <param name="deviceObjectId">Object id of the device.</param>
        /// <param name="newValue">New value of the send clock alignment (e. g. "Isochron mode").</param>
        [Event(1, Level = EventLevel.Informational, Message = "In project {0} Send clock alignment on {1} {2} with object ID {3} was changed to {4}.")]
        public void SendClockAlignmentChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue)
        {
            // Skips building the payload when no listener is attached.
            if (IsEventSourceEnabled())
            {
                WriteEvent(
                    (int)SendClockAlignmentEventId.SendClockAlignmentChanged, // Event id
                    projectId ?? c_NullReferenceEventData,           // project id
                    invariantTypeName ?? c_NullReferenceEventData,   // PM portal device type
                    deviceOrderNumber ?? c_NullReferenceEventData,   // device order number
                    deviceObjectId ?? c_NullReferenceEventData,      // object id of device
                    newValue ?? c_NullReferenceEventData             // new value
                );
            }
        }

        /// <summary>
        /// Gets the project id for the specified core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>
        /// Project id as string according to their provider (e.g. <see cref="Automation.ProjectManager.IProjectTelemetryIdProvider"/>)
        /// "-" if provider is not found. "NULL-REFERENCE-EVENTDATA" if <paramref name="coreObject"/> is null.
        /// </returns>
        [NonEvent]
        public string GetProjectId(ICoreObject coreObject)
        {
            // "-" stays when there is no working context provider, no context, a detached context,
            // or no telemetry id provider.
            string projectId = "-";

            if (coreObject == null)
            {
                projectId = c_NullReferenceEventData;
            }
            else
            {
                if (coreObject.TryGetService<Automation.Basics.IWorkingContextProvider>(out var workingContextProvider))
                {
                    var requestContext = workingContextProvider.WorkingContext;
                    if (requestContext != null
                        && !requestContext.IsDetached
                        && requestContext.DlcResolver.TryGet(out Automation.ProjectManager.IProjectTelemetryIdProvider projectIdProvider))
                    {
                        projectId = projectIdProvider.ProjectId;
                    }
                }
            }

            return projectId;
        }

        /// <summary>
        /// Gets the device logging data.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="invariantName">Name of the invariant.</param>
        /// <param name="orderNumber">The order number.</param>
        [NonEvent]
        public void GetDeviceLoggingData(ICoreObject interfaceSubmodule,
            out string projectId, out string invariantName, out string orderNumber)
        {
            // The head device, not the interface, is logged. If it is null, the project id becomes
            // the null marker and both names stay null, which SendClockAlignmentChanged replaces.
            ICoreObject ownerDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule);
            projectId = GetProjectId(ownerDevice);
            IDeviceItemData deviceItemData = ownerDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            invariantName = deviceItemData?.InvariantTypeName;
            orderNumber = deviceItemData?.OrderNumber;
        }

        /// <summary>
        /// Logging enabled or disabled.
        /// </summary>
        /// <returns><see langword="true"/> if logging enabled (<see cref="EventSource.IsEnabled()"/> includes this result).</returns>

        private bool IsEventSourceEnabled()
        {
            // Both the test switch and an attached listener are required.
            return m_Enabled && IsEnabled();
        }

        /// <summary>
        /// Enables and disables event source.
        /// </summary>
        /// <param name="enable">if set to <see langword="true" /> the instance is enabled.</param>
        /// <remarks>Only for unit test purposes. This will not change the external behavior.</remarks>
        internal void EnableProvider(bool enable)
        {
            m_Enabled = enable;
        }
    }
}
