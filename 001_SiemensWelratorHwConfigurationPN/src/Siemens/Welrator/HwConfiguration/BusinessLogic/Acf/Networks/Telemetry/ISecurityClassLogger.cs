using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Telemetry
{
    /// <summary>The logger (a DLC) of changes to the security class settings of devices, for telemetry.</summary>
    public interface ISecurityClassLogger
    {
        /// <summary>The id of the project the object lies in.</summary>
        string GetProjectId(ICoreObject coreObject);

        /// <summary>Logs a change of the DCP settings of a device item: before and after, where and what the device item is.</summary>
        void LogDcpDetails(bool oldValue, bool newValue, string projectId, string deviceItemId, long deviceItemType, string orderNumber, string firmwareVersion, string typeName);
    }
}
