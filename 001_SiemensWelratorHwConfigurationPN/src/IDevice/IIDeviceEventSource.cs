/*
 * Reports an operating mode change as plain strings, including the old and new values, and gets
 * the project id string from a core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    public interface IIDeviceEventSource
    {
        void OperatingModeChanged(string objectId, string deviceOrderNumber, string oldValue, string newValue,
            string projectId, string invariantTypeName);
        string GetProjectId(ICoreObject coreObject);
    }
}
