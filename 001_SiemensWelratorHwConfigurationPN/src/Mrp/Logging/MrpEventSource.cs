/*
 * Publishes MRP configuration telemetry as .NET EventSource events through the single instance
 * exposed by Logger. Each event method writes only when the internal m_Enabled switch is on and a
 * listener has enabled the source. Null arguments are replaced with a placeholder string before
 * writing. The NonEvent helpers gather the project ID, type name and order number that callers
 * pass into those events.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Logging
{
    #region using directives

    using System.Diagnostics.Tracing;
    using System.Linq;

    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ProjectManager;

    #endregion using directives

    /// <summary>
    /// Listeners enable this source by this name, so renaming it changes what they must subscribe
    /// to.
    /// </summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class MrpEventSource : EventSource, IMrpEventSource
    {
        /// <summary>
        /// Substituted for any null string, so every written event has all its payload fields and a
        /// missing value shows up in the log.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-Mrp";
        private bool m_Enabled = true;

        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        public static IMrpEventSource Logger { get; } = new MrpEventSource();

        private MrpEventSource()
        { }

        /// <summary>
        /// Reflects listener enablement only; it does not consult m_Enabled.
        /// </summary>
        public bool IsAvailable => IsEnabled();

        /// <summary>
        /// The ID in each Event attribute must equal the first WriteEvent argument. The payload
        /// must follow the method's parameters in order, which is also the order of the message
        /// placeholders {0} to {4}.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "In project {0} MRP domain for {1} {2} with object ID {3} was changed to {4}.")]
        public void MrpRoleChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(1, (projectId ?? c_NullReferenceEventData), (invariantTypeName ?? c_NullReferenceEventData), (deviceOrderNumber ?? c_NullReferenceEventData), (deviceObjectId ?? c_NullReferenceEventData),
                    (newValue ?? c_NullReferenceEventData));
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "In project {0} MRP domain for {1} {2} with object ID {3} was changed to {4}.")]
        public void MrpDomainChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(2, (projectId ?? c_NullReferenceEventData), (invariantTypeName ?? c_NullReferenceEventData), (deviceOrderNumber ?? c_NullReferenceEventData), (deviceObjectId ?? c_NullReferenceEventData),
                    (newValue ?? c_NullReferenceEventData));
            }
        }

        [Event(3, Level = EventLevel.Informational, Message = "In project {0} diagnostics interrupts for {1} {2} with object ID {3} was set to {4}.")]
        public void MrpDiagnosticsInterruptsChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(3, (projectId ?? c_NullReferenceEventData), (invariantTypeName ?? c_NullReferenceEventData), (deviceOrderNumber ?? c_NullReferenceEventData), (deviceObjectId ?? c_NullReferenceEventData),
                    (newValue ?? c_NullReferenceEventData));
            }
        }

        [Event(4, Level = EventLevel.Informational, Message = "In project {0} Manager outside of Project for Domain {1} was set to {2}.")]
        public void MrpManagerOutsideOfProjectChanged(string projectId, string domain, string newValue)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(4, (projectId ?? c_NullReferenceEventData), (domain ?? c_NullReferenceEventData), (newValue ?? c_NullReferenceEventData));
            }
        }

        /// <summary>
        /// The ring count arrives as a string and is logged exactly as given.
        /// </summary>
        [Event(5, Level = EventLevel.Informational, Message = "In project {0} MRP configure automatically was clicked for {1}.")]
        public void MrpConfigureAutomaticallyClicked(string projectId, string numberOfRings)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(5, (projectId ?? c_NullReferenceEventData), (numberOfRings ?? c_NullReferenceEventData));
            }
        }

        /// <summary>
        /// NonEvent keeps this public helper out of the event manifest, so EventSource does not
        /// treat it as an event.
        /// </summary>
        [NonEvent]
        public string GetProjectId(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
        {
            // Returns the placeholder for a null object. Returns the telemetry project ID when the
            // working-context service, an attached context and the ID provider are all found.
            // Returns "-" when any of those steps fails.
            string projectId = "-";

            if (coreObject == null)
            {
                projectId = c_NullReferenceEventData;
            }
            else if (coreObject.TryGetService(out IWorkingContextProvider provider)
                && provider.WorkingContext is not null
                && !provider.WorkingContext.IsDetached
                && provider.WorkingContext.DlcResolver.TryGet(out IProjectTelemetryIdProvider idProvider))
            {
                projectId = idProvider.ProjectId;
            }

            return projectId;
        }

        [NonEvent]
        public void GetDeviceLoggingData(Siemens.Automation.ObjectFrame.ICoreObject interfaceSubmodule, out string projectId, out string invariantName, out string orderNumber)
        {
            // A null headDevice flows through: GetProjectId gives the placeholder, and the name
            // and order number come out null.
            var headDevice = Welrator.HwConfiguration.PNFunctions.Common.PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule);
            projectId = GetProjectId(headDevice);
            IDeviceItemData deviceItemData = headDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            invariantName = deviceItemData?.InvariantTypeName;
            orderNumber = deviceItemData?.OrderNumber;
            // headDevice is non-null here because deviceItemData is. The fallback takes the second
            // backslash-separated segment; a type name without a backslash leaves it null.
            if (deviceItemData != null && string.IsNullOrEmpty(deviceItemData.InvariantTypeName))
            {
                var configBaseData = headDevice.TryGetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;
                // For a type name of "A\B\C" this yields "B".
                invariantName = configBaseData?.ConfigObjectTypeName?.Split('\\').ElementAtOrDefault(1);
            }
        }

        private bool IsEventSourceEnabled()
        {
            // Both must hold: the internal switch set by EnableProvider and the listener
            // enablement reported by EventSource.
            return m_Enabled && IsEnabled();
        }

        /// <summary>
        /// This is an internal switch only; IsAvailable still reports listener state after
        /// disabling.
        /// </summary>
        internal void EnableProvider(bool enable)
        {
            // This suppresses the events guarded by IsEventSourceEnabled without detaching
            // listeners.
            m_Enabled = enable;
        }
    }
}
