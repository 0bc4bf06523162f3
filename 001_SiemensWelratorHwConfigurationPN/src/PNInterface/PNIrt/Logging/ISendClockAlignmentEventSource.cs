/*
 * Logs send clock alignment changes. GetProjectId and GetDeviceLoggingData gather the project id,
 * type name and order number strings in the same order that SendClockAlignmentChanged takes them.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.Logging
{
    internal interface ISendClockAlignmentEventSource
    {
        void SendClockAlignmentChanged(string projectId, string invariantTypeName, string deviceOrderNumber, string deviceObjectId, string newValue);
        string GetProjectId(ICoreObject coreObject);
        void GetDeviceLoggingData(ICoreObject interfaceSubmodule, out string projectId, out string invariantName, out string orderNumber);
    }
}
