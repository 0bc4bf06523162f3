/*
 * Logs isochronous mode changes. GetDeviceLoggingData returns project id, object id, order number
 * and type name in the same order that IsochronousMode takes them, followed by the bool.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.Logging
{
    public interface IPnIsochronEventSource
    {
        void IsochronousMode(string projectId, string objectId, string deviceOrderNumber, string invariantTypeName, bool isochronousMode);
        string GetProjectId(ICoreObject coreObject);

        void GetDeviceLoggingData(ICoreObject interfaceSubmodule,
            out string projectId, out string objectId, out string deviceOrderNumber, out string invariantTypeName);
    }
}
