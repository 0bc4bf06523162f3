/*
 * Lets the topology view compare configured devices with online devices, find candidate or unique
 * online matches for a configured device, and record or take over assignments. The caller keeps
 * the current assignment list and passes it to each call that looks up, adds or takes over
 * assignments. Property adapters for online devices, ports and partners are returned for the
 * adapter names the caller asks for.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// Compares the configured devices with the devices found online by the topology detection,
    /// assigns online devices to configured ones and takes over their connections.
    /// </summary>
    public interface ITopologyCompareService
    {
        /// <summary>
        /// isAutoAssigned defaults to true, so a caller comparing a device the user chose by hand
        /// must pass false.
        /// </summary>
        IDeviceMatchInfo GetMatchInfo(ILeanConfigObject offlineDeviceItem, IOnlineDeviceData onlineDeviceData, bool isAutoAssigned = true);

        IEnumerable<IOnlineDeviceData> GetPossibleOnlineDeviceData(ILeanConfigObject offlineDeviceItem, IEnumerable<IOnlineDeviceData> availableOnlineDeviceData);

        IOnlineDeviceData GetUniqueOnlineDeviceData(ILeanConfigObject offlineDeviceItem, IEnumerable<IOnlineDeviceData> availableOnlineDeviceData);

        ILeanConfigObject GetOfflineDeviceItemByOnlineDevice(IOnlineDeviceData onlineDevice, IEnumerable<IOnlineDeviceToDeviceItemAssignment> currentAssignments);

        /// <summary>
        /// The proposed assignment is checked against the assignments already made, which the
        /// caller passes in.
        /// </summary>
        bool AssignOnlineDeviceData(IOnlineDeviceToDeviceItemAssignment onlineDeviceToDeviceItemAssignment, IEnumerable<IOnlineDeviceToDeviceItemAssignment> currentAssignments);

        /// <summary>
        /// Applies every assignment in the list to the configuration and reports through the
        /// feedback context.
        /// </summary>
        void TakeOverAssignments(IEnumerable<IOnlineDeviceToDeviceItemAssignment> currentAssignments, IFeedbackContext feedbackContext);

        IEnumerable<IPropertyAdapter> GetPropertyAdaptersOfOnlineDevice(IOnlineDeviceData onlineDeviceData, IEnumerable<string> requestedAdapters);

        IEnumerable<IPropertyAdapter> GetPropertyAdaptersOfOnlinePort(IOnlinePortData onlinePortData, IEnumerable<string> requestedAdapters);

        IEnumerable<IPropertyAdapter> GetPropertyAdaptersOfOnlineRemotePartner(IOnlineRemotePartnerData onlineRemotePartnerData, IEnumerable<string> requestedAdapters);
    }
}
