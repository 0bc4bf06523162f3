using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;

using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.Logging
{
    /// <summary>
    /// Event source for the isochronous mode of an interface: logs when it is switched on or off.
    /// </summary>
    [EventSource(Name = PnIsochronEventSource.c_EventSourceName)]
    [SuppressMessage("Microsoft.Maintainability", "CA1017", Justification = "Is required by ETW framework")]
    internal sealed class PnIsochronEventSource : EventSource, IPnIsochronEventSource
    {
        /// <summary>
        /// Put in place of null strings so every payload field is present and missing values stay visible.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";

        /// <summary>
        /// Name of the event source required by Telemetry client.
        /// </summary>
        internal const string c_EventSourceName = "Siemens-Welrator-Evvaza-PNFunctions-PnIsochron";

        /// <summary>
        /// Test switch. Events are written only when this flag and IsEnabled are both true.
        /// </summary>
        private bool m_Enabled = true;

        /// <summary>
        /// Gets the event source itself.
        /// </summary>
        public static IPnIsochronEventSource Logger { get; } = new PnIsochronEventSource();

        private PnIsochronEventSource() : base() { }

        /// <summary>
        /// Isochronous mode was switched on or off.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "In project {0} isochronous mode of {3} {2} with object ID {1} was set to {4}.")]
        public void IsochronousMode(string projectId, string objectId, string deviceOrderNumber, string invariantTypeName, bool isochronousMode)
        {
            if (IsEventSourceEnabled())
            {
                WriteEvent(
                    1,
                    projectId ?? c_NullReferenceEventData,
                    objectId ?? c_NullReferenceEventData,
                    deviceOrderNumber ?? c_NullReferenceEventData,
                    invariantTypeName ?? c_NullReferenceEventData,
                    isochronousMode.ToString());
            }
        }

        /// <summary>
        /// Gets the project id for the specified core object: "-" if no provider is found,
        /// "NULL-REFERENCE-EVENTDATA" if <paramref name="coreObject"/> is null.
        /// </summary>
        [NonEvent]
        public string GetProjectId(ICoreObject coreObject)
        {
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
        /// Gathers the logging data from the head device of the interface submodule.
        /// </summary>
        [NonEvent]
        public void GetDeviceLoggingData(ICoreObject interfaceSubmodule,
            out string projectId, out string objectId, out string deviceOrderNumber, out string invariantTypeName)
        {
            ICoreObject ownerDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule);
            projectId = GetProjectId(ownerDevice);
            objectId = ownerDevice?.Id.ToString();
            IDeviceItemData deviceItemData = ownerDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            deviceOrderNumber = deviceItemData?.OrderNumber;
            invariantTypeName = deviceItemData?.InvariantTypeName;
        }

        private bool IsEventSourceEnabled()
        {
            return m_Enabled && IsEnabled();
        }
    }
}
