/*
 * Writes informational EventSource events about IO-system link changes. Every string argument that
 * is null is replaced with a fixed marker before it reaches WriteEvent. Callers reach the single
 * instance through the static Log property, typed as the interface. Each event method checks
 * IsAvailable first, so nothing is written when no listener has enabled the source.
 * GetDeviceLoggingData gathers the project id and the order numbers and ids of the PLC and the
 * device head module as strings, which matches the parameters of LogSystemRedundantConfiguration.
 * GetProjectId resolves the project id from a core object's working context.
 */
using System.Diagnostics.Tracing;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    /// <summary>
    /// Interface for IOSystem link event source logging.
    /// </summary>
    [EventSource(Name = "Siemens-Welrator-HwConfiguration-PN-IoSysES")]
    internal sealed class IoSystemLinkEventSource : EventSource, IIoSystemLinkLogging
    {
        /// <summary>
        /// The constructor is private, so this property holds the only instance, and every caller
        /// logs through the IIoSystemLinkLogging contract rather than the EventSource type.
        /// </summary>
        public static IIoSystemLinkLogging Log { get; } = new IoSystemLinkEventSource();

        private const string c_EventSourceName = "Siemens-Welrator-HwConfiguration-PN-IoSysES";
        /// <summary>
        /// Each event method puts this marker in place of a null argument, so no payload string
        /// reaches WriteEvent as null.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";
        /// <summary>
        /// This is true only while a listener has enabled this source. Every event method checks it
        /// before calling WriteEvent.
        /// </summary>
        public bool IsAvailable => IsEnabled();

        private IoSystemLinkEventSource()
            : base()
        {
        }

        /// <summary>
        /// The number in the Event attribute must be the same id that the body passes to
        /// WriteEvent. The placeholders in Message index the method's parameters by position,
        /// starting at zero.
        /// </summary>
        [Event(1, Message = "IOSystem link created for IODevice ID {1} with IOSystem ID {2} in Project ID {3}.", Level = EventLevel.Informational)]
        public void CreateIoDeviceLink(string IoDeviceObjectId, string DeviceHeadmoduleObjectId, string IoSystemObjectId, string projectId)
        {
            // All four strings are written, including the head module id, in the same order as the
            // parameters.
            if (IsAvailable)
                WriteEvent(1, IoDeviceObjectId ?? c_NullReferenceEventData, DeviceHeadmoduleObjectId ?? c_NullReferenceEventData, IoSystemObjectId ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData);
        }

        [Event(2, Message = "IOSystem created with ID {0} for IOController ID {1} in Project ID {2}.", Level = EventLevel.Informational)]
        public void CreateIoSystemWithIoControllerLink(string IoSystemObjectId, string ControllerHeadmoduleObjectId, string projectId)
        {
            if (IsAvailable)
                WriteEvent(2, IoSystemObjectId ?? c_NullReferenceEventData, ControllerHeadmoduleObjectId ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData);
        }

        /// <summary>
        /// Event id 3 writes the connector id, the head module id and the project id, in parameter
        /// order.
        /// </summary>
        [Event(3, Message = "IODevice ID {0} setted to not assigned in Project ID {2}.", Level = EventLevel.Informational)]
        public void CreateNotAssignedLink(string IoDeviceAsIoSystemConnectorObjectId, string DeviceHeadmoduleObjectId, string projectId)
        {
            if (IsAvailable)
                WriteEvent(3, IoDeviceAsIoSystemConnectorObjectId ?? c_NullReferenceEventData, DeviceHeadmoduleObjectId ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData);
        }

        /// <summary>
        /// IoSystemObjectIds is logged as one string as passed, so a caller that has several IO
        /// systems must join them into that string before the call.
        /// </summary>
        [Event(4, Message = "IODevice ID {0} assigned to IOSystem IDs {1} in Project ID {2}.", Level = EventLevel.Informational)]
        public void CreateMultiAssignment(string IoDeviceObjectId, string IoSystemObjectIds, string projectId)
        {
            if (IsAvailable)
                WriteEvent(4, IoDeviceObjectId ?? c_NullReferenceEventData, IoSystemObjectIds ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData);
        }

        /// <summary>
        /// This event carries six strings and the project id is the second one. The WriteEvent call
        /// keeps the parameter order, so the template's numbered placeholders refer to those
        /// positions.
        /// </summary>
        [Event(5, Message = "Redundancy Level - {0} configured with PLC Mlfb {2}, PlC ID {3} and IODevice Mlfb {4} IODevice ID {5} in Project ID {1}.", Level = EventLevel.Informational)]
        public void LogSystemRedundantConfiguration(string redLevel, string projectId, string PlcMlfb, string PlcObjectId, string DeviceHeadmoduleMlfb, string DeviceHeadmoduleObjectId)
        {
            if (IsAvailable)
                WriteEvent(5, redLevel ?? c_NullReferenceEventData, projectId ?? c_NullReferenceEventData, PlcMlfb ?? c_NullReferenceEventData, PlcObjectId ?? c_NullReferenceEventData, DeviceHeadmoduleMlfb ?? c_NullReferenceEventData, DeviceHeadmoduleObjectId ?? c_NullReferenceEventData);
        }

        /// <summary>
        /// Get device logging data and define c_NullReferenceEventData if ICoreObjects is null.
        /// </summary>
        [NonEvent]
        public void GetDeviceLoggingData(ICoreObject connector, ICoreObject deviceInterfaceSubModule, out string projectId, out string plcMlfb, out string plcObjectId, out string deviceHeadmoduleMlfb, out string deviceHeadmoduleObjectId)
        {
            if (connector == null)
            {
                deviceHeadmoduleMlfb = c_NullReferenceEventData;
                deviceHeadmoduleObjectId = c_NullReferenceEventData;
            }
            if (deviceInterfaceSubModule == null)
            {
                projectId = c_NullReferenceEventData;
                plcMlfb = c_NullReferenceEventData;
                plcObjectId = c_NullReferenceEventData;
            }
            // The project id is always resolved from the interface submodule through GetProjectId,
            // which returns the marker itself when that submodule is null.
            projectId = GetProjectId(deviceInterfaceSubModule);

            // The head module is found by navigating from the interface submodule. The ?. chain
            // leaves both the id and the order number null when no head module, or no
            // IDeviceItemData attribute set, is found.
            var deviceHeadmodule = PnNavigationUtility.GetHeadDeviceOfInterface(deviceInterfaceSubModule);
            deviceHeadmoduleObjectId = deviceHeadmodule?.Id.ToString();
            var deviceHeadmoduleDeviceData = deviceHeadmodule?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            deviceHeadmoduleMlfb = deviceHeadmoduleDeviceData?.OrderNumber;

            // The PLC is reached from the connector: first the controller interface of its IO
            // device, then that interface's parent. Its order number comes from the same
            // IDeviceItemData attribute set as the head module's.
            var plc = NavigationUtilities.GetParent(NavigationUtilities.GetControllerInterfaceOfIODevice(connector));
            plcObjectId = plc?.Id.ToString();
            var plcDeviceData = plc?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            plcMlfb = plcDeviceData?.OrderNumber;
        }

        /// <summary>
        /// In an core object way, tries to retrieve the project ID. If undefined, "-" will be returned.
        /// </summary>
        public string GetProjectId(ICoreObject coreObject)
        {
            // "-" remains the result when the object is non-null but has no working-context
            // provider, when the context is null or detached, or when no telemetry id provider
            // resolves.
            string projectId = "-";

            if (coreObject == null)
            {
                projectId = c_NullReferenceEventData;
            }
            else
            {
                if (coreObject.TryGetService<IWorkingContextProvider>(out IWorkingContextProvider contextProvider))
                {
                    IWorkingContext context = contextProvider.WorkingContext;
                    // A detached context is skipped, so its resolver is never queried and the
                    // result stays "-".
                    if (context != null && !context.IsDetached)
                    {
                        if (context.DlcResolver.TryGet<IProjectTelemetryIdProvider>(out IProjectTelemetryIdProvider telemetryIdProvider))
                        {
                            projectId = telemetryIdProvider.ProjectId;
                        }
                    }
                }
            }
            return projectId;
        }
    }

    /// <summary>
    /// Log helper class for use case IoSystemLinkUI edevelopment.
    /// </summary>
    internal interface IIoSystemLinkLogging
    {
        /// <summary>
        /// <par>Gets a value indicating whether the event source is available.</par>
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// Creates link for IO device to IO system.
        /// </summary>
        void CreateIoDeviceLink(string IoDeviceObjectId, string DeviceHeadmoduleObjectId, string IosystemObjectId, string projectId);

        /// <summary>
        /// Creates link for IO system to IO controller.
        /// </summary>
        void CreateIoSystemWithIoControllerLink(string IoSystemObjectId, string ControllerHeadmoduleObjectId, string projectId);

        /// <summary>
        /// Creates device link in state not assigned - only head module connected to IO system connector is present.
        /// </summary>
        void CreateNotAssignedLink(string IoDeviceAsIoSystemConnectorObjectId, string DeviceHeadmoduleObjectId, string projectId);

        /// <summary>
        /// Creates multi assignment only log event.
        /// </summary>
        void CreateMultiAssignment(string IoDeviceObjectId, string IoSystemObjectIds, string projectId);


        /// <summary>
        /// Log the PLC and the IODevice
        /// </summary>
        void LogSystemRedundantConfiguration(string redundancyLevel, string projectId, string PlcMlfb, string PlcObjectId, string deviceHeadmoduleMlfb, string deviceHeadmoduleObjectId);

        /// <summary>
        /// Gets the logging data from the list of given ICoreObject's.
        /// </summary>
        void GetDeviceLoggingData(ICoreObject connector, ICoreObject deviceInterfaceSubModule, out string projectId, out string plcMlfb, out string plcObjectId, out string deviceHeadmoduleMlfb, out string deviceHeadmoduleObjectId);

        /// <summary>
        /// This resolves the project id of any core object. The implementation above returns the
        /// marker for null and "-" when nothing resolves.
        /// </summary>
        string GetProjectId(ICoreObject coreObject);

    }

}
