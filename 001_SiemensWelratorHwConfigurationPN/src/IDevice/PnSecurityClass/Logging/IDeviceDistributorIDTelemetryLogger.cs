/*
 * Turns a changed DistributorID or UseDistributorID of an interface submodule into an EventSource
 * event. Both log methods first collect the project ID, the type name and the order number of the
 * interface's head device. They then pass these, together with the submodule ID and the new value
 * taken from the injected helper, to IDeviceDistributorIDEventSource.Logger.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Model;
using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Logging
{
    internal sealed class IDeviceDistributorIDTelemetryLogger : IIDeviceDistributorIDTelemetryLogger
    {
        /// <summary>
        /// Source of the interface submodule and the current values. Each log call reads them at
        /// call time.
        /// </summary>
        private readonly IIDeviceDistributorIDHelper m_iDeviceDistributorIDHelper;

        internal IDeviceDistributorIDTelemetryLogger(IIDeviceDistributorIDHelper iDeviceDistributorIDHelper)
        {
            m_iDeviceDistributorIDHelper = iDeviceDistributorIDHelper;
        }
        
        public void LogTelemetryForUseDistributorIdChanged()
        {
            // The value is logged via ToString, so the event carries its text form.
            GetDeviceLoggingData(m_iDeviceDistributorIDHelper.InterfaceSubmodule, out var projectId, out var invariantName, out var orderNumber);

            IDeviceDistributorIDEventSource.Logger.UseDistributorIDChanged(
                projectId,
                invariantName,
                orderNumber,
                m_iDeviceDistributorIDHelper.InterfaceSubmodule.Id.ToString(),
                m_iDeviceDistributorIDHelper.UseDistributorID.ToString());
        }

        public void LogTelemetryForDistributorIdChanged()
        {
            GetDeviceLoggingData(m_iDeviceDistributorIDHelper.InterfaceSubmodule, out var projectId, out var invariantName, out var orderNumber);

            IDeviceDistributorIDEventSource.Logger.DistributorIDChanged(
                projectId,
                invariantName,
                orderNumber,
                m_iDeviceDistributorIDHelper.InterfaceSubmodule.Id.ToString(),
                m_iDeviceDistributorIDHelper.DistributorID);
        }

        /// <summary>
        /// Missing data gives empty strings rather than nulls. When the item data has no invariant
        /// type name and a head device exists, the name falls back to the second
        /// backslash-separated segment of the config object type name. For example, "A\B\C" gives
        /// "B", while a name with no backslash keeps the empty value.
        /// </summary>
        public void GetDeviceLoggingData(CoreObject interfaceSubmodule, out string projectId, out string invariantName, out string orderNumber)
        {
            var headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule);

            projectId = GetProjectId(headDevice);

            var ppsHeadDevDataAttributeSet = headDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            invariantName = ppsHeadDevDataAttributeSet?.InvariantTypeName ?? string.Empty;
            orderNumber = ppsHeadDevDataAttributeSet?.OrderNumber ?? string.Empty;
            if (string.IsNullOrEmpty(ppsHeadDevDataAttributeSet?.InvariantTypeName) && headDevice is not null)
            {
                var configBaseData = headDevice.TryGetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;
                var configObjectTypeName = configBaseData?.ConfigObjectTypeName?.Split('\\');
                if (configObjectTypeName is not null && configObjectTypeName.Length > 1)
                    invariantName = configObjectTypeName[1];
            }
        }

        private string GetProjectId(CoreObject coreObject)
        {
            // "-" remains when there is no working-context service, the context is detached or no
            // telemetry ID provider can be resolved.
            var projectId = "-";

            if (coreObject is null)
            {
                // This should not occur -> retrieving projectID failed !!!
                projectId = IDeviceDistributorIDEventSource.s_EventSourceName;
            }
            else if (coreObject.TryGetService<IWorkingContextProvider>(out var workingContextProvider))
            {
                var workingContext = workingContextProvider.WorkingContext;

                // The property pattern also rejects a null working context before the resolver is
                // used.
                if (workingContext is { IsDetached: false } && workingContext.DlcResolver.TryGet<IProjectTelemetryIdProvider>(out var telemetryIdProvider))
                {
                    projectId = telemetryIdProvider.ProjectId;
                }
            }

            return projectId;
        }
    }
}
